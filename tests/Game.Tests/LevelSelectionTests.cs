/*
 * Tests the level-selection scene. The constructor registers a builder that, on every load of that
 * scene, assembles three worlds of six levels with unlock popups, world colours and a back button;
 * any other scene loads as a bare level object. Helpers read which world and level are active and
 * send system-player stick pushes and confirm presses. The tests cover the one-time unlock popup,
 * loading only levels that are unlocked, input working after a load, and reopening on the
 * last-played level.
 */
using Rewired;
using UnityEngine;
using Xunit;

public class LevelSelectionTests : GameTest
{
    static readonly Color[] worldColors = { Color.red, Color.green, Color.blue };
    GameObject[] worlds;
    SpriteRenderer[] arrows;

    public LevelSelectionTests()
    {
        // Each load rebuilds the scene, so the worlds and arrows fields always refer to the most
        // recent build.
        Host.sceneBuilder = name =>
        {
            if (name == "LevelSelection2") BuildLevelSelection();
            else new GameObject("Level");   // a level scene, with no LoadingScreen of its own
        };
    }

    // Three worlds of six levels; world 0 shown first; one unlock popup spot for every level.
    void BuildLevelSelection()
    {
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>().orthographicSize = 5f;
        new GameObject("SteamManager").AddComponent<SteamManager>();
        LoadingScreen loading = new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
        loading.loadScreenObject = new[] { Host.Prefab(new GameObject("LoadScreen")) };
        LevelColorsName colors = new GameObject("LevelColorsName").AddComponent<LevelColorsName>();
        colors.LevelColor = worldColors;
        arrows = new[] { new GameObject("ArrowLeft").AddComponent<SpriteRenderer>(), new GameObject("ArrowRight").AddComponent<SpriteRenderer>() };

        GameObject popUp = Host.Prefab(new GameObject("PopUp"));
        GameObject popUpName = new GameObject("LevelName");
        popUpName.transform.SetParent(popUp.transform);
        popUpName.AddComponent<TextMesh>();
        // Every world shares these eighteen unlockers, unlocker i being world i / 6, level i % 6:
        // unlocker 14 is world 2, level 2.
        LevelUnlocker[] unlockers = new LevelUnlocker[18];
        for (int i = 0; i < 18; i++)
        {
            unlockers[i] = new GameObject("Unlocker").AddComponent<LevelUnlocker>();
            unlockers[i].popUp = popUp;
            unlockers[i].world = i / 6;
            unlockers[i].levelInt = i % 6;
        }

        worlds = new GameObject[3];
        for (int w = 0; w < 3; w++)
        {
            worlds[w] = new GameObject("World" + w);
            LevelSelection2 world = worlds[w].AddComponent<LevelSelection2>();
            world.worldName = "World " + (w + 1);
            world.worldInt = w;
            world.worlds = worlds;
            world.LevelColorsNameRef = colors;
            world.LevelUnlockers = unlockers;
            world.SpriteToChangeColor = arrows;
            world.worldNameTextMesh = new GameObject("WorldName").AddComponent<TextMesh>();
            world.levels = new GameObject[6];
            for (int l = 0; l < 6; l++)
            {
                GameObject level = world.levels[l] = new GameObject("Level" + l);
                level.transform.SetParent(worlds[w].transform);
                // Levels start 4 units apart at x 0 to 20; the second test checks how showing a
                // level rearranges these positions.
                level.transform.position = new Vector3(l * 4f, 0f, 0f);
                level.AddComponent<SpriteRenderer>();
                LevelToLoad toLoad = level.AddComponent<LevelToLoad>();
                toLoad.levelToLoadName = "Level_" + w + "_" + l;
                toLoad.worldNb = w;
                toLoad.levelNb = l;
                toLoad.lockSymbol = new Sprite();
            }
            // Only world 0 starts active, so it is the one Shown finds before any other world is
            // chosen.
            worlds[w].SetActive(w == 0);
        }
        GoBackToPreviousMenu back = new GameObject("GoBack").AddComponent<GoBackToPreviousMenu>();
        back.soloPreviousLevelName = "SoloSelection";
        back.multiPreviousLevelName = "MultiSelection";
        back.LevelUnlockers = unlockers;
    }

    // The world and level on show: the active world and its one active level.
    (int world, int level) Shown()
    {
        // FindIndex gives -1 when no world is active, and then worlds[w] throws.
        int w = System.Array.FindIndex(worlds, g => g.activeSelf);
        return (w, System.Array.FindIndex(worlds[w].GetComponent<LevelSelection2>().levels, g => g.activeSelf));
    }

    static void Push(string action, float value)
    {
        // The stick is pushed for a single frame, then the game runs 0.3 s at rest.
        Pads.SetAxis(Pads.SystemPlayer, action, value);
        Host.Frame();
        Pads.SetAxis(Pads.SystemPlayer, action, 0f);
        Host.Seconds(0.3f);
    }

    static void Confirm()
    {
        Pads.Press(Pads.SystemPlayer, "Confirm");
        Host.Frames(2);
        Pads.Release(Pads.SystemPlayer, "Confirm");
    }

    [Fact]
    public void UnlockPopupShowsOnceThenOnlyOpenLevelsLoadWithInputBackOn()
    {
        // World index 1, level index 2 unlocked; the popup names it one-based, as 2 - 3.
        PlayerData.unlockedLevelsValue[1, 2] = 1;
        Host.Load("LevelSelection2");
        Host.Seconds(0.6f);
        Assert.Equal("2 - 3", GameObject.Find("PopUp(Clone)").transform.Find("LevelName").GetComponent<TextMesh>().text);

        Confirm();
        Host.Seconds(1.5f);
        Assert.Null(GameObject.Find("PopUp(Clone)"));
        Assert.Equal((1, 2), Shown());

        // On a second load the popup does not show again, and the selection stays on the unlocked
        // level.
        Host.Load("LevelSelection2");
        Host.Seconds(1f);
        Assert.Null(GameObject.Find("PopUp(Clone)"));
        Assert.Equal((1, 2), Shown());

        // Level (1, 3) was not unlocked here, so confirming it leaves the selection scene loaded.
        Push("MoveHorizontal", 1f);
        Assert.Equal((1, 3), Shown());
        Confirm();
        Host.Seconds(4f);
        Assert.Equal("LevelSelection2", Application.loadedLevelName);

        // Back on (1, 2), confirming loads the scene named by its levelToLoadName and records that
        // world and level.
        Push("MoveHorizontal", -1f);
        Confirm();
        Host.Seconds(4f);
        Assert.Equal("Level_1_2", Application.loadedLevelName);
        Assert.Equal((1, 2), (PlayerDataLocal.currentWorldInt, PlayerDataLocal.currentLevelInt));
        Host.Seconds(0.5f);
        // A jump press read on player 0 shows the players' input is on again in the loaded level.
        Pads.Press(0, "Jump");
        Host.Frame();
        Assert.True(ReInput.players.GetPlayer(0).GetButtonDown("Jump"));
        Assert.Empty(Host.errors);
        // NewRun loads the save again, so the popup flag reading 1 shows it was written to the
        // save.
        NewRun();
        Assert.Equal(1, PlayerData.unlockedLevelsPopupValue[1, 2]);
    }

    [Fact]
    public void StartReturnsToTheLastLevelButAWorldFirstShownByAMoveStaysShownWithItsColour()
    {
        // The last-played world 2, level 4 makes the selection open there.
        PlayerDataLocal.currentWorldInt = 2;
        PlayerDataLocal.currentLevelInt = 4;
        Host.Load("LevelSelection2");
        Host.Seconds(0.5f);
        Assert.Equal((2, 4), Shown());
        // Level 4 is put at x 0 and the rest follow 4 units apart, wrapping round: level 5 at 4,
        // levels 0 to 3 at 8 to 20.
        Assert.Equal(new[] { 8f, 12f, 16f, 20f, 0f, 4f }, System.Array.ConvertAll(worlds[2].GetComponent<LevelSelection2>().levels, l => l.transform.position.x));

        // Pushing up shows world 1 at its first level, and both arrows take world 1's colour,
        // green.
        Push("MoveVertical", 1f);
        Host.Seconds(0.5f);
        Assert.Equal((1, 0), Shown());
        Assert.All(arrows, arrow => Assert.Equal(worldColors[1], arrow.color));
        Assert.Empty(Host.errors);
    }
}
