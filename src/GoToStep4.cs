/*
 * When the cube first enters a combo, waits five seconds, then advances the root tutorial one step
 * and removes itself; the once flag stops Update restarting the wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GoToStep4 : MonoBehaviour {
	int playerNb;
	MainTutorial mainTut;
	CubeState cubeState;
	bool once;

	void Awake() {
		mainTut = transform.root.gameObject.GetComponent<MainTutorial>();	
		playerNb = mainTut.playerNb;
		cubeState = gameObject.GetComponent<CubeState>();
	}
	void Update () {
		if (once) {
			return;
		}
		if (!cubeState.isInCombo) {
			return;
		}
		StartCoroutine("WaitTime");
		once = true;
	}

	IEnumerator WaitTime() {
		yield return new WaitForSeconds(5f);
		mainTut.ChangeStep();
		Destroy(this);
	}

}
