using System;
using System.Linq;
using Rewired;
using Steamworks;
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
    const string Scene = "CharacterSelectionTutorial";
    // Per player's tutorial: texts[p][s] is shown during step s (1 to 9), blocks[p][s] carries GoToStep(s+1) during step s (1 to 8).
    readonly GameObject[][] texts = new GameObject[2][];
    readonly CubeState[][] blocks = new CubeState[2][];
    CubeState final;

    public TutorialTests()
    {
        Host.sceneBuilder = name =>
        {
            if (name != Scene) return;
            LevelScene.Build(LevelScene.Name);
            BuildTutorial();
        };
    }

    // The level's pieces as a character selection (GameModeManager keeps its own flags), the selection in tutorial mode with its
    // panels and choosers, and a step machine per box (players 1 and 2): the step blocks on the board, hidden after their
    // first frames (TutorialDeactivateOnStart) until their step; the final block shared by both.
    void BuildTutorial()
    {
        GameModeManager mode = UnityEngine.Object.FindObjectOfType<GameModeManager>();
        mode.ignoreGlobalSettings = true;
        mode.isCharacterSelect = true;
        UnityEngine.Object.DestroyImmediate(UnityEngine.Object.FindObjectOfType<GameEndManager>().gameObject);
        UnityEngine.Object.DestroyImmediate(UnityEngine.Object.FindObjectOfType<PauseMenu>().gameObject);
        CharacterSelection select = new GameObject("CharacterSelection").AddComponent<CharacterSelection>();
        select.isTutorial = true;
        select.players = Objects("Panel");
        select.pressA = Objects("PressA");
        select.selectBG = Objects("SelectBG", typeof(SpriteRenderer));
        select.rdyBG = Objects("ReadyBG", typeof(SpriteRenderer));
        select.playerColorsBG = select.playerColorsRDY = new Color[4];
        select.timerStart = new GameObject("TimerStart").AddComponent<TextMesh>();
        select.title = new GameObject("Title").AddComponent<TextMesh>();
        GameObject[] choosers = Objects("Chooser");
        for (int i = 0; i < 4; i++)
        {
            ChoseCharacter chooser = choosers[i].AddComponent<ChoseCharacter>();
            chooser.playerNb = i + 1;
            chooser.characterImages = Objects("Image").ToList();
            new GameObject("LeftArrow").transform.SetParent(chooser.transform);
            new GameObject("RightArrow").transform.SetParent(chooser.transform);
        }

        final = LevelScene.Block(new Vector3(12f, 6f, 0f), "Red");
        final.gameObject.AddComponent<TutorialDeactivateOnStart>();
        GoToStepStartGame start = final.gameObject.AddComponent<GoToStepStartGame>();
        start.timerStart = select.timerStart;
        start.stealComboText = new GameObject("StealComboText");
        MainTutorial[] tutorials = new MainTutorial[2];
        for (int p = 0; p < 2; p++)
        {
            MainTutorial tutorial = tutorials[p] = new GameObject("Tutorial" + (p + 1)).AddComponent<MainTutorial>();
            tutorial.playerNb = p;
            tutorial.stepFinal = new[] { final.gameObject };
            GameObject blockers = Child(tutorial, new GameObject("Blockers"));
            blockers.SetActive(false);
            tutorial.gameObject.AddComponent<TutorialActivateOnStart>().blockers = blockers;
            texts[p] = new GameObject[10];
            blocks[p] = new CubeState[9];
            for (int s = 1; s <= 9; s++)
            {
                GameObject[] step = { texts[p][s] = Child(tutorial, new GameObject("Step" + s)) };
                if (s < 9)
                {
                    blocks[p][s] = LevelScene.Block(new Vector3(s, 8 - p, 0f), "Red");
                    blocks[p][s].gameObject.AddComponent(Type.GetType("GoToStep" + (s + 1) + ", Game"));
                    step = new[] { step[0], Child(tutorial, blocks[p][s].gameObject) };
                }
                if (s > 1) foreach (GameObject go in step) go.AddComponent<TutorialDeactivateOnStart>();
                typeof(MainTutorial).GetField("step" + s).SetValue(tutorial, step);
                typeof(MainTutorial).GetField("step" + s + "_").SetValue(tutorial, new[] { step[0] });
            }
        }
        GoToStep10 all = new GameObject("AllDone").AddComponent<GoToStep10>();
        all.mainCharSelect = select;
        all.mainTuts = tutorials;
        all.charSelect = choosers;
        all.backgrounds = Objects("Background");
        all.finalBackground = new GameObject("FinalBackground");
        all.finalBackground.SetActive(false);
    }

    static GameObject Child(MainTutorial tutorial, GameObject child)
    {
        child.transform.SetParent(tutorial.transform);
        return child;
    }

    static GameObject[] Objects(string name, params Type[] components)
    {
        return Enumerable.Range(1, 4).Select(i => new GameObject(name + i, components)).ToArray();
    }

    // The step whose text shows (0 when none does).
    int Step(int p)
    {
        return Enumerable.Range(1, 9).LastOrDefault(s => texts[p][s].activeSelf);
    }

    // Player p joins on its pad, then its step blocks are left as the game leaves them, in turn: grabbed (step 1), solidified
    // after its combo (step 2, skipping step 3), in a combo (4), the player's score at 3 (5, then 6 on its own), in a combo (7),
    // solidified (8: done).
    void PlayTutorial(int p)
    {
        Pads.Press(p, "Jump");
        Host.Frame();
        Pads.Release(p, "Jump");
        Host.Seconds(0.5f);
        GameObject player = PlayerManager.Instance.playersInstance[p];
        Assert.NotNull(player.GetComponent<LockMvtInSquare>());
        Assert.InRange(player.transform.position.x, 7f + 9f * p, 16f + 9f * p);
        Assert.Equal(1, Step(p));
        blocks[p][1].isActive = false;
        Host.Seconds(0.1f);
        Assert.Equal(2, Step(p));
        blocks[p][2].tag = "Solidified";
        Host.Seconds(0.1f);
        Assert.Equal(4, Step(p));
        blocks[p][4].isInCombo = true;
        Host.Seconds(0.1f);
        Assert.Equal(5, Step(p));
        ScoreManager.Instance.AddPoints(p + 1, 3);
        Host.Seconds(2f);
        Assert.Equal(6, Step(p));
        Host.Seconds(4f);
        Assert.Equal(7, Step(p));
        blocks[p][7].isInCombo = true;
        Host.Seconds(4.5f);
        Assert.Equal(8, Step(p));
        blocks[p][8].tag = "Solidified";
        Host.Seconds(1.5f);
    }

    [Fact]
    public void TutorialStepsToTheEndThenItsCountdownSavesItDoneAndLoadsTheVersusSetUp()
    {
        PlayerDataLocal.modePick = 0;
        Host.Load(Scene);
        Host.Seconds(0.5f);
        Assert.NotNull(GameObject.Find("Blockers"));
        PlayTutorial(0);

        Assert.Equal(0, Step(0));
        Assert.True(final.gameObject.activeSelf);
        Assert.Null(PlayerManager.Instance.playersInstance[0].GetComponent<LockMvtInSquare>());
        final.tag = "Solidified";
        Host.Seconds(3.5f);
        Assert.True(SteamUserStats.GetAchievement("FINISHED_TUTORIAL"));
        Host.Seconds(3.5f);
        Assert.Equal("MultiSelection", Application.loadedLevelName);
        Assert.Empty(Host.errors);
        NewRun();
        Assert.True(PlayerData.isTutorialValue);
    }

    // GoToStep10 moves on the tutorial of the first player done, once: a lone player 2 gets the final step, and player 1's
    // tutorial, nobody's, stays on its first step.
    [Fact]
    public void ALonePlayer2GetsTheFinalStepWhilePlayer1sTutorialStaysOnItsFirst()
    {
        PlayerDataLocal.modePick = 1;
        Host.Load(Scene);
        Host.Seconds(0.5f);
        PlayTutorial(1);

        Assert.Equal(0, Step(1));
        Assert.True(final.gameObject.activeSelf);
        Host.Seconds(3.5f);
        Assert.Equal(1, Step(0));
        Assert.Empty(Host.errors);
    }
}
