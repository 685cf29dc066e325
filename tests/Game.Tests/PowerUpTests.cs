using System.Collections.Generic;
using System.Linq;
using Rewired;
using UnityEngine;
using Xunit;

/// Job 12: the power-up spawner's special blocks, thrown at a combo, and the power-up box.
public class PowerUpTests : GameTest
{
    static void Hold(int pad, float x, float y, bool rb, int frames)
    {
        Pads.SetAxis(pad, "L_XAxis", x);
        Pads.SetAxis(pad, "L_YAxis", y);
        if (rb)
        {
            Pads.Press(pad, "RB");
        }
        else
        {
            Pads.Release(pad, "RB");
        }
        Host.Frames(frames);
    }

    static CubeState At(float x, float y)
    {
        return GridManager.Instance.gridPoints[new Vector3(x, y, 0f)].CubeItContains;
    }

    /// A versus level that turns power-ups on for the one kind given, its spawner dropping one every few seconds at (7,2),
    /// above player 1 at (7,1); player 2 at (14,1) beside a red block at (13,1), a red pair at (10,1) and (11,1).
    static void PlayPowerUpLevel(string kind)
    {
        LevelScene.Board = (string[])LevelScene.Board.Clone();
        LevelScene.Board[7] = "...R......RR.R..";
        LevelScene.Spawns = new[] { new Vector3(7f, 1f, 0f), new Vector3(14f, 1f, 0f), new Vector3(3f, 5f, 0f), new Vector3(12f, 5f, 0f) };
        LevelScene.Menus(2, 0, 0, 60, 1, "Normal");
        PlayLevel(scene =>
        {
            GameModeManager mode = Object.FindObjectOfType<GameModeManager>();
            mode.ignoreGlobalSettings = true;
            mode.isPowerUp = true;
            mode.isEveryBodyCombo = true;
            mode.roundsToWinGame = 1;
            mode.SpecialEffectCubesTag = new List<string> { kind };
            EffectCubeSpawnerManager spawner = Object.FindObjectOfType<EffectCubeSpawnerManager>();
            spawner.TimeInterval = new Vector2(4f, 4f);
            spawner.SpawnPoints = new[] { spawner.SpawnPoints[0] };
            spawner.SpawnPoints[0].position = new Vector3(7f, 2f, 0f);
        });
    }

    /// The spawner drops the special block; player 2 throws the red block beside it into the pair (a combo of player 2);
    /// player 1 grabs the special block above and throws it right, against that combo.
    static ComboMain ThrowSpecialAtPlayer2Combo(string color)
    {
        PlayPowerUpLevel(color);
        Host.Seconds(8);
        Assert.NotNull(At(7f, 2f).GetComponent<CubeEffect>());
        Hold(1, -1f, 0f, true, 2);
        Hold(1, 0f, 0f, false, 40);
        Hold(1, -1f, 0f, true, 2);
        Hold(1, 0f, 0f, false, 30);
        ComboMain combo = Assert.Single(ComboManager.Instance.listOfActiveCombos);
        Assert.Equal(2, combo.playerWinning);
        Hold(0, 0f, 1f, true, 2);
        Hold(0, 0f, 0f, false, 40);
        Hold(0, 1f, 0f, true, 2);
        Hold(0, 0f, 0f, false, 12);
        return combo;
    }

    [Fact]
    public void RedSpecialBlockHandsTheComboToItsThrowerAndRecoloursIt()
    {
        ComboMain combo = ThrowSpecialAtPlayer2Combo("Red");
        Assert.Equal(1, combo.playerWinning);
        Assert.Contains(combo.cubesInCombo, cube => cube.tag != "Red");
        Host.Seconds(6);
        Assert.Equal(new[] { 3, 0 }, ScoreManager.Instance.scoreForPlayers.Take(2));
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void GreenSpecialBlockWallsTheComboWithBlocksAPlayerCanGrab()
    {
        ThrowSpecialAtPlayer2Combo("Green");
        Host.Seconds(1);
        // The combo was pushed to (9,1)-(11,1): its free neighbours, the special block's cell included.
        Vector3[] free = { new Vector3(8f, 1f, 0f), new Vector3(12f, 1f, 0f), new Vector3(9f, 2f, 0f), new Vector3(10f, 2f, 0f), new Vector3(11f, 2f, 0f) };
        Assert.All(free, cell => Assert.NotNull(At(cell.x, cell.y)?.GetComponent<DestructableCube>()));
        Hold(0, 1f, 0f, true, 2);
        Hold(0, 0f, 0f, false, 40);
        Assert.Null(At(8f, 1f));
        Assert.Empty(LevelScene.Players()[0].GetComponent<Shoot>().inventory);
        Host.Seconds(2);
        Assert.Equal(4, Object.FindObjectsOfType<DestructableCube>().Length);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void TakenPowerUpBoxFreesItsSpawnSlot()
    {
        PlayPowerUpLevel(LevelScene.PUBox.name);
        EffectCubeSpawnerManager.Instance.maxSpecialAllowed = 1;
        Host.Seconds(8);
        Assert.NotNull(At(7f, 2f).GetComponent<PUbox>());
        Hold(0, 0f, 1f, true, 2);
        Hold(0, 0f, 0f, false, 40);
        Assert.Null(At(7f, 2f));
        Host.Seconds(8);
        Assert.NotNull(At(7f, 2f)?.GetComponent<PUbox>());
    }
}
