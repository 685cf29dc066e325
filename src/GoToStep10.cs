using UnityEngine;

public class GoToStep10 : MonoBehaviour {
	public CharacterSelection mainCharSelect;
	public MainTutorial[] mainTuts;
	public GameObject[] charSelect;
	public GameObject[] backgrounds;
	public GameObject finalBackground;

	int firstDone = -1;
	// Update is called once per frame
	void Update () {
		CheckPlayersReady();
	}

	/// <summary>
	/// Fires once, when enough players are done, on the tutorial of the first one done.
	/// </summary>
	void CheckPlayersReady() {
		if (GetPlayersNb() >= mainCharSelect.numberOfPlayers && mainCharSelect.numberOfPlayers != 0) {
			// firstDone holds a player number used as an array index, so mainTuts must be ordered
			// by player number.
			mainTuts[firstDone].ChangeStep();
			DeactivateAllCharSelect();
			mainCharSelect.RemoveZeros();
			Destroy(this);
		}
	}

	int GetPlayersNb() {
		int count = 0;
		foreach (MainTutorial mainTut in mainTuts) {
			if (mainTut.isDone) {
				count++;
				if (firstDone == -1) {
					firstDone = mainTut.playerNb;
				}
			} 
		}
		return count;
	}

	void DeactivateAllCharSelect() {
		foreach (GameObject sel in charSelect) {
			sel.SetActive(false);
		}
		foreach (GameObject back in backgrounds) {
			back.SetActive(false);
		}
		finalBackground.SetActive(true);
	}
}
