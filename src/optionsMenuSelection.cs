/*
 * Drives a controller-navigated options screen whose rows are TextMesh labels: the player moves
 * between rows vertically and, on a game-options screen, cycles resolution, window-mode and
 * language strings horizontally. Awake sets up Rewired's system player with every joystick and
 * builds the resolution lists that Start and OnEnable then index. Choices sit in fields
 * (currentResolution, windowMode) and in checkbox states until an Apply method pushes them to
 * Screen, SoundManager, RumbleManager, LangParser and PlayerData and calls GameSave.Save. Cancel
 * either leaves at once or, when a confirm menu is set, runs WaitForConfirm, whose static isGoBack
 * flag makes Update ignore input until it ends. The canInput flag, cleared for a moment after each
 * stick move, paces repeats from a held stick.
 */
using UnityEngine;
using System.Collections;
using Rewired;

public class OptionsMenuSelection : MonoBehaviour {

    /// <summary>
    /// Default until Start or OnEnable replaces it with the saved size or the last entry of
    /// Screen.resolutions.
    /// </summary>
    private Vector2 currentResolution = new Vector2 (1920, 1080);
    /// <summary>
    /// True means windowed; every Screen.SetResolution call here passes its negation as the
    /// fullscreen flag.
    /// </summary>
    private bool windowMode = true;

    public GameObject startMenu;
    /// <summary>
    /// Row indices are fixed by ConfirmChoice and ApplyOptions: 0 opens control remapping, 1
    /// resolution, 2 window mode, 3 language, 4 music, 5 sound, 6 vibration.
    /// </summary>
    public GameObject[] options;
    /// <summary>
    /// Highlighted row; SelectNextOption wraps it so it stays within 0..options.Length-1.
    /// </summary>
    internal int currentIndex = 0;
    /// <summary>
    /// Position in whichever string array ChangeOption last cycled.
    /// </summary>
    private int currentOption;

    /// <summary>
    /// Overwritten in Awake from Screen.resolutions, so entry i names possibleResolutions[i];
    /// ChangeOption relies on that pairing.
    /// </summary>
    public string[] resolutions;
    /// <summary>
    /// Filled only by SetGameLanguages; its order must match the LangParser.SetLanguage chain in
    /// UpdateLanguage.
    /// </summary>
    private string[] languages;
    /// <summary>
    /// Index 0 stands for windowMode true and index 1 for false, both when shown and when chosen.
    /// </summary>
    public string[] windowModes;
    public string[] booleanValues;
    private Resolution[] possibleResolutions;

    /// <summary>
    /// When set, Cancel opens this dialog instead of leaving directly.
    /// </summary>
    public GameObject confirmMenu;

    /// <summary>
    /// Index picked by the last ChangeOption, used to choose the resolution and the window mode.
    /// </summary>
    private int finalOption = 0;

    /// <summary>
    /// Static, so every instance shares it; true while the confirm dialog is open, which blocks
    /// Update and stops rows 4-6 from toggling their checkbox in ConfirmChoice.
    /// </summary>
    internal static bool isGoBack = false;

    private bool isActive = true;
    /// <summary>
    /// Cleared by WaitForInput for 0.15 s after each stick move.
    /// </summary>
    private bool canInput = true;

    //Game Options
    public bool isGameOptions;
    public bool isControlsOptions;

    /// <summary>
    /// When set, told to recompute the aspect after every resolution change.
    /// </summary>
    public CameraFixAspect cameraAspect;

    //Rewired
    private Player _playerObject;
    
    // Initialize Rewired Player
    private void Awake ()
    {
        // Get the Rewired Player object for this player.
        _playerObject = ReInput.players.GetSystemPlayer ();

        // Assign each Joystick to this player
        Controller[] joysticksAssigned = ReInput.controllers.GetControllers (ControllerType.Joystick);

        // Skips assignment when no joystick array comes back.
        if (joysticksAssigned != null)
        {
            foreach (Rewired.Controller joystick in joysticksAssigned)
            {
                _playerObject.controllers.AddController (joystick, false);
            }
        }

        // Has to run before Start and OnEnable, which read possibleResolutions and resolutions.
        GetPossibleResolutions ();

        isActive = true;
    }
    
    void Start ()
    {

        if (options.Length > 0) {
            HighlightCurrent ();
        }

        // Builds the localized lists that horizontal changes on row 3 and UpdateLanguage read.
        SetGameLanguages ();
        SetWindowModes ();

        // A saved nonzero size wins; otherwise the last listed resolution is shown, e.g. a saved
        // 0x0 with a last entry of 1920x1080 shows "1920X1080".
        if (possibleResolutions.Length > 0) {
            int lastResData = possibleResolutions.Length - 1;
            Vector2 savedResolution = new Vector2 (PlayerData.chosenResolutionValueX, PlayerData.chosenResolutionValueY);

            if (savedResolution != Vector2.zero) {
                currentResolution = savedResolution;
            } else {
                currentResolution = new Vector2 (possibleResolutions [lastResData].width, possibleResolutions [lastResData].height);
            }
            // Uses the same "widthXheight" form as the resolutions entries, so ChangeOption can
            // find this label with IndexOf.
            options [1].GetComponent<TextMesh> ().text = currentResolution.x.ToString () + "X" + currentResolution.y.ToString ();
        }
    }

    void OnEnable ()
    {
        // Every enable reloads checkboxes, resolution and window mode from PlayerData, so changes
        // not yet applied are dropped.
        ResetOptionsWindowToSavedState();
    }
    
    void Update ()
    {
    
        // Exit this Menu
        //If on Options Menu
        if(!isGoBack){

            // With a confirm menu the choice is deferred to WaitForConfirm; without one the start
            // menu returns and the topmost object of this hierarchy is hidden.
            if (_playerObject.GetButtonDown ("Cancel") && isActive) {

                if(confirmMenu != null){
						
                    StartCoroutine("WaitForConfirm");
						
                }else{
                    startMenu.SetActive (true);
                    GameObject optionsScreen = this.gameObject.transform.root.gameObject;
                    if(optionsScreen != null)
                        optionsScreen.SetActive(false);

                }
            }

            // Checked after Cancel, so a screen with no rows can still be left.
            if (options.Length == 0) {
                return;
            }
        
            // Movement has to pass 0.4 either way; up moves to the previous row (-1), down to the
            // next (+1).
            if (canInput) {

                //If press Up
                if (_playerObject.GetAxisRaw ("MoveVertical") > 0.4f && isActive) {
                    SelectNextOption (-1);
                    // Holding the stick repeats about every 0.15 s, the length of the WaitForInput
                    // pause.
                    StartCoroutine ("WaitForInput");
                }//If press Down
                else if (_playerObject.GetAxisRaw ("MoveVertical") < -0.4f && isActive) {
                    SelectNextOption (1);
                    StartCoroutine ("WaitForInput");
                }
            }
            //If press X
            if (_playerObject.GetButtonDown ("Confirm")) {
                ConfirmChoice ();
                
            }

            //Option under certain cases so it doesnt break game
            if (canInput) {

                // Horizontal cycling works only on game-options screens and only for rows 1-3; on
                // other rows the input pause still starts.
                if (_playerObject.GetAxisRaw ("MoveHorizontal") > 0.4f && isGameOptions && isActive) {
                
                    switch (currentIndex) {
                        case 1:
                            // The flags tell ChangeOption to update currentResolution (resolution
                            // row) or windowMode (window row).
                            ChangeOption (1, resolutions, true);
                            break;

                        case 2:
                            ChangeOption (1, windowModes, false, true);
                            break;

                        case 3:
                            ChangeOption (1, languages);
                            break;
                    }
                

                    StartCoroutine ("WaitForInput");
                }
                else if (_playerObject.GetAxisRaw ("MoveHorizontal") < -0.4f && isGameOptions && isActive) {

                    switch (currentIndex) {
                        case 1:
                            ChangeOption (-1, resolutions, true);
                            break;

                        case 2:
                            ChangeOption (-1, windowModes, false, true);
                            break;

                        case 3:
                            ChangeOption (-1, languages);
                            break;
                    }

                    StartCoroutine ("WaitForInput");
                }
            }
        }
    }

   

    /// <summary>
    /// Shows the confirm dialog and waits frame by frame for Confirm or Cancel; both answers close
    /// it and leave the options screen, but only Confirm applies game options.
    /// </summary>
    IEnumerator WaitForConfirm ()
    {
        // Set first so that Update ignores all input from now until the dialog is closed.
        isGoBack = true;
        bool isConfirmed = false;

        //Activate visuals for confirm menu
        confirmMenu.SetActive (true);
        iTween.ScaleTo (confirmMenu.gameObject, iTween.Hash ("scale", new Vector3 (1, 1, 1), "time", .2f, "easetype", "easeOutBack"));

        // Input is read only after this wait, once the 0.2 s pop-in tween has played.
        yield return new WaitForSeconds (.3f);

        //Wait for choice
        while(!isConfirmed){


            //Pressed yes
            if (_playerObject.GetButtonDown ("Confirm")){

                // Shrink tween of 0.2 s, then a 0.4 s wait before hiding, so the animation
                // finishes first.
                iTween.ScaleTo (confirmMenu.gameObject, iTween.Hash ("scale", Vector3.zero, "time", .2f, "easetype", "easeInBack"));

                yield return new WaitForSeconds (.4f);

                confirmMenu.SetActive (false);
				
                if(isGameOptions == true){
                    // Applies every setting at once and saves.
                    ApplyOptions();

                }
				
                isConfirmed = true;
				
            }else if (_playerObject.GetButtonDown ("Cancel")){

                iTween.ScaleTo (confirmMenu.gameObject, iTween.Hash ("scale", Vector3.zero, "time", .2f, "easetype", "easeInBack"));
				
                yield return new WaitForSeconds (.4f);
			
                confirmMenu.SetActive(false);
                isConfirmed = true;
            }
			
            // Yields each frame so that GetButtonDown sees new presses.
            yield return null;
        }
        // Cleared before leaving, so input works again the next time this screen is opened.
        isGoBack = false;
        yield return null;

        //Leave the menu and then instantly close this one
        startMenu.SetActive (true);

        //Deactivate options
        GameObject optionsScreen = this.gameObject.transform.parent.gameObject.transform.parent.gameObject;

        optionsScreen.SetActive(false);

    }

    /// <summary>
    /// Paces repeated stick moves; calls in Update are gated on canInput, so these pauses never
    /// overlap.
    /// </summary>
    IEnumerator WaitForInput ()
    {
        canInput = false;
        yield return new WaitForSeconds (.15f);
        canInput = true;

    }

    //NORMAL MENU FUNCTIONALITY
    private void SelectNextOption (int value)
    {

        // Wraps at both ends: with 7 rows, 6 + 1 gives 0 and 0 - 1 gives 6.
        Singleton<SoundManager>.Instance.StartSound (Singleton<SoundManager>.Instance.selectSound);

        currentIndex += value;

        if (currentIndex >= options.Length) {

            currentIndex = 0;

        } else if (currentIndex < 0) {

            currentIndex = options.Length - 1;
        }

        HighlightCurrent ();
        Singleton<RumbleManager>.Instance.StartVibrate (_playerObject, 0.1f, 0.1f);

    }

    /// <summary>
    /// value is +1 or -1; currentOptions is the list for the current row; the flags choose which
    /// extra state follows the new index.
    /// </summary>
    private void ChangeOption (int value, string[] currentOptions, bool isResolution = false, bool isWindow = false)
    {

        Singleton<SoundManager>.Instance.StartSound (Singleton<SoundManager>.Instance.selectSound);

        // Steps from the entry the row shows; wraps the same way as the row index, e.g. -1 with 3 entries becomes 2.
        currentOption = System.Array.IndexOf (currentOptions, options [currentIndex].GetComponent<TextMesh> ().text);
        // A label not found in the list gives -1 from IndexOf: +1 then yields 0, and -1 yields -2,
        // which wraps to the last entry.
        currentOption += value;
        if (currentOption >= currentOptions.Length) {

            currentOption = 0;
        } else if (currentOption < 0) {

            currentOption = currentOptions.Length - 1;
        }

        // The row's label is the only record of the choice for the language row; UpdateLanguage
        // reads it back.
        options [currentIndex].GetComponent<TextMesh> ().text = currentOptions [currentOption];

        finalOption = currentOption;
        Singleton<RumbleManager>.Instance.StartVibrate (_playerObject, 0.1f, 0.1f);

        // finalOption indexes possibleResolutions directly, which works because resolutions was
        // built from it in the same order.
        if (isResolution) {

            // With a single resolution the index is forced to 0.
            if (possibleResolutions.Length == 1) {
                finalOption = 0;
            }else if(possibleResolutions.Length <1){
                return;
            }

            currentResolution = new Vector2 (possibleResolutions [finalOption].width, possibleResolutions [finalOption].height);
        }

        // Index 0 of windowModes means windowed.
        if (isWindow) {
            if (finalOption == 0) {
                windowMode = true;
            } else {
                windowMode = false;
            }
        }
    }

    /// <summary>
    /// Acts on the highlighted row. Row 0 applies everything and loads the ControlRemap scene
    /// through LoadingScreen. Rows 1 and 2 both call ApplyResolution, which applies size and window
    /// mode together. Rows 4-6 flip their checkbox, unless the confirm dialog is open, and then
    /// apply that one setting. Rows 1-6 do nothing outside a game-options screen.
    /// </summary>
    private void ConfirmChoice ()
    {
    
        OpenGameOptions ogo = options [currentIndex].GetComponent<OpenGameOptions> ();
    
        switch (currentIndex) {
            default:
                Debug.LogError ("[Options] You forgot a CASE. Fix it.");
                break;
                
            case 0:
                ApplyOptions ();
                Singleton<SoundManager>.Instance.StartSound (Singleton<SoundManager>.Instance.confirmSound);
                Singleton<LoadingScreen>.Instance.StartCoroutine ("LoadLevelScreen", "ControlRemap");
                break;
                    
                //Resolution
            case 1:
                if (isGameOptions) {
                    ApplyResolution ();
                }
                break;
                    
                //Window Mode
            case 2:
                if (isGameOptions) {
                    ApplyResolution ();
                }
                break;

                //Languages
        	case 3:
                if (isGameOptions) {
                    ApplyLanguages ();
                }
                break;

            case 4:
                if (isGameOptions) {
                    if(!isGoBack){
                        options[4].GetComponentInChildren<Checkbox>().SelectState();
                    }
                    ApplyMusic ();
                }
                break;

            case 5:
                if (isGameOptions) {
                    if(!isGoBack){
                        options[5].GetComponentInChildren<Checkbox>().SelectState();
                    }
                    ApplySound ();
                }
                break;

            case 6:
                if (isGameOptions) {
                    if(!isGoBack){
                        options[6].GetComponentInChildren<Checkbox>().SelectState();
                    }
                    ApplyVibration ();
                }
                break;
        }
    
    }

  
    void ApplyOptions ()
    {
        // currentResolution holds floats; they are rounded to whole pixels.
        int width = Mathf.RoundToInt (currentResolution.x);
        int height = Mathf.RoundToInt (currentResolution.y);
    
        Screen.SetResolution (width, height, !windowMode);
        // A zero width or height is followed by a second call at 640x480.
        if ((width == 0) || (height == 0)) {
            Screen.SetResolution (640, 480, !windowMode);
        }

        Debug.Log ("[Options] Resolution changed : " + width + " x " + height);

        // Reads the language from row 3's label.
        UpdateLanguage ();

        // Throughout this class the value passed on and saved is the negation of the checkbox's
        // isChecked.
        Singleton<SoundManager>.Instance.ToggleAllSounds (!options [5].GetComponentInChildren<Checkbox> ().isChecked);
        Singleton<SoundManager>.Instance.ToggleMusic (!options [4].GetComponentInChildren<Checkbox> ().isChecked);
        // Running vibrations are stopped before RumbleManager.isActive changes.
        Singleton<RumbleManager>.Instance.StopVibrateAll ();
        RumbleManager.isActive = !options [6].GetComponentInChildren<Checkbox> ().isChecked;

        PlayerData.musicOnOffValue = !options [4].GetComponentInChildren<Checkbox> ().isChecked;
        PlayerData.soundOnOffValue = !options [5].GetComponentInChildren<Checkbox> ().isChecked;
        PlayerData.vibrateOnOffValue = !options [6].GetComponentInChildren<Checkbox> ().isChecked;

        PlayerData.windowModeValue = windowMode;
        PlayerData.chosenResolutionValueX = width;
        PlayerData.chosenResolutionValueY = height;

        // Saved only after every PlayerData field has been set.
        GameSave.Save ();

        Debug.LogWarning ("[Options] Options Applied");

        if (cameraAspect != null) {
            cameraAspect.SetNewAspectRatio ();
        }
    }
    
    /// <summary>
    /// Applies size and window mode the same way ApplyOptions does and plays the confirm sound;
    /// sound, music, vibration and language are untouched.
    /// </summary>
    void ApplyResolution ()
    {
        int width = Mathf.RoundToInt (currentResolution.x);
        int height = Mathf.RoundToInt (currentResolution.y);

        Screen.SetResolution (width, height, !windowMode);
        if ((width == 0) || (height == 0)) {
            Screen.SetResolution (640, 480, !windowMode);
        }

        Debug.Log ("[Options] Resolution changed : " + width + " x " + height);

        PlayerData.windowModeValue = windowMode;
        PlayerData.chosenResolutionValueX = width;
        PlayerData.chosenResolutionValueY = height;

        GameSave.Save ();

        Singleton<SoundManager>.Instance.StartSound (Singleton<SoundManager>.Instance.confirmSound);

        if (cameraAspect != null) {
            cameraAspect.SetNewAspectRatio ();
        }

    }

    /// <summary>
    /// Switches LangParser to the language shown on row 3, refreshes texts, then saves.
    /// </summary>
    void ApplyLanguages ()
    {
    
        UpdateLanguage ();
        GameSave.Save ();

        Singleton<SoundManager>.Instance.StartSound (Singleton<SoundManager>.Instance.confirmSound);
    
    }

    /// <summary>
    /// Music, sound and vibration each have an Apply method that reads one checkbox, updates its
    /// system and PlayerData, saves, and plays the confirm sound.
    /// </summary>
    void ApplyMusic ()
    {
        Singleton<SoundManager>.Instance.ToggleMusic (!options [4].GetComponentInChildren<Checkbox> ().isChecked);
        PlayerData.musicOnOffValue = !options [4].GetComponentInChildren<Checkbox> ().isChecked;
        GameSave.Save ();

        Singleton<SoundManager>.Instance.StartSound (Singleton<SoundManager>.Instance.confirmSound);

    }

    void ApplySound ()
    {
        Singleton<SoundManager>.Instance.ToggleAllSounds (!options [5].GetComponentInChildren<Checkbox> ().isChecked);
        PlayerData.soundOnOffValue = !options [5].GetComponentInChildren<Checkbox> ().isChecked;
        GameSave.Save ();

        Singleton<SoundManager>.Instance.StartSound (Singleton<SoundManager>.Instance.confirmSound);

    }

    void ApplyVibration ()
    {
        Singleton<RumbleManager>.Instance.StopVibrateAll ();
        RumbleManager.isActive = !options [6].GetComponentInChildren<Checkbox> ().isChecked;
        PlayerData.vibrateOnOffValue = !options [6].GetComponentInChildren<Checkbox> ().isChecked;
        GameSave.Save ();

        Singleton<SoundManager>.Instance.StartSound (Singleton<SoundManager>.Instance.confirmSound);

    }

    //Use this to set the variables when starting the game up
    public static void ApplyOptionsFromSave ()
    {
        Singleton<SoundManager>.Instance.ToggleAllSounds (PlayerData.soundOnOffValue);
        Singleton<SoundManager>.Instance.ToggleMusic (PlayerData.musicOnOffValue);
        RumbleManager.isActive = PlayerData.vibrateOnOffValue;

        // A current resolution narrower than 640 or shorter than 480 is replaced by a 640x480
        // window.
        if((Screen.currentResolution.width < 640) || (Screen.currentResolution.height < 480)){
            Screen.SetResolution(640, 480, false);
        }

        Debug.LogWarning ("[Options] Options Applied From Save File");
    }

    /// <summary>
    /// Matches row 3's text against the localized names by position; text matching none of them
    /// leaves the language unchanged.
    /// </summary>
    void UpdateLanguage ()
    {
        string langString = options [3].GetComponent<TextMesh> ().text;

        if (langString == languages [0]) {
            LangParser.SetLanguage ("English");
        } else if (langString == languages [1]) {
            LangParser.SetLanguage ("French");
        } else if (langString == languages [2]) {
            LangParser.SetLanguage ("Russian");
        } else if (langString == languages [3]) {
            LangParser.SetLanguage ("Chinese");
        } else if (langString == languages [4]) {
            LangParser.SetLanguage ("Japanese");
        } else if (langString == languages [5]) {
            LangParser.SetLanguage ("German");
        } else if (langString == languages [6]) {
            LangParser.SetLanguage ("Italian");
        } else if (langString == languages [7]) {
            LangParser.SetLanguage ("Spanish");
        } else if (langString == languages [8]) {
            LangParser.SetLanguage ("Portugese");
        } else if (langString == languages [9]) {
            LangParser.SetLanguage ("Turkish");
        }


        // Every SetTextAtStart object in the scene redraws its text in the new language.
        SetTextAtStart[] setText = FindObjectsOfType<SetTextAtStart>();


        foreach (SetTextAtStart st in setText) {
            st.UpdateText ();
        }

        // The window-mode labels are localized, so they are rebuilt in the new language and
        // redrawn from the mode chosen.
        SetWindowModes ();
        if (windowMode == true) {
            options [2].GetComponent<TextMesh> ().text = windowModes [0];
        } else {
            options [2].GetComponent<TextMesh> ().text = windowModes [1];
        }
    }

    /// <summary>
    /// Colors every row black and then the current one white; currentIndex must be a valid row.
    /// </summary>
    public void HighlightCurrent ()
    {

        foreach (GameObject option in options) {
            option.GetComponent<TextMesh> ().color = Color.black;
        }

        options [currentIndex].GetComponent<TextMesh> ().color = Color.white;
    }

    /// <summary>
    /// Each entry is written as "widthXheight", e.g. 1920 by 1080 becomes "1920X1080".
    /// </summary>
    private void GetPossibleResolutions ()
    {
        possibleResolutions = Screen.resolutions;
        resolutions = new string[possibleResolutions.Length];
        for (int i = 0; i < possibleResolutions.Length; i++) {
            resolutions [i] = possibleResolutions [i].width.ToString () + "X" + possibleResolutions [i].height.ToString ();
        }
    }

    /// <summary>
    /// The ten names are read in whatever language LangParser has when Start runs; UpdateLanguage
    /// does not rebuild them.
    /// </summary>
    private void SetGameLanguages ()
    {
        languages = new string[10];

        languages [0] = LangParser.GetString ("OptionsLanguageSel1");
        languages [1] = LangParser.GetString ("OptionsLanguageSel2");
        languages [2] = LangParser.GetString ("OptionsLanguageSel3");
        languages [3] = LangParser.GetString ("OptionsLanguageSel4");
        languages [4] = LangParser.GetString ("OptionsLanguageSel5");
        languages [5] = LangParser.GetString ("OptionsLanguageSel6");
        languages [6] = LangParser.GetString ("OptionsLanguageSel7");
        languages [7] = LangParser.GetString ("OptionsLanguageSel8");
        languages [8] = LangParser.GetString ("OptionsLanguageSel9");
        languages [9] = LangParser.GetString ("OptionsLanguageSel10");

    }

    private void SetWindowModes ()
    {
        windowModes = new string[2];

        windowModes [0] = LangParser.GetString ("OptionsWindowMode1");
        windowModes [1] = LangParser.GetString ("OptionsWindowMode2");
    }

    /// <summary>
    /// Runs on each enable and shows PlayerData's stored values on the rows.
    /// </summary>
    private void ResetOptionsWindowToSavedState ()
    {

        // SelectState is called after each assignment to isChecked.
        options [4].GetComponentInChildren<Checkbox> ().isChecked = PlayerData.musicOnOffValue;
        options [4].GetComponentInChildren<Checkbox> ().SelectState ();

        options [5].GetComponentInChildren<Checkbox> ().isChecked = PlayerData.soundOnOffValue;
        options [5].GetComponentInChildren<Checkbox> ().SelectState ();

        options [6].GetComponentInChildren<Checkbox> ().isChecked = PlayerData.vibrateOnOffValue;
        options [6].GetComponentInChildren<Checkbox> ().SelectState ();

        // As in Start, a zero saved value means nothing was saved yet: the last entry of Screen.resolutions is shown.
        currentResolution = new Vector2 (PlayerData.chosenResolutionValueX, PlayerData.chosenResolutionValueY);
        if (currentResolution == Vector2.zero && possibleResolutions.Length > 0) {
            currentResolution = new Vector2 (possibleResolutions [possibleResolutions.Length - 1].width, possibleResolutions [possibleResolutions.Length - 1].height);
        }

        for (int i = 0; i < resolutions.Length; i++) {
            options [1].GetComponent<TextMesh> ().text = currentResolution.x.ToString () + "X" + currentResolution.y.ToString ();
        }

        // On the first enable this runs before Start, so windowModes has to be built here before
        // row 2 is written.
        SetWindowModes ();

        if (PlayerData.windowModeValue == false) {
            options [2].GetComponent<TextMesh> ().text = windowModes [1];
            windowMode = false;
        } else {
            options [2].GetComponent<TextMesh> ().text = windowModes [0];
            windowMode = true;
        }

    }


}
