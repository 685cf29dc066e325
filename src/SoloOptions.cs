using UnityEngine;
using System.Collections;
using Rewired;

/// <summary>
/// Single-player difficulty menu. Left/right cycles Easy, Normal and Hard on the first row, and
/// Confirm saves the difficulty and loads the level selection scene.
/// </summary>
public class SoloOptions : MonoBehaviour {

	public TextMesh[] selections;           //Game mode selections for UI
	private int currentSelected;            //Currently selected game mode
    private int currentMode;                //Toggle options for selection (income range as parameter is set below)

    public string[] options;                //String containing multiple options for difficulty
    public TextMesh difficultyText;         //Show difficulty as text


	private Player _playerObject;           //Rewired player object
    private bool canInput = true;           //Check for input

	void Awake(){
		_playerObject = ReInput.players.GetSystemPlayer(); //Rewired player initialisation
		Controller[] joysticks = ReInput.controllers.GetControllers(ControllerType.Joystick); //Get joystick controllers
		if (joysticks != null) foreach(var c in joysticks) _playerObject.controllers.AddController(c, false); //Attach all controllers
		// Index 0 is Easy. The text shown in difficultyText is not set here, so it comes from the
		// scene until the first input.
		currentMode = 0; //set 'easy' mode as default difficulty
	}

    void OnEnable() { //Method executes when game mode loads or re-loads
        // Runs on every enable, so the highlight matches currentSelected again when the menu is
        // reopened.
        HighlightCurrent(selections); // highlight all game mode options (set colors)
	}

	void Update(){
	    if (canInput) { //Check for input
            NavigationInput(); //Execute input method
		}
	}

	void NavigationInput(){
        
        // Difficulty changes only while the first row is highlighted.
        if (_playerObject.GetAxisRaw("MoveHorizontal") < - 0.4f && currentSelected == 0) { //Check input[x] < 0.4 delay
            Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.selectSound, false); //Play sound for input
            //Left or right navigation (by keyboard, controller, custom)
            currentMode--;                              //Decrease by 1 options selection (change selected options)
            
            // Wraps to options.Length - 1. Only indices 0-2 have a display name, so options should
            // hold three entries.
            if (currentMode < 0) {
                //End of list, reset
                currentMode = options.Length - 1;           //Sets current option to the highest option value
            } 
            
            if (currentMode == 0) {
                difficultyText.text = LangParser.GetString("Easy");                  //Based on input show under game toggle options
            } else if (currentMode == 1) {
                difficultyText.text = LangParser.GetString("Normal");
            } else if (currentMode == 2) {
                difficultyText.text = LangParser.GetString("Hard");
            }
            
			iTween.PunchScale(difficultyText.gameObject, new Vector3(1,1,1), 0.4f); //Animate effect for emphasis 
            StartCoroutine("WaitForInput"); //Input delay 0.15 sec

		} else if (_playerObject.GetAxisRaw ("MoveHorizontal") > 0.4f && currentSelected == 0) {
			Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.selectSound, false); //Same method as above, except options are incremented one by one

            //Left or right navigation (by keyboard, controller, custom)
            currentMode++;
            if (currentMode >= options.Length) {
                //End of list, reset
                currentMode = 0;
            } 
            
            if (currentMode == 0) {
                difficultyText.text = LangParser.GetString("Easy");
            } else if (currentMode == 1) {
                difficultyText.text = LangParser.GetString("Normal");
            } else if (currentMode == 2) {
                difficultyText.text = LangParser.GetString("Hard");
            }

            iTween.PunchScale(difficultyText.gameObject, new Vector3(1,1,1), 0.4f);
            StartCoroutine("WaitForInput");
        }





        if (_playerObject.GetAxisRaw("MoveVertical")>0.4f){ //Up - Down navigation for selection (keyboard, controller, custom)
			Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.selectSound, false);
            currentSelected--;

            // Only the negative check can fire after a decrement. The second branch is kept for
            // symmetry with the increment case.
            if (currentSelected < 0) {
                //Circle up to down
                currentSelected = selections.Length - 1;
            } else if (currentSelected >= selections.Length) {
                //Circle down to up
                currentSelected = 0;
            }
			HighlightCurrent(selections); //Updates selected game mode (colors for UI)

			iTween.PunchScale(selections[currentSelected].gameObject, new Vector3(1,1,1), 0.4f); //Animate selection for emphasis
			StartCoroutine("WaitForInput"); //Input delay 0.15 sec
            
		}else if (_playerObject.GetAxisRaw("MoveVertical")<-0.4f){ // Same as above, except options are increased by 1
			Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.selectSound, false);
            currentSelected++;

            if(currentSelected < 0) {
                //Circle up to down
                currentSelected = selections.Length - 1;
            } else if(currentSelected >= selections.Length) {
                //Circle down to up
                currentSelected = 0;
            }            
			HighlightCurrent(selections);

            iTween.PunchScale(selections[currentSelected].gameObject, new Vector3(1,1,1), 0.4f);
			StartCoroutine("WaitForInput");
		}
		// Checked inside NavigationInput, so Confirm is ignored while the input delay is running.
		if (_playerObject.GetButtonDown("Confirm")) //Confirm toggle options (keyboard: Enter/ custom controller: A)
        {
            if (currentMode == 0) {
                PlayerDataLocal.difficulty = "Easy";                      //Sets Difficulty based on the chosen settings
            }
            else if (currentMode == 1)
            {
                PlayerDataLocal.difficulty = "Normal";
            }
            else if (currentMode == 2)
            {
                PlayerDataLocal.difficulty = "Hard";
            }

            // roundType 2 is the difficulty-based mode, matching game mode 2 in MultiOptions.
            PlayerDataLocal.roundType = 2;		//Single player uses round type 2

            GameSave.Save();
            Singleton<LoadingScreen>.Instance.StartCoroutine("LoadLevelScreen", "LevelSelection2");
            // Blocks further input so a second Confirm cannot start another load in the meantime.
            StartCoroutine("WaitForInput");
        }

	}

    private IEnumerator WaitForInput() //Methodfor input checking
    {
        canInput = false;
        yield return new WaitForSeconds(0.15f);
        canInput = true;
    }

	




	void SelectNextOption(int value){
		Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.selectSound, false);
		int newSelection = currentSelected + value;
        
        if (newSelection >= selections.Length) {
            newSelection = 0;
        } else if (newSelection < 0){
            newSelection = selections.Length - 1;
        }

        currentSelected = newSelection;
        HighlightCurrent(selections);
	}

	void HighlightCurrent(TextMesh[] meshArray){
		foreach(TextMesh tm in meshArray){
			tm.color = new Color(1,1,1,0.5f);
			iTween.ScaleTo(tm.gameObject, new Vector3(1,1,1), 0.3f);
		}
		meshArray[currentSelected].color = Color.white;
		iTween.ScaleTo(meshArray[currentSelected].gameObject, new Vector3(1.2f,1.2f, 1.2f), 0.3f);
	}

}
