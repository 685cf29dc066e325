/*
 * Drives a carousel level picker in which each world object carries this component and worlds
 * lists them all. Horizontal input steps the selected level and rotates the level sprites through
 * their recorded positions. Vertical input swaps which world object is active, recolours it and
 * starts its input cooldown. The world index is static, so whichever world is active reads the
 * same value. Confirm loads the selected level of the current world when it is unlocked and saves
 * the position in PlayerDataLocal. Start returns to that position, and open unlock popups block
 * all input.
 */
using UnityEngine;
using System.Collections;
using Rewired;
using System;

[System.Serializable]
public class LevelSelection2 : MonoBehaviour
{
    public string worldName;
    public GameObject[] worlds;
    public static int[] selectedLevel = new int[2];
    /// <summary>
    /// Static and shared across world instances; Start sets it to the instance's worldInt.
    /// </summary>
    private static int currentWorld;
    public GameObject[] levels;
    public LevelColorsName LevelColorsNameRef;
    public LevelUnlocker[] LevelUnlockers;

    /// <summary>
    /// Filled in Start, then rewritten after each rotation to hold where each level currently
    /// stands, indexed by level.
    /// </summary>
    private Vector3[] levelsPos;
    private int currentLevel = 0;
    public int worldInt;
    public Color normalColor;
    public Color highlightedColor;

    public TextMesh worldNameTextMesh;
    private Player _playerObject;

    public SpriteRenderer[] SpriteToChangeColor;

    private bool canInput = true;
    /// <summary>
    /// Set by GetUnlockingState from the first unlocker whose popup is open.
    /// </summary>
    private int unlockedWorldInt;
    private int unlockedLevelInt;

    void Awake()
    {
        _playerObject = ReInput.players.GetSystemPlayer();
        var controllers = ReInput.controllers.GetControllers(ControllerType.Joystick);

        if (controllers != null)
        {
            foreach (var controller in controllers)
            {
                _playerObject.controllers.AddController(controller, false);
            }
        }

        // Only the first level is shown before anything else runs. UnlockFirstLevels then makes
        // sure the first levels of worlds 0 to 2 are playable.
        ActivateCurrentLevelOnly(currentLevel);
        UnlockFirstLevels();
    }

    void Start()
    {
        levelsPos = new Vector3[levels.Length];

        for (int i = 0; i < levels.Length; i++)
        {
            levelsPos[i] = levels[i].transform.position;
        }

        currentWorld = worldInt;
        currentLevel = 0;

        // Returns to the last played world and level as differences from the starting level 0 and
        // from this world's index; a world first shown by a move (input still held off) stays on it.
        if (canInput || worldInt == PlayerDataLocal.currentWorldInt)
            StartCoroutine(GoToDirectLevel(PlayerDataLocal.currentWorldInt, PlayerDataLocal.currentLevelInt));
    }

    void OnEnable()
    {
        worldNameTextMesh.text = LangParser.GetString(worldName);
    }

    void Update()
    {
        // An open unlock popup blocks both Confirm and movement.
        if (GetUnlockingState()) return;
        LevelSelect();
        // Confirm is checked before the cooldown, so it still works right after a move.
        if (!canInput) return;

        if (_playerObject.GetAxisRaw("MoveHorizontal") < -0.4f)
        {
            StartCoroutine("WaitForInput");
            ResetAllLeaderboardsQueries();
            // Stepping to the previous level moves every sprite one spot forward, which brings the
            // new selection into the spot the old one held.
            SelectNextLevel(-1);
            ChangePosition(1);
        }
        else if (_playerObject.GetAxisRaw("MoveHorizontal") > 0.4f)
        {
            StartCoroutine("WaitForInput");
            ResetAllLeaderboardsQueries();
            SelectNextLevel(1);
            ChangePosition(-1);
        }
        else if (_playerObject.GetAxisRaw("MoveVertical") > 0.4f)
        {
            StartCoroutine("WaitForInput");
            ResetAllLeaderboardsQueries();
            SelectNextWorld(-1);
        }
        else if (_playerObject.GetAxisRaw("MoveVertical") < -0.4f)
        {
            StartCoroutine("WaitForInput");
            ResetAllLeaderboardsQueries();
            SelectNextWorld(1);
        }
    }

    IEnumerator GoToDirectLevel(int worldInt, int levelInt)
    {
        // Both targets become step amounts from where this world starts, because the Select
        // methods move by an amount. A saved world 1, level 2, starting from world 0, level 0,
        // gives steps of 1 and 2.
        int nextLevelDiff = levelInt - currentLevel;
        int nextWorldDiff = worldInt - currentWorld;

        // While a popup is open, the target becomes the newly unlocked world and level, taken as
        // differences from the starting position, and stored for the target world's own Start.
        while(GetUnlockingState())
        {
            yield return null;

            nextLevelDiff = PlayerDataLocal.currentLevelInt = unlockedLevelInt;
            nextWorldDiff = PlayerDataLocal.currentWorldInt = unlockedWorldInt;
        }

        ResetAllLeaderboardsQueries();
        // A world step of zero still reactivates and recolours the shown world and plays the
        // select feedback.
        SelectNextWorld(nextWorldDiff);
        SelectNextLevel(nextLevelDiff);
        // Rotating by the negative step puts the saved level where level 0 stood; a step of 2
        // moves level 2 into level 0's spot.
        ChangePosition(-nextLevelDiff);
        yield return null;
    }

    IEnumerator WaitForInput()
    {
        // This runs synchronously up to the yield, so the flag is false as soon as the coroutine
        // is started.
        canInput = false;
        yield return new WaitForSeconds(0.18f);
        canInput = true;
    }

    void SelectNextWorld(int value)
    {
        currentWorld += value;

        // Wraps past either end: with three worlds, 3 becomes 0 and -1 becomes 2.
        if (currentWorld >= worlds.Length)
        {
            currentWorld = 0;
        }
        else if (currentWorld < 0)
        {
            currentWorld = worlds.Length - 1;
        }

        ActivateWorld();
        Singleton<RumbleManager>.Instance.StartVibrate(_playerObject, 0.1f, 0.1f, true);
        Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.selectSound, false);
    }

    void ActivateWorld()
    {
        // Only the target world stays active. Its cooldown starts at once, so the input that
        // switched worlds isn't read again there.
        foreach (GameObject world in worlds)
        {
            world.SetActive(false);
        }
        worlds[currentWorld].SetActive(true);
        SetColors();
        SetArrowColors();
        worlds[currentWorld].GetComponent<LevelSelection2>().StartCoroutine("WaitForInput");
    }

    void ActivateCurrentLevelOnly(int currentLevel)
    {
        foreach (GameObject level in levels)
        {
            level.SetActive(false);
        }

        levels[currentLevel].SetActive(true);
    }

    void SetColors()
    {
        // Colours the levels of the shown world, not this instance's levels, with the colour at
        // the shown world's index.
        LevelSelection2 shownWorld = worlds[currentWorld].GetComponent<LevelSelection2>();
        for (int i = 0; i < shownWorld.levels.Length; i++ )
        {
            shownWorld.levels[i].GetComponent<SpriteRenderer>().color = LevelColorsNameRef.LevelColor[currentWorld];
        }
    }

    void SetArrowColors()
    {
        for (int i = 0; i < SpriteToChangeColor.Length; i++)
        {
            SpriteToChangeColor[i].color = LevelColorsNameRef.LevelColor[currentWorld];
        }
    }

    void SelectNextLevel(int value)
    {
        Singleton<RumbleManager>.Instance.StartVibrate(_playerObject, 0.1f, 0.1f, true);
        Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.selectSound, false);
        currentLevel += value;

        if (currentLevel >= levels.Length)
        {
            currentLevel = 0;
        }
        else if (currentLevel < 0)
        {
            currentLevel = levels.Length - 1;
        }
    }

    void ChangePosition(int value)
    {
        for (int i = 0; i < levels.Length; i++)
        {
            // Shifts each level by value slots and wraps it round to the other end, so every slot
            // is still filled for any shift shorter than the carousel.
            int newPos = (i + value);

            if (newPos < 0)
            {
                newPos += levels.Length;
            }
            else if (newPos > levels.Length - 1)
            {
                newPos -= levels.Length;
            }
            levels[i].transform.position = levelsPos[newPos];
        }

        // Rewriting levelsPos with the new positions makes shifts add up: after a step of 1, a
        // further step of 1 leaves each level two spots from where it began.
        for (int i = 0; i < levels.Length; i++)
        {
            levelsPos[i] = levels[i].transform.position;
        }
        ActivateCurrentLevelOnly(currentLevel);
    }

    void LevelSelect()
    {
        if (_playerObject.GetButtonDown("Confirm"))
        {
            // The level is read through worlds at the shared world index rather than from this
            // instance's own levels.
            LevelToLoad level = worlds[currentWorld].GetComponent<LevelSelection2>().levels[currentLevel].GetComponent<LevelToLoad>();

            if (!level.unlocked) return;

            Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.confirmSound, false);

            string newLevelToLoad = level.levelToLoadName;

            // An empty scene name plays the confirm sound but loads nothing.
            if (newLevelToLoad != string.Empty)
            {
                PlayerDataLocal.currentWorldInt = currentWorld;
                PlayerDataLocal.currentLevelInt = currentLevel;
                Singleton<LoadingScreen>.Instance.StartCoroutine("LoadLevelScreen", newLevelToLoad);
            }
        }   
    }

    //UNLOCKING LEVELS AFTER THE GAME
    bool GetUnlockingState()
    {
        // The first unlocker with an open popup wins, and its world and level become the jump
        // target in GoToDirectLevel.
        foreach (LevelUnlocker unlocker in LevelUnlockers)
        {
            if (unlocker.isLevelUnlock)
            {
                unlockedLevelInt = unlocker.levelInt;
                unlockedWorldInt = unlocker.world;
                return true;
            }
        }
        return false;
    }

    //UNLOCK FIRST LEVELS 
    void UnlockFirstLevels()
    {
        // Only world 0's first level is checked. When it is 0, the first level of worlds 0, 1 and
        // 2 is marked unlocked with its popup seen, and the data is saved.
        if (PlayerData.unlockedLevelsValue[0, 0] == 0)
        {
            PlayerData.unlockedLevelsValue[0, 0] = PlayerData.unlockedLevelsPopupValue[0, 0] = PlayerData.unlockedLevelsValue[1, 0] = PlayerData.unlockedLevelsPopupValue[1, 0] = PlayerData.unlockedLevelsValue[2, 0] =
                PlayerData.unlockedLevelsPopupValue[2, 0] = 1;
            GameSave.Save();
        }
    }

    //DEBUG UNLOCK ALL LEVELS
    void UnlockAllLevels()
    {
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 6; j++)
            {
                PlayerData.unlockedLevelsPopupValue[i, j] = PlayerData.unlockedLevelsValue[i, j] = 1;
            }
        }
        GameSave.Save();
    }

    void ResetAllLeaderboardsQueries()
    {
        // Clears the leaderboard flags and cached results and stops every coroutine on the
        // SteamManager instance; this runs before each level or world change.
        SteamLeaderboards.canUpdateNear = false;
        SteamLeaderboards.leaderboardUserInfoNearPlayer = null;
        SteamLeaderboards.canUpdate = false;
        SteamLeaderboards.leaderboardUserInfo = null;
        SteamManager.leaderboardDownloaded = false;
        SteamManager.leaderboardDownloadedFriends = false;
        SteamManager.leaderboardDownloadedNearPlayer = false;
        SteamManager.Instance.StopAllCoroutines();
    }
}
