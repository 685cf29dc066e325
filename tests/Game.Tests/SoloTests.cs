/*
 * Plays solo levels through the shared GameTest helpers and checks the single-player line timer.
 * Thrown blocks and finished combos lower TimerCurrent, and a full line ends the game on the solo
 * end panel, which shows the team score and sets its star over one player's slot. Other tests
 * check which SingleDifficultyMode preset sets TimerMax, that Q leaves the line alone, and, on a
 * hand-built VisualLevelCounter, how many lights stay lit. Every test ends by asserting that the
 * host logged no errors.
 */
using System.Linq;
using Rewired;
using UnityEngine;
using Xunit;

public class SoloTests : GameTest
{
    /// <summary>
    /// The line's current value; a push back shows up as a value below an earlier reading.
    /// </summary>
    static float Line => SinglePlayerManager.Instance.TimerCurrent;

    // No play until the line is full, the initials for the empty table of this new save, and the end panel has shown the score
    // and moved the star.
    static SoloEndPanel PlayToEnd()
    {
        // Seventy seconds of 0.05 s frames, after which the single-player manager must already be
        // off.
        Host.Seconds(70, 0.05f);
        Assert.False(SinglePlayerManager.Instance.isActivated);
        Enter("AAAA");
        Assert.True(GameEndManager.Instance.isGame);
        Host.Seconds(2);
        // Returns the first SoloEndPanel found, or null if there is none, which the callers would
        // then dereference.
        return Object.FindObjectOfType<SoloEndPanel>();
    }

    [Fact]
    public void BlocksAndCombosPushTheLineBackAndAFullLineEndsTheGameOnTheSoloPanel()
    {
        LevelScene.Menus(1, 1, 2, 0, 1, "Easy");
        PlayLevel();
        Host.Frames(30);
        Assert.True(Line > 0);

        // The first call grabs the block beside player 1, and the 40 frames let the grab finish
        // before the throw.
        GrabOrThrow(0, 1f);
        Host.Frames(40);
        // Read after the grab, so the drop checked below comes from the throw alone.
        float beforeThrow = Line;
        GrabOrThrow(0, 1f);
        Host.Frames(60);
        Assert.True(Line < beforeThrow, "the block added pushes the line back");

        while (PlayerStats.Instance.playersStats[0].ComboCount == 0) Host.Frame();
        // Taken once ComboCount is no longer zero. One second later the line must sit over 3 below
        // it; from 20, for example, it must fall under 17 even while it keeps running.
        float comboEnd = Line;
        Host.Seconds(1);
        Assert.True(Line < comboEnd - 3, "the finished combo of three pushes it back further");

        SoloEndPanel panel = PlayToEnd();
        Transform slot1 = panel.transform.Find("Slot1");
        Assert.Equal(ScoreManager.Instance.ScoreTotalPlayers.ToString(), panel.teamScore.text);
        // The star sits on the solo player's slot.
        Assert.Equal(slot1.position, panel.m_Star.transform.position);
        // The panel's own slots (its copy of ShowPlayersIcons.PlayerSlot): the player's win icon, the other slots hidden.
        Assert.Equal("FatMaxkWinIcon", slot1.Find("Icon").GetComponent<SpriteRenderer>().sprite.name);
        Assert.False(panel.transform.Find("Slot2").gameObject.activeSelf);
        Assert.Empty(Host.errors);
    }

    // Player 2's block, thrown with the line in its last tenth, still pushes it back.
    [Fact]
    public void TheStarGoesOverThePlayerWhoAddedMostBlocksToCombos()
    {
        // Row 7 is edited on a copy, so the array that LevelScene.Board held before is left
        // unchanged.
        LevelScene.Board = (string[])LevelScene.Board.Clone();
        LevelScene.Board[7] = "...R......RR.R..";
        LevelScene.Menus(2, 1, 2, 0, 1, "Easy");
        PlayLevel();
        Host.Frames(30);
        // Pad 1 is player 2, pushing left.
        GrabOrThrow(1, -1f);
        while (Line < 0.92f * SinglePlayerManager.Instance.TimerMax) Host.Frame(0.05f);
        // Loop above: it waits for 92% of TimerMax, inside the last tenth; with a TimerMax of 60
        // it stops at 55.2 or above.
        float critical = Line;
        GrabOrThrow(1, -1f);
        Host.Frames(60);
        Assert.True(Line < critical, "a block added in the line's last tenth pushes it back too");

        SoloEndPanel panel = PlayToEnd();
        // Only player 2 threw a block, so the star goes over Slot2 and not Slot1.
        Assert.Equal(panel.transform.Find("Slot2").position, panel.m_Star.transform.position);
        Assert.NotEqual(panel.transform.Find("Slot1").position, panel.m_Star.transform.position);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void TheLineRunsOnTheSoloPresetOfItsDifficultyForOnePlayerAndOnTheMultiOneForTwo()
    {
        foreach ((int players, string difficulty, SingleDifficultyMode preset) in new[] { (1, "Easy", SingleDifficultyMode.Solo_Easy),
            (1, "Normal", SingleDifficultyMode.Solo_Normal), (1, "Hard", SingleDifficultyMode.Solo_Hard), (2, "Hard", SingleDifficultyMode.Multi_Hard) })
        {
            LevelScene.Menus(players, 1, 2, 0, 1, difficulty);
            PlayLevel();
            Host.Frames(2);
            Assert.Equal(preset, GameModeManager.Instance.LineTimeDifficultyChosen);
            // Single fails unless exactly one preset carries this difficulty, and that preset's
            // TimerMax must be the one in use.
            Assert.Equal(SinglePlayerManager.Instance.SinglePlayerPresets.Single(p => p.Difficulty == preset).TimerMax, SinglePlayerManager.Instance.TimerMax);
        }
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void TheQKeyNeitherEmptiesTheLineNorFailsWithoutOne()
    {
        LevelScene.Menus(1, 1, 2, 0, 1, "Easy");
        PlayLevel();
        Host.Seconds(5);
        Host.Press(KeyCode.Q);
        Host.Frames(2);
        // After 5 s the line is above 5, and Q must not take it back down.
        Assert.True(Line > 5);

        // A two-player setup where pressing Q must log no error.
        LevelScene.Menus(2, 0, 0, 30, 1, "30");
        PlayLevel();
        Host.Press(KeyCode.Q);
        Host.Frames(2);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void TheLevelCounterLightsOneLightABlock_NoneAgainForACountAlreadyShownAndNonePastItsGrid()
    {
        GameObject light = Host.Prefab(new GameObject("Light"));
        light.AddComponent<SpriteRenderer>();
        light.AddComponent<Counter>();
        VisualLevelCounter counter = new GameObject("LevelCounter").AddComponent<VisualLevelCounter>();
        counter.counterPrefab = light;
        // A 1 by 3 grid gives three lights. Trace: 2 blocks light 2; 2 again, a count already
        // shown, keeps 2; 0 keeps 2; 5 stops at the grid's 3.
        counter.SetCounters(new Vector2(1, 3));
        Host.Frame();
        foreach ((int blocks, int lit) in new[] { (2, 2), (2, 2), (0, 2), (5, 3) })
        {
            counter.CounterAdd(blocks);
            Host.Seconds(1);
            // A light counts as lit when its colour equals its OnColor.
            Assert.Equal(lit, Object.FindObjectsOfType<Counter>().Count(c => c.GetComponent<SpriteRenderer>().color == c.OnColor));
        }
        Assert.Empty(Host.errors);
    }
}
