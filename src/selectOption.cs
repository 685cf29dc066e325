/*
 * Runs one page of the front-end menu (start, options, high scores or credits, chosen by the bool
 * flags) for Rewired's system player. Each enable resets the highlight and starts the matching
 * Activate coroutine, which hides the other pages and, a frame later, shows this object's
 * renderers and sets currentMenuPage. While the object is enabled, a looping coroutine reads the
 * vertical stick to move the highlight through allOptions. On the start page Confirm loads a scene
 * through LoadingScreen, opens another page or quits, depending on currentIndex. Cancel on any
 * other page returns to the main page.
 */
using UnityEngine;
using System.Collections;
using Rewired;

public class SelectOption : MonoBehaviour {

    public bool StartMenu = true;
    public bool OptionMenu;
    public bool HighScoreMenu;
    public bool CreditsMenu;

    public GameObject[] menuPages;
    public GameObject gameLogo;
    public TextMesh[] allOptions;
    /// <summary>
    /// Shared by GetMenuItemIndex, which moves it, and MenuAction, which acts on it.
    /// </summary>
    int currentIndex = 0;
    int currentFullScreen = 0;
    int currentScreenResolution = 0;
    int currentRefresh = 0;
    int currentVertical = 0;
    public GameObject leftArrow;
    public GameObject rightArrow;
    bool isActivated = false;
    /// <summary>
    /// This object's renderers and those of its children, gathered again in Start and OnEnable.
    /// </summary>
    MeshRenderer[] elements;
    /// <summary>
    /// Set by the Activate coroutines: 0 start, 1 options, 2 high scores, 3 credits; Cancel only
    /// acts when it is not 0.
    /// </summary>
    int currentMenuPage = 0;
    bool buttonH = false;
    /// <summary>
    /// Latch so that one stick push moves the highlight once.
    /// </summary>
    bool buttonV = false;

    public Color selectedColor = new Color (1f, 1f, 1f, 1f);
    public Color normalColor = new Color (1f, 1f, 1f, 0.5f);

    int currentMaster = 11;
    int currentMusic = 11;
    int currentSound = 11;
    int inputID = 4;

    //Rewired
    private Player _playerObject;
    private Controller[] _allJoysticks;

    void Awake(){

        _playerObject = ReInput.players.GetSystemPlayer ();
        CheckForControllers ();
    }

    /// <summary>
    /// Also called every Update, so joysticks connected later get assigned.
    /// </summary>
    void CheckForControllers(){

        _allJoysticks = ReInput.controllers.GetControllers (ControllerType.Joystick);

        if (_allJoysticks != null)
        {
            foreach (Controller joystick in _allJoysticks)
            {
                _playerObject.controllers.AddController (joystick, false);
            }
        }

    }
	
	/// <summary>
	/// Unity calls OnEnable before Start on the first enable, so the Activate coroutines get
	/// started again here; the renderers hidden at the end reappear when a coroutine resumes a
	/// frame later.
	/// </summary>
	void Start () {

        ResetBaseState();
        if(allOptions.Length > 0){
		    allOptions[0].color = selectedColor;
        }


        elements = this.gameObject.GetComponentsInChildren<MeshRenderer>();

        if(OptionMenu == true){
            StartCoroutine("ActivateOptionsMenu");
        }

        if(StartMenu == true){
            StartCoroutine("ActivateStartMenu");
        }

        if(HighScoreMenu){
            StartCoroutine("ActivateHighScoreMenu");
        }

        if(CreditsMenu){
            StartCoroutine("ActivateCreditsMenu");
        }
        //Turn off all menus
        foreach (MeshRenderer element in elements) {
            element.enabled = false;
        }
	}

    void OnEnable() {

        currentIndex = 0;//comment this out if you want to put the menu at the point you last were on 

        ResetBaseState();
        if(allOptions.Length > 0){
            allOptions[0].color = selectedColor;
        }

        elements = this.gameObject.GetComponentsInChildren<MeshRenderer>();

        if(OptionMenu == true){
            StartCoroutine("ActivateOptionsMenu");
        }

        if(StartMenu == true){
            StartCoroutine("ActivateStartMenu");
        }

        if(HighScoreMenu){
            StartCoroutine("ActivateHighScoreMenu");
        }

        if(CreditsMenu){
            StartCoroutine("ActivateCreditsMenu");
        }
        // Stopped by name in OnDisable; started with a string for that reason.
        StartCoroutine ("MoveSelectedWait");
		
	}

    void OnDisable(){

        StopCoroutine ("MoveSelectedWait");

    }
	
	
	void Update () {

        if (StartMenu == true) {
            // Confirm actions only run on the start page.
            MenuAction ();
        }

        // The back sound plays on every Cancel, even on the start page where nothing else happens.
        if (_playerObject.GetButtonDown ("Cancel")) {

            Singleton<SoundManager>.Instance.StartSound (Singleton<SoundManager>.Instance.backSound);

            if (currentMenuPage != 0) {
                StartCoroutine (GoToMainMenu ());
            } else {
                return;
            }

        }

        CheckForControllers ();
        
	}

    IEnumerator MoveSelectedWait () {

        while(true){
            // Highlight movement runs only on start and options pages.
            if (StartMenu || OptionMenu) {

                CheckSelected ();

            }

            yield return null;
        }
    }

    IEnumerator ActivateStartMenu () {

        DeactivateMenuPages ();
        isActivated = true;
        // Renderers are shown one frame later, after Start has hidden them.
        yield return null;
        gameLogo.SetActive (true);

        foreach (MeshRenderer element in elements) {
            element.enabled = true;
        }

        currentMenuPage = 0;
        // OnEnable has just reset currentIndex to 0, so the first entry is the highlighted one.
        allOptions[0].color = selectedColor;
        allOptions[0].transform.GetChild(0).gameObject.SetActive(true);


    }

    IEnumerator ActivateOptionsMenu () {

        DeactivateMenuPages ();
        isActivated = true;
        yield return null;

        foreach (MeshRenderer element in elements) {
            element.enabled = true;
        }

        currentMenuPage = 1;
    }

    IEnumerator ActivateHighScoreMenu () {

        DeactivateMenuPages ();
        isActivated = true;
        yield return null;
        foreach (MeshRenderer element in elements) {
            element.enabled = true;
        }

        currentMenuPage = 2;
    }

    IEnumerator ActivateCreditsMenu () {

        DeactivateMenuPages ();
        isActivated = true;
        yield return null;
        foreach (MeshRenderer element in elements) {
            element.enabled = true;
        }

        currentMenuPage = 3;
    }

    /// <summary>
    /// Returns to the main page, leaving this object active because DeactivateMenuPages skips it.
    /// </summary>
    IEnumerator GoToMainMenu () {

        DeactivateMenuPages ();
        menuPages[0].SetActive(true);
        menuPages[1].SetActive(false);
        gameLogo.SetActive (true);
        isActivated = true;

        yield return null;

        foreach (MeshRenderer element in elements) {
            element.enabled = true;
        }

        currentMenuPage = 0;
    }

    /// <summary>
    /// Up beyond 0.4 moves to the previous entry and down to the next. buttonV stays set until the
    /// stick comes back within ±0.3, so a held stick moves the highlight only once; between 0.3 and
    /// 0.4 the latch is left as it is.
    /// </summary>
    void CheckSelected (){
        if (_playerObject.GetAxisRaw ("MoveVertical") > .4f && buttonV == false) {
            Singleton<RumbleManager>.Instance.StartVibrate (_playerObject, 0.1f, 0.1f);

            Singleton<SoundManager>.Instance.StartSound (Singleton<SoundManager>.Instance.selectSound);

            ResetBaseState ();
            int currentOption = GetMenuItemIndex (-1);
            allOptions [currentOption].color = selectedColor;
            if (allOptions [currentOption].transform.childCount > 0) {
                allOptions [currentOption].transform.GetChild (0).gameObject.SetActive (true);
            }

            buttonV = true;


        } else if (_playerObject.GetAxisRaw ("MoveVertical") < -.4f && buttonV == false) {

            Singleton<RumbleManager>.Instance.StartVibrate (_playerObject, 0.1f, 0.1f);

            Singleton<SoundManager>.Instance.StartSound (Singleton<SoundManager>.Instance.selectSound);

            ResetBaseState ();
            int currentOption = GetMenuItemIndex (1);
            allOptions [currentOption].color = selectedColor;
            if (allOptions [currentOption].transform.childCount > 0) {
                allOptions [currentOption].transform.GetChild (0).gameObject.SetActive (true);
            }

            buttonV = true;

        } else if ((_playerObject.GetAxisRaw ("MoveVertical") > -.3f) && (_playerObject.GetAxisRaw ("MoveVertical") < .3f)) {
            buttonV = false;
        }
    }

    /// <summary>
    /// Rows 0 and 1 set a mode, then load CharacterSelection2 if PlayerData.isTutorialValue is true
    /// and the tutorial selection scene if not. Row 2 always loads the tutorial scene. Rows 3 and 4
    /// show page 2 or 3. Row 5 quits. Any other row plays the deny sound.
    /// </summary>
    void MenuAction () {

        if (_playerObject.GetButtonDown ("Confirm")) {

            switch (currentIndex) {
                case 0:

                    PlayerDataLocal.modePick = 0;
                    Singleton<RumbleManager>.Instance.StartVibrate (_playerObject, 0.3f, 0.1f);
                    Singleton<SoundManager>.Instance.StartSound (Singleton<SoundManager>.Instance.confirmSound);
                    if (PlayerData.isTutorialValue == true) {
                        Singleton<LoadingScreen>.Instance.StartCoroutine ("LoadLevelScreen", "CharacterSelection2");
                    } else {
                        Singleton<LoadingScreen>.Instance.StartCoroutine ("LoadLevelScreen", "CharacterSelectionTutorial");
                    }
                    break;
                


                case 1:

                    PlayerDataLocal.modePick = ModePicked.singlePlayer;
                    Singleton<RumbleManager>.Instance.StartVibrate (_playerObject, 0.3f, 0.1f);
                    Singleton<SoundManager>.Instance.StartSound (Singleton<SoundManager>.Instance.confirmSound);
                    if (PlayerData.isTutorialValue == true) {
                        Singleton<LoadingScreen>.Instance.StartCoroutine ("LoadLevelScreen", "CharacterSelection2");
                    } else {
                        Singleton<LoadingScreen>.Instance.StartCoroutine ("LoadLevelScreen", "CharacterSelectionTutorial");
                    }
                    
                    break;
                 



                case 2:

                    PlayerDataLocal.modePick = 3;
                    Singleton<RumbleManager>.Instance.StartVibrate (_playerObject, 0.3f, 0.1f);
                    Singleton<SoundManager>.Instance.StartSound (Singleton<SoundManager>.Instance.confirmSound);
                    Singleton<LoadingScreen>.Instance.StartCoroutine ("LoadLevelScreen", "CharacterSelectionTutorial");

                    break;
                case 3:

                    DeactivateMenuPages ();
                    menuPages [2].SetActive (true);
                    menuPages [0].SetActive (false);
                    menuPages [1].SetActive (false);
                    menuPages [3].SetActive (false);
                    Singleton<RumbleManager>.Instance.StartVibrate (_playerObject, 0.3f, 0.1f);
                    break;
                case 4:

                    DeactivateMenuPages ();
                    menuPages [3].SetActive (true);
                    menuPages [0].SetActive (false);
                    menuPages [2].SetActive (false);
                    menuPages [1].SetActive (false);
                    Singleton<RumbleManager>.Instance.StartVibrate (_playerObject, 0.3f, 0.1f);
                    Singleton<SoundManager>.Instance.StartSound (Singleton<SoundManager>.Instance.confirmSound);
                    break;
                case 5:

                    Singleton<SoundManager>.Instance.StartSound (Singleton<SoundManager>.Instance.confirmSound);
                    Application.Quit ();


                    break;
                default:
                    Singleton<SoundManager>.Instance.StartSound (Singleton<SoundManager>.Instance.denySound);
                    break;
            }
            
        }
       
    }
    
    /// <summary>
    /// Dims every entry and hides its first child, if it has one, before a new one is highlighted.
    /// </summary>
    void ResetBaseState () {
        //set all options to unselected state
        foreach (TextMesh option in allOptions) {
            option.color = normalColor;

            if(option.transform.childCount > 0)
                option.transform.GetChild(0).gameObject.SetActive (false);
        }
    }


    /// <summary>
    /// Wraps at both ends and stores the result in currentIndex: with 6 entries, 5 + 1 gives 0 and
    /// 0 - 1 gives 5. The chosen entry gets a 0.4 s punch-scale.
    /// </summary>
    int GetMenuItemIndex (int intDir) {

        int index = currentIndex;

        index += (intDir);

        if (index >= allOptions.Length) {
            index = 0;
        } else if (index < 0) {
            index = allOptions.Length - 1;
        }

        currentIndex = index;

        iTween.PunchScale (allOptions [index].gameObject, new Vector3 (1f, 1f, 1f), .4f);

        return index;
    }

    void DeactivateMenuPages () {
        foreach (GameObject menuPage in menuPages) {
            // This object is skipped because deactivating it would stop the coroutine that is
            // running on it.
            if ((menuPage) != this.gameObject) {
                menuPage.SetActive (false);
            }
        }
        gameLogo.SetActive (false);
        isActivated = false;
    }
}
