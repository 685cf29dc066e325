/*
 * Plays named Animator states on one monster part while keeping its sprite fixed. The sprite found
 * on ObjectToAnimate at Start is put back in LateUpdate every frame, after animation has run, so
 * any sprite an animation sets is replaced. Ticking testAnim in the inspector plays one random
 * clip.
 */
using UnityEngine;

public class MonsterAnimationManager : MonoBehaviour {

	public string ThisAnimates;

	public string[] AnimationToPlay;

	public Animator animator;

	Sprite SpriteToShow;

	public GameObject ObjectToAnimate;

	internal Vector3 lastRotation;

	SpriteRenderer thisSpriteRend;

	public bool testAnim = false;


	// Use this for initialization
	void Start ()
	{
		animator = GetComponent<Animator>();
		thisSpriteRend = ObjectToAnimate.GetComponent<SpriteRenderer>();
		SpriteToShow = thisSpriteRend.sprite;

	}

	void Update () 
	{
		if(testAnim)
		{
			PlayRandomAnim();
			testAnim = false;
		}
	}

	public void PlayRandomAnim () 
	{
		// The Animator is also fetched here because other components may call this before Start
		// has run.
		if(animator == null)
		{
			animator = GetComponent<Animator>();
		}

		animator.StopPlayback();
		// Restarts a random state from AnimationToPlay on layer 0 at its beginning; the integer
		// Range excludes the upper bound, so every index is valid.
		animator.Play(AnimationToPlay[Random.Range(0, AnimationToPlay.Length)],0,0);
	}

	public void PlaySpecificAnim (string animToPlay) 
	{
		if(animator == null)
		{
			animator = GetComponent<Animator>();
		}

		animator.StopPlayback();
		animator.Play(animToPlay,0,0);
	}


	void LateUpdate()
	{
		thisSpriteRend.sprite = SpriteToShow;
	}
}
