using UnityEngine;

/// <summary>
/// Locks the cursor and hides it from the start.
/// </summary>
public class HideMouse : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;
	}
}
