/*
 * Fills an on-screen leaderboard for one level from Steam: a top-five list, either global or
 * friends only, and a four-entry list around the local player. Start builds the board name from
 * game mode, world and level. ChangeList then asks SteamManager for both downloads and starts
 * coroutines. Those coroutines poll static flags and buffers shared with SteamManager and
 * SteamLeaderboards, and write the results into the TextMesh rows once they arrive. The bumper
 * buttons switch between the global and friends lists, but isChanging blocks the switch until the
 * pending main list has arrived. Each Unity entry point except OnDisable and OnApplicationQuit
 * returns early while Steam is not initialized.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using Steamworks;
using UnityEngine.UI;

public class AssignUserScoreAtStart : MonoBehaviour {

    public TextMesh highScoreTitle;

    public TextMesh categoryTitle;
    /// <summary>
    /// Shown while a list request is pending; the global or friends coroutine hides it once that
    /// list is written.
    /// </summary>
    public GameObject loadIcon;
    public bool currentPlayer;
    /// <summary>
    /// Colour for any row whose Steam ID matches the local user; every other row is set back to
    /// white.
    /// </summary>
    public Color currentPlayerColor;
    /// <summary>
    /// Together with the game mode these form the board name; for example, mode SOLO, world 2 and
    /// level 3 give SOLO_2_3.
    /// </summary>
    public string currentWorld;
    public string currentLevel;
    private string gameMode;

    /// <summary>
    /// Rows for the top list. AssignAllInfo indexes them by entry, so each array needs at least as
    /// many elements as entries returned, and ChangeList asks for five.
    /// </summary>
    public TextMesh[] positions;
    public TextMesh[] names;
    public TextMesh[] scores;

    private string[] globalNames;
    private string[] globalScores;
    private string[] globalPositions;

    private string[] friendNames;
    private string[] friendScores;
    private string[] friendPositions;

    /// <summary>
    /// Rows for the list around the player; ChangeList asks for four entries for them.
    /// </summary>
    public TextMesh[] nearPlayerPos;
    public TextMesh[] nearPlayerNames;
    public TextMesh[] nearPlayerScores;

    /// <summary>
    /// Entries of the current top list, taken from SteamManager's buffer for the global or friends
    /// download.
    /// </summary>
    private LeaderboardEntry_t[] steamUserInfo;
    private LeaderboardEntry_t[] steamUserInfoNearPlayer;

    private string leaderboardName;

    /// <summary>
    /// Flipped by the bumper buttons and passed to ChangeList; Start and OnEnable call ChangeList
    /// without it, which requests the global list.
    /// </summary>
    private bool friendsOnly;
    /// <summary>
    /// True from a ChangeList request until its global or friends coroutine finishes, and the
    /// bumper switch is ignored meanwhile; the near-player coroutine does not clear it.
    /// </summary>
    private bool isChanging;

    private Player player;//input variable
    private GameObject steamManagerInstance;




    void Start(){

    // Without Steam nothing is requested and player stays unset; Update makes the same check
    // first, so it never reads the unset player.
    if (!SteamManager.Initialized)
        {
            return;
        }

        gameMode = GetGameModeString();

        // When playerString holds more than one entry, level 1_1 uses the board name for level 1
        // instead.
        if (currentLevel == "1_1")
        {
            if (Singleton<PlayerManager>.Instance.playerString.Count > 1)
            {
                currentLevel = "1";
            }
        }

        leaderboardName = gameMode + "_" + currentWorld + "_" + currentLevel;

        SetHighscoreTitle();
        SetValuesToEmpty();

        ChangeList();

        steamManagerInstance = SteamManager.Instance.gameObject;

        // Read by Update for the bumper buttons.
        player = ReInput.players.GetSystemPlayer();//input reference

        // For mode 0, GetGameModeString has already logged an error. Deactivating runs OnDisable,
        // which stops the coroutines ChangeList just started.
        if (PlayerDataLocal.modePick == 0)
        {
            gameObject.SetActive(false);
        }
    }

    void SetLeaderboardsValues(){

        

    }

    /// <summary>
    /// The static download flags and buffers are shared with SteamManager, so they are cleared
    /// before each new request; otherwise a stale result could satisfy the wait loops at once.
    /// On the first enable Start has not built the board name yet, and makes the request itself.
    /// </summary>
    void OnEnable()
    {

        if (!SteamManager.Initialized)
        {
            return;
        }

        ResetAllLeaderboardsQueries();

        if (leaderboardName == null)
        {
            return;
        }

        SetValuesToEmpty();


        SetHighscoreTitle();
        ChangeList();
    }

    /// <summary>
    /// Coroutines stop here, so any pending request is abandoned; isChanging is cleared because its
    /// coroutine will no longer do it.
    /// </summary>
    void OnDisable(){

        StopAllCoroutines();
        isChanging = false;
    }

    /// <summary>
    /// Clears every shared download flag and result buffer and stops SteamManager's own coroutines,
    /// so a result from an earlier request cannot complete the next wait. This component's own wait
    /// coroutines are not stopped here.
    /// </summary>
    void ResetAllLeaderboardsQueries(){

        SteamLeaderboards.canUpdateNear = false;
        SteamLeaderboards.leaderboardUserInfoNearPlayer = null;

        SteamLeaderboards.canUpdate = false;
        SteamLeaderboards.leaderboardUserInfo = null;

        SteamManager.leaderboardDownloaded = false;
        SteamManager.leaderboardDownloadedFriends = false;
        SteamManager.leaderboardDownloadedNearPlayer = false;

        SteamManager.Instance.StopAllCoroutines();
    }

    /// <summary>
    /// Stops coroutines on both sides, then destroys the scene object named SteamManager, which is
    /// found by name.
    /// </summary>
    void OnApplicationQuit()
    {
        isChanging = false;
        StopAllCoroutines();
        SteamManager.Instance.StopAllCoroutines();

        Destroy(GameObject.Find("SteamManager"));
    }
	
	// Update is called once per frame
	void Update () {

        if (!SteamManager.Initialized)
            return;

        // Either bumper switches between global and friends; presses while isChanging is true are
        // ignored.
        if (player.GetButtonDown("BumperRight") || player.GetButtonDown("BumperLeft"))
        {
            if (!isChanging)
            {
                friendsOnly = !friendsOnly;
                // Reset before the new request so the wait coroutines cannot accept the previous
                // list's flags.
                ResetAllLeaderboardsQueries();
                ChangeList(friendsOnly);
            }
        }
	}

    /// <summary>
    /// Blanks the rows, shows the load icon and prepares the named board, then issues two requests:
    /// five entries from the top of the global or friends list, and four around the local player.
    /// Each request gets a coroutine that waits for its result, and the category title switches to
    /// the matching localized text.
    /// </summary>
    void ChangeList(bool friends = false){

        SetValuesToEmpty();

        ShowLoadIcon(true);

        SteamManager.InitLeaderboard(leaderboardName);

        if (!friends)
        {
            SteamManager.Instance.GetLeaderboardInfo(leaderboardName, 5, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal);
            StartCoroutine(WaitForInitGlobal());

            SteamManager.Instance.GetLeaderboardInfoAourndPlayer(leaderboardName, 4);
            StartCoroutine(WaitForInitNearPlayer());


            categoryTitle.text = LangParser.GetString("LeaderEveryone");
            isChanging = true;
        }
        else
        { 
            SteamManager.Instance.GetLeaderboardInfo(leaderboardName, 5, ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends);
            StartCoroutine(WaitForInitFriends());

            SteamManager.Instance.GetLeaderboardInfoAourndPlayer(leaderboardName, 4);
            StartCoroutine(WaitForInitNearPlayer());


            categoryTitle.text = LangParser.GetString("LeaderFriendsOnly");
            isChanging = true;
        }

    }

   /// <summary>
   /// Polls once per frame until SteamManager marks the global download done and SteamLeaderboards
   /// holds a result. It then takes SteamManager's buffer, fills the rows and clears both flags so
   /// the next request must set them again. Clearing isChanging lets the bumpers work again.
   /// </summary>
   IEnumerator WaitForInitGlobal()
    {
        while(!SteamManager.leaderboardDownloaded || SteamLeaderboards.leaderboardUserInfo == null){
            yield return null;
        }

        steamUserInfo = new LeaderboardEntry_t[SteamManager.steamUserLeaderboardInfo.Length];

        steamUserInfo = SteamManager.steamUserLeaderboardInfo;

        AssignAllInfo();

        SteamManager.leaderboardDownloaded = false;
        SteamLeaderboards.leaderboardUserInfo = null;
        isChanging = false;

        ShowLoadIcon(false);

        yield return null;
    }

    /// <summary>
    /// Same as the global wait but keyed on the friends flag and buffer; it shares
    /// leaderboardUserInfo with the global wait.
    /// </summary>
    IEnumerator WaitForInitFriends()
    {
        while (!SteamManager.leaderboardDownloadedFriends || SteamLeaderboards.leaderboardUserInfo == null)
        {
            yield return null;
        }

        Debug.Log("[LEADERBOARDS] Leaderboard downloaded!");
        steamUserInfo = new LeaderboardEntry_t[SteamManager.steamUserLeaderboardInfoFriends.Length];

        steamUserInfo = SteamManager.steamUserLeaderboardInfoFriends;

        AssignAllInfo();

        SteamManager.leaderboardDownloadedFriends = false;
        SteamLeaderboards.leaderboardUserInfo = null;
        isChanging = false;

        ShowLoadIcon(false);

        yield return null;
    }

    /// <summary>
    /// Waits on the near-player flag and buffer, fills the rows around the player and clears both;
    /// it leaves isChanging and the load icon alone.
    /// </summary>
    IEnumerator WaitForInitNearPlayer()
    {

        while (!SteamManager.leaderboardDownloadedNearPlayer || SteamLeaderboards.leaderboardUserInfoNearPlayer == null)
        {
            yield return null;
        }

        steamUserInfoNearPlayer = new LeaderboardEntry_t[SteamManager.steamUserLeaderboardInfoCurrentPlayer.Length];

        steamUserInfoNearPlayer = SteamManager.steamUserLeaderboardInfoCurrentPlayer;

        AssignCurrentPlayerValues();


        SteamManager.leaderboardDownloadedNearPlayer = false;
        SteamLeaderboards.leaderboardUserInfoNearPlayer = null;

        yield return null;
    }

    /// <summary>
    /// Writes one row per returned entry. The position shown is the index plus one, so a friends
    /// list counts from 1 within itself instead of showing global rank. Rows past the returned
    /// count keep the -- from SetValuesToEmpty.
    /// </summary>
    void AssignAllInfo()
    {

        CSteamID ourID = SteamManager.GetUserID();

        for (int i = 0; i < steamUserInfo.Length; i++)
        {
            CSteamID entryID = steamUserInfo[i].m_steamIDUser;

            names[i].text = SteamFriends.GetFriendPersonaName(steamUserInfo[i].m_steamIDUser);
            scores[i].text = steamUserInfo[i].m_nScore.ToString();
            positions[i].text = (i + 1).ToString();

            HighlightCurrent(names[i], positions[i], scores[i], entryID, ourID);
        }


        Debug.Log("[STEAM] Leaderboard values assigned");
    }

    /// <summary>
    /// Unlike the top list, positions here come from the entry's global rank, since these rows sit
    /// around the player rather than at the top.
    /// </summary>
    void AssignCurrentPlayerValues()
    {

        CSteamID ourID = SteamManager.GetUserID();

        for (int i = 0; i < steamUserInfoNearPlayer.Length; i++)
        {
            LeaderboardEntry_t entry = steamUserInfoNearPlayer[i];
            CSteamID entryID = entry.m_steamIDUser;

            nearPlayerPos[i].text = entry.m_nGlobalRank.ToString();
            nearPlayerNames[i].text = SteamFriends.GetFriendPersonaName(entry.m_steamIDUser);
            nearPlayerScores[i].text = entry.m_nScore.ToString();

            HighlightCurrent(nearPlayerNames[i], nearPlayerPos[i], nearPlayerScores[i], entryID, ourID);

        }

    }

    /// <summary>
    /// Rows are reused between lists, so a row that does not match is set back to white and normal
    /// weight; otherwise a highlight from a previous list would stay.
    /// </summary>
    void HighlightCurrent(TextMesh currentName, TextMesh currentPos, TextMesh currentScore, CSteamID entryID, CSteamID playerID)
    {
        if (entryID == playerID)
        {
            currentPos.color = currentPlayerColor;
            currentName.color = currentPlayerColor;
            currentScore.color = currentPlayerColor;

            currentPos.fontStyle = FontStyle.Bold;
            currentName.fontStyle = FontStyle.Bold;
            currentScore.fontStyle = FontStyle.Bold;
        }
        else
        {
            currentPos.color = Color.white;
            currentName.color = Color.white;
            currentScore.color = Color.white;


            currentPos.fontStyle = FontStyle.Normal;
            currentName.fontStyle = FontStyle.Normal;
            currentScore.fontStyle = FontStyle.Normal;
        }
    }


    /// <summary>
    /// Puts -- and white into every row of both lists; font weight stays as HighlightCurrent last
    /// set it.
    /// </summary>
    void SetValuesToEmpty(){

        string noInfoStr = "--";

        foreach (TextMesh t in names)
        {
            t.text = noInfoStr;
            t.color = Color.white;
        }

        foreach (TextMesh t in nearPlayerNames)
        {
            t.text = noInfoStr;
            t.color = Color.white;
        }

        foreach (TextMesh t in positions)
        {
            t.text = noInfoStr;
            t.color = Color.white;
        }

        foreach (TextMesh t in nearPlayerPos)
        {
            t.text = noInfoStr;
            t.color = Color.white;
        }

        foreach (TextMesh t in scores)
        {
            t.text = noInfoStr;
            t.color = Color.white;
        }

        foreach (TextMesh t in nearPlayerScores)
        {
            t.text = noInfoStr;
            t.color = Color.white;
        }
    }



    void ShowLoadIcon(bool show)
    {
        if (show)
        {
            loadIcon.SetActive(true);
        }
        else
        {
            loadIcon.SetActive(false);
        }
    }

     /// <summary>
     /// Only TEAM gets the coop title; SOLO and any other string share the standard one.
     /// </summary>
     void SetHighscoreTitle()
    {
        if (gameMode == "TEAM")
        {
            highScoreTitle.text = LangParser.GetString("HighscoresTitleCoop");
        }
        else if (gameMode == "SOLO")
        {
            highScoreTitle.text = LangParser.GetString("HighscoresTitle");
        }
        else
        {
            highScoreTitle.text = LangParser.GetString("HighscoresTitle");
        }
    }
    
    
    
    /// <summary>
    /// In mode singlePlayer, returns TEAM when more than one slot in charactersPick holds something
    /// other than -1, and SOLO otherwise; for example, picks {2, -1, 0, -1} count two joined
    /// players and give TEAM. Mode 0 and any other mode log an error and fall back to SOLO.
    /// </summary>
    string GetGameModeString()
    {
        if (PlayerDataLocal.modePick == 0)
        {
            Debug.LogError("LEADERBOARDS: Tried to init competitive leaderboards");
            return "SOLO";
        }


        if (PlayerDataLocal.modePick == ModePicked.singlePlayer)
        {
			int joinedPlayers = 0;

			// see how many have joined the game
			foreach (int pick in PlayerDataLocal.charactersPick) {
				if (pick != -1) {
					++joinedPlayers;
				}
			}

            if (joinedPlayers > 1)
            {//team play
                return "TEAM";
            }
            else
            {
                return "SOLO";
            }
		}


        Debug.LogError("LEADERBOARDS: Game mode is neither 0 nor 1");
        return "SOLO";
    }

}
