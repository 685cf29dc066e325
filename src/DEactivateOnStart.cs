using UnityEngine;

/// <summary>
/// Both methods are empty, so the component has no effect.
/// </summary>
public class DEactivateOnStart : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
