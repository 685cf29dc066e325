using UnityEngine;
using System.Collections;
using Rewired;

/// <summary>
/// Options menu with three rows: game mode, its setting and the round count. Left/right changes the
/// highlighted row's value, up/down moves between rows, and Confirm saves the choices and loads the
/// level selection scene.
/// </summary>
public class MultiOptions : MonoBehaviour {

	public TextMesh[] selections;			//Options menu selections [Game mode and sub menu option]
	public TextMesh gameMode;               //Game mode name (TextMesh)
	public string[] gameModes;              //String containing multiple game mode names
	public TextMesh subOption;              //Game mode suboption
	public string[] subOptions;             //String containing suboptions
	public TextMesh subOptionValue;         //Suboption value
	public string[] subOptionsValues;       //String containing suboption values
	public TextMesh setting;                //Selected setting value
    public TextMesh roundSetting;           //How many rounds to play before majority

	private Player _playerObject;           //Rewired player object reference
	private int currentSelected;			//Currently highlighted option (0 = game mode/ 1 = suboption)
    private int currentSubOption;           //Currently highlighted suboption
    private int currentMode;                //Currently highlighted game mode option [x2 for two values to choose from *int/max]

    /// <summary>
    /// Static so the value survives the scene load. It holds a difficulty index 0-2 in mode 2, or
    /// the parsed seconds or points in modes 0 and 1 once Confirm is pressed.
    /// </summary>
    public static int chosenSetting;		//Currently selected setting to load by the LevelManager (useful to save between scenes)
    public static int[] chosenGameOptions;  //Groups all user selected options

    public GameObject MonstersMenu;

    public static int chosenGameMode = 0;

    /// <summary>
    /// Cleared by the WaitForInput coroutines, so a held stick moves only one step per delay
    /// instead of one step per frame.
    /// </summary>
    private bool canInput = true;           //Check for input send speed
	/// <summary>
	/// Shrinks by 1.1x on each held repeat of a setting change and returns to startWait when the
	/// stick is centred, e.g. 0.2 then 0.18 then 0.165 seconds.
	/// </summary>
	private float waitTime = 0.2f;          //set the speed for options to speed up to scroll
	private float startWait = 0.2f;         //set the start delay to go faster

	void Awake(){
		_playerObject = ReInput.players.GetSystemPlayer(); //Rewired player object initialisation
		Controller[] joysticks = ReInput.controllers.GetControllers(ControllerType.Joystick); //Get joystick controllers
		// Joysticks are added without removing them from other players, so the system player reads
		// every connected pad.
		if (joysticks != null) foreach(var c in joysticks) _playerObject.controllers.AddController(c, false); //Attach the controllers to the system player
	}

	/*---- START METHODS ----*/
	void Start(){
        HighlightCurrent(selections);                               //Select first option and start the selection colors
		// currentMode starts at 0, so adding 2 starts the menu on mode 2. The wrap to 0 applies
		// only when gameModes holds fewer than three entries.
		StartMode(2);                                               //start on a default option (2 in range[0-2])
	}

	void StartMode(int mode){
		// Adds to currentMode rather than assigning, so calling this twice would step the mode
		// again instead of resetting it.
		currentMode += mode;                                                //Starting mode parameter value (if modes are more than 3 extra modes have to be defined)
		if (currentMode >= gameModes.Length) currentMode = 0;               //If the value is bigger than num of gameModes go back to 0
		gameMode.text = LangParser.GetString(gameModes [currentMode]);      //Change the text for the mode UI element
		subOption.text = LangParser.GetString(subOptions [currentMode]);    //Change the text for the suboption UI element
        
		// The numeric defaults go into selections[1], and later steps parse that text with
		// int.Parse. In mode 2 it holds a localized word, so only modes 0 and 1 may parse it.
		if (currentMode == 0) selections [1].text = "60";               //currentMode: 0 means system defaults to 60 secs, 1 to 100 points, 2 to normal; if current mode is 0 then set sub menu 60 for readability
		if (currentMode == 1) selections [1].text = "100";
		if (currentMode == 2) {
            selections[1].text = LangParser.GetString("Normal");
            // In mode 2, Confirm keeps chosenSetting as it is, so Normal (1) needs to be stored
            // here before any input arrives.
            chosenSetting = 1;                                          //Set default for 'Normal mode' mode event= Normal
		}
	}

	/*---- UPDATE METHODS ----*/
	void Update(){
		// Runs outside the canInput check, so Confirm works even while the navigation delay is
		// active.
		DoOption();  //Confirm toggle buton method
		if (canInput) { //Input is blocked while an input delay is running
			NavigationUp();   
			NextModeInput();  
			ChangeSettingInput(); 
		}
	}

	void NextModeInput(){
		if (currentSelected == 0) { //If game mode is selected (0)

			// The 0.4 dead zone keeps a resting or slightly drifting stick from changing the mode.
			if (_playerObject.GetAxisRaw ("MoveHorizontal") < - 0.4f) { //Check input[x] < 0.4 delay
				Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.selectSound, false); //Play sound for input
               
				currentMode--;                                  //Minus 1 to display the game mode
				// Wraps around, so pressing left from the first mode shows the last one.
				if (currentMode < 0) currentMode = gameModes.Length - 1; //Reset to the highest value and display
				gameMode.text = LangParser.GetString(gameModes [currentMode]);   //Display game mode on GUI
				subOption.text = LangParser.GetString(subOptions [currentMode]); //Display sub option type on GUI
				// Switching modes resets the setting text to that mode's default. The
				// 60/100/Normal values here must match StartMode.
				if (currentMode == 0) selections [1].text = "60";                //Based on the game mode choice set sub value to a first option if on game mode rounds based on seconds therefor 60
				if (currentMode == 1) selections [1].text = "100";              //Based on the game mode choice set sub value to a first option i  game mode rounds based on points therefor 100
				if (currentMode == 2) {                                     //Based on the game mode choice set sub value to a first option
					selections [1].text = LangParser.GetString("Normal");
					chosenSetting = 1;                                      //Normal shown is Normal confirmed, as in StartMode
                }
				AnimateMenuOption(gameMode.gameObject);                 //send gameMode to animate emphasis
                StartCoroutine("WaitForInput");
			} else if (_playerObject.GetAxisRaw ("MoveHorizontal") > 0.4f) { //Check input[x] < 0.4 delay
				Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.selectSound, false); //Play sound for input
				currentMode++;                                      //Add 1 to display the game mode
				if (currentMode >= gameModes.Length) currentMode = 0; //Reset to 0
				gameMode.text = LangParser.GetString(gameModes [currentMode]);  //Display game mode on GUI
				subOption.text = LangParser.GetString(subOptions [currentMode]); //Display sub option type on GUI
				if (currentMode == 0) selections [1].text = "60";                //Based on the game mode choice set sub value to a first option if on game mode rounds based on seconds therefor 60
				if (currentMode == 1) selections [1].text = "100";              //Based on the game mode choice set sub value to a first option i game mode rounds based on points therefor 100
				if (currentMode == 2) {                                     //Based on the game mode choice set sub value to a first option
					selections [1].text = LangParser.GetString("Normal");
					chosenSetting = 1;
				}
				AnimateMenuOption(gameMode.gameObject);                 //send gameMode to animate emphasis
                StartCoroutine("WaitForInput");
			}
		}
	}

	void ChangeSettingInput(){
		
		if (currentSelected == 1) { //If settings options are selected (1)
			if (_playerObject.GetAxisRaw ("MoveHorizontal") < - 0.4f) { //Check input[x] < 0.4 delay
				Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.selectSound, false); //Play sound for input
				if (currentSelected == 1) {                 //Double checking for current menu selection(0 game mode/1 settings)
					if (currentMode == 0) {                 //If current mode (gameMode) is seconds based
						// The new value is computed from selections[1].text and written to
						// setting.text. Repeated presses only step further while both refer to the
						// same TextMesh.
						int settingText = int.Parse (selections [1].text); //Get a setting value in parsed format
						settingText -= 30;                  //Subtract 30 secs from settings [30-999]
						// Lower limit of 30 seconds, e.g. 60 becomes 30 and stays at 30.
						if (settingText < 30) settingText = 30; //Reset min limit and save in variable as INT
						setting.text = settingText.ToString(); //Convert back to STRING and save to settings display
					} 
					if (currentMode == 1) {                 //If current mode (gameMode) is points based
						int settingText = int.Parse (selections [1].text); //Get a setting value in parsed format
						settingText -= 100;                 //Subtract 100 points from settings [100-5000]
						// Lower limit of 50 points, so stepping 100 down by 100 gives 50 rather
						// than 0.
						if (settingText < 50) settingText = 50;    //Reset min limit and save in variable as INT
						setting.text = settingText.ToString(); //Convert back to STRING and save to settings display
					} 					
					if (currentMode == 2) {                 //If current mode (gameMode) is mission based
						// Starts at Normal (1) in case the displayed text matches none of the
						// three localized names.
						int currentValue = 1;               //Ease of access for-loop for difficulty modes, controllable [1 -> change to -1 if needed] 
                        if (setting.text == LangParser.GetString("Easy")) currentValue = 0;
						else if (setting.text == LangParser.GetString("Normal")) currentValue = 1;
						else if (setting.text == LangParser.GetString("Hard")) currentValue = 2;
						currentValue--;                     //Decrease by 1 based on input condition
						// Wraps from Easy to Hard, so the three difficulties cycle in a loop.
						if (currentValue < 0) currentValue = 2; //Reset to highest value in range
                        if (currentValue == 0) setting.text = LangParser.GetString("Easy");
						else if (currentValue == 1) setting.text = LangParser.GetString("Normal");
						else if (currentValue == 2) setting.text = LangParser.GetString("Hard"); 
						chosenSetting = currentValue;       //Set the value to the proper settings
					}
					AnimateMenuOption(setting.gameObject);  //Send the setting options to get animated
                    // Uses the accelerating delay, so holding the stick scrolls through values
                    // faster and faster.
                    StartCoroutine("WaitForInputAccelerate");
				}
                
                
			} else if (_playerObject.GetAxisRaw("MoveHorizontal")>0.4f) { //Did not comment the rest since it's same as the opposite
				Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.selectSound, false);
				
				if ( currentSelected == 1){
					if (currentMode == 0){
						int settingText = int.Parse(selections[1].text);
						settingText+=30;
						// Upper limit of 999 seconds, e.g. 990 plus 30 becomes 999.
						if (settingText > 999) settingText = 999; 
						setting.text = settingText.ToString();
					} 

					if (currentMode == 1){
						int settingText = int.Parse(selections[1].text);
						settingText+=100;
						// Steps back to the normal grid after the 50 minimum: 50 plus 100 becomes
						// 100, not 150.
						if (settingText == 150)settingText =100;
						// Upper limit of 5000 points.
						if (settingText > 5000) settingText = 5000; 
						setting.text = settingText.ToString();
					} 
					
					if (currentMode == 2){
						int currentValue = 1;
                        if (setting.text == LangParser.GetString("Easy")) currentValue = 0;
                        else if (setting.text == LangParser.GetString("Normal")) currentValue = 1;
                        else if (setting.text == LangParser.GetString("Hard")) currentValue = 2;
						currentValue++;
						if (currentValue > 2) currentValue = 0;
                        if (currentValue == 0) setting.text = LangParser.GetString("Easy");
                        else if (currentValue == 1) setting.text = LangParser.GetString("Normal");
                        else if (currentValue == 2) setting.text = LangParser.GetString("Hard");
						chosenSetting = currentValue;
					}
					AnimateMenuOption(setting.gameObject);
                    StartCoroutine("WaitForInputAccelerate");
				}
			} else if (_playerObject.GetAxisRaw("MoveHorizontal") == 0){
				// Only an exactly centred axis resets the acceleration. Values between 0 and 0.4
				// leave waitTime as it is.
				waitTime = startWait; //Reset the scrolling speed
			}
		} else if (currentSelected == 2) {
            if (_playerObject.GetAxisRaw("MoveHorizontal") < -0.4f) { //Did not comment the rest since it's same as the opposite
                Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.selectSound, false);


				// Reads from selections[2] and writes to roundSetting, so those two need to be the
				// same TextMesh for the steps to add up.
				int settingText = int.Parse(selections[2].text);
				settingText -= 1;
				if (settingText < 1) settingText = 1;
				roundSetting.text = settingText.ToString();
				

				
				AnimateMenuOption(roundSetting.gameObject);
				StartCoroutine("WaitForInput");
            } else if (_playerObject.GetAxisRaw("MoveHorizontal") > 0.4f) {
                Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.selectSound, false);


				int settingText = int.Parse(selections[2].text);
				settingText += 1;
				if (settingText > 3) settingText = 3;
				roundSetting.text = settingText.ToString();
			
				
				AnimateMenuOption(roundSetting.gameObject);
				StartCoroutine("WaitForInput");
            }
			
		} 
	}

	void AnimateMenuOption(GameObject target){
		// Stopping the tween first and resetting the scale to 1 keeps repeated punches from
		// stacking and leaving the text permanently scaled.
		iTween.Stop(target.gameObject); // If an animation in progress already stop it
		target.transform.localScale = Vector3.one; //Reset to 1 before start the animation
		iTween.PunchScale(target.gameObject, new Vector3(1, 1, 1), 0.3f); //Animate the tweening for an emphasis effect on the game mode

	}

	/*---- NAVIGATION METHODS ----*/
	void NavigationUp(){
		if (_playerObject.GetAxisRaw("MoveVertical")>0.4f){ //0.4 delay so we know 'you mean to move upt'
			Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.selectSound, false); //Play sound on movement
			SelectNextOption(-1); //Drop one off since we moved up
            StartCoroutine("WaitForInput");
		}else if (_playerObject.GetAxisRaw("MoveVertical")<-0.4f){ //0.4 delay so we know 'you mean to move upt'
			Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.selectSound, false); //Play sound on movement
			SelectNextOption(1); //Add one next since we moved down
            StartCoroutine("WaitForInput");
        }
	}

    private IEnumerator WaitForInput()
    {
        canInput = false;
        yield return new WaitForSeconds(startWait);
        canInput = true;
    }

    IEnumerator WaitForInputAccelerate() //Input delay that gets shorter with each repeat
    {
        canInput = false;
        yield return new WaitForSeconds(waitTime);
        // Dividing by 1.1 never reaches zero, but after many repeats the delay falls under one
        // frame.
        waitTime = waitTime / 1.1f;
        canInput = true;
    }

    void DoOption() //Confirm toggle method for the final player decision
    { 
		if (_playerObject.GetButtonDown("Confirm")) //Confirm input event
		{
			Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.confirmSound, false); //Confirmation input sound
			chosenGameMode = currentMode;                              //Get the chosen game mode from the current selection
            // Modes 0 and 1 store the number shown as the setting. In mode 2 that text is a
            // difficulty word, so it is not parsed.
            if (chosenGameMode != 2) chosenSetting = int.Parse(setting.text); //If game mode is point or seconds based process the settings value
            PlayerDataLocal.roundType = chosenGameMode;
            PlayerDataLocal.roundOption = chosenSetting;
            PlayerDataLocal.difficulty = setting.text;      
            foreach (string key in new string[] { "Easy", "Normal", "Hard" }) if (setting.text == LangParser.GetString(key)) PlayerDataLocal.difficulty = key; //Store the difficulty key, not its translation
            PlayerDataLocal.roundNumber = int.Parse(roundSetting.text);

            // The save has to come after every PlayerDataLocal field is set, and before the level
            // selection scene starts loading.
            GameSave.Save();

            Singleton<LoadingScreen>.Instance.StartCoroutine("LoadLevelScreen", "LevelSelection2");
		}
	}

	void SelectNextOption(int value){ //Updating the GUI based on the player input 
		Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.selectSound, false); //Play sound
		int newSelection = currentSelected + value;              //Get value based on player selection

		// Wraps in both directions, so moving down from the last row goes back to the first one.
		if (newSelection >= selections.Length) {                //If value is above or below the range reset to first or last option
			newSelection = 0;
		} else if (newSelection < 0){
			newSelection = selections.Length - 1;
		}

		currentSelected = newSelection;                         //Update GUI
		HighlightCurrent(selections);                           //Change colors and emphasize current mode
	}

	/// <summary>
	/// Dims every entry and shrinks it to scale 1, then brightens the current one and grows it to
	/// 1.2. The index must be within the array.
	/// </summary>
	void HighlightCurrent(TextMesh[] meshArray){ //Method for updating
		foreach(TextMesh tm in meshArray){
			tm.color = new Color(1,1,1,0.5f);
			iTween.ScaleTo(tm.gameObject, new Vector3(1,1,1), 0.3f);
		}
		meshArray[currentSelected].color = Color.white;
		iTween.ScaleTo(meshArray[currentSelected].gameObject, new Vector3(1.2f,1.2f, 1.2f), 0.3f);
	}

	

}
