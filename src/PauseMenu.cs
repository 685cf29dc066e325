/*
 * Runs the in-game pause menu. Update watches every Rewired player's pause button and the Escape
 * key, freezes or resumes the match through the game's manager singletons, and shows or hides the
 * menu's child objects. While paused, a coroutine moves a shared highlighted index through the
 * menu items every 0.1 s from the Look axis. Update turns Jump on the first item into resume, and
 * Jump on the second item into a confirm dialog that loads the level selection scene. The paused
 * and isWaitConfirm flags gate all three paths, so nothing is toggled, navigated or chosen while
 * the confirm dialog is open.
 */
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using System.Collections;

public class PauseMenu : MonoBehaviour
{
    private bool paused; // pused or not
    /// <summary>
    /// Filled once in Start with Unity's default of active objects only. It includes this object's
    /// own transform, which is why HideAll reactivates the root afterwards.
    /// </summary>
    private Transform[] allChildren; // all objects in the pauseMenu
    /// <summary>
    /// Players who already moved the selection and have not yet let the Look stick return to zero;
    /// see Navigation.
    /// </summary>
    private List<Player> buttonV = new List<Player>();
    public GameObject[] menuObjects; // objects that are for the menu
    /// <summary>
    /// Selected menu item, shared by all players; set back to 0 every time the object is enabled.
    /// </summary>
    private int index;
    public Color selectedColor;
    public Color normalColor;
    private bool movedOnce;
    public GameObject confirmMenu; // the menu that you need to confirm
    /// <summary>
    /// True from the moment WaitForConfirm starts until a player confirms or cancels. While true,
    /// unpausing, navigation and menu actions are blocked.
    /// </summary>
    private bool isWaitConfirm;
    /// <summary>
    /// Looked up by name once. While it is active, pause input is ignored.
    /// </summary>
    private GameObject m_StartCountDown;

    private IList<Rewired.Player> allPlayers;

    private void Start()
    {
        m_StartCountDown = GameObject.Find("StartCountdown");

        // allPlayers stays null when there are no player instances, and every input method then
        // returns early.
        if (Singleton<PlayerManager>.Instance.playersInstance.Length >= 1)
        {
            allPlayers = ReInput.players.AllPlayers;
        }

        allChildren = GetComponentsInChildren<Transform>();
        // Hides the menu at start; HideAll also resets the selection through OnEnable.
        HideAll();
    }

    private void OnEnable()
    {
        // Runs each time HideAll reactivates the root, so reopening the menu always starts on the
        // first item.
        index = 0;
        SelectMenuItem(0);
        // Started by name so that OnDisable can stop it with the same string.
        StartCoroutine("MoveMenu");
    }

    private void OnDisable()
    {
        StopCoroutine("MoveMenu");
    }

    private void Update()
    {
        PauseGame();
        MenuAction();
    }

    private void PauseGame()
    {
        // While the RoundEndManager or GameEndManager flags are set, or the start countdown is
        // showing, the game can be neither paused nor resumed.
        if (Singleton<RoundEndManager>.Instance.isGame || Singleton<RoundEndManager>.Instance.doinIt) return;
        if (Singleton<GameEndManager>.Instance.isGame) return;
        if (m_StartCountDown != null && m_StartCountDown.activeSelf) return;
        if (allPlayers == null || allPlayers.Count < 1) return;

        foreach (Player _playerObject in allPlayers)
        {
            if (_playerObject.GetButtonDown("PausePlayer"))
            {
                // Pausing switches off all controller maps, and ResetControls turns them back on
                // 0.2 s later; then the game is frozen and the menu is shown.
                if (!paused)
                {
                    EnableControls(false);
                    StartCoroutine(ResetControls());
                    PauseEverything();
                    ShowAll();
                    paused = true;
                }
                else if (!isWaitConfirm)
                {
                    // Resuming is blocked while the confirm dialog waits for an answer.
                    RestartEverything();
                    HideAll();
                    paused = false;
                }
            }
        }

        // The keyboard Escape key toggles pause the same way as a player's pause button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!paused)
            {
                EnableControls(false);
                StartCoroutine(ResetControls());
                PauseEverything();
                ShowAll();
                paused = true;
            }
            else if (!isWaitConfirm)
            {
                RestartEverything();
                HideAll();
                paused = false;
            }
        }
    }

    private void Navigation()
    {
        if (!paused) return;
        if (isWaitConfirm) return;
        if (allPlayers == null || allPlayers.Count < 1) return;

        foreach (Player _playerObject in allPlayers)
        {
            // buttonV latches each player after one step and clears them only when their own stick
            // returns to exactly zero, so holding the stick moves one item at a time. Up (positive)
            // moves to the previous item and wraps to the last.
            if (_playerObject.GetAxisRaw("Look") > 0.4f && !buttonV.Contains(_playerObject))
            {
                // With three items, moving up from index 0 gives 2, and moving down from index 2
                // gives 0.
                index--;
                if (index < 0) index = menuObjects.Length - 1;
                SelectMenuItem(index);
                buttonV.Add(_playerObject);
            }
            else if (_playerObject.GetAxisRaw("Look") < -0.4f && !buttonV.Contains(_playerObject))
            {
                index++;
                if (index > (menuObjects.Length - 1)) index = 0;
                SelectMenuItem(index);
                buttonV.Add(_playerObject);
            }
            else if (_playerObject.GetAxisRaw("Look") == 0)
            {
                // Axis values between -0.4 and 0.4 that are not exactly zero neither move the
                // selection nor release the latch.
                buttonV.Remove(_playerObject);
            }
        }
    }

    private void SelectMenuItem(int index)
    {
        // Every item goes back to the normal colour first, so only one stays highlighted. Each
        // item needs a TextMesh, and index must lie within menuObjects.
        foreach (GameObject _menuItem in menuObjects)
        {
            _menuItem.GetComponent<TextMesh>().color = normalColor;
        }

        menuObjects[index].GetComponent<TextMesh>().color = selectedColor;
    }

    private IEnumerator MoveMenu()
    {
        while (true)
        {
            // Because this polls every 0.1 s rather than every frame, it also limits how fast
            // different players can step the selection.
            Navigation();
            yield return new WaitForSeconds(0.1f);
        }
    }

    private void MenuAction()
    {
        if (!paused) return;
        if (isWaitConfirm) return;
        if (allPlayers == null || allPlayers.Count < 1) return;

        foreach (Player _playerObject in allPlayers)
        {
            // Only items 0 and 1 have actions; Jump on any other index does nothing.
            if (_playerObject.GetButtonDown("Jump"))
            {
                if (index == 0)
                {
                    RestartEverything();
                    HideAll();
                    paused = false;
                }
                else if (index == 1)
                {
                    // WaitForConfirm sets isWaitConfirm before its first yield, so MenuAction
                    // returns early from the next frame on.
                    StartCoroutine("WaitForConfirm");
                }
            }
            else if (_playerObject.GetButtonDown("CancelPlayer"))
            {
                // CancelPlayer resumes from any item, the same as choosing the first one.
                RestartEverything();
                HideAll();
                paused = false;
            }
        }


    }

    private IEnumerator WaitForConfirm()
    {
        // The dialog grows from zero scale over 0.2 s. Input stays off for 0.4 s, so a Jump cannot
        // confirm before the animation ends.
        confirmMenu.transform.localScale = new Vector3(0, 0, 0);
        confirmMenu.SetActive(true);
        iTween.ScaleTo(confirmMenu.gameObject,
            iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.2f, "easetype", "easeOutBack"));
        isWaitConfirm = true;
        EnableControls(false);
        yield return new WaitForSeconds(0.4f);
        EnableControls(true);

        // Polled once per frame; GetButtonDown is read for every player on each pass.
        while (isWaitConfirm)
        {
            if (allPlayers != null && allPlayers.Count >= 1)
            {
                foreach (Player _playerObject in allPlayers)
                {
                    if (_playerObject.GetButtonDown("Jump"))
                    {
                        // Confirming swaps the level music for the menu music and asks the
                        // LoadingScreen singleton to load the LevelSelection2 scene.
                        Singleton<SoundManager>.Instance.StopSound(Singleton<SoundManager>.Instance.LevelMusic);
                        Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.MenuMusic, false);
                        Singleton<LoadingScreen>.Instance.StartCoroutine("LoadLevelScreen", "LevelSelection2");
                        isWaitConfirm = false;
                    }
                    else if (_playerObject.GetButtonDown("CancelPlayer"))
                    {
                        isWaitConfirm = false;
                    }
                }
            }

            yield return null;
        }

        // After either answer, the dialog shrinks over 0.2 s and is deactivated after 0.4 s; the
        // game itself stays paused.
        iTween.ScaleTo(confirmMenu.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.2f, "easetype", "easeInBack"));
        yield return new WaitForSeconds(0.4f);
        confirmMenu.SetActive(false);
    }

    private void PauseEverything()
    {
        // Every system frozen here is restarted in RestartEverything, so a change to one list
        // needs the matching change in the other.
        Singleton<RoundEndManager>.Instance.DeactiveAllPlayers();

        Singleton<ComboManager>.Instance.Pause();

        if (Singleton<GameModeManager>.Instance.isSinglePlayer)
        {
            Singleton<SinglePlayerManager>.Instance.isActivated = false;
        }

        if (Singleton<GameModeManager>.Instance.isTimerMode)
        {
            Singleton<RoundTimer>.Instance.StopTimer();
        }

        Singleton<GridManager>.Instance.Pause();

        Singleton<CheckAdjacentManager>.Instance.isActive = false;
    }

    private void RestartEverything()
    {
        Singleton<CheckAdjacentManager>.Instance.isActive = true;

        Singleton<GridManager>.Instance.Unpause();

        Singleton<RoundEndManager>.Instance.ReactivateAllPlayers();

        Singleton<ComboManager>.Instance.Unpause();

        if (Singleton<GameModeManager>.Instance.isSinglePlayer)
        {
            Singleton<SinglePlayerManager>.Instance.isActivated = true;
        }

        if (Singleton<GameModeManager>.Instance.isTimerMode)
        {
            Singleton<RoundTimer>.Instance.ActivateTimer();
        }
    }

    private void ShowAll()
    {
        foreach (Transform _child in allChildren)
        {
            _child.gameObject.SetActive(true);
        }
    }

    private void HideAll()
    {
        foreach (Transform _child in allChildren)
        {
            _child.gameObject.SetActive(false);
        }

        // Deactivating the root in the loop above also stops its coroutines. Reactivating it keeps
        // Update running to catch the next pause press, and triggers OnEnable.
        gameObject.SetActive(true);
    }

    private void EnableControls(bool isEnabled)
    {
        // Reads the Rewired player list again on every call, so allPlayers reflects the players
        // present at that moment.
        allPlayers = ReInput.players.AllPlayers;

        foreach (Player _playerObject in allPlayers)
        {
            _playerObject.controllers.maps.SetAllMapsEnabled(isEnabled);
        }
    }

    private IEnumerator ResetControls()
    {
        // Ends the brief input blackout that starts when the menu opens.
        yield return new WaitForSeconds(0.2f);
        EnableControls(true);
    }
}
