/*
 * Sends the player back one menu. On enable every joystick is added to the system player, and each
 * frame a Cancel press loads the multiplayer or solo previous scene, chosen by
 * PlayerDataLocal.modePick. Cancel is ignored while any LevelUnlocker reports isLevelUnlock.
 */
using UnityEngine;
using Rewired;

public class GoBackToPreviousMenu : MonoBehaviour {
	public string soloPreviousLevelName;
	public string multiPreviousLevelName;
	private Player _playerObject;
	public LevelUnlocker[] LevelUnlockers;
	private void OnEnable() {
		_playerObject = Rewired.ReInput.players.GetSystemPlayer();
		Controller[] joys = Rewired.ReInput.controllers.GetControllers(ControllerType.Joystick);
		if (joys !=null) {
			foreach(Controller c in joys){
				_playerObject.controllers.AddController(c, false);
			}
		}
	}
	void Update () {
		if (GetUnlockingStatus()) {return;}
		if (_playerObject.GetButtonDown("Cancel")){
			// Mode value 0 takes the multiplayer scene; any other mode takes the solo one.
			if (PlayerDataLocal.modePick == 0) {
				LoadingScreen.Instance.StartCoroutine("LoadLevelScreen",multiPreviousLevelName);
			}else {
				LoadingScreen.Instance.StartCoroutine("LoadLevelScreen",soloPreviousLevelName);
			}
		}
	}
	
	public void LoadOtherLevel () {
		LoadingScreen.Instance.StartCoroutine("LoadLevelScreen","MainMenu");
	}

	private bool GetUnlockingStatus() {
		// With no unlockers assigned, nothing blocks Cancel.
		if (LevelUnlockers == null) {
			return false;
		}
		foreach(LevelUnlocker unlocker in LevelUnlockers) {
			if (unlocker.isLevelUnlock) {return true;}
		}
		return false;
	}
}
