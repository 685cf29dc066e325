using System.Linq;
using Rewired;
using UnityEngine;
using Xunit;

public class CharacterSelectionTests : GameTest
{
    const string Scene = "CharacterSelection2";

    public CharacterSelectionTests()
    {
        Host.scenes.Add(Scene);
        Host.sceneBuilder = name =>
        {
            if (name == Scene) BuildSelection();
        };
    }

    // The selection is an arena of four boxes (CharacterSelection's LockMvtInSquare quadrants), built as the example's level
    // (LevelScene) with the menu's own objects: each box a spawn point, a red or blue block beside it and a pair of the same
    // colour further right, so that a throw makes a combo; a carousel, "press A", select and ready panels for each player.
    static void BuildSelection()
    {
        string empty = new string('.', 26);
        (string[] board, Vector3[] spawns) = (LevelScene.Board, LevelScene.Spawns);
        LevelScene.Board = Enumerable.Repeat(empty, 5).Concat(new[]
        {
            ".........R....RR..B....BB.",
            ".......###################",
            empty, empty, empty, empty, empty,
            ".........B....BB..R....RR.",
            new string('#', 26),
        }).ToArray();
        LevelScene.Spawns = new[] { new Vector3(8f, 8f, 0f), new Vector3(17f, 8f, 0f), new Vector3(8f, 1f, 0f), new Vector3(17f, 1f, 0f) };
        LevelScene.Build(LevelScene.Name);
        (LevelScene.Board, LevelScene.Spawns) = (board, spawns);   // the level after it is the example's
        GameModeManager mode = Object.FindObjectOfType<GameModeManager>();
        mode.ignoreGlobalSettings = true;
        mode.isCharacterSelect = true;
        Object.DestroyImmediate(Object.FindObjectOfType<GameEndManager>().gameObject);   // no game end nor pause here
        Object.DestroyImmediate(Object.FindObjectOfType<PauseMenu>().gameObject);
        GameObject.Find("Main Camera").transform.position = new Vector3(13f, 7f, -10f);
        GameObject.Find("Main Camera").GetComponent<Camera>().orthographicSize = 7.5f;

        MenuCubeManager cubes = new GameObject("MenuCubeManager").AddComponent<MenuCubeManager>();
        cubes.setOfCubesPerPlayer = new MenuCubeManager.SetOfCubesPerPlayer[4];
        CubeState[] blocks = Object.FindObjectsOfType<CubeState>().Where(c => !c.isBlack).ToArray();
        for (int i = 0; i < 4; i++)
        {
            cubes.setOfCubesPerPlayer[i] = new MenuCubeManager.SetOfCubesPerPlayer();
            cubes.setOfCubesPerPlayer[i].cubes = blocks.Where(c => c.transform.position.x < 16f == (i % 2 == 0) && c.transform.position.y > 7f == (i < 2)).ToList();
        }

        CharacterSelection selection = new GameObject("CharacterSelection").AddComponent<CharacterSelection>();
        selection.timerStart = new GameObject("TimerStart").AddComponent<TextMesh>();
        selection.title = new GameObject("Title").AddComponent<TextMesh>();
        selection.playerColorsBG = new[] { Color.red, Color.blue, Color.green, Color.yellow };
        selection.playerColorsRDY = new[] { new Color(1f, 0f, 1f), new Color(0f, 1f, 1f), Color.grey, Color.white };
        selection.pressA = new GameObject[4];
        selection.selectBG = new GameObject[4];
        selection.rdyBG = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            selection.pressA[i] = new GameObject("PressA" + (i + 1));
            selection.selectBG[i] = new GameObject("SelectBG" + (i + 1));
            selection.selectBG[i].AddComponent<SpriteRenderer>();
            selection.selectBG[i].SetActive(false);
            selection.rdyBG[i] = new GameObject("ReadyBG" + (i + 1));
            selection.rdyBG[i].AddComponent<SpriteRenderer>();
            Child(selection.rdyBG[i], "Ready").AddComponent<TextMesh>();
            selection.rdyBG[i].SetActive(false);

            GameObject carousel = selection.players[i] = new GameObject("Carousel" + (i + 1));
            Child(carousel, "LeftArrow");
            Child(carousel, "RightArrow");
            ChoseCharacter choice = carousel.AddComponent<ChoseCharacter>();
            choice.playerNb = i + 1;
            choice.characterImages = LevelScene.CharacterNames.Select(n => Child(carousel, n)).ToList();
        }
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    static void Press(int pad, string action, int frames = 2)
    {
        Pads.Press(pad, action);
        Host.Frames(frames);
        Pads.Release(pad, action);
        Host.Frame();
    }

    // The pad's carousel turned one character to the right.
    static void Turn(int pad)
    {
        Pads.SetAxis(pad, "Move", 1f);
        Host.Frame();
        Pads.SetAxis(pad, "Move", 0f);
        Host.Seconds(0.3f);
    }

    // The example's throw: stick right, grab the block beside, then throw it right against the pair.
    static void ThrowRight(int pad)
    {
        Pads.SetAxis(pad, "L_XAxis", 1f);
        Press(pad, "RB");
        Pads.SetAxis(pad, "L_XAxis", 0f);
        Host.Frames(40);
        Pads.SetAxis(pad, "L_XAxis", 1f);
        Press(pad, "RB");
        Pads.SetAxis(pad, "L_XAxis", 0f);
        Host.Frames(30);
    }

    [Fact]
    public void TwoPadsPickConfirmAndPlayTheirCharacters()
    {
        Host.Load(Scene);
        Host.Seconds(0.5f);
        Turn(1);                        // pad 2: from the second character to the third
        Press(1, "Jump");               // pad 2 joins first, then pad 1 on the first character
        Press(0, "Jump");
        Host.Seconds(1f);
        Turn(0);                        // pad 1 turns to the second character and picks it in place of the first
        Press(0, "Jump");
        Host.Seconds(1f);
        Assert.Equal(new[] { 1, 2, -1, -1 }, PlayerDataLocal.charactersPick);
        ThrowRight(0);
        ThrowRight(1);
        Host.Seconds(12f);              // the combos score (confirming both), the countdown and the loading screen
        Assert.Equal("MultiSelection", Application.loadedLevelName);

        (PlayerDataLocal.roundType, PlayerDataLocal.roundOption, PlayerDataLocal.roundNumber, PlayerDataLocal.difficulty) = (0, 60, 1, "Easy");   // as MultiOptions sets them
        PlayLevel();
        Host.Seconds(1f);
        CustomController[] players = LevelScene.Players();
        for (int i = 0; i < 2; i++)
        {
            int pick = new[] { 1, 2 }[i];
            Assert.Equal(LevelScene.CharacterNames[pick], players[i].playerName);
            Assert.Equal(LevelScene.Characters[pick].GetComponent<PlayerColor>().baseColor, PlayerColorsManager.Instance.playerColors[i].playerColorBase);
            float[] y = players.Take(2).Select(p => p.transform.position.y).ToArray();
            Press(i, "A");
            Host.Seconds(0.2f);
            Assert.True(players[i].transform.position.y > y[i] + 0.5f);
            Assert.Equal(y[1 - i], players[1 - i].transform.position.y);
            Host.Seconds(1.5f);
        }
        Assert.Null(players[2]);
        Assert.Empty(Host.errors);
    }

    // A joined player's carousel stays on its own pick: joining again keeps the pick, and backing out, the carousel turned,
    // takes off the character it spawned.
    [Fact]
    public void AJoinedPlayerKeepsItsPickUntilItBacksOut()
    {
        Host.Load(Scene);
        Host.Seconds(0.5f);
        Press(0, "Jump");
        Host.Seconds(0.5f);
        Press(0, "Jump");
        Host.Seconds(0.5f);
        Assert.Equal(new[] { 0, -1, -1, -1 }, PlayerDataLocal.charactersPick);
        Assert.Equal(new[] { LevelScene.Characters[0] }, PlayerManager.newPlayers);
        Turn(0);
        Press(0, "CancelPlayer");
        Host.Seconds(0.5f);
        Assert.Empty(PlayerManager.newPlayers);
        Assert.Equal(-1, PlayerDataLocal.charactersPick[0]);
        Assert.False(PlayerManager.Instance.playersInstance[0]);
        Assert.Empty(Host.errors);
    }
}
