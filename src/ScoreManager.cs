/*
 * Keeps each player's round score and drives the round-end flow. AddPoints takes a 1-based player
 * number and first resyncs that player's score from the HUD text. It caps the award in point-cap
 * mode, then counts the points up one at a time in a coroutine, with sounds and HUD refreshes. In
 * point-cap mode each step checks whether the cap was reached; the first player to reach it sets
 * roundIsWon and, after 2 s, asks RoundEndManager to end the round. After a count-up, a player who
 * leads alone gets a particle aura moved onto their player object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScoreManager : Singleton<ScoreManager>
{
    /// <summary>
    /// One array for all colors accorsing to player
    /// </summary>
    public Color[] playerColors;

    /// <summary>
    /// One array for all score's accorsing to player
    /// </summary>
    public int[] scoreForPlayers;
    public float[] playersRatioBooster;

    /// <summary>
    /// One array for all score's accorsing to player
    /// </summary>
    public int[] roundScoreForPlayers;

    /// <summary>
    /// Running total of every point added by the count-up, across all players.
    /// </summary>
    public int ScoreTotalPlayers;

    //what's the score that wins the round?
    internal int scoreToWinRound;

    //what's the round score that wins the game?
    internal int scoreToWinGame;

    //Who is the winner?
    internal int winner;

    //the pasue Menu gameobject
    public GameObject pauseMenu;

    /// <summary>
    /// Set by the first player to reach scoreToWinRound; blocks further AddPoints until
    /// ResetPoints.
    /// </summary>
    internal bool roundIsWon;
    public GameObject WinnerAuraPrefab;
    internal GameObject winnerAura;

    /// <summary>
    /// -1 until some player scores above zero; see GetCurrentWinner.
    /// </summary>
    internal int currentWinner = -1;
    private List<CustomController> allControllers = new List<CustomController>();
    /// <summary>
    /// Player currently carrying the aura, or -1 before anyone has it.
    /// </summary>
    internal int currentWinnerAura = -1;

    void Start()
    {
        scoreToWinGame = Singleton<GameModeManager>.Instance.roundsToWinGame;

        scoreToWinRound = Singleton<GameModeManager>.Instance.scoreToWinRound;

        for (int i = 0; i < playerColors.Length; i++)
        {
            // PlayerColorsManager must have at least as many colours as playerColors.
            playerColors[i] = Singleton<PlayerColorsManager>.Instance.playerColors[i].playerColorSat;
        }

        for (int i = 0; i < Singleton<PlayerManager>.Instance.playersInstance.Length; i++)
        {
            // An empty player slot returns from Start altogether, so the HUD refresh and the aura
            // creation below are skipped as well.
            if (Singleton<PlayerManager>.Instance.playersInstance[i] == null) return;

            allControllers.Add(Singleton<PlayerManager>.Instance.playersInstance[i].GetComponent<CustomController>());
        }

        Singleton<HUDManager>.Instance.UpdatePoints();

        // The aura is created off to the side and only parented to a player in SetAuraToLeader.
        winnerAura = Instantiate(WinnerAuraPrefab,new Vector3(-5,-5,0),Quaternion.identity) as GameObject;
    }

    void Update()
    {
        //Restart game
        if (Input.GetKeyDown(KeyCode.F12))
        {
            // The time scale and physics step are global and carry over between scenes, so they
            // are restored before the current scene reloads.
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
            Singleton<GridManager>.Instance.DestroyThrowingCubes();
            Application.LoadLevel(Application.loadedLevel);
        }
    }
    public void AddPoints(int player, int points)
    {
        // Points that arrive after the round is won are dropped.
        if (roundIsWon) return;

        AntiCheat(player - 1);

        if (Singleton<GameModeManager>.Instance.isPointCapMode)
        {
            // Trims the award so the score lands exactly on the cap: with cap 100 and score 95,
            // +10 becomes +5. The check started here sees 95 at once and ends; the per-point
            // checks in the count-up catch the cap.
            if (scoreForPlayers[player - 1] + points >= scoreToWinRound)
            {
                points = scoreToWinRound - scoreForPlayers[player - 1];
                StartCoroutine(CheckForWinner(player - 1));
            }
        }

        StartCoroutine(AddPointsOneByOne(player - 1, points));
    }

    //Anticheat against changing the hud score manually during a game
    private void AntiCheat(int player)
    {
        // The HUD text is treated as the real score: whatever it shows replaces the stored value,
        // and text that is not an integer resets it to 0.
        string pointText = Singleton<HUDManager>.Instance.scoresText[player].text;

        if (!isInt(pointText))
        {
            pointText = "0";
        }

        scoreForPlayers[player] = int.Parse(pointText);
    }

    public bool isInt(string s)
    {
        // Any parse failure, including null, malformed or overflowing text, counts as not an
        // integer.
        try
        {
            int.Parse(s);
        }
        catch (System.Exception)
        {
            return false;
        }

        return true;
    }

    private IEnumerator AddPointsOneByOne(int player, int pointsToAdd)
    {
        int PointsToBeAdded = pointsToAdd;
       
        float pointTimer = 0;

        for (int i = 0; i < pointsToAdd; i++)
        {
            // Once RoundEndManager.doinIt is set, all remaining points are added at once and the
            // aura update at the end is skipped.
            if (Singleton<RoundEndManager>.Instance.doinIt)
            {
                if (Singleton<GameModeManager>.Instance.isPointCapMode)
                {
                    scoreForPlayers[player] = Mathf.Clamp(scoreForPlayers[player] + PointsToBeAdded, 0, scoreToWinRound);
                }
                else
                {
                    scoreForPlayers[player] += PointsToBeAdded;
                }

                Singleton<HUDManager>.Instance.UpdatePoints();
                ScoreTotalPlayers += PointsToBeAdded;
                yield break;
            }

            // Plays a score sound on every second point.
            if (i % 2 == 0)
            {
                Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.ScorePoints, false);
            }

            if (Singleton<GameModeManager>.Instance.isPointCapMode)
            {
                scoreForPlayers[player] = Mathf.Clamp(scoreForPlayers[player] + 1, 0, scoreToWinRound);
            }
            else
            {
                scoreForPlayers[player]++;
            }
                    
           

            ScoreTotalPlayers++;
            PointsToBeAdded--;
            Singleton<HUDManager>.Instance.UpdatePoints();


            // The delay depends on the points still to add: 10 or more waits 0.001 s, effectively
            // one per frame, 5 to 9 waits 0.05 s, and under 5 waits 0.1 s. For +12, the first two
            // steps run one per frame, the next five at 0.05 s and the last five at 0.1 s.
            float timeToWait = 0.05f;

            if (PointsToBeAdded < 5)
            {
                timeToWait = 0.1f;
            }
            else if (PointsToBeAdded < 10 && PointsToBeAdded > 4)
            {
                timeToWait = 0.05f;
            }
            else if (PointsToBeAdded >= 10)
            {
                timeToWait = 0.001f;
            }

            yield return new WaitForSeconds(timeToWait);

            // Sums the frame time measured after each wait, not the waits themselves, and plays
            // the Points sound each time the sum reaches 0.2 s.
            pointTimer += Time.deltaTime;

            if (pointTimer >= 0.2f)
            {
                Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.Points, false);
                pointTimer = 0;
            }

            if (Singleton<GameModeManager>.Instance.isPointCapMode)
            {
                StartCoroutine(CheckForWinner(player));
            }
        }

        // The aura moves only when one player leads alone; a tie leaves it where it is.
        List<int> winners = GetCurrentWinners();

        if (winners.Count == 1)
        {
            SetAuraToLeader(winners[0]);
        }
    }

    public void SetAuraToLeader(int player)
    {
        if (Singleton<GameModeManager>.Instance.isMenu) return;

        // No aura in the menu or with a single player.
        if (Singleton<PlayerManager>.Instance.playersInstance.Length == 1) return;


        if (currentWinnerAura == player) return;

       
        // Player indexes here are 0-based, matching playersInstance. Parenting makes the aura
        // follow the leader, and both the root and first-child particle systems are recoloured.
        winnerAura.transform.parent = Singleton<PlayerManager>.Instance.playersInstance[player].transform;
        winnerAura.transform.localPosition = Vector3.zero;
        winnerAura.GetComponent<ParticleSystem>().startColor = Singleton<PlayerColorsManager>.Instance.playerColors[player].playerColorBase;
        winnerAura.transform.GetChild(0).GetComponent<ParticleSystem>().startColor = Singleton<PlayerColorsManager>.Instance.playerColors[player].playerColorBase;

        currentWinnerAura = player;
    }

    /// <summary>
    /// Check if a player has Won this round
    /// </summary>
    /// <param name="player"></param>
    /// <returns></returns>
    private IEnumerator CheckForWinner(int player)
    {
        if (scoreForPlayers[player] >= scoreToWinRound)
        {
            Singleton<HUDManager>.Instance.UpdatePoints();

            // Several per-point checks can reach this line; only the first sets roundIsWon and
            // ends the round.
            if (roundIsWon) yield break;

            roundIsWon = true;

            yield return new WaitForSeconds(2f);
            // winner holds the player only while EndRound runs, and is then set to -5.
            winner = player;
            Singleton<RoundEndManager>.Instance.EndRound();
            winner = -5;
        }
    }

    //list all players who share the highest score
    public List<int> GetCurrentWinners()
    {
        // Starts with player 0 as the leader and walks through the players: a strictly higher
        // score replaces the list, and an equal score joins it. Scores 3, 5, 5 give players 1 and
        // 2.
        List<int> playersWhoCanWinCurrent = new List<int>();
        playersWhoCanWinCurrent.Add(0);

        for (int i = 0; i < roundScoreForPlayers.Length; i++)
        {
            if (scoreForPlayers[i] > scoreForPlayers[playersWhoCanWinCurrent[0]])
            {
                playersWhoCanWinCurrent.Clear();
                playersWhoCanWinCurrent = new List<int>();
                playersWhoCanWinCurrent.Add(i);
            }
            else if ((scoreForPlayers[i] == scoreForPlayers[playersWhoCanWinCurrent[0]]) && !playersWhoCanWinCurrent.Contains(i))
            {
                playersWhoCanWinCurrent.Add(i);
            }
        }
        return playersWhoCanWinCurrent;
    }

    public int GetCurrentWinner()
    {
        // Ties keep the existing winner, and all-zero scores leave -1. With currentWinner 1 at 5
        // and player 0 also at 5, player 1 stays the winner.
        int maxScore = 0;
        if (currentWinner >= 0)
        {
            maxScore = scoreForPlayers[currentWinner];
        }
        for (int i = 0; i < scoreForPlayers.Length; i++)
        {
            if (scoreForPlayers[i] > maxScore)
            {
                currentWinner = i;
                maxScore = scoreForPlayers[currentWinner];
            }
        }
        return currentWinner;
    }

    public List<int> GetCurrentRoundWinners()
    {
        // Same leader search as GetCurrentWinners, but over roundScoreForPlayers.
        List<int> playersWhoCanWinRoundCurrent = new List<int>();
        playersWhoCanWinRoundCurrent.Add(0);

        for (int i = 0; i < roundScoreForPlayers.Length; i++)
        {
            if (roundScoreForPlayers[i] > roundScoreForPlayers[playersWhoCanWinRoundCurrent[0]])
            {
                playersWhoCanWinRoundCurrent.Clear();
                playersWhoCanWinRoundCurrent = new List<int>();
                playersWhoCanWinRoundCurrent.Add(i);
            }
            else if ((roundScoreForPlayers[i] == roundScoreForPlayers[playersWhoCanWinRoundCurrent[0]]) && !playersWhoCanWinRoundCurrent.Contains(i))
            {
                playersWhoCanWinRoundCurrent.Add(i);
            }
        }

        return playersWhoCanWinRoundCurrent;
    }

    public void ResetPoints()
    {
        for (int i = 0; i < scoreForPlayers.Length; i++)
        {
            scoreForPlayers[i] = 0;
        }

        Singleton<HUDManager>.Instance.UpdatePoints();

        // Lets AddPoints accept points again for the next round.
        roundIsWon = false;
    }
}
