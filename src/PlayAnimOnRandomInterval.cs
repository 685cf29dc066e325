/*
 * Plays a random state from Animations, waits a random time between randomInterval.x and
 * randomInterval.y, then plays again, without end. With dontPlaySameInARow, a pick is redrawn
 * until it differs from the last one; with fewer than two animations Start turns that option off,
 * since the redraw could never finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayAnimOnRandomInterval : MonoBehaviour
{
	public Vector2 randomInterval;
	private float timeToWait;
	internal Animator thisAnimator;
	public List<string> Animations = new List<string>();
	public bool dontPlaySameInARow;
	private string lastPlayed;

	// Use this for initialization
	void Start ()
	{
		thisAnimator = GetComponent<Animator>();
		PlayAnim();

		if(dontPlaySameInARow && Animations.Count < 2)
		{
			dontPlaySameInARow = false;
		}

	}
	
	public void PlayAnim()
	{
		string animToPlay = Animations[Random.Range(0, Animations.Count)];

		if(dontPlaySameInARow)
		{
			while(animToPlay == lastPlayed)
			{
				animToPlay = Animations[Random.Range(0, Animations.Count)];
			}
		}

		thisAnimator.Play(animToPlay, 0, 0.0f);

		timeToWait = Random.Range(randomInterval.x, randomInterval.y);
		StartCoroutine(WaitToPlayAnim());

		lastPlayed = animToPlay;
	}

	IEnumerator WaitToPlayAnim()
	{
		yield return new WaitForSeconds(timeToWait);

		PlayAnim();
	}
}
