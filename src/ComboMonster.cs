/*
 * Drives the animations of a monster made of several cubes. SetAnims gathers
 * MonsterAnimationManager components under the cubes, keeps those whose ThisAnimates is "Eye" and
 * starts a blink loop that repeats itself. The cubes come from this object's children when
 * isPlayAnimOnStartHardCode is set and from comboRef.cubesInCombo otherwise, so comboRef must be
 * assigned before SetAnims in that case. AnimStomp and AnimStompRun switch the animation of every
 * cube from the same source; stomp also plays the jump sound and the eye stomp clip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ComboMonster : MonoBehaviour 
{
	List<MonsterAnimationManager> EyeAnimation = new List<MonsterAnimationManager>();

	public List<GameObject> MonsterPieces = new List<GameObject>();

	MonsterAnimationManager[] AllAnimators;

	internal ComboMain comboRef;

	float timeBetweenBlink;

	public bool isPlayAnimOnStartHardCode;

	internal CubeState[] cubes;

	// Use this for initialization
	void Start () 
	{
		timeBetweenBlink = Random.Range(2.5f, 5.0f);

		if(isPlayAnimOnStartHardCode)
		{
			cubes = GetComponentsInChildren<CubeState>();
			SetAnims();
		}
	}
	
	// Update is called once per frame
	void Update () {}

	public void DestroyMonster()
	{
		foreach(GameObject pieces in MonsterPieces)
		{
			Destroy(pieces);
		}
		
		// Destroys the listed pieces and then only this component; the GameObject it sits on
		// stays.
		Destroy(this);
	}
	
	public void SetAnims()
	{
		List<MonsterAnimationManager> allMonsterPieces = new List<MonsterAnimationManager>();

		// The cast lets both cube sources share one loop.
		foreach (CubeState cube in isPlayAnimOnStartHardCode ? cubes : (IEnumerable<CubeState>)comboRef.cubesInCombo)
		{
			MonsterAnimationManager[] Anima = cube.GetComponentsInChildren<MonsterAnimationManager>();
			for (int i = 0; i < Anima.Length; i++) 
			{
				allMonsterPieces.Add(Anima[i]);
			}
		}

		for(int ii = 0; ii < allMonsterPieces.Count; ii++)
		{
			if(allMonsterPieces[ii].ThisAnimates == "Eye")
			{
				EyeAnimation.Add(allMonsterPieces[ii]);
			}
		}

		// The first wait is drawn here on its own; later waits come from timeBetweenBlink.
		StartCoroutine(BlinkEyes(Random.Range(2.5f, 5.0f)));
	}

	public void AnimStomp()
	{
		Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.JumpSound, true);

		for (int ii = 0; ii < EyeAnimation.Count; ii++) 
		{
			EyeAnimation[ii].PlaySpecificAnim("eye_stomp_0");
		}

		if(isPlayAnimOnStartHardCode)
		{
			foreach(CubeState cube in cubes)
			{
				cube.cubeAnimationManagerRef.SwitchAnim("cube_monster_stomp", cube.cubeAnimationManagerRef.SpriteToShow);
			}
		}
		
		else
		{
			foreach(CubeState cube in comboRef.cubesInCombo)
			{
				cube.cubeAnimationManagerRef.SwitchAnim("cube_monster_stomp", cube.cubeAnimationManagerRef.SpriteToShow);
			}
		}

	}

	public void AnimStompRun()
	{

		if(isPlayAnimOnStartHardCode)
		{
			foreach(CubeState cube in cubes)
			{
				cube.cubeAnimationManagerRef.SwitchAnim("cube_bounceRun", cube.cubeAnimationManagerRef.SpriteToShow);
			}
		}
		
		else
		{
			foreach(CubeState cube in comboRef.cubesInCombo)
			{
				cube.cubeAnimationManagerRef.SwitchAnim("cube_bounceRun", cube.cubeAnimationManagerRef.SpriteToShow);
			}
		}
	}

	/// <summary>
	/// Blinks every eye at once, waits, then starts a new copy of itself, so blinking keeps
	/// repeating.
	/// </summary>
	IEnumerator BlinkEyes(float timeToWait)
	{
		for (int ii = 0; ii < EyeAnimation.Count; ii++) 
		{
			EyeAnimation[ii].PlayRandomAnim();
		}

		yield return new WaitForSeconds (timeToWait);

		// The integer Range excludes 8 and returns 0 to 7, so there is a one-in-eight chance the
		// next blink comes after only 0.25 seconds, giving a double blink.
		int randomChanceOfDoubleBlink = Random.Range(0, 8);

		timeBetweenBlink = Random.Range(2.5f, 5.0f);

		if(randomChanceOfDoubleBlink == 0)
		{
			timeBetweenBlink = 0.25f;
		}

		StartCoroutine(BlinkEyes(timeBetweenBlink));

	}
}
