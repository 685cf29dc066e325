/*
 * Advances the root object's MainTutorial one step on the first frame this cube's CubeState is no
 * longer active, then removes itself so the step fires only once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GoToStep2 : MonoBehaviour {
	int playerNb;
	MainTutorial mainTut;
	CubeState cubeState;
	// Use this for initialization
	void Awake () {
		mainTut = transform.root.gameObject.GetComponent<MainTutorial>();	
		playerNb = mainTut.playerNb;
		cubeState = gameObject.GetComponent<CubeState>();
	}
	// Update is called once per frame
	void Update () {
		if (cubeState.isActive) {
			return;
		}
		mainTut.ChangeStep();
		Destroy(this);
	}

	IEnumerator ActivateAfterTime() {
		yield return new WaitForSeconds(1f);
		transform.parent.gameObject.SetActive(true);
	}
}
