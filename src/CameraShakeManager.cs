/*
 * Shakes the main camera around the position it had at Start until a timer ends every coroutine
 * here and puts the camera back.
 */
using UnityEngine;
using System.Collections;

public class CameraShakeManager : Singleton<CameraShakeManager>
{
	private Transform camTransform;

	private float shake;
	private float shakeAmount = 0.7f;

	private Vector3 originalPos;

	private bool waiting;

	void Start ()
	{
		camTransform = Camera.main.transform;
		originalPos = camTransform.transform.position;
	}


	public void StartCameraShake(float shakeTime, float shakeAmount, Vector3 dir)
	{
		StartCoroutine (ShakeCamera (shakeTime, shakeAmount, dir));
	}

	IEnumerator ShakeCamera( float shakeTime, float shakeAmount, Vector3 dir)
	{
		while (true) 
		{
			yield return null;
			// Each frame the offset is a random value scaled by the dir component and shakeAmount,
			// so dir (1, 0, 0) shakes only horizontally.
			camTransform.position = new Vector3 (originalPos.x + Random.insideUnitSphere.x * dir.x * shakeAmount, 
			                                     originalPos.y + Random.insideUnitSphere.y *dir.y * shakeAmount, originalPos.z);

			// The waiting flag lets only one timer run, so a shake started during another one
			// shares that timer.
			if(!waiting)
			{
				StartCoroutine("StopShake", shakeTime);
			}
		}
	}

	IEnumerator StopShake(float duration)
	{
		waiting = true;
		yield return new WaitForSeconds (duration);
		// This also stops every other coroutine on this component, including any other running
		// shakes.
		StopAllCoroutines ();
		camTransform.position = originalPos;

		waiting = false;
	}
}
