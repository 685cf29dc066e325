/*
 * Drives the versus and solo set-up menus with the system pad, then loads a level built in code
 * and checks what GameModeManager took from the choices. The constructor registers a scene
 * builder, so Host.Load of "MultiSelection", "SoloSelection" or "Level" builds that scene. A menu
 * test sets PlayerDataLocal.modePick, loads the menu and tilts through its rows. ConfirmAndPlay
 * then confirms, waits for LevelSelection2, sets the player count and loads Level. The last test
 * saves PlayerData and checks that NewRun reads the same values back.
 */
using System.Linq;
using Rewired;
using UnityEngine;
using Xunit;

public class SetUpTests : GameTest
{
    /// <summary>
    /// BuildLevel reads this, so it must be set before Host.Load("Level"). At 0 no players are
    /// handed on.
    /// </summary>
    int players;

    public SetUpTests()
    {
        // Scene names other than these three build nothing.
        Host.sceneBuilder = name =>
        {
            if (name == "MultiSelection") BuildMultiSelection();
            else if (name == "SoloSelection") BuildSoloSelection();
            else if (name == "Level") BuildLevel();
        };
    }

    static TextMesh Text(string name, string text)
    {
        TextMesh mesh = new GameObject(name).AddComponent<TextMesh>();
        mesh.text = text;
        return mesh;
    }

    // What the set-up menus have: the main camera and the loading screen.
    static void BuildMenuCommon()
    {
        // The camera is tagged MainCamera so that Camera.main finds it, and gets an orthographic
        // size of 5.
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>().orthographicSize = 5f;
        new GameObject("LoadingScreen").AddComponent<LoadingScreen>().loadScreenObject = new[] { Host.Prefab(new GameObject("LoadScreen")) };
    }

    // Rows: game mode, its setting, rounds; the rows' texts are the ones the menu writes to.
    static void BuildMultiSelection()
    {
        BuildMenuCommon();
        MultiOptions options = new GameObject("MultiOptions").AddComponent<MultiOptions>();
        options.gameMode = Text("GameMode", "");
        options.setting = Text("Setting", "");
        options.roundSetting = Text("Rounds", "1");
        // The order of this array is the order the vertical stick walks: mode, setting, then
        // rounds. One step down from the mode row reaches the setting.
        options.selections = new[] { options.gameMode, options.setting, options.roundSetting };
        options.subOption = Text("SubOption", "");
        // The mode names and the sub-option names are listed in the same order, Time, Points,
        // Stock.
        options.gameModes = new[] { "Time", "Points", "Stock" };
        options.subOptions = new[] { "Seconds", "Points", "Difficulty" };
    }

    static void BuildSoloSelection()
    {
        BuildMenuCommon();
        SoloOptions options = new GameObject("SoloOptions").AddComponent<SoloOptions>();
        options.difficultyText = Text("Difficulty", "Easy");
        // The solo menu has the difficulty row and a Back row. One tilt right moves Easy to
        // Normal.
        options.selections = new[] { options.difficultyText, Text("Back", "Back") };
        options.options = new[] { "Easy", "Normal", "Hard" };
    }

    // A level with what GameModeManager.Awake reads: the players the character selection handed on, placed by
    // PlayerManager (woken first) at the Player1-4 spawns, with the score, colour and HUD managers that placing them sets.
    void BuildLevel()
    {
        // One character prefab is handed on once for each player.
        GameObject character = Host.Prefab(new GameObject("Character"));
        character.AddComponent<CustomController>();
        character.AddComponent<PlayerColor>();
        // For two players this adds "1" and "2" to CharacterSelection.selectedPlayers and the
        // prefab twice to PlayerManager.newPlayers.
        for (int i = 1; i <= players; i++)
        {
            CharacterSelection.selectedPlayers.Add(i.ToString());
            PlayerManager.newPlayers.Add(character);
        }
        // All four spawns exist, each tagged with its own name, whatever the player count.
        for (int i = 1; i <= 4; i++) new GameObject("Player" + i) { tag = "Player" + i };
        new GameObject("ScoreManager").AddComponent<ScoreManager>().scoreForPlayers = new int[0];
        // Four default colours and four HUD icons are built, one per possible player.
        new GameObject("PlayerColors").AddComponent<PlayerColorsManager>().playerColors = Enumerable.Range(0, 4).Select(i => new PlayerColorsManager.playerColor()).ToArray();
        HUDManager hud = new GameObject("HUD").AddComponent<HUDManager>();
        hud.scoresBackground = new MeshRenderer[0];
        hud.scoresIcons = Enumerable.Range(0, 4).Select(i => new GameObject("Icon" + i).AddComponent<SpriteRenderer>()).ToArray();
        new GameObject("PlayerManager").AddComponent<PlayerManager>();
        new GameObject("GameModeManager").AddComponent<GameModeManager>();
    }

    /// <summary>
    /// A one-frame push followed by 0.3 s, so each call moves the menu once.
    /// </summary>
    static void Tilt(string axis, float value)
    {
        Pads.SetAxis(Pads.SystemPlayer, axis, value);
        Host.Frame();
        Pads.SetAxis(Pads.SystemPlayer, axis, 0f);
        Host.Seconds(0.3f);
    }

    // Confirms on the system pad, lets the loading screen load the level selection, then plays the chosen level.
    GameModeManager ConfirmAndPlay(int playerCount)
    {
        Pads.Press(Pads.SystemPlayer, "Confirm");
        Host.Frame();
        Pads.Release(Pads.SystemPlayer, "Confirm");
        Host.Seconds(3.5f);
        Assert.Equal("LevelSelection2", Application.loadedLevelName);
        // Set just before loading Level because BuildLevel reads it. The manager returned comes
        // from that freshly built level.
        players = playerCount;
        Host.Load("Level");
        Assert.Empty(Host.errors);
        return GameModeManager.Instance;
    }

    [Fact]
    public void VersusPointsModeGivesTheLevelItsPointCapAndRounds()
    {
        // modePick 0 opens the versus menu, whose mode row starts on stock, as the tilts below
        // show.
        PlayerDataLocal.modePick = 0;
        Host.Load("MultiSelection");
        Host.Seconds(0.5f);
        Tilt("MoveHorizontal", -1f);   // stock -> points (100)
        Tilt("MoveVertical", -1f);
        Tilt("MoveHorizontal", 1f);    // 200 points
        Tilt("MoveVertical", -1f);
        Tilt("MoveHorizontal", 1f);    // 2 rounds

        // A points match is neither a timer match nor single player. It takes the 200 points and 2
        // rounds chosen above.
        GameModeManager match = ConfirmAndPlay(2);
        Assert.True(match.isPointCapMode);
        Assert.False(match.isTimerMode);
        Assert.False(match.isSinglePlayer);
        Assert.Equal(200, match.scoreToWinRound);
        Assert.Equal(2, match.roundsToWinGame);
    }

    [Fact]
    public void VersusStockHardInFrenchGivesTheMultiHardLine()
    {
        // The menu shows the French name, "Difficile", but PlayerDataLocal.difficulty keeps
        // "Hard".
        PlayerData.languageValue = "French";
        PlayerDataLocal.modePick = 0;
        Host.Load("MultiSelection");
        Host.Seconds(0.5f);
        Tilt("MoveVertical", -1f);
        Tilt("MoveHorizontal", 1f);    // Normal -> Difficile

        GameModeManager match = ConfirmAndPlay(2);
        Assert.Equal("Hard", PlayerDataLocal.difficulty);
        Assert.Equal(SingleDifficultyMode.Multi_Hard, match.LineTimeDifficultyChosen);
        // A stock versus match still reports isSinglePlayer and one round to win.
        Assert.True(match.isSinglePlayer);
        Assert.Equal(1, match.roundsToWinGame);
    }

    // Hard picked, then stock left and come back to: the Normal shown is the difficulty confirmed.
    [Fact]
    public void VersusStockBackFromAnotherModeConfirmsTheNormalShown()
    {
        PlayerDataLocal.modePick = 0;
        Host.Load("MultiSelection");
        Host.Seconds(0.5f);
        Tilt("MoveVertical", -1f);
        Tilt("MoveHorizontal", 1f);    // Normal -> Hard
        Tilt("MoveVertical", 1f);
        Tilt("MoveHorizontal", -1f);   // stock -> points
        Tilt("MoveHorizontal", 1f);    // points -> stock, Normal

        ConfirmAndPlay(2);
        Assert.Equal("Normal", PlayerDataLocal.difficulty);
        // Coming back to stock shows Normal, and the stored round option is 1.
        Assert.Equal(1, PlayerDataLocal.roundOption);
    }

    [Fact]
    public void SoloNormalGivesTheSoloNormalLineTimer()
    {
        // modePick 1 opens the solo menu.
        PlayerDataLocal.modePick = 1;
        Host.Load("SoloSelection");
        Host.Seconds(0.5f);
        Tilt("MoveHorizontal", 1f);    // Easy -> Normal

        GameModeManager match = ConfirmAndPlay(1);
        // The solo menu stores round type 2 and sets a common score.
        Assert.Equal(2, PlayerDataLocal.roundType);
        Assert.Equal(SingleDifficultyMode.Solo_Normal, match.LineTimeDifficultyChosen);
        Assert.True(match.isSinglePlayer);
        Assert.True(match.isScoreCommon);
        Assert.Equal(1, match.roundsToWinGame);
    }

    // Issue 6: the session's choices for a versus round on time, as the level reads them.
    [Fact]
    public void VersusTimeChoicesGiveATimedMatch()
    {
        // The menus are skipped: the session values are set directly, and players is set before
        // the level is loaded by hand.
        PlayerDataLocal.modePick = 0;
        PlayerDataLocal.roundType = 0;
        PlayerDataLocal.roundOption = 90;
        PlayerDataLocal.roundNumber = 3;
        PlayerDataLocal.difficulty = "Easy";
        players = 2;
        Host.Load("Level");

        GameModeManager match = GameModeManager.Instance;
        Assert.Empty(Host.errors);
        Assert.True(match.isTimerMode);
        Assert.False(match.isPointCapMode);
        Assert.False(match.isSinglePlayer);
        Assert.Equal(90, match.timer);
        Assert.Equal(3, match.roundsToWinGame);
        Assert.Equal(SingleDifficultyMode.Multi_Easy, match.LineTimeDifficultyChosen);
    }

    [Fact]
    public void SavedSettingsAndRecordsComeBackInTheNextRun()
    {
        // All of these are saved and read back by NewRun. soundOnOffValue is never set and comes
        // back true. unlockedLevelsValue[2, 4] is left alone and stays 0.
        PlayerData.languageValue = "German";
        PlayerData.musicOnOffValue = false;
        PlayerData.vibrateOnOffValue = false;
        PlayerData.windowModeValue = false;
        PlayerData.chosenResolutionValueX = 1280;
        PlayerData.chosenResolutionValueY = 720;
        PlayerData.isTutorialValue = true;
        PlayerData.unlockedLevelsValue[1, 4] = 1;
        PlayerData.highscoresCoopValue = new[] { 900, 450 };
        PlayerData.highscoresNameCoopValue = new[] { "ABC", "ZED" };
        GameSave.Save();
        NewRun();

        Assert.Equal("German", PlayerData.languageValue);
        Assert.False(PlayerData.musicOnOffValue);
        Assert.True(PlayerData.soundOnOffValue);
        Assert.False(PlayerData.vibrateOnOffValue);
        Assert.False(PlayerData.windowModeValue);
        Assert.Equal(new[] { 1280, 720 }, new[] { PlayerData.chosenResolutionValueX, PlayerData.chosenResolutionValueY });
        Assert.True(PlayerData.isTutorialValue);
        Assert.Equal(1, PlayerData.unlockedLevelsValue[1, 4]);
        Assert.Equal(0, PlayerData.unlockedLevelsValue[2, 4]);
        Assert.Equal(new[] { 900, 450 }, PlayerData.highscoresCoopValue);
        Assert.Equal(new[] { "ABC", "ZED" }, PlayerData.highscoresNameCoopValue);
    }
}
