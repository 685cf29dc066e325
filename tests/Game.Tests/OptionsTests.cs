/*
 * Builds the options screen and the control remap scene in code, drives them with the system pad,
 * and checks what the rows show, what PlayerData holds and what a new run reads back. BuildOptions
 * builds inside Host.Build and then runs one frame, so the menu components have started before a
 * test moves. Step and Tap send input. Row and Checked read the rows through the menu field. The
 * persistence checks call Host.Reset(saveFolder), NewRun() and BuildOptions again, then read the
 * saved value. Each test ends by asserting that Host logged no errors.
 */
using Rewired;
using Rewired.Data;
using Rewired.UI.ControlMapper;
using UnityEngine;
using Xunit;

/// Jobs 3, 4 and 5: the options menu, the language table and the control remap scene, on the system pad.
public class OptionsTests : GameTest
{
    /// <summary>
    /// Set by each BuildOptions call. Row and Checked read through its options array, so they are
    /// only valid after BuildOptions, and they follow the newest build after a new run.
    /// </summary>
    OptionsMenuSelection menu;
    /// <summary>
    /// Tests read its activeSelf to tell whether the options screen is showing or has been left.
    /// </summary>
    GameObject optionsScreen;
    /// <summary>
    /// The text that SetTextAtStart fills. It is built inactive, so a test activates it and runs a
    /// frame before reading the title.
    /// </summary>
    TextMesh title;
    /// <summary>
    /// Filled by BuildRemap. The remap test expects the saved French language to pick the entry at
    /// index 1.
    /// </summary>
    LanguageData[] remapLanguages;

    /// <summary>
    /// Returns the child so that calls can nest, as in Child(Child(optionsScreen, "Panel"),
    /// "Options").
    /// </summary>
    static GameObject Child(GameObject parent, string name, params System.Type[] components)
    {
        GameObject child = new GameObject(name, components);
        child.transform.SetParent(parent.transform);
        return child;
    }

    // What every menu scene holds: the camera, the loading screen and the sounds.
    static void MenuBase()
    {
        // Camera.main finds a camera by the MainCamera tag, so the tag is set as well as the
        // component.
        new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
        new GameObject("LoadingScreen").AddComponent<LoadingScreen>().loadScreenObject = new[] { Host.Prefab(new GameObject("LoadScreen")) };
        new GameObject("SoundManager").AddComponent<SoundManager>();
    }

    // The options screen: a panel (slid by OpenGameOptions) holding the menu, its seven rows and the leave dialog; a titled text
    // (inactive) beside it. No camera aspect is set. From the main menu, the start page and the Escape panel are shown instead.
    void BuildOptions(bool fromMainMenu = false)
    {
        // The build runs inside Host.Build, and the Host.Frame after it lets every component start
        // before the test reads the rows.
        Host.Build(() =>
        {
            MenuBase();
            optionsScreen = new GameObject("OptionsScreen");
            GameObject root = Child(Child(optionsScreen, "Panel"), "Options");
            // Rows 0 to 3 are plain texts; the tests read row 1 as the resolution, row 2 as the
            // window mode and row 3 as the language. Rows 4 to 6 carry checkboxes, and row 4 is
            // the music row.
            GameObject[] rows = new GameObject[7];
            for (int i = 0; i < rows.Length; i++)
            {
                rows[i] = Child(root, "Row" + i, typeof(TextMesh));
                // Checked reads checkedBox.activeSelf, so each checkbox row needs both the Checked
                // and Empty children.
                if (i >= 4)
                {
                    Checkbox box = rows[i].AddComponent<Checkbox>();
                    box.checkedBox = Child(rows[i], "Checked");
                    box.emptyBox = Child(rows[i], "Empty");
                }
            }
            menu = root.AddComponent<OptionsMenuSelection>();
            menu.options = rows;
            menu.isGameOptions = true;
            menu.startMenu = new GameObject("StartMenu");
            // The start page is shown only when the screen is opened from the main menu. Leaving
            // with Cancel makes it active again.
            menu.startMenu.SetActive(fromMainMenu);
            if (fromMainMenu)
            {
                SelectOption start = menu.startMenu.AddComponent<SelectOption>();
                start.gameLogo = new GameObject("Logo");
                // The start page's pages are the start page itself and the options screen.
                start.menuPages = new[] { menu.startMenu, optionsScreen };
                start.allOptions = new[] { Child(menu.startMenu, "Versus", typeof(TextMesh)).GetComponent<TextMesh>() };
                Child(start.allOptions[0].gameObject, "Marker");
                MainMenu mainMenu = new GameObject("Menu").AddComponent<MainMenu>();
                mainMenu.menu = new GameObject("EscapePanel");
                // The Escape panel starts hidden; the main menu test opens it with the Escape key
                // before calling OpenOptions.
                mainMenu.menu.SetActive(false);
                mainMenu.startMenu = start;
                // Hidden here so that MainMenu.OpenOptions is what shows it.
                optionsScreen.SetActive(false);
            }
            // The leave dialog: the first Cancel in Leave opens it, and the second tap answers it.
            menu.confirmMenu = Child(root, "Confirm");
            menu.confirmMenu.SetActive(false);
            root.AddComponent<OpenGameOptions>().gameOptions = rows;

            GameObject text = new GameObject("Title", typeof(TextMesh), typeof(MeshRenderer));
            SetTextAtStart setText = text.AddComponent<SetTextAtStart>();
            // This element shows "Meilleurs scores" in French and "En yüksek skorlar" in Turkish.
            setText.elementName = "HighscoresTitle";
            setText.normalFont = new Font();
            setText.alternateFont = new Font();
            // The language test reads Middle's localScale.x and expects the longer Turkish title
            // to widen it.
            SetBackTextSize back = text.AddComponent<SetBackTextSize>();
            back.LeftSide = Child(text, "Left");
            back.RightSide = Child(text, "Right");
            back.Middle = Child(text, "Middle");
            title = text.GetComponent<TextMesh>();
            // Built inactive, so its text is only set once a test activates it and runs a frame.
            text.SetActive(false);
        });
        Host.Frame();
    }

    // The remap scene: Rewired's control mapper with its ten languages, the bindings store, and four layout pages under one title.
    void BuildRemap()
    {
        // This is not wrapped in Host.Build, because Host.sceneBuilder calls it when
        // "ControlRemap" loads.
        MenuBase();
        GameObject mapper = new GameObject("ControlMapper", typeof(ControlMapper));
        // The ten entries are named Language0 to Language9; the French run is expected to land on
        // entry 1.
        remapLanguages = new LanguageData[10];
        for (int i = 0; i < remapLanguages.Length; i++)
        {
            remapLanguages[i] = new LanguageData { name = "Language" + i };
        }
        mapper.AddComponent<SetControlRemapLang>().languages = remapLanguages;
        // The remap test checks that the "Rewired.Player0" key is missing until MainMenu loads,
        // and present after it.
        mapper.AddComponent<ForceControlsRemapSave>().userData = mapper.AddComponent<UserDataStore_PlayerPrefs>();
        TextMesh playerText = new GameObject("PlayerText", typeof(TextMesh)).GetComponent<TextMesh>();
        GameObject[] pages = new GameObject[4];
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i] = new GameObject("Layout" + i);
        }
        // Each page's ControlsPlayerOptions holds all four pages and the shared text. Only
        // pages[0] starts active, and FindObjectOfType skips inactive objects, so it finds the
        // page being shown.
        foreach (GameObject page in pages)
        {
            ControlsPlayerOptions layout = page.AddComponent<ControlsPlayerOptions>();
            layout.Layouts = pages;
            layout.playerText = playerText;
            page.SetActive(page == pages[0]);
        }
    }

    /// <summary>
    /// Presses for exactly one frame, then waits a quarter second before any further input.
    /// </summary>
    static void Tap(string action)
    {
        Pads.Press(Pads.SystemPlayer, action);
        Host.Frame();
        Pads.Release(Pads.SystemPlayer, action);
        Host.Seconds(0.25f);
    }

    /// <summary>
    /// Each repeat is a one-frame push and a 0.2 s pause. For example, Step("MoveVertical", -1f, 4)
    /// moves the cursor from row 0 to row 4, the music row.
    /// </summary>
    static void Step(string axis, float value, int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            Pads.SetAxis(Pads.SystemPlayer, axis, value);
            Host.Frame();
            Pads.SetAxis(Pads.SystemPlayer, axis, 0f);
            Host.Seconds(0.2f);
        }
    }

    string Row(int index)
    {
        return menu.options[index].GetComponent<TextMesh>().text;
    }

    bool Checked(int index)
    {
        return menu.options[index].GetComponent<Checkbox>().checkedBox.activeSelf;
    }

    // Leaves through the dialog: Cancel, then Confirm (apply) or Cancel (leave as it was).
    void Leave(string answer)
    {
        // Cancel opens the dialog; the pause lets it appear before the answer is tapped.
        Tap("Cancel");
        Host.Seconds(0.2f);
        Tap(answer);
        Host.Seconds(0.5f);
    }

    [Fact]
    public void MusicRowSwitchedOffSilencesTheMusicAndComesBackOffInANewRun()
    {
        BuildOptions();
        SoundManager sounds = Singleton<SoundManager>.Instance;
        sounds.StartSound(sounds.MenuMusic);
        // Music starts switched on, so row 4 begins checked.
        Assert.True(Checked(4));

        Step("MoveVertical", -1f, 4);
        Tap("Confirm");
        Assert.False(sounds.MenuMusic.isPlaying);
        Assert.False(Checked(4));
        Assert.False(PlayerData.musicOnOffValue);

        // A reset over the same save folder followed by a new run, so the rebuilt screen can only
        // know what was saved.
        Host.Reset(saveFolder);
        NewRun();
        BuildOptions();
        Assert.False(PlayerData.musicOnOffValue);
        Assert.False(Checked(4));
        // The rebuilt scene has its own SoundManager. Starting its music must not play, because
        // the saved setting is off.
        Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.MenuMusic);
        Assert.False(Singleton<SoundManager>.Instance.MenuMusic.isPlaying);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void OptionsOpenFromTheMainMenuAndTheLanguageRowIsAppliedAndSaved()
    {
        BuildOptions(true);
        Host.Build(() => new GameObject("LanguageSwitch").AddComponent<LanguageSwitch>().french = true);
        Host.Frame();
        // Escape opens the panel, and OpenOptions must hide it again and leave Time.timeScale at
        // 1.
        Host.Press(KeyCode.Escape);
        Host.Frame();
        Host.Release(KeyCode.Escape);
        MainMenu mainMenu = Object.FindObjectOfType<MainMenu>();
        mainMenu.OpenOptions();
        Host.Frame();
        Assert.False(mainMenu.menu.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(optionsScreen.activeSelf);
        Assert.False(menu.startMenu.activeSelf);
        title.gameObject.SetActive(true);
        Host.Frame();
        Assert.Equal("Meilleurs scores", title.text);
        Transform background = title.GetComponent<SetBackTextSize>().Middle.transform;
        float frenchWidth = background.localScale.x;

        // Three steps down reach the language row (row 3). One step left turns French to "Turc",
        // and Confirm applies Turkish, which retitles the screen and row 2.
        Step("MoveVertical", -1f, 3);
        Step("MoveHorizontal", -1f);
        Assert.Equal("Turc", Row(3));
        Tap("Confirm");
        Assert.Equal("Turkish", PlayerData.languageValue);
        Assert.Equal("En yüksek skorlar", title.text);
        Assert.True(background.localScale.x > frenchWidth, "the longer title gets the wider background");
        Assert.Equal("Pencere", Row(2));
        // Cancel in the dialog leaves the screen and shows the start page again.
        Leave("Cancel");
        Assert.True(menu.startMenu.activeSelf);
        Assert.False(optionsScreen.activeSelf);

        Host.Reset(saveFolder);
        NewRun();
        BuildOptions();
        title.gameObject.SetActive(true);
        Host.Frame();
        Assert.Equal("En yüksek skorlar", title.text);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void RemapSceneFromTheOptionsSpeaksTheSavedLanguageSavesBindingsAndTurnsPages()
    {
        // French is saved before the run starts, so the remap scene reads it from the save.
        PlayerData.languageValue = "French";
        GameSave.Save();
        Host.Reset(saveFolder);
        NewRun();
        Host.sceneBuilder = name => { if (name == "ControlRemap") BuildRemap(); };
        BuildOptions();

        // Confirm on row 0 loads the remap scene through the loading screen, which the 3.5 s wait
        // covers.
        Tap("Confirm");
        Host.Seconds(3.5f);
        Assert.Equal("ControlRemap", Application.loadedLevelName);
        Assert.Same(remapLanguages[1], Object.FindObjectOfType<ControlMapper>().language);

        Tap("BumperRight");
        Assert.Equal("Layout1", Object.FindObjectOfType<ControlsPlayerOptions>().name);
        // Right then left comes back to the second page, whose player text reads "Player 2".
        Tap("BumperRight");
        Tap("BumperLeft");
        Assert.Equal("Layout1", Object.FindObjectOfType<ControlsPlayerOptions>().name);
        Assert.Equal("Player 2", GameObject.Find("PlayerText").GetComponent<TextMesh>().text);

        Assert.False(PlayerPrefs.HasKey("Rewired.Player0"));
        Host.Load("MainMenu");
        Assert.True(PlayerPrefs.HasKey("Rewired.Player0"));
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void RowsStepFromTheirOwnValueAndReopeningKeepsTheResolution()
    {
        BuildOptions();
        // The resolution row starts at 1920X1080. Two steps down and one right set the window row
        // to "Full screen"; one up and one left set the resolution to 1280X720.
        Assert.Equal("1920X1080", Row(1));
        Step("MoveVertical", -1f, 2);
        Step("MoveHorizontal", 1f);
        Assert.Equal("Full screen", Row(2));
        Step("MoveVertical", 1f);
        Step("MoveHorizontal", -1f);
        Assert.Equal("1280X720", Row(1));

        // Cancel discards both changes, so reopening the screen shows 1920X1080 again.
        Leave("Cancel");
        Assert.False(optionsScreen.activeSelf);
        optionsScreen.SetActive(true);
        Host.Frame();
        Assert.Equal("1920X1080", Row(1));
        // Confirm applies the saved values: width 1920, windowed.
        Leave("Confirm");
        Assert.Equal(1920, Screen.width);
        Assert.False(Screen.fullScreen, "the saved window mode, windowed, is applied windowed");
        Assert.Equal(1920, PlayerData.chosenResolutionValueX);
        Assert.Empty(Host.errors);
    }
}
