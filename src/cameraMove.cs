/*
 * Turns steady movement on and off with keycodeToPress; while moving, the object shifts each frame
 * by direction times speed times the frame time, which is speed units per second for each unit of
 * direction.
 */
using UnityEngine;

public class cameraMove : MonoBehaviour
{

public Vector3 direction;
public float speed;

public KeyCode keycodeToPress;

public bool move;

// Use this for initialization
void Start()
{

}

// Update is called once per frame
void Update()
{
	if(Input.GetKeyDown(keycodeToPress))
	{
		move = !move;
	}

	if(move)
	{
		transform.position = new Vector3(transform.position.x + (direction.x * Time.deltaTime * speed), transform.position.y + (direction.y * Time.deltaTime * speed), transform.position.z + (direction.z * Time.deltaTime * speed));
	}
}

}
