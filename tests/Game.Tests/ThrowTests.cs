using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class ThrowTests : GameTest
{
    [Fact]
    public void AGrabbedBlockThrownAcrossTheEdgeLandsAgainstTheFirstBlockOnTheOtherSide()
    {
        // Player 1 at (12,1) beside a red block at (13,1); the first block along that row past the right edge is a green one at (3,1).
        CustomController player = MovingTests.StartLevel(new[] { "", "", "", "", "", "", "", "...G.........R", "################" },
            new Vector3(12f, 1f, 0f), new Vector3(8f, 1f, 0f))[0];
        GridManager grid = Singleton<GridManager>.Instance;
        CubeState red = grid.gridPoints[new Vector3(13f, 1f, 0f)].CubeItContains;
        Shoot shoot = player.GetComponent<Shoot>();
        TargetAiming aim = player.GetComponent<TargetAiming>();

        GrabOrThrow(0, 1f);
        Host.Frames(40);
        Assert.Same(red.gameObject, shoot.inventory.Single());
        Assert.Null(grid.gridPoints[new Vector3(13f, 1f, 0f)].CubeItContains);
        Assert.Equal("Red", aim.TargetNear.GetComponent<SpriteRenderer>().sprite.name);

        GrabOrThrow(0, 1f);
        MoveThrow flight = red.GetComponent<MoveThrow>();
        for (int i = 0; i < 30 && !flight.enabled; i++)
        {
            Host.Frame();
        }
        Vector3 marker = aim.TargetNear.position;
        Host.Seconds(1f);

        Vector3 landing = new Vector3(2f, 1f, 0f);
        Assert.True(flight.m_HasLooped);
        Assert.False(flight.enabled);
        Assert.Equal(landing, red.transform.position);
        Assert.Same(red, grid.gridPoints[landing].CubeItContains);
        Assert.Equal(landing, new Vector3(marker.x, marker.y, 0f));
        Assert.Empty(shoot.inventory);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void ABlockLandingOnATakenCellWithNoFreeCellAlongItsEightDirections_IsLeftOff_AndALayoutResetKeepsTheCells()
    {
        // Black blocks fill the floor and every cell on the eight lines through (7,4); the other cells are free.
        string[] board = Enumerable.Range(0, 9).Select(row => new string(Enumerable.Range(0, 16).Select(x =>
            row == 8 || x == 7 || row == 4 || Math.Abs(x - 7) == Math.Abs(row - 4) ? '#' : '.').ToArray())).ToArray();
        MovingTests.StartLevel(board, new Vector3(2f, 1f, 0f), new Vector3(13f, 1f, 0f));
        GridManager grid = Singleton<GridManager>.Instance;
        CubeState black = grid.gridPoints[new Vector3(7f, 4f, 0f)].CubeItContains;
        CubeState red = LevelScene.Block(new Vector3(7f, 4f, 0f), "Red");
        Host.Frame();

        // Bounded: the search for a free cell once never ended.
        Task landing = Task.Run(() => grid.SetCubeStatusRelativeToGrid(red, false, red.transform.position));
        Assert.True(SpinWait.SpinUntil(() => landing.IsCompleted, 5000));
        Assert.Null(landing.Exception);
        Assert.Same(black, grid.gridPoints[new Vector3(7f, 4f, 0f)].CubeItContains);
        Assert.DoesNotContain(red, grid.gridPoints.Values.Select(p => p.CubeItContains));

        // Each block goes back to its own cell; the edge clones stay on theirs and take no free cell.
        var cells = grid.gridPoints.ToDictionary(p => p.Key, p => p.Value.CubeItContains);
        grid.ResetLevelLayout();
        Assert.Equal(cells, grid.gridPoints.ToDictionary(p => p.Key, p => p.Value.CubeItContains));
        Assert.Empty(Host.errors);
    }
}
