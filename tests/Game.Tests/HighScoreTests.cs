using System.Linq;
using Rewired;
using Steamworks;
using UnityEngine;
using Xunit;

public class HighScoreTests : GameTest
{
    GameObject page, input;

    static TextMesh[] Rows(GameObject list, string name)
    {
        return Enumerable.Range(0, 10).Select(i =>
        {
            GameObject row = new GameObject(name + i);
            row.transform.SetParent(list.transform);
            return row.AddComponent<TextMesh>();
        }).ToArray();
    }

    // The main menu's high-score page, shown as the menu loads: the three tables on it, one list of rows each, paged by the stick.
    void ShowPage()
    {
        Host.Build(() =>
        {
            page = new GameObject("HighScores");
            HighScoresNavigation navigation = page.AddComponent<HighScoresNavigation>();
            navigation.leftArrow = new GameObject("Left");
            navigation.rightArrow = new GameObject("Right");
            navigation.scoreLists = new[] { new GameObject("Solo"), new GameObject("Coop"), new GameObject("Multi") };
            HighScoresManager solo = page.AddComponent<HighScoresManager>();
            HighScoresManagerCoop coop = page.AddComponent<HighScoresManagerCoop>();
            HighScoresManagerMulti multi = page.AddComponent<HighScoresManagerMulti>();
            solo.namesText = Rows(navigation.scoreLists[0], "Name");
            solo.scoresText = Rows(navigation.scoreLists[0], "Score");
            coop.namesText = Rows(navigation.scoreLists[1], "Name");
            coop.scoresText = Rows(navigation.scoreLists[1], "Score");
            multi.namesText = Rows(navigation.scoreLists[2], "Name");
            multi.scoresText = Rows(navigation.scoreLists[2], "Score");
        });
        Host.Frame();
    }

    // The game quit and started again on its main menu.
    void Restart()
    {
        Host.Reset(saveFolder);
        Pads.Reset();
        NewRun();
        ShowPage();
    }

    static string[] Shown(string list, string row)
    {
        return Enumerable.Range(0, 10).Select(i => GameObject.Find(list).transform.Find(row + i).GetComponent<TextMesh>().text).ToArray();
    }

    // A solo or coop game on the example's level, its name input hidden until the game end asks for it; the team ends on points.
    void PlayToEnd(int players, int points)
    {
        LevelScene.Menus(players, 1, 2, 0, 1, "Easy");
        PlayLevel();
        input = RoundEndManager.Instance.highScoreInput;
        Host.Frames(30);
        for (int i = 0; i < players; i++) ScoreManager.Instance.scoreForPlayers[i] = points / players;
        ScoreManager.Instance.ScoreTotalPlayers = points;
        Host.Seconds(70, 0.05f);
    }

    [Fact]
    public void ASoloScoreThatRanksAsksForANameAndThePageShowsItInItsPlaceAfterARestart()
    {
        ShowPage();
        PlayToEnd(1, 9000);
        Assert.True(input.activeSelf);
        Assert.False(GameEndManager.Instance.isGame);

        Enter("ABCD");
        Host.Frames(5);
        Assert.False(input.activeSelf);
        Assert.True(GameEndManager.Instance.isGame);
        Assert.True(SteamUserStats.GetAchievement("ANY_HIGHSCORE"));
        Assert.False(SteamUserStats.GetAchievement("SOLO_MASTER"));

        Restart();
        Assert.Equal(new[] { "KIWI", "PLUMB", "FIGG", "ABCD", "LIME", "DATE", "PEAR", "YUZU", "NU77", "OKRA" }, Shown("Solo", "Name"));
        Assert.Equal(new[] { "20000", "14000", "10000", "9000", "8100", "7000", "5000", "4500", "4000", "2000" }, Shown("Solo", "Score"));

        // Restarted again and straight to a level, the page not shown: a new top score goes above the saved table.
        Host.Reset(saveFolder);
        NewRun();
        PlayToEnd(1, 30000);
        Assert.True(input.activeSelf);
        Enter("BEST");
        Host.Frames(5);
        Assert.True(SteamUserStats.GetAchievement("SOLO_MASTER"));
        Restart();
        Assert.Equal(new[] { "BEST", "KIWI", "PLUMB", "FIGG", "ABCD", "LIME", "DATE", "PEAR", "YUZU", "NU77" }, Shown("Solo", "Name"));
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void AScoreBelowTheTenthAsksForNothing()
    {
        ShowPage();
        PlayToEnd(1, 900);
        Host.Frames(5);
        Assert.False(input.activeSelf);
        Assert.True(GameEndManager.Instance.isGame);
        Assert.False(SteamUserStats.GetAchievement("ANY_HIGHSCORE"));
        Assert.Empty(Host.errors);
    }

    // The tables do not grow however often the page is shown; the coop entry is the team's total; the stick pages to coop.
    [Fact]
    public void TheCoopEntryIsTheTeamTotalAndThePageShowsEachTableOnce()
    {
        ShowPage();
        int[] solo = HighScoresManager.scores.ToArray();
        page.SetActive(false);
        page.SetActive(true);
        Assert.Equal(solo, HighScoresManager.scores);
        Assert.Equal(PlayerData.highscoresValue, HighScoresManager.scores);

        PlayToEnd(2, 16000);
        Enter("TEAM");
        Restart();
        Pads.SetAxis(Pads.SystemPlayer, "MoveHorizontal", 1f);
        Host.Frame();
        Assert.True(GameObject.Find("Coop") != null && GameObject.Find("Solo") == null);
        Assert.Equal(new[] { "40000", "25000", "16000", "15000" }, Shown("Coop", "Score").Take(4));
        Assert.Equal("TEAM", Shown("Coop", "Name")[2]);
        Assert.Empty(Host.errors);
    }
}
