/*
 * Advances the root tutorial one step once the cube joins a combo, or two steps if it is already
 * tagged Solidified, then removes itself so it fires once.
 */
using UnityEngine;

public class GoToStep3 : MonoBehaviour {
	int playerNb;
	MainTutorial mainTut;
	CubeState cubeState;

	void Awake() {
		mainTut = transform.root.gameObject.GetComponent<MainTutorial>();	
		playerNb = mainTut.playerNb;
		cubeState = gameObject.GetComponent<CubeState>();
	}
	void Update () {
		if (!cubeState.isInCombo && !gameObject.CompareTag("Solidified")) {
			return;
		}
		if (gameObject.CompareTag("Solidified")) {
			mainTut.ChangeStep();
			mainTut.ChangeStep();
			Destroy(this);
		} else {
			mainTut.ChangeStep();
			Destroy(this);
		}
		
	}
}
