using Rewired;
using UnityEngine;
using Xunit;

/// The pause menu in a versus match of the example's level (job 15): player 1 throws the red block beside it to the right.
public class PauseTests : GameTest
{
    static PauseMenu Menu()
    {
        return Object.FindObjectOfType<PauseMenu>();
    }

    static bool Paused()
    {
        return LevelScene.Field<bool>(Menu(), "paused");
    }

    static string Timer()
    {
        return Object.FindObjectOfType<RoundTimer>().GetComponent<TextMesh>().text;
    }

    [Fact]
    public void PauseHoldsTimerAndThrowsUntilResumeAndQuitLoadsLevelSelection()
    {
        LevelScene.Menus(2, 0, 0, 60, 1, "Easy");
        PlayLevel();
        GrabOrThrow(0, 1f);
        Host.Frames(40);
        while (Timer() != "0:50")
        {
            Host.Frame();
        }
        GrabOrThrow(0, 1f);
        Host.Frames(6);
        Tap(1, "PausePlayer", 0);
        Assert.True(Paused());
        Transform block = LevelScene.Players()[0].GetComponent<TargetAiming>().objectThrown.transform;
        Vector3 flying = block.position;
        Assert.True(flying.x > 3f && flying.x < 9f);
        Host.Seconds(3f);
        Assert.Equal("0:50", Timer());
        Assert.Equal(flying, block.position);

        Tap(1, "PausePlayer", 0);
        Assert.False(Paused());
        Host.Seconds(1.5f);
        Assert.Equal("0:49", Timer());
        Assert.True(block.position.x >= 9f && !block.GetComponent<MoveThrow>().enabled);

        Host.Press(KeyCode.Escape);
        Host.Frame();
        Host.Release(KeyCode.Escape);
        Host.Frames(30);
        Assert.True(Paused());
        foreach (int item in new[] { 1, 0, 1 })   // player 2's stick held down for a second steps once, whatever pad 1 reads
        {
            Pads.SetAxis(1, "Look", -1f);
            Host.Seconds(1f);
            Pads.SetAxis(1, "Look", 0f);
            Host.Frames(10);
            Assert.Equal(item, LevelScene.Field<int>(Menu(), "index"));
        }
        Tap(1, "Jump");
        Assert.True(Menu().confirmMenu.activeSelf);
        Tap(1, "Jump", 240);
        Assert.Equal("LevelSelection2", Application.loadedLevelName);
        Assert.Empty(Host.errors);
    }

    // The in-game menu left by Resume while a stick move is pending still moves when it opens again.
    [Fact]
    public void InGameMenuResumedDuringAMoveStillMovesWhenReopened()
    {
        GameObject[] items = { new GameObject("Resume", typeof(MeshRenderer)), new GameObject("Exit", typeof(MeshRenderer)) };
        InGameMenu menu = null;
        Host.Build(() => (menu = new GameObject("InGameMenu").AddComponent<InGameMenu>()).menuItems = items);
        for (int open = 0; open < 2; open++)
        {
            menu.gameObject.SetActive(true);
            Pads.SetAxis(Pads.SystemPlayer, "MoveVertical", 1f);
            Host.Frame();
            Pads.SetAxis(Pads.SystemPlayer, "MoveVertical", 0f);
            if (open == 0)
            {
                Tap(Pads.SystemPlayer, "Confirm", 1);   // Resume, before the move lands
                Assert.False(menu.gameObject.activeSelf);
            }
        }
        Host.Seconds(1f);
        Assert.Equal(1f, items[1].GetComponent<Renderer>().material.color.a);
    }

    // A points match of two rounds with a cap of 3, won by player 1's first combo: the menu stays shut while the round ends,
    // so the next round does not hand the players back behind an open pause menu.
    [Fact]
    public void PauseDoesNotOpenWhileARoundEnds()
    {
        LevelScene.Menus(2, 0, 1, 3, 2, "Easy");
        PlayLevel();
        GrabOrThrow(0, 1f);
        Host.Frames(40);
        GrabOrThrow(0, 1f);
        for (int i = 0; i < 1200 && !RoundEndManager.Instance.doinIt; i++)
        {
            Host.Frame();
        }
        Tap(1, "PausePlayer");
        Assert.True(RoundEndManager.Instance.doinIt);
        Assert.False(Paused());
    }
}
