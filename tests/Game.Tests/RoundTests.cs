using System.Collections.Generic;
using Rewired;
using UnityEngine;
using Xunit;

/// Versus rounds and the game end (job 13), in the example's level: player 1 throws blocks to the right on row 1 to make red combos.
public class RoundTests : GameTest
{
    // Row 1: player 1 starts at x 2 between reds at x 1 and 3; red pairs at x 10-11 and 13-14. Blocks reset between rounds come back red.
    static void Match(int roundType, int roundOption, int rounds)
    {
        LevelScene.Board[7] = ".R.R......RR.RR.";
        LevelScene.Menus(2, 0, roundType, roundOption, rounds, "Easy");
        PlayLevel(name =>
        {
            if (name != LevelScene.Name) return;
            Object.FindObjectOfType<SetCubeAtStartTemp>().tagOfAvaiableBlocks = new List<string> { "Red" };
            GameEndManager end = Object.FindObjectOfType<GameEndManager>();
            end.unlockLevelAtEnd = true;
            end.levelInt = 1;
        });
        Host.Frames(30);
    }

    // Player 1 grabs the block on one side, or throws the held one that way, and the block settles.
    static void Act(float x)
    {
        GrabOrThrow(0, x);
        Host.Frames(40);
    }

    static void Until(System.Func<bool> done)
    {
        for (int i = 0; i < 3600 && !done(); i++)
        {
            Host.Frame();
        }
        Assert.True(done());
    }

    static void PauseAndResume()
    {
        for (int i = 0; i < 2; i++)
        {
            Tap(1, "PausePlayer");
            Assert.Equal(i == 0, LevelScene.Field<bool>(Object.FindObjectOfType<PauseMenu>(), "paused"));
        }
    }

    static string Timer()
    {
        return Object.FindObjectOfType<RoundTimer>().GetComponent<TextMesh>().text;
    }

    [Fact]
    public void TimeMatchOfTwoRoundsEndsWithTheWinnersPanel()
    {
        Match(0, 5, 2);
        Assert.Equal("0:05", Timer());
        Act(1f);
        Act(1f);
        Host.Seconds(2f);
        Assert.Equal("0:02", Timer());

        Until(() => RoundEndManager.Instance.doinIt);
        Assert.Equal(new[] { 1, 0 }, ScoreManager.Instance.roundScoreForPlayers);
        PlayerColor[] looks = { LevelScene.Players()[0].GetComponent<PlayerColor>(), LevelScene.Players()[1].GetComponent<PlayerColor>() };
        Host.Seconds(3f);
        GameObject[] faces = LevelScene.Field<GameObject[]>(RoundEndManager.Instance, "playerFacesInstance");
        Assert.Same(looks[0].winIcon, faces[0].GetComponent<SpriteRenderer>().sprite);
        Assert.Same(looks[1].icon, faces[1].GetComponent<SpriteRenderer>().sprite);

        Until(() => !RoundEndManager.Instance.doinIt);
        Host.Frame();
        Assert.Equal(new[] { 0, 0 }, ScoreManager.Instance.scoreForPlayers);
        Assert.Equal("0:05", Timer());
        Pads.SetAxis(0, "L_XAxis", -1f);
        Host.Frames(30);
        Act(-1f);
        Act(1f);
        Until(() => RoundEndManager.Instance.highScoreInput.activeSelf);   // the winner's score ranks in this new save's empty table
        Enter("AAAA");
        Until(() => GameEndManager.Instance.isGame);
        Host.Seconds(1f);

        GameEndManager end = GameEndManager.Instance;
        GameObject[] panels = LevelScene.Field<GameObject[]>(end, "endGamePanelInstances");
        GameObject[] highlighters = LevelScene.Field<GameObject[]>(end, "highlighters");
        GameObject[] portraits = LevelScene.Field<GameObject[]>(end, "portraitInstances");
        Assert.Equal(0, end.gamePlayer);
        Assert.True(highlighters[0].activeSelf && panels[0].transform.Find("star").gameObject.activeSelf);
        Assert.False(highlighters[1].activeSelf || panels[1].transform.Find("star").gameObject.activeSelf);
        Assert.Equal(looks[0].satColor, highlighters[0].GetComponent<SpriteRenderer>().color);
        Assert.Equal(new Color(looks[0].baseColor.r, looks[0].baseColor.g, looks[0].baseColor.b, 0.55f), panels[0].transform.Find("Panel").GetComponent<SpriteRenderer>().color);
        Assert.Same(looks[0].winImage, portraits[0].GetComponent<SpriteRenderer>().sprite);
        Assert.Same(looks[1].loseImage, portraits[1].GetComponent<SpriteRenderer>().sprite);
        Assert.True(SoundManager.Instance.FMJingle.isPlaying);

        foreach (int wait in new[] { 60, 240 })
        {
            Pads.Press(Pads.SystemPlayer, "Cancel");
            Host.Frame();
            Pads.Release(Pads.SystemPlayer, "Cancel");
            Host.Frames(wait);
        }
        Assert.Equal("LevelSelection2", Application.loadedLevelName);
        Assert.Empty(Host.errors);
        NewRun();
        GameSave.Load();
        Assert.Equal(1, PlayerData.unlockedLevelsValue[0, 1]);
    }

    // A time match of three won rounds: the players ahead in rounds won wear the mask in the next round. Player 1 wins the
    // first, player 2 the next two: both lead after the second, player 2 alone after the third, and player 1 leaves the mask.
    // Resuming a pause gives it again: nobody at 0 rounds won, player 1 alone after the first.
    [Fact]
    public void ThePlayersAheadInRoundsGetTheMaskAndAPlayerOvertakenLosesIt()
    {
        Match(0, 5, 3);
        CustomController[] players = LevelScene.Players();
        GotMask[] masks = { players[0].GetComponent<GotMask>(), players[1].GetComponent<GotMask>() };
        Animator look = players[0].GetComponentInChildren<Animator>();
        RuntimeAnimatorController regular = look.runtimeAnimatorController;
        PauseAndResume();
        Assert.False(masks[0].hasMask || masks[1].hasMask);
        Assert.Same(regular, look.runtimeAnimatorController);
        Assert.Null(GameObject.Find("MaskLost(Clone)"));
        Act(1f);
        Act(1f);
        Until(() => RoundEndManager.Instance.doinIt);
        Until(() => !RoundEndManager.Instance.doinIt);
        PauseAndResume();
        Assert.Equal(new[] { 0 }, ScoreManager.Instance.GetCurrentRoundWinners());
        Assert.True(masks[0].hasMask);
        Assert.False(masks[1].hasMask);
        Assert.Same(masks[0].maskedAnimator, look.runtimeAnimatorController);

        for (int round = 2; round <= 3; round++)
        {
            GrabAndThrow(1, -1f);
            Until(() => RoundEndManager.Instance.doinIt);
            Until(() => !RoundEndManager.Instance.doinIt);
            Assert.True(masks[1].hasMask);
            Assert.Equal(round == 2, masks[0].hasMask);
            Assert.Equal(round == 2 ? new[] { 0, 1 } : new[] { 1 }, ScoreManager.Instance.GetCurrentRoundWinners());
        }
        Assert.Equal(new[] { 1, 2 }, ScoreManager.Instance.roundScoreForPlayers);
        Assert.Same(regular, look.runtimeAnimatorController);
        Assert.Equal(players[0].transform.position, GameObject.Find("MaskLost(Clone)").transform.position);
        Assert.Empty(Host.errors);
    }

    // A throw begun just before the round ends lands during the round end screen: no combo is made on the reset board until
    // the next round starts (RoundEndManager.isBetweenRound).
    [Fact]
    public void BlockLandingBetweenRoundsWaitsForTheNextRound()
    {
        Match(1, 3, 2);
        Act(1f);
        Act(1f);
        Pads.SetAxis(0, "L_XAxis", -1f);
        Host.Frames(30);
        Act(-1f);
        Until(() => ScoreManager.Instance.roundIsWon);
        Host.Frames(117);   // the round ends 2 s (120 frames) after the cap is reached
        Assert.False(RoundEndManager.Instance.doinIt);
        Act(1f);
        while (RoundEndManager.Instance.doinIt)
        {
            Assert.Empty(ComboManager.Instance.listOfActiveCombos);
            Host.Frame();
        }
        Host.Frames(2);
        Assert.Single(ComboManager.Instance.listOfActiveCombos);
    }

    // A level keeping its own settings, its rounds to win left at 0, builds its round end screen with one column.
    [Fact]
    public void ALevelWithNoRoundsToWinSetStarts()
    {
        LevelScene.Menus(2, 0, 0, 5, 1, "Easy");
        PlayLevel(name => Object.FindObjectOfType<GameModeManager>().ignoreGlobalSettings = true);
        Host.Frames(2);
        Assert.Empty(Host.errors);
    }
}
