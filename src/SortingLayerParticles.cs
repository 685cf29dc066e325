using UnityEngine;

/// <summary>
/// Sets the particle renderer's sorting layer by name once at start.
/// </summary>
public class SortingLayerParticles : MonoBehaviour {
	public string SortingLayerName;
	// Use this for initialization
	void Start () {
		GetComponent<ParticleSystemRenderer>().sortingLayerName = SortingLayerName;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
