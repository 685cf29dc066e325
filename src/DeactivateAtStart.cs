using UnityEngine;

/// <summary>
/// Hides its object as soon as it starts.
/// </summary>
public class DeactivateAtStart : MonoBehaviour 
{	
	// Use this for initialization
	void Start () 
	{
        gameObject.SetActive(false);
	}
	
}
