using System.Linq;
using Rewired;
using UnityEngine;
using Xunit;

public class MovingTests : GameTest
{
    // A versus level of two players on this board (top row first, rows padded to 16 columns), its start countdown run; ThrowTests uses it too.
    internal static CustomController[] StartLevel(string[] board, Vector3 player1, Vector3 player2)
    {
        LevelScene.Board = board.Select(r => r.PadRight(16, '.')).ToArray();
        LevelScene.Spawns = new[] { player1, player2, new Vector3(0f, 7f, 0f), new Vector3(15f, 7f, 0f) };
        LevelScene.Menus(2, 0, 0, 30, 1, "30");
        PlayLevel();
        Host.Frames(30);
        return LevelScene.Players();
    }

    [Fact]
    public void APlayerRunsAlongARowJumpsBackOntoItAndAThrownBlockKnocksTheOtherAway()
    {
        // A black row at y 3 from x 1 to 14; player 1 stands on it at (2,4), a red block at (6,4), player 2 at (11,4), a green stop at (14,4).
        CustomController[] players = StartLevel(new[] { "", "", "", "", "......R.......G", ".##############", "", "", "################" },
            new Vector3(2f, 4f, 0f), new Vector3(11f, 4f, 0f));
        Transform runner = players[0].transform;

        Pads.SetAxis(0, "L_XAxis", 1f);
        Host.Seconds(0.5f);
        Pads.SetAxis(0, "L_XAxis", 0f);
        Host.Seconds(0.3f);
        Assert.InRange(runner.position.x, 4f, 5f);
        Assert.Equal(4f, runner.position.y, 3);

        float top = 0f;
        Pads.Press(0, "A");
        for (int i = 0; i < 150; i++)
        {
            Host.Frame();
            top = Mathf.Max(top, runner.position.y);
        }
        Pads.Release(0, "A");
        Assert.True(top > 6f);
        Assert.Equal(4f, runner.position.y, 3);
        Assert.True(players[0].isGrounded);

        // Player 1 aims in slow motion, RB held: the shot's animation starts once, not on each frame of the aim.
        players[0].GetComponent<Shoot>().isSloMo = true;
        Animator animator = runner.GetComponentInChildren<Animator>();
        GrabOrThrow(0, 1f);
        Host.Frames(40);
        Pads.SetAxis(0, "L_XAxis", 1f);
        Pads.Press(0, "RB");
        Host.Frames(4);
        Assert.Contains("TriggerShootSlo", animator.triggers);
        animator.triggers.Clear();
        Host.Frames(6);
        Assert.DoesNotContain("TriggerShootSlo", animator.triggers);
        Pads.SetAxis(0, "L_XAxis", 0f);
        Pads.Release(0, "RB");
        for (int i = 0; i < 60 && !players[1].isHurt; i++)
        {
            Host.Frame();
        }
        Host.Frames(6);
        Assert.Contains("TriggerSloEnd", animator.triggers);
        Assert.False(players[1].enabled);
        Assert.True(players[1].transform.position.x > 12f);

        // A second hit 0.5 s into the bounce: the player gets control back a full bounce after it, not after the first.
        Host.Seconds(0.5f);
        players[1].GetComponent<HurtBounce>().ActivateHit(Vector3.right);
        Host.Seconds(0.8f);
        Assert.False(players[1].enabled);
        Assert.True(players[1].isHurt);
        Host.Seconds(0.6f);
        Assert.True(players[1].enabled);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void APlayerStaysGroundedOverABlockBeingGrabbed_AndIsTrappedInAShaftUnderAnOverhang()
    {
        // Player 2, moved to (8.3,2), stands on a red block at (8,1) and a black one at (9,1); player 1 at (7,1) grabs the red one.
        // A shaft at (2,1): black walls at (1,1) and (3,1), an overhang at (1,2), the floor below.
        CustomController[] players = StartLevel(new[] { "", "", "", "", "", "", ".#", ".#.#....R#", "################" },
            new Vector3(7f, 1f, 0f), new Vector3(8f, 2f, 0f));
        players[1].transform.position = new Vector3(8.3f, 2f, 0f);
        Host.Frames(5);
        Assert.True(players[1].isGrounded);
        Pads.SetAxis(0, "L_XAxis", 1f);
        Pads.Press(0, "RB");
        for (int i = 0; i < 20; i++)
        {
            Host.Frame();
            Assert.True(players[1].isGrounded);
            Pads.SetAxis(0, "L_XAxis", 0f);
            Pads.Release(0, "RB");
        }

        Host.Frames(30);
        players[0].transform.position = new Vector3(2f, 1f, 0f);
        Host.Frames(10);
        Vector3 facing = players[0].facingDirection;
        Assert.True(players[0].GetComponentInChildren<GroundCheck>().CheckTrapped());
        Assert.Equal(facing, players[0].facingDirection);
    }

    [Fact]
    public void APlayerOnTheCellABlockIsPushedOntoIsShovedAlongThePush()
    {
        // Player 1 on a black ledge throws the red block beside it at (4,2) right: it lands at (10,2) against the reds at (11,2) and (11,1),
        // three reds, and the match is pushed right; the red at (11,1) goes onto player 2 at (12,1).
        CustomController[] players = StartLevel(new[] { "", "", "", "", "", "", "....R......R", "..###......R", "################" },
            new Vector3(3f, 2f, 0f), new Vector3(12f, 1f, 0f));

        GrabOrThrow(0, 1f);
        Host.Frames(40);
        GrabOrThrow(0, 1f);
        Host.Seconds(2f);

        GridManager grid = Singleton<GridManager>.Instance;
        Assert.Equal(new[] { "Red", "Red", "Red" }, new[] { new Vector3(11f, 2f, 0f), new Vector3(12f, 2f, 0f), new Vector3(12f, 1f, 0f) }
            .Select(p => grid.gridPoints[p].CubeItContains?.tag));
        Assert.Equal(new Vector3(13f, 1f, 0f), players[1].transform.position);
    }

    [Fact]
    public void APlayerJumpingBesideAWallSlidesOnItAndWallJumpsAway()
    {
        // A black column at x 6 from y 1 to 5; player 1 at (5,1) against it.
        CustomController[] players = StartLevel(new[] { "", "", "", "......#", "......#", "......#", "......#", "......#", "################" },
            new Vector3(5f, 1f, 0f), new Vector3(12f, 1f, 0f));
        CustomController climber = players[0];

        Pads.SetAxis(0, "L_XAxis", 1f);
        Host.Frames(10);
        Pads.Press(0, "A");
        Host.Frames(2);
        Pads.Release(0, "A");
        Host.Frames(20);
        Assert.True(climber.isGroundedWallRight);
        Assert.Equal(5f, climber.transform.position.x, 3);

        Pads.Press(0, "A");
        Host.Frames(10);
        Assert.True(climber.isWallJumpingRight);
        Assert.True(climber.transform.position.x < 4.5f);
        Assert.True(climber.GetComponent<Rigidbody>().velocity.y > 0f);
    }
}
