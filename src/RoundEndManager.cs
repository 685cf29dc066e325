/*
 * Runs the between-rounds scoreboard: Start allocates and builds a hidden grid of point icons with
 * a score text and face per player, and EndRound freezes play, records the round win, shows that
 * grid over a faded background and starts GiveRoundPoint. GiveRoundPoint banks scores, animates
 * them through SetPoints, lights the winner's next grid cell, then either resumes the next round
 * or, once someone reaches roundsToWinGame, handles high-score entry and Steam uploads before
 * hiding everything. doinIt blocks a second EndRound until the sequence ends.
 */
using UnityEngine;
using System.Collections;
using Rewired;

/// <summary>
/// Manages the visual for the end of rounds
/// </summary>
public class RoundEndManager : Singleton<RoundEndManager>
{
    public GameObject background;
    GameObject backgroundInstance;

    public GameObject[] pointsIcons;
    public GameObject[] playerIcons;
    GameObject[] currentPlayersIcons;

    GameObject[] playerFacesInstance;

    public GameObject pointsText;
    GameObject[] pointsTexts;

    /// <summary>
    /// Filled left to right per player: the cell lit for a round win sits in the column equal to
    /// the rounds that player had already won here.
    /// </summary>
    GameObject[,] iconsInstances;

    internal bool isBetweenRound;

    public string startBtn = "Start";

    public float timeBetweenRounds = 1f;

    internal int roundPlayer;

    internal bool roundEnded;

    internal bool isGame;



    /// <summary>
    /// Rounds won per player during this scene; read as the column index into iconsInstances before
    /// being incremented.
    /// </summary>
    int[] playerPoints;
    int[] finalRoundPoints;

    int totalPointsGiven;

    /// <summary>
    /// Set by EndRound and cleared only at the end of GiveRoundPoint, so EndRound calls made while
    /// a round-end sequence runs return at once.
    /// </summary>
    internal bool doinIt;

    internal bool isTimerMode;

    internal bool waitingForHighScore;

    public GameObject highScoreInput;

    internal string nameForHighScore = "Player";

    public string worldInt;
    public string levelInt;
    private string levelID;

    private System.Collections.Generic.IList<Rewired.Player> allPlayers;

    // Use this for initialization
    void Start()
    {
        if (Singleton<GameModeManager>.Instance.isCharacterSelect)
            return;

        //Specific for level 1-1
        if (levelInt == "1" && worldInt == "1" && PlayerDataLocal.modePick == ModePicked.singlePlayer && Singleton<PlayerManager>.Instance.playersInstance.Length == 1)
            levelInt = "1_1";

        // Forms the suffix of the Steam leaderboard names; world "1" and level "1_1" give
        // "_1_1_1", so a solo upload goes to "SOLO_1_1_1".
        levelID = "_" + worldInt + "_" + levelInt;

        isTimerMode = Singleton<GameModeManager>.Instance.isTimerMode;

        // GetCurrentIcons allocates the arrays that BuildIconGrid and BuildRoundPoints write into,
        // so it has to run first.
        GetCurrentIcons();

        BuildIconGrid();

        int i = 0;
        // Gives each face prefab the HUD score icon at the same index, so playerIcons must be no
        // longer than scoresIcons.
        foreach (GameObject go in currentPlayersIcons)
        {
            go.GetComponent<SpriteRenderer>().sprite = Singleton<HUDManager>.Instance.scoresIcons[i].sprite;
            i++;
        }

        GameSave.Load();
    }

    public void EndRound()
    {
        if (doinIt)
            return;

        Singleton<GridManager>.Instance.Pause();

        // Spawns a fresh set of point texts and faces each round, destroying the earlier ones.
        BuildRoundPoints();

        DeactiveAllPlayers();

        // Captured before currentWinner is set to -1 at the end of this method; GiveRoundPoint and
        // the Steam calls read roundPlayer later.
        roundPlayer = Singleton<ScoreManager>.Instance.currentWinner;

        System.Collections.Generic.List<int> winners = Singleton<ScoreManager>.Instance.GetCurrentWinners();

        //Tie
        if (winners.Count > 1)
        {
            // With more than one current winner, the current winner gets one extra score point and
            // the HUD is refreshed before the round tally.
            Singleton<ScoreManager>.Instance.scoreForPlayers[roundPlayer]++;
            Singleton<HUDManager>.Instance.UpdatePoints();
        }

        Singleton<GameEndManager>.Instance.gamePlayer = 0;

        // Example: with roundsToWinGame 3, a player winning a third round reaches 3 here, sets
        // isGame, and GiveRoundPoint takes its game-end branch.
        Singleton<ScoreManager>.Instance.roundScoreForPlayers[Singleton<ScoreManager>.Instance.currentWinner]++;

        //If player enough rounds win, Game Over
        if (Singleton<ScoreManager>.Instance.roundScoreForPlayers[Singleton<ScoreManager>.Instance.currentWinner] >= Singleton<GameModeManager>.Instance.roundsToWinGame)
        {
            isGame = true;
            Singleton<GameEndManager>.Instance.gamePlayer = Singleton<ScoreManager>.Instance.currentWinner;

            Singleton<ScoreManager>.Instance.currentWinner = -1;
        }

        // The background is spawned at the screen centre, 30 units in front of the main camera,
        // and faded to 0.9 alpha just after.
        backgroundInstance = Instantiate(background, Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, 30f)), Quaternion.identity) as GameObject;

        ShowVisual(true);

        iTween.FadeTo(backgroundInstance, 0.9f, 0.2f * Time.timeScale);

        StartCoroutine(GiveRoundPoint());

        doinIt = true;
        isBetweenRound = true;

        Singleton<ScoreManager>.Instance.currentWinner = -1;

    }

    IEnumerator GiveRoundPoint()
    {
        Singleton<ComboManager>.Instance.StopAllCombo();
        //Reset de la grid
        Singleton<SetCubeAtStartTemp>.Instance.ResetCubes();


        // Round scores are added to the PlayerStats totals here, before the next-round branch
        // calls ResetPoints and clears them.
        for (int i = 0; i < Singleton<ScoreManager>.Instance.scoreForPlayers.Length; i++)
        {
            //We use the temp PlayerStats, not the PlayerStatsManager, because that one is destroy by the LevelEndPannel
            Singleton<PlayerStats>.Instance.playersStats[i].ScoreTotal += Singleton<ScoreManager>.Instance.scoreForPlayers[i];

        }
        // In single player every wait is multiplied by 0.0001, so the pauses are practically
        // skipped along with the score animation and grid highlight.
        float factorSpeed = 1f;

        if (Singleton<GameModeManager>.Instance.isSinglePlayer)
            factorSpeed = 0.0001f;

        yield return new WaitForSeconds(0.4f * Time.timeScale * factorSpeed);

        // SetPoints runs alongside this coroutine: its 1-second delay plus 0.6 seconds per player
        // comes to 3.4 seconds for four players, just inside the 3.5-second wait below at time
        // scale 1.
        if (!Singleton<GameModeManager>.Instance.isSinglePlayer)
            StartCoroutine(SetPoints());

        yield return new WaitForSeconds(3.5f * Time.timeScale * factorSpeed);

        if (!Singleton<GameModeManager>.Instance.isSinglePlayer)
        {
            // Lights the winner's next free cell: if roundPlayer is 1 with playerPoints[1] at 0,
            // cell [0, 1] turns green and is punched, and playerPoints[1] then becomes 1 below.
            iconsInstances[playerPoints[roundPlayer], roundPlayer].GetComponent<Renderer>().material.color = new Color(0.08f, 0.76f, 0.12f, 1);
            iconsInstances[playerPoints[roundPlayer], roundPlayer].GetComponent<SpriteRenderer>().color = Color.white;

            iTween.PunchScale(iconsInstances[playerPoints[roundPlayer], roundPlayer], new Vector3(2f, 2f, 2f), 0.6f * Time.timeScale);

            // Every player's controller rumbles at force 0.6 for 0.2 seconds, without blocking
            // later rumbles.
            for (int i = 0; i < Singleton<PlayerManager>.Instance.playersInstance.Length; i++)
                Singleton<RumbleManager>.Instance.StartVibrate(Singleton<PlayerManager>.Instance.playersInstance[i].GetComponent<CustomController>()._playerObject, 0.6f, 0.2f, false);

        }

        playerPoints[roundPlayer]++;
        totalPointsGiven++;

        yield return new WaitForSeconds(timeBetweenRounds * Time.timeScale * factorSpeed);

        // Not the last round: everything paused or shown by EndRound is undone and the next
        // round's timer restarted.
        if (!isGame)
        {
            doinIt = false;
            roundEnded = false;
            isBetweenRound = false;

            Destroy(backgroundInstance);

            ReactivateAllPlayers();

            Singleton<GridManager>.Instance.Unpause();

            ShowVisual(false);

            // Score texts go back to 0 before ResetPoints clears the round scores they show.
            for (int i = 0; i < pointsTexts.Length; i++)
                pointsTexts[i].GetComponent<TextMesh>().text = "0";

            Singleton<ScoreManager>.Instance.ResetPoints();

            // Timer mode restarts the RoundTimer coroutine by name; single player instead resets
            // and reactivates its own round timer.
            if (Singleton<GameModeManager>.Instance.isTimerMode)
            {
                Singleton<RoundTimer>.Instance.ResetTimer();
                Singleton<RoundTimer>.Instance.StartCoroutine("TimerDown");
            }
            else if(Singleton<GameModeManager>.Instance.isSinglePlayer)
            {
                Singleton<SinglePlayerManager>.Instance.ResetRoundTimer();
                Singleton<SinglePlayerManager>.Instance.isActivated = true;
            }

        }

        else
        {
            // A score that ranks in the table of its mode asks for a name before the game end.
            int hsRank = PlayerDataLocal.modePick != ModePicked.singlePlayer ? HighScoresManagerMulti.GetRank(Singleton<ScoreManager>.Instance.scoreForPlayers[roundPlayer])
                : Singleton<PlayerManager>.Instance.playersInstance.Length == 1 ? HighScoresManager.GetRank(Singleton<ScoreManager>.Instance.ScoreTotalPlayers)
                : HighScoresManagerCoop.GetRank(Singleton<ScoreManager>.Instance.ScoreTotalPlayers);

            // Ranks 0 to 9 count as a high score; rank 0 additionally unlocks the master
            // achievement in SteamHighscore.
            if (hsRank < 10)
            {
                SteamHighscore(hsRank);
                highScoreInput.SetActive(true);
                waitingForHighScore = true;
                // Yields each frame until waitingForHighScore is set false, keeping the game-end
                // step on hold while the name input is shown.
                while (waitingForHighScore)
                    yield return null;
                highScoreInput.SetActive(false);
            }

            this.SteamLeaderboards();

            doinIt = false;
            roundEnded = false;
            Singleton<GameEndManager>.Instance.isGame = true;

            // Only the grid, texts and faces are hidden here; the dimmed background stays.
            FadeOff();
        }
    }

    /// <summary>
    /// Activate or Deactivate ControlSchemes vis Rewired
    /// </summary>
    /// <param name="isEnabled">IsEnabled</param>
    private void EnableControls(bool isEnabled)
    {
        allPlayers = ReInput.players.AllPlayers;
        foreach (Player p in allPlayers)
        {
            if (isEnabled)
                p.controllers.maps.SetAllMapsEnabled(true);
            else
                p.controllers.maps.SetAllMapsEnabled(false);
        }

    }

    /// <summary>
    /// Upload the score to Steam
    /// </summary>
    private void SteamLeaderboards()
    {
        if (!SteamManager.Initialized)
            return;


        // Single player uploads the team total to a per-level board, SOLO or TEAM by player count;
        // the mode with enum value 0 uploads the round winner's banked total to one shared board;
        // other modes upload nothing.
        if (PlayerDataLocal.modePick == ModePicked.singlePlayer)
        {
            if (Singleton<PlayerManager>.Instance.playersInstance.Length == 1)
                SteamManager.UpdateLeaderboard("SOLO" + levelID, Singleton<ScoreManager>.Instance.ScoreTotalPlayers);
            else
                SteamManager.UpdateLeaderboard("TEAM" + levelID, Singleton<ScoreManager>.Instance.ScoreTotalPlayers);
        }

        else if (PlayerDataLocal.modePick == 0)
            SteamManager.UpdateLeaderboard("FREE_FOR_ALL", Singleton<PlayerStats>.Instance.playersStats[roundPlayer].ScoreTotal);


    }

    /// <summary>
    /// Para Achievements
    /// </summary>
    /// <param name="hsRank">la position du joueur dans la liste des HIGHSCORES</param>
    private void SteamHighscore(int hsRank)
    {
        if (!SteamManager.Initialized)
            return;

        // Any ranked score earns ANY_HIGHSCORE; only rank 0 adds the master achievement for the
        // current mode and player count.
        SteamManager.UnlockAchievement("ANY_HIGHSCORE");

        if (hsRank == 0)
        {
            if (PlayerDataLocal.modePick == 0)
                SteamManager.UnlockAchievement("VERSUS_MASTER");
            else if (PlayerDataLocal.modePick == ModePicked.singlePlayer)
            {
                if(Singleton<PlayerManager>.Instance.playersInstance.Length == 1)
                    SteamManager.UnlockAchievement("SOLO_MASTER");
                else
                    SteamManager.UnlockAchievement("COOP_MASTER");
            }
        }
           

    }

    void BuildIconGrid()
    {
        // Guards a zero setting so at least one column is built, the one GetCurrentIcons sized
        // iconsInstances with.
        int columns = Singleton<GameModeManager>.Instance.roundsToWinGame;
        if (columns == 0)
            columns = 1;

        for (int j = 0; j < Singleton<PlayerManager>.Instance.playersInstance.Length; j++)

            for (int i = 0; i < columns; i++)
            {
                //Spawn for the icons on the middle of screen
                Vector3 itemLocation = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, 4.9f));
                // Cells are 1.8 apart and offset by integer halves of the counts; with
                // roundsToWinGame 3 and four players, x offsets are -1, 0.8 and 2.6 and y offsets
                // 2, 0.2, -1.6 and -3.4.
                Vector3 location = new Vector3(itemLocation.x + i * 1.8f - Singleton<GameModeManager>.Instance.roundsToWinGame / 2, itemLocation.y - j * 1.8f + Singleton<PlayerManager>.Instance.playersInstance.Length / 2, itemLocation.z);

                // Each cell gets an independently random icon prefab, drawn at 1.2 scale on the UI
                // sorting layer at order 3.
                iconsInstances[i, j] = Instantiate(ShufflePointsIcons(), location, Quaternion.identity) as GameObject;
                iconsInstances[i, j].transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                iconsInstances[i, j].GetComponent<SpriteRenderer>().sortingLayerName = "UI";
                iconsInstances[i, j].GetComponent<SpriteRenderer>().sortingOrder = 3;
            }

        // Point texts and faces are placed relative to column 0, so they are built after the grid,
        // and everything starts hidden until EndRound.
        BuildRoundPoints();

        ShowVisual(false);

    }

    void BuildRoundPoints()
    {
        for (int i = 0; i < finalRoundPoints.Length; i++)
        {
            // A row whose first cell is missing gets no text or face; ShowVisual and FadeOff skip
            // the resulting null slots.
            if (iconsInstances[0, i] == null)
            {
                Debug.Log("" + i + " It's null");
                continue;
            }

            Destroy(pointsTexts[i]);
            // Each round's text and face replace the previous ones, 3.3 and 2 units left of the
            // row's first cell; the text takes the player's base color.
            pointsTexts[i] = Instantiate(pointsText, iconsInstances[0, i].transform.position - Vector3.right * 3.3f, Quaternion.identity) as GameObject;
            pointsTexts[i].GetComponent<TextMesh>().color = Singleton<PlayerColorsManager>.Instance.playerColors[i].playerColorBase;
            pointsTexts[i].transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            pointsTexts[i].GetComponent<TextMesh>().text = "0";

            pointsTexts[i].GetComponent<MeshRenderer>().sortingLayerName = "UI";
            pointsTexts[i].GetComponent<MeshRenderer>().sortingOrder = 3;

            Destroy(playerFacesInstance[i]);
            playerFacesInstance[i] = Instantiate(currentPlayersIcons[i], iconsInstances[0, i].transform.position - Vector3.right * 2f, Quaternion.identity) as GameObject;
            playerFacesInstance[i].transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);
        }

    }

    IEnumerator SetPoints()
    {

        // lastWinner stays 0, so after the count-up player 0's text is scaled to 0.5 and the round
        // winner's to 1; when player 0 won, both tweens target the same text.
        int lastWinner = 0;

        yield return new WaitForSeconds(1 * Time.timeScale);

        // Each score text shows that player's round score, punches and rumbles all controllers,
        // 0.6 seconds apart.
        for (int i = 0; i < finalRoundPoints.Length; i++)
        {
            pointsTexts[i].GetComponent<TextMesh>().text = Singleton<ScoreManager>.Instance.scoreForPlayers[i].ToString();

            iTween.PunchScale(pointsTexts[i], new Vector3(1.5f, 1.5f, 1.5f), 1 * Time.timeScale);

            for (int j = 0; j < Singleton<PlayerManager>.Instance.playersInstance.Length; j++)
                Singleton<RumbleManager>.Instance.StartVibrate(Singleton<PlayerManager>.Instance.playersInstance[j].GetComponent<CustomController>()._playerObject, 0.6f, 0.2f, false);

            yield return new WaitForSeconds(0.6f * Time.timeScale);
        }

        // All faces are first reset to their normal icons, then only the round winner's is swapped
        // to its win icon.
        ResetPlayerIcons();

        SetWinnerIcon();

        iTween.ScaleTo(pointsTexts[lastWinner], new Vector3(0.5f, 0.5f, 0.5f), 0.5f * Time.timeScale);
        iTween.ScaleTo(pointsTexts[roundPlayer], new Vector3(1, 1, 1), 0.5f * Time.timeScale);
    }

    void ResetPlayerIcons()
    {
        int j = 0;
        foreach (GameObject go in playerFacesInstance)
        {
            // Faces are matched to playersInstance by position; both arrays share the player count
            // set in GetCurrentIcons.
            go.GetComponent<SpriteRenderer>().sprite = Singleton<PlayerManager>.Instance.playersInstance[j].GetComponent<PlayerColor>().icon;
            j++;
        }


    }

    void SetWinnerIcon()
    {
        int j = 0;
        foreach (GameObject go in playerFacesInstance)
        {
            if (j == roundPlayer)
                go.GetComponent<SpriteRenderer>().sprite = Singleton<PlayerManager>.Instance.playersInstance[j].GetComponent<PlayerColor>().winIcon;

            j++;
        }
    }


    /// <summary>
    /// Slots can be null before a build or when BuildRoundPoints skipped a row, hence each check.
    /// </summary>
    void ShowVisual(bool show)
    {
        if (show)
        {
            foreach (GameObject go in iconsInstances)
            {
                if (go != null)
                    go.SetActive(true);
            }

            foreach (GameObject pt in pointsTexts)
            {
                if (pt != null)
                    pt.SetActive(true);
            }

            foreach (GameObject pfi in playerFacesInstance)
            {
                if (pfi != null)
                    pfi.SetActive(true);
            }

        }

        else
        {
            foreach (GameObject go in iconsInstances)
            {
                if (go != null)
                    go.SetActive(false);
            }

            foreach (GameObject pt in pointsTexts)
            {
                if (pt != null)
                    pt.SetActive(false);
            }

            foreach (GameObject pfi in playerFacesInstance)
            {
                if (pfi != null)
                    pfi.SetActive(false);
            }
        }

    }

    void FadeOff()
    {
        foreach (GameObject go in iconsInstances)
        {
            if (go != null)
                go.SetActive(false);
        }

        foreach (GameObject pt in pointsTexts)
        {
            if (pt != null)
                pt.SetActive(false);
        }

        foreach (GameObject pfi in playerFacesInstance)
        {
            if (pfi != null)
                pfi.SetActive(false);
        }
    }

    /// <summary>
    /// Makes pointsIcons.Length random draws and keeps only the last; draws 0, 1 and 2 map to the
    /// first three entries, so the array needs at least three.
    /// </summary>
    GameObject ShufflePointsIcons()
    {
        GameObject redIcon = pointsIcons[0];
        GameObject blueIcon = pointsIcons[1];
        GameObject greenIcon = pointsIcons[2];

        GameObject icon = null;

        //This is a shuffle !
        for (int i = 0; i < pointsIcons.Length; i++)
        {
            int nextPick = UnityEngine.Random.Range(0, pointsIcons.Length);

            if (nextPick == 0)
                icon = redIcon;
            else if (nextPick == 1)
                icon = blueIcon;
            else if (nextPick == 2)
                icon = greenIcon;
        }


        return icon;

    }

    void GetCurrentIcons()
    {
        currentPlayersIcons = new GameObject[Singleton<ScoreManager>.Instance.scoreForPlayers.Length];
        // The newly sized array is replaced by playerIcons itself, so the sprite writes in Start
        // go to those prefab objects.
        currentPlayersIcons = playerIcons;

        playerFacesInstance = new GameObject[Singleton<PlayerManager>.Instance.playersInstance.Length];

        finalRoundPoints = new int[playerFacesInstance.Length];

        // First index is the round column, second the player row; a zero setting gets one column.
        iconsInstances = new GameObject[Mathf.Max(Singleton<GameModeManager>.Instance.roundsToWinGame, 1), playerFacesInstance.Length];

        playerPoints = new int[playerFacesInstance.Length];

        pointsTexts = new GameObject[playerFacesInstance.Length];

    }

    public void DeactiveAllPlayers()
    {
        foreach (GameObject player in Singleton<PlayerManager>.Instance.playersInstance)
        {
            // A null player or one without CustomController ends the whole loop, so the players
            // after it stay active.
            if (player == null)
                return;

            CustomController controller = player.GetComponent<CustomController>();

            if (controller == null)
                return;

            // Any coroutine started by the name ReactivateController on the controller is stopped
            // before the components are turned off.
            player.GetComponent<CustomController>().StopCoroutine("ReactivateController");

            player.GetComponent<CustomController>().enabled = false;
            player.GetComponent<Shoot>().enabled = false;
            player.GetComponent<Harvest>().enabled = false;
            // Making the Rigidbody kinematic stops physics moving the frozen player;
            // ReactivateAllPlayers undoes each of these steps.
            player.GetComponent<Rigidbody>().isKinematic = true;

            var animator = player.GetComponentInChildren<Animator>();
            animator.enabled = false;

            var groundCheck = player.GetComponentInChildren<GroundCheck>();
            groundCheck.enabled = false;

        }


    }

    public void ReactivateAllPlayers()
    {
        // Winner indices are zero-based while playerInt is compared minus one, so playerInt 2
        // matches index 1; winners get GiveMask(true), everyone else GiveMask(false).
        System.Collections.Generic.List<int> winners = Singleton<ScoreManager>.Instance.GetCurrentRoundWinners();

        foreach (GameObject player in Singleton<PlayerManager>.Instance.playersInstance)
        {
            player.GetComponent<CustomController>().enabled = true;
            player.GetComponent<Shoot>().enabled = true;
            player.GetComponent<Harvest>().enabled = true;
            player.GetComponent<Rigidbody>().isKinematic = false;

            var animator = player.GetComponentInChildren<Animator>();
            animator.enabled = true;

            var groundCheck = player.GetComponentInChildren<GroundCheck>();
            groundCheck.enabled = true;

            // if the player wins, give them the mask
            if (winners.Contains(player.GetComponent<CustomController>().playerInt - 1))
            {
                player.GetComponent<GotMask>().GiveMask(true);
            }
            else
            {
                player.GetComponent<GotMask>().GiveMask(false);
            }
                
        }
    }
}
