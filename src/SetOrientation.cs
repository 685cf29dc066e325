/*
 * Applies a fixed world-space rotation once at startup.
 */
using UnityEngine;

public class SetOrientation : MonoBehaviour {

	public Vector3 rotation;

    public bool RemoveOnStart;

	// Use this for initialization
	void Start () {
		transform.eulerAngles = rotation;

        // Destroys only this component; the GameObject keeps its new rotation.
        if(RemoveOnStart)
            Destroy(this);
	}
}
