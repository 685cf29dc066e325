/*
 * Tests engine behaviour on a fresh run: the Singleton accessor makes its own named object only
 * when the scene holds no instance, and a loaded level fills its grid with one point per unit,
 * snapping an off-grid block into its nearest cell.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EngineTests : GameTest
{
    [Fact]
    public void SingletonMakesItsObjectOnlyWhenTheSceneHasNone()
    {
        ComboManager made = Singleton<ComboManager>.Instance;
        Assert.Equal("(Singleton) ComboManager", made.name);
        Assert.Same(made, Singleton<ComboManager>.Instance);

        // After the reset, Instance returns the component built into the new scene rather than
        // making another object.
        Host.Reset(saveFolder);
        ComboManager placed = null;
        Host.Build(() => placed = new GameObject("Combos").AddComponent<ComboManager>());
        Assert.Same(placed, Singleton<ComboManager>.Instance);
    }

    [Fact]
    public void MainCameraStartsTheGridWithOneCellPerUnitAndEachBlockInItsCell()
    {
        LevelScene.Board = new[] { ".....", "..R..", ".....", "#####" };
        LevelScene.Spawns = new[] { new Vector3(0f, 1f, 0f), new Vector3(4f, 1f, 0f), new Vector3(0f, 2f, 0f), new Vector3(4f, 2f, 0f) };
        LevelScene.Menus(1, 1, 2, 0, 1, "Easy");
        CubeState offCentre = null;
        PlayLevel(name => offCentre = LevelScene.Block(new Vector3(3.2f, 1.9f, 0f), "Blue"));
        Host.Frame();

        GridManager grid = Singleton<GridManager>.Instance;
        Assert.Equal(30, grid.gridPoints.Count);
        // Placed at (3.2, 1.9), the block is rounded to (3, 2) and registered as that cell's
        // content.
        Assert.Equal(new Vector3(3f, 2f, 0f), offCentre.transform.position);
        Assert.Same(offCentre, grid.gridPoints[new Vector3(3f, 2f, 0f)].CubeItContains);
        Assert.Equal("Red", grid.gridPoints[new Vector3(2f, 2f, 0f)].CubeItContains.tag);
        Assert.Equal(5, Enumerable.Range(0, 5).Count(x => grid.gridPoints[new Vector3(x, 0f, 0f)].CubeItContains != null));
        Assert.Null(grid.gridPoints[new Vector3(1f, 2f, 0f)].CubeItContains);
        Assert.Empty(Host.errors);
    }
}
