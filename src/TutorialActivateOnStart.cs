/*
 * Activates the assigned blockers object one tenth of a second after Start, so it keeps its scene
 * state for the first frames.
 */
using UnityEngine;
using System.Collections;

public class TutorialActivateOnStart : MonoBehaviour {

	// Use this for initialization
	void Start () {
        
        StartCoroutine("Wait");
	}
	
	IEnumerator Wait()
    {
        yield return new WaitForSeconds(0.1f);
        blockers.gameObject.SetActive(true);
    }


    public GameObject blockers;
}
