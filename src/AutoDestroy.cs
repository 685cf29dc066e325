/*
 * Destroys its GameObject TimeToDestroy seconds after Start.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour 
{
	public float TimeToDestroy = 7.0f;

	void Start () 
	{
		Destroy(gameObject, TimeToDestroy);
	}
}
