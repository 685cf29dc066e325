using UnityEngine;

/// <summary>
/// Holds per-level environment prefabs; no behaviour of its own.
/// </summary>
public class LevelSpecificAssets : MonoBehaviour
{

	public GameObject[] CubeEnvironnementDetails;
	public GameObject[] CubeEnvironnementDetailsCubeUnder;
	

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
