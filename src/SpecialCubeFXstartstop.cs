using UnityEngine;

/// <summary>
/// Holds effect objects only; this class has no behaviour of its own.
/// </summary>
public class SpecialCubeFXstartstop : MonoBehaviour 
{

	public GameObject fxToTurnOffOnThrow;
	public GameObject fxToTurnOnOnThrow;
	public GameObject fxToTurnOffOnLanded;


	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
