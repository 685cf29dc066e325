/*
 * Runs a four-slot character select screen driven by four Rewired players. Each frame it polls
 * every player and queues Jump presses. It spawns at most one queued character, marks slots whose
 * ScoreManager score is above zero as confirmed, and starts a three-second countdown once every
 * spawned character is confirmed. ResolveInputStack and the cancel branch of SelectPlayer keep
 * numberOfPlayers, PlayerManager.newPlayers, playersInstance and PlayerDataLocal.charactersPick in
 * step, so a change to one must touch the others. Confirmed slot numbers also go, in ascending
 * order, into the static selectedPlayers list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterSelection : MonoBehaviour
{

    #region Variables
    /// <summary>
    /// When set, no countdown starts, cancel is ignored, and confirmation changes no visuals, only
    /// the counters and selectedPlayers.
    /// </summary>
    public bool isTutorial;

    public string selectButton = "Jump";

    /// <summary>
    /// Indexed by player number minus 1; a slot's object is hidden when the slot is confirmed and
    /// shown again on cancel.
    /// </summary>
    public GameObject[] players = new GameObject[4];
    /// <summary>
    /// Indexed by player number minus 1: pressA is active while the slot is unfilled, selectBG once
    /// a character is spawned, rdyBG once the slot is confirmed.
    /// </summary>
    public GameObject[] pressA;
    public GameObject[] selectBG;
    public GameObject[] rdyBG;

    /// <summary>
    /// Indexed by character index from ChoseCharacter.selectedIndexes, not by player slot, so each
    /// array needs an entry for every character in PlayerManager.Instance.allCharacters.
    /// </summary>
    public Color[] playerColorsBG;
    public Color[] playerColorsRDY;

    /// <summary>
    /// Count of characters currently spawned: raised in ResolveInputStack, lowered on cancel or on
    /// a swap, and compared with numberOfConfirmed to decide when to load.
    /// </summary>
    internal int numberOfPlayers;
    /// <summary>
    /// Player numbers as strings, padded by Start with four "0" entries that mark free places.
    /// UpdateList inserts ahead of the padding in ascending order, and RemoveZeros strips the
    /// padding before loading.
    /// </summary>
    public static List<string> selectedPlayers = new List<string>();

    private Vector3[] spawnPositions = new Vector3[4];
    /// <summary>
    /// Slots currently confirmed; the matching playerNConfirmed flag makes each slot add to it once
    /// and take away once.
    /// </summary>
    private int numberOfConfirmed;
    private bool player1Confirmed;
    private bool player2Confirmed;
    private bool player3Confirmed;
    private bool player4Confirmed;
    /// <summary>
    /// True while WaitLoadGame runs, so Update does not start the countdown again on every frame.
    /// </summary>
    private bool once;
    /// <summary>
    /// Cleared for good once more than one slot is confirmed or the countdown passes 2.5 s; after
    /// that, cancel presses do nothing.
    /// </summary>
    private bool canBack = true;

    private Rewired.Player _playerObject1;
    private Rewired.Player _playerObject2;
    private Rewired.Player _playerObject3;
    private Rewired.Player _playerObject4;

    public TextMesh timerStart;
    public TextMesh title;

    /// <summary>
    /// Jump presses waiting to be resolved, taken from index 0 one per frame, so several presses in
    /// one frame spawn over the following frames.
    /// </summary>
    private List<PlayerInputStack> playerInputStack = new List<PlayerInputStack>();

    private class PlayerInputStack
    {
        public int playerNumber;
        public Rewired.Player _playerInput;
    }
    #endregion

    #region Start Functions
    void Awake()
    {
        // Emptied so that only prefabs chosen on this screen are in the list LoadGame sorts.
        PlayerManager.newPlayers.Clear();

        _playerObject1 = Rewired.ReInput.players.GetPlayer(0);
        _playerObject2 = Rewired.ReInput.players.GetPlayer(1);
        _playerObject3 = Rewired.ReInput.players.GetPlayer(2);
        _playerObject4 = Rewired.ReInput.players.GetPlayer(3);

        // reset player picked
        for (int i = 0; i < PlayerDataLocal.charactersPick.Length; i++)
            PlayerDataLocal.charactersPick[i] = -1;

    }

    void Start()
    {
        // The list is static and outlives the scene, so it is emptied before the four "0" entries
        // are added below.
        selectedPlayers.Clear();

        //Get place holder spawn positions and destroy them
        spawnPositions[0] = GameObject.FindGameObjectWithTag("Player1").transform.position;
        spawnPositions[1] = GameObject.FindGameObjectWithTag("Player2").transform.position;
        spawnPositions[2] = GameObject.FindGameObjectWithTag("Player3").transform.position;
        spawnPositions[3] = GameObject.FindGameObjectWithTag("Player4").transform.position;

        Destroy(GameObject.FindGameObjectWithTag("Player1"));
        Destroy(GameObject.FindGameObjectWithTag("Player2"));
        Destroy(GameObject.FindGameObjectWithTag("Player3"));
        Destroy(GameObject.FindGameObjectWithTag("Player4"));

        // One "0" per slot gives UpdateList a free place at index 3 or lower even when three slots
        // are already confirmed.
        selectedPlayers.Add("0");
        selectedPlayers.Add("0");
        selectedPlayers.Add("0");
        selectedPlayers.Add("0");
    }
    #endregion

    #region Update Methods and IEnumerator
    /// <summary>
    /// Order within a frame: input first, then confirmation, then the load check, and last one
    /// queued spawn.
    /// </summary>
    void Update()
    {
        SelectPlayer(1, _playerObject1);
        SelectPlayer(2, _playerObject2);
        SelectPlayer(3, _playerObject3);
        SelectPlayer(4, _playerObject4);

        for (int i = 1; i < 5; i++)
        {
            VerifyIfReady(i);
        }

        // Timer to load game
        if (CheckForLoad() && !once && !isTutorial)
            StartCoroutine("WaitLoadGame");

        // Only the head of the queue is handled, so at most one character is spawned per frame.
        if (playerInputStack.Count > 0 )
        {
            ResolveInputStack(playerInputStack[0].playerNumber, playerInputStack[0]._playerInput);
        }
    }

    /// <summary>
    /// Turns the queued press at the head into a spawned character for its slot, reading the choice
    /// from ChoseCharacter.selectedIndexes. A character already held by any slot, including this
    /// one, is refused. A slot that already has another character first loses the old instance and
    /// the old prefab in newPlayers, found through the index still in charactersPick, so
    /// numberOfPlayers drops by one and rises again at the end. Example: slot 2 holds character 0
    /// and picks 3; prefab 0 leaves newPlayers, prefab 3 joins, and the count is unchanged.
    /// </summary>
    void ResolveInputStack(int playerNumber, Rewired.Player _playerInput)
    {
        //---- VERIFICATIONS -----
        // if Instance exist, but player not created, it's the first time I choose the player -> should create the character
        // else verify if player is the same choose as before -> create new character except if it's the same
        int chosenCharacter = ChoseCharacter.selectedIndexes[playerNumber - 1];
        bool sameCharacterBefore = false;
        for (int i = 0; i < (PlayerDataLocal.charactersPick.Length); i++)
        {
            if (PlayerDataLocal.charactersPick[i] == chosenCharacter)   //Check si le joueur n'a pas deja le character
            {
                sameCharacterBefore = true;
            }
        }
        // The entry is dropped even on refusal; otherwise the same head would block the queue on
        // every frame.
        if (sameCharacterBefore)
        {
            playerInputStack.RemoveAt(0);
            return;
        }
        // A player who has a character and picks another gets the new one in place of the old.
        if (PlayerManager.Instance.playersInstance[playerNumber - 1] != null)
        {
            PlayerManager.newPlayers.Remove(PlayerManager.Instance.allCharacters[PlayerDataLocal.charactersPick[playerNumber - 1]]);
            Destroy(PlayerManager.Instance.playersInstance[playerNumber - 1]);
            numberOfPlayers--;
        }
        // Recorded before the spawn so a later swap or cancel can find the prefab to take out of
        // newPlayers.
        PlayerDataLocal.charactersPick[playerNumber - 1] = ChoseCharacter.selectedIndexes[playerNumber - 1];

        // spawn le perso dans la liste manager choisi
        AdjustPlayerSettings(playerNumber);

        // AdjustPlayerSettings writes to the prefab itself, so it must run before Instantiate for
        // the clone to carry this slot's flags and playerInt.
        GameObject go = Instantiate(PlayerManager.Instance.allCharacters[ChoseCharacter.selectedIndexes[playerNumber - 1]], spawnPositions[playerNumber - 1], Quaternion.identity) as GameObject;
        // A new or changed character cancels any running countdown and clears its text, so the
        // players must be confirmed again.
        StopCoroutine("WaitLoadGame");
        once = false;
        timerStart.text = "";
        iTween.Stop(timerStart.gameObject);

        LockMvtInSquare lock1 = go.AddComponent<LockMvtInSquare>();

        switch (playerNumber)// here the only thing that count is the initial spawn location cause the position of the player is reset at the beginning of game
        {
            // Each slot gets its own box: slot 1 at x 7–16, y 7–13; slot 2 to its right at x
            // 16–25; slots 3 and 4 below them at y 1–7.
            case 1:
                lock1.lockX.x = 7;
                lock1.lockX.y = 16;
                lock1.lockY.x = 7;
                lock1.lockY.y = 13;
                break;
            case 2:
                lock1.lockX.x = 16;
                lock1.lockX.y = 25;
                lock1.lockY.x = 7;
                lock1.lockY.y = 13;
                break;
            case 3:
                lock1.lockX.x = 7;
                lock1.lockX.y = 16;
                lock1.lockY.x = 1;
                lock1.lockY.y = 7;
                break;
            case 4:
                lock1.lockX.x = 16;
                lock1.lockX.y = 25;
                lock1.lockY.x = 1;
                lock1.lockY.y = 7;
                break;
        }
        // Stored so later frames see the slot as filled; the confirm sound and the cancel branch
        // in SelectPlayer test this entry.
        PlayerManager.Instance.playersInstance[playerNumber - 1] = go;
        pressA[playerNumber - 1].SetActive(false);
        selectBG[playerNumber - 1].SetActive(true);
        iTween.PunchScale(selectBG[playerNumber - 1].gameObject, new Vector3(1.2f, 1.2f, 1.2f), 1);
        // Colors come from the character index, so the backgrounds match the character rather than
        // the slot.
        rdyBG[playerNumber - 1].GetComponent<Renderer>().material.color = playerColorsRDY[ChoseCharacter.selectedIndexes[playerNumber - 1]];
        selectBG[playerNumber - 1].GetComponent<Renderer>().material.color = playerColorsBG[ChoseCharacter.selectedIndexes[playerNumber - 1]];

        numberOfPlayers++;

        // The queue entry is removed only at the end, after the spawn.
        playerInputStack.RemoveAt(0);
    }

    /// <summary>
    /// A slot counts as ready while its ScoreManager score is above zero. The display changes are
    /// applied on every such frame. The counter, punch and UpdateList run once per slot, guarded by
    /// the matching playerNConfirmed flag. In the tutorial the display is left alone and only the
    /// counting runs.
    /// </summary>
    void VerifyIfReady(int playerNumber)
    {
        // With no slots in PlayerManager nothing is checked.
        if (PlayerManager.Instance.playersInstance.Length <= 0)
            return;


        if (!isTutorial)
        {
            if (ScoreManager.Instance.scoreForPlayers[playerNumber - 1] > 0)
            {
                players[playerNumber - 1].gameObject.SetActive(false);
                pressA[playerNumber - 1].SetActive(false);
                selectBG[playerNumber - 1].SetActive(true);
                rdyBG[playerNumber - 1].SetActive(true);

                TextMesh tm = rdyBG[playerNumber - 1].GetComponentInChildren<TextMesh>();
                tm.color = playerColorsRDY[ChoseCharacter.selectedIndexes[playerNumber - 1]];

                if ((playerNumber - 1) == 0 && !player1Confirmed)
                {
                    iTween.PunchScale(rdyBG[playerNumber - 1].gameObject, new Vector3(1.2f, 1.2f, 1.2f), 1);
                    numberOfConfirmed++;
                    UpdateList(playerNumber.ToString());
                    player1Confirmed = true;
                }
                if ((playerNumber - 1) == 1 && !player2Confirmed)
                {
                    iTween.PunchScale(rdyBG[playerNumber - 1].gameObject, new Vector3(1.2f, 1.2f, 1.2f), 1);
                    numberOfConfirmed++;
                    UpdateList(playerNumber.ToString());
                    player2Confirmed = true;
                }
                if ((playerNumber - 1) == 2 && !player3Confirmed)
                {
                    iTween.PunchScale(rdyBG[playerNumber - 1].gameObject, new Vector3(1.2f, 1.2f, 1.2f), 1);
                    numberOfConfirmed++;
                    UpdateList(playerNumber.ToString());
                    player3Confirmed = true;
                }
                if ((playerNumber - 1) == 3 && !player4Confirmed)
                {
                    iTween.PunchScale(rdyBG[playerNumber - 1].gameObject, new Vector3(1.2f, 1.2f, 1.2f), 1);
                    numberOfConfirmed++;
                    UpdateList(playerNumber.ToString());
                    player4Confirmed = true;
                }
            }
        }
        else
        {
            if (ScoreManager.Instance.scoreForPlayers[playerNumber - 1] > 0)
            {
                if ((playerNumber - 1) == 0 && !player1Confirmed)
                {
                    numberOfConfirmed++;
                    UpdateList(playerNumber.ToString());
                    player1Confirmed = true;
                }
                if ((playerNumber - 1) == 1 && !player2Confirmed)
                {
                    numberOfConfirmed++;
                    UpdateList(playerNumber.ToString());
                    player2Confirmed = true;
                }
                if ((playerNumber - 1) == 2 && !player3Confirmed)
                {
                    numberOfConfirmed++;
                    UpdateList(playerNumber.ToString());
                    player3Confirmed = true;
                }
                if ((playerNumber - 1) == 3 && !player4Confirmed)
                {
                    numberOfConfirmed++;
                    UpdateList(playerNumber.ToString());
                    player4Confirmed = true;
                }
            }
        }
    }

    /// <summary>
    /// Reads one player's buttons. Jump only queues a request, playing the confirm sound when the
    /// slot is still empty; duplicate checks happen later in ResolveInputStack. CancelPlayer on a
    /// screen with no spawned characters resets the picks and returns to MainMenu. Otherwise it
    /// undoes that slot: the countdown stops, the UI returns to its unfilled state, the prefab and
    /// instance are removed, and any confirmation is withdrawn.
    /// </summary>
    void SelectPlayer(int playerNumber, Rewired.Player _playerInput)
    {
        if (PlayerManager.Instance.playersInstance.Length <= 0)
            return;

        // Leaving the screen needs pressA active for this slot and no character spawned anywhere.
        if (_playerInput.GetButtonDown("CancelPlayer") && pressA[playerNumber-1].activeSelf && numberOfPlayers==0)
        {
            for (int i = 0; i < PlayerDataLocal.charactersPick.Length; i++)
                PlayerDataLocal.charactersPick[i] = -1;
       
            // The isLoading check keeps repeated presses from starting the load again.
            if(!LoadingScreen.Instance.isLoading)
                LoadingScreen.Instance.StartCoroutine("LoadLevelScreen", "MainMenu");// quand pressA est actif, c'est que ca selectionne  
        }
       
        // Jump is handled first and returns, so pressing both buttons in one frame only queues the
        // selection.
        if (_playerInput.GetButtonDown("Jump")) //check si on appuie sur jump
        {
            PlayerInputStack playerInputStack = new PlayerInputStack();
            // check si le player existe pas
            if (PlayerManager.Instance.playersInstance[playerNumber - 1] == null)
            {
                SoundManager.Instance.StartSound(SoundManager.Instance.confirmSound);
            }

            playerInputStack._playerInput = _playerInput;
            playerInputStack.playerNumber = playerNumber;

            this.playerInputStack.Add(playerInputStack);
            Singleton<RumbleManager>.Instance.StartVibrate(_playerInput, 0.1f, 0.1f, true);
            return;

        }
        else if (_playerInput.GetButtonDown("CancelPlayer") )
        {
            // Blocked once canBack is cleared, and always in the tutorial.
            if (!canBack || isTutorial)
                return;
            // Zeroing the score stops VerifyIfReady from confirming the slot again on the next
            // frame.
            ScoreManager.Instance.scoreForPlayers[playerNumber - 1] = 0;

            if (PlayerManager.Instance.playersInstance[playerNumber - 1] != null)
            {
                StopCoroutine("WaitLoadGame");
                once = false;
                timerStart.text = "";
                iTween.Stop(timerStart.gameObject);

                players[playerNumber - 1].gameObject.SetActive(true);
                pressA[playerNumber - 1].SetActive(true);
                rdyBG[playerNumber - 1].SetActive(false);
                selectBG[playerNumber - 1].SetActive(false);

                numberOfPlayers--;
                // The prefab removed is the one spawned, whatever the carousel shows now.
                PlayerManager.newPlayers.Remove(PlayerManager.Instance.allCharacters[PlayerDataLocal.charactersPick[playerNumber - 1]]);
                Destroy(PlayerManager.Instance.playersInstance[playerNumber - 1]);
                PlayerManager.Instance.playersInstance[playerNumber - 1] = null;
                MenuCubeManager.Instance.ResetBlocks(playerNumber - 1);
                // Reset only after its value was used to find the prefab in newPlayers; with -1
                // that allCharacters lookup would be out of range.
                PlayerDataLocal.charactersPick[playerNumber - 1] = -1;

                if ((playerNumber - 1) == 0 && player1Confirmed)
                {
                    numberOfConfirmed--;
                    // Remove takes out the first matching number; the "0" padding is untouched, so
                    // UpdateList keeps its free places.
                    selectedPlayers.Remove(playerNumber.ToString());
                    player1Confirmed = false;
                }
                if ((playerNumber - 1) == 1 && player2Confirmed)
                {
                    numberOfConfirmed--;
                    selectedPlayers.Remove(playerNumber.ToString());
                    player2Confirmed = false;
                }
                if ((playerNumber - 1) == 2 && player3Confirmed)
                {
                    numberOfConfirmed--;
                    selectedPlayers.Remove(playerNumber.ToString());
                    player3Confirmed = false;
                }
                if ((playerNumber - 1) == 3 && player4Confirmed)
                {
                    numberOfConfirmed--;
                    selectedPlayers.Remove(playerNumber.ToString());
                    player4Confirmed = false;
                }
            }

        }
    }

    /// <summary>
    /// Unity's layerCullDistances takes one distance per layer, 32 in all. Entries left at 0 use
    /// the camera's far clip plane, so only layer 15 gets the given distance.
    /// </summary>
    void AdjustCulling(float value)
    {
        var distances = new float[32];
        distances[15] = value;  // This will only give an effect for object that renders on "Layer 15"

        Camera.main.layerCullDistances = distances;
    }

    /// <summary>
    /// Strips the padding from selectedPlayers, then orders newPlayers by playerInt so the prefab
    /// list follows slot numbers rather than pick order. Example: picks made by slot 3 and then
    /// slot 1 end up as slot 1, slot 3. The singlePlayer mode loads SoloSelection; every other mode
    /// loads MultiSelection.
    /// </summary>
    void LoadGame()
    {
        RemoveZeros();
        PlayerManager.newPlayers.Sort((a, b) => a.GetComponent<CustomController>().playerInt.CompareTo(b.GetComponent<CustomController>().playerInt));
        if (PlayerDataLocal.modePick == ModePicked.singlePlayer)
            LoadingScreen.Instance.StartCoroutine("LoadLevelScreen", "SoloSelection");
        else
            LoadingScreen.Instance.StartCoroutine("LoadLevelScreen", "MultiSelection");
    }

    /// <summary>
    /// Returns true when at least one character is spawned and all of them are confirmed. When
    /// modePick is 0, one confirmed player is not enough: the title shows the waitingTuto string
    /// and false is returned. So 1 of 1 confirmed waits, and 2 of 2 loads. A second confirmation
    /// also clears canBack here.
    /// </summary>
    bool CheckForLoad()
    {
        if (numberOfConfirmed > 1)
            canBack = false;

        if (numberOfConfirmed == numberOfPlayers && numberOfPlayers != 0)
        {
            if (PlayerDataLocal.modePick == 0 && numberOfConfirmed < 2) 
            {
                title.text = LangParser.GetString("waitingTuto");
                return false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Counts the "0" entries first and then removes that many, each Remove taking the first match,
    /// which avoids changing the list while looping over it. Example: ["1","3","0","0","0","0"]
    /// becomes ["1","3"].
    /// </summary>
    public void RemoveZeros()
    {
        int number = 0;
        for (int i = 0; i < selectedPlayers.Count; i++)
        {
            if (selectedPlayers[i] == "0")
            {
                number++;
            }
        }

        for (int i = 0; i < number; i++)
        {
            selectedPlayers.Remove("0");
        }
    }

    /// <summary>
    /// Inserts the number before the first entry, within indexes 0–3, that is larger or is "0", so
    /// numbers stay ascending ahead of the padding. Trace from ["0","0","0","0"]: confirming 2
    /// gives ["2","0",…]; confirming 1 gives ["1","2","0",…]; confirming 3 passes "1" and "2" and
    /// lands at index 2. No slot number is below a padding "0", which parses to 0, so the "0" tests
    /// decide at the padding. The list grows by one on each call.
    /// </summary>
    void UpdateList(string playerNumber)
    {
        if ((int.Parse(playerNumber) < int.Parse(selectedPlayers[0])) && selectedPlayers[0] != "0")
        {
            selectedPlayers.Insert(0, playerNumber.ToString());
        }
        else if (selectedPlayers[0] == "0")
        {
            selectedPlayers.Insert(0, playerNumber.ToString());
        }
        else if ((int.Parse(playerNumber) < int.Parse(selectedPlayers[1])) && selectedPlayers[1] != "0")
        {
            selectedPlayers.Insert(1, playerNumber.ToString());
        }
        else if (selectedPlayers[1] == "0")
        {
            selectedPlayers.Insert(1, playerNumber.ToString());
        }
        else if ((int.Parse(playerNumber) < int.Parse(selectedPlayers[2])) && selectedPlayers[2] != "0")
        {
            selectedPlayers.Insert(2, playerNumber.ToString());
        }
        else if (selectedPlayers[2] == "0")
        {
            selectedPlayers.Insert(2, playerNumber.ToString());
        }
        else if ((int.Parse(playerNumber) < int.Parse(selectedPlayers[3])) && selectedPlayers[3] != "0")
        {
            selectedPlayers.Insert(3, playerNumber.ToString());
        }
        else if (selectedPlayers[3] == "0")
        {
            selectedPlayers.Insert(3, playerNumber.ToString());
        }
    }

    void AdjustPlayerSettings(int playerNumber) //Set the right colors for player 1-2-3 or 4 (adjust SATURATION COLORS)
    {
        // Clears all four flags on the shared prefab before setting this slot's, so a prefab
        // earlier used by another slot keeps only the current one. It also copies the prefab's
        // colors into this slot's PlayerColorsManager entry.
        GameObject prefab = PlayerManager.Instance.allCharacters[ChoseCharacter.selectedIndexes[playerNumber - 1]];
        CustomController customController = prefab.GetComponent<CustomController>();
        customController.isPlayer1 = false;
        customController.isPlayer2 = false;
        customController.isPlayer3 = false;
        customController.isPlayer4 = false;
        switch (playerNumber)
        {
            // Any number outside 2–4 is treated as slot 1.
            default:
            case 1:

                customController.isPlayer1 = true;
                customController.playerNb = "_1";
                customController.playerInt = 1;
                PlayerColorsManager.Instance.playerColors[0].playerColorBase = prefab.GetComponent<PlayerColor>().baseColor;
                PlayerColorsManager.Instance.playerColors[0].playerColorSat = prefab.GetComponent<PlayerColor>().satColor;
                break;
            case 2:
                customController.isPlayer2 = true;
                customController.playerNb = "_2";
                customController.playerInt = 2;
                PlayerColorsManager.Instance.playerColors[1].playerColorBase = prefab.GetComponent<PlayerColor>().baseColor;
                PlayerColorsManager.Instance.playerColors[1].playerColorSat = prefab.GetComponent<PlayerColor>().satColor;
                break;
            case 3:
                customController.isPlayer3 = true;
                customController.playerNb = "_3";
                customController.playerInt = 3;
                PlayerColorsManager.Instance.playerColors[2].playerColorBase = prefab.GetComponent<PlayerColor>().baseColor;
                PlayerColorsManager.Instance.playerColors[2].playerColorSat = prefab.GetComponent<PlayerColor>().satColor;
                break;
            case 4:
                customController.isPlayer4 = true;
                customController.playerNb = "_4";
                customController.playerInt = 4;
                PlayerColorsManager.Instance.playerColors[3].playerColorBase = prefab.GetComponent<PlayerColor>().baseColor;
                PlayerColorsManager.Instance.playerColors[3].playerColorSat = prefab.GetComponent<PlayerColor>().satColor;
                break;
        }
        // Added once per spawn; a swap or cancel removes it again.
        PlayerManager.newPlayers.Add(prefab);

    }

    /// <summary>
    /// Shows 3, 2 and 1 at one-second steps and clears canBack 2.5 s in, so cancel stops working in
    /// the last half-second. At 3 s it shows 0 and calls LoadGame. It is started by its string
    /// name, which StopCoroutine("WaitLoadGame") needs in order to stop it.
    /// </summary>
    IEnumerator WaitLoadGame()
    {
        once = true;
        timerStart.text = "3";
        iTween.PunchScale(timerStart.gameObject, new Vector3(1.35f, 1.35f, 1.35f), 0.7f);
        yield return new WaitForSeconds(1);
        timerStart.text = "2";
        iTween.PunchScale(timerStart.gameObject, new Vector3(1.35f, 1.35f, 1.35f), 0.7f);
        yield return new WaitForSeconds(1);
        timerStart.text = "1";
        iTween.PunchScale(timerStart.gameObject, new Vector3(1.35f, 1.35f, 1.35f), 0.7f);
        yield return new WaitForSeconds(0.5f);
        canBack = false;
        yield return new WaitForSeconds(0.5f);
        timerStart.text = "0";
        LoadGame();
    }
    #endregion
}
