/*
 * Deactivates its own object one tenth of a second after Start, leaving it active for its first
 * frames.
 */
using UnityEngine;
using System.Collections;

public class TutorialDeactivateOnStart : MonoBehaviour {

	// Use this for initialization
	void Start () {
        StartCoroutine("WaitForInitialized");
	}

    IEnumerator WaitForInitialized()
    {
        yield return new WaitForSeconds(0.1f);
        gameObject.SetActive(false);
    }
}
