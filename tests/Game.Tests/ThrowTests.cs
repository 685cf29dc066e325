using System.Linq;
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
}
