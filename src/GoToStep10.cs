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
	/// Fires every frame while enough players are done, so ChangeStep can repeat.
	/// </summary>
	void CheckPlayersReady() {
		if (GetPlayersNb() >= mainCharSelect.numberOfPlayers && mainCharSelect.numberOfPlayers != 0) {
			// firstDone holds a player number used as an array index, so mainTuts must be ordered
			// by player number.
			mainTuts[firstDone].ChangeStep();
			DeactivateAllCharSelect();
			mainCharSelect.RemoveZeros();
		}
	}

	int GetPlayersNb() {
		int count = 0;
		foreach (MainTutorial mainTut in mainTuts) {
			if (mainTut.isDone) {
				count++;
			} 
			// Only the first tutorial's player number is recorded, whether or not it is done.
			if (firstDone == -1) {
				firstDone = mainTut.playerNb;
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
