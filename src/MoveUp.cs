/*
 * Moves the object by OffSetFinal with a linear iTween, 3 units up by default, and can draw the
 * duration at random between randomTime.x and randomTime.y.
 */
using UnityEngine;

public class MoveUp : MonoBehaviour
{
	public Vector3 OffSetFinal = new Vector3(0f, 3f, 0f); //final position
	public float time = 2f;
	public bool OnStart = true;
	
	public bool randomSpeed = true;
	
	public Vector2 randomTime = new Vector2(1.5f, 2.5f);
	
	// Use this for initialization
	void Start ()
	{
		if (randomSpeed)
		{
			time = Random.Range(randomTime.x, randomTime.y);
		}

		if (OnStart)
		{
			StartMove();
		}
	}
	
	public void StartMove()
	{
		// The target is taken from the position at call time, so each call moves the object a
		// further offset.
		Vector3 finalPos = new Vector3(transform.position.x + OffSetFinal.x, transform.position.y + OffSetFinal.y, transform.position.z + OffSetFinal.z);
		
		iTween.MoveTo(gameObject, iTween.Hash("time", time, "easetype", iTween.EaseType.linear, "position", finalPos));
		
	}
}
