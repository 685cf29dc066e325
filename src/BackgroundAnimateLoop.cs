/*
 * Tweens AnimatedObject toward EndPosition and, when looping, snaps it back to StartPosition on
 * completion and tweens again; by default it animates its own GameObject.
 */
using UnityEngine;

public class BackgroundAnimateLoop : MonoBehaviour
{

public GameObject AnimatedObject;

public float time;


public iTween.EaseType easetype = iTween.EaseType.linear;

public Vector3 StartPosition;
public Vector3 EndPosition;

public bool isStartOnPlay;
public bool isLoop;
internal bool isMoving;

public void StartAnimation()
{
	float fakeTime = time;

	if(AnimatedObject.transform.position != StartPosition)
	{
		// Scales the duration to the remaining distance so the speed stays the same: with time 4
		// and the object halfway along, the tween lasts 2 seconds.
		time = (Vector3.Distance(AnimatedObject.transform.position, EndPosition) * time) / (Vector3.Distance(StartPosition, EndPosition));
	}
	

	iTween.MoveTo(AnimatedObject.gameObject, iTween.Hash("position", EndPosition, "time", time, "easetype", easetype, "oncomplete", "AnimEnded", "oncompletetarget", gameObject));

	// Restores the configured time so the next loop uses the full duration.
	time = fakeTime;
}
    
void Start()
{
    if (AnimatedObject == null)
    {
        AnimatedObject = gameObject;
    }

	if(isStartOnPlay)
	{
		StartAnimation();
	}

}

public void AnimEnded()
{
	AnimatedObject.transform.position = StartPosition;

	if(isLoop)
	{
		StartAnimation();
	}
}

}
