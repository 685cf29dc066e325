/*
 * Checks the game's Steam calls. A solo game end uploads the team score to the level's
 * leaderboard, and a hand-built level selection, plugged in through Host.sceneBuilder, reads that
 * board back into TextMesh rows. Repeated fart dashes and a hundredth versus game unlock their
 * achievements. BuildBoard sets the board field while the scene loads, so Host.sceneBuilder has to
 * be assigned before Host.Load and the assertions read the field only afterwards.
 */
using System;
using System.IO;
using System.Linq;
using Rewired;
using Steamworks;
using UnityEngine;
using Xunit;

public class SteamTests : GameTest
{
    /// <summary>
    /// Set by BuildBoard during Host.Load and read by the assertions after it.
    /// </summary>
    AssignUserScoreAtStart board;

    /// <summary>
    /// Creates count children named name plus index, from 0, each with a TextMesh, returned in
    /// index order.
    /// </summary>
    static TextMesh[] Rows(GameObject parent, string name, int count)
    {
        return Enumerable.Range(0, count).Select(i =>
        {
            GameObject row = new GameObject(name + i);
            row.transform.SetParent(parent.transform);
            return row.AddComponent<TextMesh>();
        }).ToArray();
    }

    // Level selection showing level 1-1's online board: the top five and the four rows around the player.
    void BuildBoard(string scene)
    {
        new GameObject("SteamManager").AddComponent<SteamManager>();
        GameObject level = new GameObject("Level1_1");
        board = level.AddComponent<AssignUserScoreAtStart>();
        board.currentWorld = "1";
        board.currentLevel = "1_1";
        // The player's own rows are expected in this colour, the others in white.
        board.currentPlayerColor = Color.yellow;
        board.highScoreTitle = Rows(level, "Title", 1)[0];
        board.categoryTitle = Rows(level, "Category", 1)[0];
        board.loadIcon = new GameObject("Loading");
        // Five rows for the top of the board, four for the rows around the player.
        board.positions = Rows(level, "Position", 5);
        board.names = Rows(level, "Name", 5);
        board.scores = Rows(level, "Score", 5);
        board.nearPlayerPos = Rows(level, "NearPosition", 4);
        board.nearPlayerNames = Rows(level, "NearName", 4);
        board.nearPlayerScores = Rows(level, "NearScore", 4);
    }

    /// <summary>
    /// Takes row i across the columns given, e.g. Row(0, positions, names, scores) gives ["1",
    /// "Rival", "7000"].
    /// </summary>
    static string[] Row(int i, params TextMesh[][] columns)
    {
        return columns.Select(c => c[i].text).ToArray();
    }

    [Fact]
    public void ASoloGameEndUploadsTheTeamScoreThatTheLevelsBoardShowsInRankOrder()
    {
        LevelScene.Menus(1, 1, 2, 0, 1, "Easy");
        PlayLevel();
        Host.Frames(30);
        // Sets both the player's score and the team total to 5000 before the line fills.
        ScoreManager.Instance.scoreForPlayers[0] = ScoreManager.Instance.ScoreTotalPlayers = 5000;
        Host.Seconds(70, 0.05f);
        Enter("AAAA");   // the score ranks in this new save's empty table
        Assert.True(GameEndManager.Instance.isGame);
        // Single requires exactly one entry in global ranks 1 to 10, the one this game end
        // uploaded.
        LeaderboardEntry_t mine = SteamUserStats.DownloadLeaderboardEntries("SOLO_1_1_1", ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, 10).Single();
        Assert.Equal(5000, mine.m_nScore);

        // A second user with a higher score, who must then rank first.
        SteamUserStats.UploadLeaderboardScore("SOLO_1_1_1", SteamFriends.AddUser("Rival", false), 7000);
        Host.sceneBuilder = BuildBoard;
        // Console output is captured only while the scene loads and runs, then put back.
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        Host.Load("LevelSelection2");
        Host.Frames(5);
        Console.SetOut(console);
        Assert.DoesNotContain("No leaderboard named", log.ToString());   // no request before Start names the board
        Assert.Equal(new[] { "1", "Rival", "7000" }, Row(0, board.positions, board.names, board.scores));
        Assert.Equal(new[] { "2", "Tester", "5000" }, Row(1, board.positions, board.names, board.scores));
        // With only two entries, the third row shows dashes.
        Assert.Equal(new[] { "--", "--", "--" }, Row(2, board.positions, board.names, board.scores));
        Assert.Equal(new[] { "1", "Rival", "7000" }, Row(0, board.nearPlayerPos, board.nearPlayerNames, board.nearPlayerScores));
        Assert.Equal(new[] { "2", "Tester", "5000" }, Row(1, board.nearPlayerPos, board.nearPlayerNames, board.nearPlayerScores));
        Assert.Equal(Color.yellow, board.names[1].color);
        Assert.Equal(Color.white, board.names[0].color);
        Assert.Equal(Color.yellow, board.nearPlayerScores[1].color);
        // The loading icon is hidden once the rows are filled.
        Assert.False(board.loadIcon.activeSelf);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void TheHundredthFartDashUnlocksFartMaster()
    {
        LevelScene.Menus(2, 0, 0, 90, 1, "Easy");
        PlayLevel();
        Host.Frames(30);
        // The achievement is checked before each dash, so it must unlock on the hundredth and not
        // earlier.
        for (int i = 0; i < 100; i++)
        {
            Assert.False(SteamUserStats.GetAchievement("FART_MASTER"));
            Pads.Press(0, "Y");
            Host.Frames(2);
            Pads.Release(0, "Y");
            Host.Frames(10);
        }
        Assert.Equal(100, SteamUserStats.GetStat("FART_COUNT"));
        Assert.True(SteamUserStats.GetAchievement("FART_MASTER"));
        Assert.Empty(Host.errors);
    }

    // A versus game (one round on the line) counts toward the hundred games.
    [Fact]
    public void TheHundredthVersusGameUnlocksHundredGames()
    {
        // Starts the stat at 99, so this one game brings it to 100.
        SteamUserStats.SetStat("MULTI_GAMES_PLAYED", 99);
        LevelScene.Menus(2, 0, 2, 0, 1, "Easy");
        PlayLevel();
        // Eighty seconds of 0.05 s frames, which the next assertion requires to be enough to end
        // the game.
        Host.Seconds(80, 0.05f);
        Enter("AAAA");
        Assert.True(GameEndManager.Instance.isGame);
        Assert.Equal(100, SteamUserStats.GetStat("MULTI_GAMES_PLAYED"));
        Assert.True(SteamUserStats.GetAchievement("HUNDRED_GAMES"));
        Assert.Empty(Host.errors);
    }
}
