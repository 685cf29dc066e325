using UnityEngine;

/// <summary>
/// Toggles objectToTurnOn on each press of key.
/// </summary>
public class SetOffObjectOnKey : MonoBehaviour
{
	public KeyCode key;
	public GameObject objectToTurnOn;


	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Input.GetKeyDown(key))
		{
			if(objectToTurnOn.activeSelf)
			{
				objectToTurnOn.SetActive(false);
			}
			else
			{
				objectToTurnOn.SetActive(true);
			}
		}
	
	}
}
