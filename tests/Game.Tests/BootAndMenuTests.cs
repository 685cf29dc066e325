/*
 * Drives the splash and main-menu scenes through the test host: the constructor installs a builder
 * that assembles each scene from plain objects whenever the host loads it by name, and each test
 * then feeds keys, pad axes and frames before checking the loaded level, cursor, time scale, music
 * and the host's error list. The builders share BuildCommon, which rebuilds the camera and sound
 * manager for every scene and replaces the music field.
 */
using Rewired;
using UnityEngine;
using Xunit;

public class BootAndMenuTests : GameTest
{
    /// <summary>
    /// Set anew by BuildCommon on every scene build, so it always holds the Music source of the
    /// last scene built.
    /// </summary>
    AudioSource music;

    public BootAndMenuTests()
    {
        // Only Splash and MainMenu get objects; any other name loads an empty scene.
        Host.sceneBuilder = name =>
        {
            if (name == "Splash") BuildSplash();
            else if (name == "MainMenu") BuildMenu();
        };
    }

    // What every menu scene has: the main camera and the sound manager with its music playing on awake.
    void BuildCommon()
    {
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>().orthographicSize = 5f;
        camera.AddComponent<CameraFixAspect>();
        camera.AddComponent<HideMouse>();
        SoundManager sounds = new GameObject("SoundManager").AddComponent<SoundManager>();
        music = new GameObject("Music").AddComponent<AudioSource>();
        music.clip = new AudioClip { length = 60f };
        music.loop = true;
        sounds.MenuMusic = music;
    }

    void BuildSplash()
    {
        BuildCommon();
        GameObject splash = new GameObject("Splash");
        SplashScreenSkip skip = splash.AddComponent<SplashScreenSkip>();
        skip.splashAnimator = splash.AddComponent<Animator>();
        skip.splashRenderer = splash.AddComponent<SpriteRenderer>();
        // The first test leans on this value: F is pressed at 1 s and held to 2 s without leaving
        // Splash, and Q at 2.5 s reaches MainMenu.
        skip.minWaitTime = 2f;
        splash.AddComponent<ApplyOptionsAtStart>();
    }

    void BuildMenu()
    {
        BuildCommon();
        LoadingScreen loading = new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
        loading.loadScreenObject = new[] { Host.Prefab(new GameObject("LoadScreen")) };

        SelectOption select = new GameObject("StartPage").AddComponent<SelectOption>();
        select.gameLogo = new GameObject("Logo");
        // The first page is the start page's own object, followed by three more pages.
        select.menuPages = new[] { select.gameObject, new GameObject("Options"), new GameObject("HighScores"), new GameObject("Credits") };
        select.allOptions = new TextMesh[6];
        // Six options, each with a TextMesh listed in allOptions, a MeshRenderer, a SimpleButton
        // and a Marker child.
        for (int i = 0; i < 6; i++)
        {
            GameObject option = new GameObject("Option" + i);
            option.transform.SetParent(select.transform);
            option.AddComponent<MeshRenderer>();
            select.allOptions[i] = option.AddComponent<TextMesh>();
            option.AddComponent<SimpleButton>();
            new GameObject("Marker").transform.SetParent(option.transform);
        }
        GameObject pause = new GameObject("PauseMenu");
        // The pause menu starts inactive.
        pause.SetActive(false);
        new GameObject("Menu").AddComponent<MainMenu>().menu = pause;
    }

    [Fact]
    public void SplashSkipsToTheMenuOnlyAfterItsMinimumTime()
    {
        Host.Load("Splash");
        Host.Seconds(1f);
        Host.Press(KeyCode.F);
        Host.Seconds(1f);
        Host.Release(KeyCode.F);
        // After two seconds on the splash the level is still Splash.
        Assert.Equal("Splash", Application.loadedLevelName);

        Host.Seconds(0.5f);
        Host.Press(KeyCode.Q);
        Host.Seconds(0.5f);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.False(Cursor.visible);

        // A scene started from the Escape panel runs at full speed.
        Host.Press(KeyCode.Escape);
        Host.Frame();
        Host.Release(KeyCode.Escape);
        // Splash must be in the host's scene list before StartGame(0) loads it.
        Host.scenes.Add("Splash");
        Object.FindObjectOfType<MainMenu>().StartGame(0);
        Host.Frame();
        Assert.Equal("Splash", Application.loadedLevelName);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void BootSceneLeavesTheMusicOffWhenTheSaveHasItOff()
    {
        PlayerData.musicOnOffValue = false;
        GameSave.Save();
        NewRun();

        Host.Load("Splash");
        Host.Frames(5);
        Assert.False(music.isPlaying);
        Assert.Empty(Host.errors);
    }

    /// <summary>
    /// A finished tutorial leads to CharacterSelection2, an unfinished one to
    /// CharacterSelectionTutorial.
    /// </summary>
    [Theory]
    [InlineData(true, "CharacterSelection2")]
    [InlineData(false, "CharacterSelectionTutorial")]
    public void MenuSoloCoopLoadsCharacterSelectionForTheTutorialFlag(bool tutorialDone, string scene)
    {
        PlayerData.isTutorialValue = tutorialDone;
        GameSave.Save();
        NewRun();

        Host.Load("MainMenu");
        Host.Frames(5);
        // Held down for two frames, the stick moves the menu one option down from the first, which
        // the test expects to give mode 1 once confirmed.
        Pads.SetAxis(Pads.SystemPlayer, "MoveVertical", -1f);
        Host.Frames(2);
        Pads.SetAxis(Pads.SystemPlayer, "MoveVertical", 0f);
        Pads.Press(Pads.SystemPlayer, "Confirm");
        Host.Frames(2);
        Pads.Release(Pads.SystemPlayer, "Confirm");
        Host.Seconds(3.5f);

        Assert.Equal(1, PlayerDataLocal.modePick);
        Assert.Equal(scene, Application.loadedLevelName);
        Assert.Empty(Host.errors);
    }
}
