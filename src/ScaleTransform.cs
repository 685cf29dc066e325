/*
 * Scales the object to ScaleToGo with an iTween tween that starts after delay seconds, lasts time
 * seconds and uses the chosen ease; it runs in Start unless ScaleOnStart is off.
 */
using UnityEngine;

public class ScaleTransform : MonoBehaviour {

	public float delay;
	public float time;
	public Vector3 ScaleToGo = new Vector3(2f, 2f, 2f);
	public bool ScaleOnStart = true;

	public iTween.EaseType ease = iTween.EaseType.linear;

	// Use this for initialization
	void Start ()
	{
		if (ScaleOnStart)
		{
			Scale();
		}
	}

	public void Scale()
	{
		iTween.ScaleTo(gameObject, iTween.Hash("time", time, "delay", delay, "scale", ScaleToGo, "easetype", ease));
	}
}
