// The engine's part for one level: its scene (camera, grid markers, a board of blocks, the managers with the prefabs they name, the spawn points)
// and the characters, as the game's scripts look them up. Art, sound and effects are blank placeholders. The tests build their scenes here too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class LevelScene
{
    public const string Name = "Level";

    // The layers the scripts hard-code: blocks (SetCubeAtStartTemp, MoveThrow, Harvest), players (GridManager, PushBlockManager,
    // PickUpPoints, PickUpPU) and the blocks' edge clones (Harvest's "GridPoint").
    public const int CubeLayer = 8;
    public const int PlayerLayer = 9;
    public const int CloneLayer = 11;

    public static readonly string[] Colors = { "Red", "Green", "Blue" };
    public static readonly string[] CharacterNames = { "FatMaxk", "DoubleTrouble", "GarbageKing", "MarcAndre" };

    // The board, top row first: '#' a black block, R G B a block of that colour, '.' nothing. Columns are x 0 to 15 and rows
    // y 0 to 8; the grid's last column and row (x 16, y 9) hold the clones of the first ones.
    public static string[] Board =
    {
        "................",
        "................",
        "................",
        "................",
        "..###......###..",
        "................",
        "................",
        "...R......RR....",
        "################",
    };

    // Where players 1 to 4 start: the objects tagged Player1 to Player4, all four in every level.
    public static Vector3[] Spawns = { new Vector3(2f, 1f, 0f), new Vector3(14f, 1f, 0f), new Vector3(3f, 5f, 0f), new Vector3(12f, 5f, 0f) };

    // The prefabs, kept outside the scene; built again after Host.Reset.
    public static GameObject Cube, Clone, PUBox, Destructable, Coin;
    // The special blocks the power-up spawner drops (PowerUpManager.GetPu), by colour: a red, a green and a blue effect.
    public static readonly Dictionary<string, GameObject> Specials = new Dictionary<string, GameObject>();
    public static readonly GameObject[] Characters = new GameObject[4];
    static readonly Dictionary<string, colorBlocks> blocks = new Dictionary<string, colorBlocks>();
    static GameObject monsterPart, monsterEye, trailPart;
    static readonly List<GameObject> made = new List<GameObject>();

    /// What the menus leave for the level: the mode (PlayerDataLocal, as MultiOptions or SoloOptions set it) and the players
    /// 1 to count, each on the next character (as CharacterSelection sets the prefabs and PlayerManager.newPlayers).
    public static void Menus(int players, int modePick, int roundType, int roundOption, int roundNumber, string difficulty)
    {
        // Prefabs runs first because the loop below reads Characters, which it fills, and it
        // returns at once if the prefabs already exist.
        Prefabs();
        PlayerDataLocal.modePick = modePick;
        PlayerDataLocal.roundType = roundType;
        PlayerDataLocal.roundOption = roundOption;
        PlayerDataLocal.roundNumber = roundNumber;
        PlayerDataLocal.difficulty = difficulty;
        // Both lists are cleared before they are filled, so calling Menus again replaces the
        // players instead of adding to them.
        List<GameObject> newPlayers = PlayerManager.newPlayers;
        newPlayers.Clear();
        CharacterSelection.selectedPlayers.Clear();
        // All four characters get their player flag, not only the ones playing, so each controller
        // has exactly one flag set whatever the player count is.
        for (int i = 0; i < 4; i++)
        {
            CustomController controller = Characters[i].GetComponent<CustomController>();
            controller.isPlayer1 = i == 0;
            controller.isPlayer2 = i == 1;
            controller.isPlayer3 = i == 2;
            controller.isPlayer4 = i == 3;
            // For example, players = 2 gives charactersPick {0, 1, -1, -1}, newPlayers holds the
            // first two characters and selectedPlayers holds "1" and "2".
            PlayerDataLocal.charactersPick[i] = i < players ? i : -1;
            if (i < players)
            {
                newPlayers.Add(Characters[i]);
                CharacterSelection.selectedPlayers.Add((i + 1).ToString());
            }
        }
    }

    /// Host.sceneBuilder: builds the level when it is the scene loaded; any other scene is left empty.
    public static void Build(string scene)
    {
        // The name is compared exactly, so any other scene returns here before any object is made.
        if (scene != Name)
        {
            return;
        }
        // Called before anything else because the colour manager, the grid and the board below
        // read blocks, Clone, Cube and the other prefabs it builds.
        Prefabs();
        Root("SteamManager").AddComponent<SteamManager>();
        // The level's music: a looping source that plays on awake.
        SoundManager sounds = Root("SoundManager").AddComponent<SoundManager>();
        sounds.LevelMusic = Child(sounds.gameObject, "LevelMusic", typeof(AudioSource)).GetComponent<AudioSource>();
        sounds.LevelMusic.clip = new AudioClip { name = "LevelMusic" };
        sounds.LevelMusic.loop = true;

        GameObject camera = Root("Main Camera", typeof(Camera));
        camera.tag = "MainCamera";
        // The board's columns run from x 0 to 15 and its rows from y 0 to 8, so (7.5, 4) is their
        // centre. An orthographic size of 4.5 is half of the 9 rows, so the camera shows the whole
        // board height.
        camera.transform.position = new Vector3(7.5f, 4f, -10f);
        camera.GetComponent<Camera>().orthographicSize = 4.5f;
        camera.AddComponent<CameraFixAspect>().isGame = true;
        Root("GridMarker_BotLeft").transform.position = Vector3.zero;
        // With the board as given this is (16, 9), one past the last block column and row.
        Root("GridMarker_TopRight").transform.position = new Vector3(Board[0].Length, Board.Length, 0f);

        GameModeManager mode = Manager<GameModeManager>();
        mode.SpecialEffectCubesTag = new List<string>(Colors);
        // One entry per colour in the order of Colors, each taking its tint from the colorBlocks
        // that Prefabs built under that name.
        Manager<CubeColorManager>().ColorOfCubes = Array.ConvertAll(Colors, c => new CubeColors { tag = c, color = blocks[c].colorOfCube });
        PlayerColorsManager colors = Manager<PlayerColorsManager>();
        colors.playerColors = new PlayerColorsManager.playerColor[4];
        for (int i = 0; i < 4; i++)
        {
            // Player numbers are 1-based here, while the array index is 0-based.
            colors.playerColors[i] = new PlayerColorsManager.playerColor { player = i + 1 };
        }
        Manager<PlayerStats>();
        Hud();
        GameObject pause = PauseMenu();
        ScoreManager score = Manager<ScoreManager>();
        score.WinnerAuraPrefab = Particles("WinnerAura");
        Child(score.WinnerAuraPrefab, "Sparks", typeof(ParticleSystem));
        score.pauseMenu = pause;
        // Clone gives the manager its own array holding the same four character prefabs, so
        // reassigning a slot of Characters later does not change the manager's list.
        Manager<PlayerManager>().allCharacters = (GameObject[])Characters.Clone();

        GridManager grid = Manager<GridManager>();
        // Bit 8 of the layer mask, which is 256.
        grid.cubesLayer = 1 << CubeLayer;
        grid.VisualGridMaterial = new Material((Shader)null);
        grid.GridColor = new Color(1f, 1f, 1f, 0.1f);
        grid.clonePrefab = Clone;
        SetCubeAtStartTemp cubes = Manager<SetCubeAtStartTemp>();
        // Only the three colours are listed here, not the "Black" entry that blocks also holds.
        cubes.colorBlockSprites = Array.ConvertAll(Colors, c => blocks[c]);
        cubes.tagOfAvaiableBlocks = new List<string>(Colors);
        cubes.SpecificAssetsForLevel = LevelAssets();
        cubes.FXResetCubesPreFab = Particles("ResetCubes");
        Manager<CheckAdjacentManager>();
        ComboManager combos = Manager<ComboManager>();
        combos.maxComboDuration = 5f;
        combos.minComboDuration = 2f;
        combos.cubeToTimeRatio = 0.25f;
        combos.targetToEndComboRef = Sprite("ComboTarget");
        combos.scoreComboRef = Text("ComboScore");
        combos.comboVisualTimerPointer = Prefab("ComboTimer", 0, typeof(TrailRenderer));
        combos.arrowForPoints = Sprite("PointsArrow");
        combos.PointsPrefab = Text("Points");
        combos.PointsPrefab.AddComponent<PointsFloating>();
        combos.MultiPrefab = Text("Multiplier");
        combos.MultiPrefab.AddComponent<AutoDestroy>().TimeToDestroy = 2f;
        combos.CoinPoints = Coin;
        ComboFxManager comboFx = Manager<ComboFxManager>();
        comboFx.pointsParticles = Particles("PointsParticles");
        comboFx.getPointsParticles = Particles("GetPointsParticles");
        comboFx.DestroyTimerParticle = Particles("DestroyTimer");
        // Unlike the other effects, this one is a scene object and not a prefab.
        comboFx.WinningComboParticles = Root("WinningCombo", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        comboFx.BlankCubeBig = Blank("BlankCubeBig");
        comboFx.BlankCubeNormalSize = Blank("BlankCube");
        comboFx.ComboLineMat = new Material((Shader)null);
        // Bit 9 of the layer mask, which is 512.
        Manager<PushBlockManager>().playerSquashMask = 1 << PlayerLayer;
        Effects();
        PowerUps();
        Timers();
        Rounds();
        Manager<RumbleManager>();
        Manager<CameraShakeManager>();
        Manager<SloMoManager>();
        Manager<LoadingScreen>().loadScreenObject = new[] { Sprite("LoadScreen") };

        // Each spawn is tagged Player1 to Player4 and placed at the matching entry of Spawns.
        for (int i = 0; i < 4; i++)
        {
            GameObject spawn = Root("Spawn" + (i + 1));
            spawn.tag = "Player" + (i + 1);
            spawn.transform.position = Spawns[i];
        }
        // Rows are read top first, so the y coordinate is flipped: row 0 lands at y 8 and the last
        // row lands at y 0.
        for (int row = 0; row < Board.Length; row++)
        {
            for (int x = 0; x < Board[row].Length; x++)
            {
                char c = Board[row][x];
                if (c != '.')
                {
                    // '#' becomes a "Solidified" block, and a letter picks the colour whose name
                    // starts with it. For example, the 'R' in row 7, column 3 becomes a Red block
                    // at (3, 1, 0). Any other character makes Array.Find return null, and then an
                    // ArgumentException is thrown.
                    Block(new Vector3(x, Board.Length - 1 - row, 0f), c == '#' ? "Solidified" : Array.Find(Colors, n => n[0] == c) ?? throw new ArgumentException("board: " + c));
                }
            }
        }
        // Runs last, so that every root and prefab made during this build is filled in.
        Serialized();
    }

    /// A block of the board, added while the scene is built (e.g. by a scene builder that calls Build first): a copy of the cube
    /// prefab with the colour's tag, or a black one ("Solidified").
    public static CubeState Block(Vector3 position, string tag)
    {
        // Cube must already exist, either from Prefabs or from Build.
        GameObject block = (GameObject)UnityEngine.Object.Instantiate(Cube, position, Quaternion.identity);
        // The name is set back to "Cube" because Instantiate gives copies a "(Clone)" suffix.
        block.name = "Cube";
        block.tag = tag;
        CubeState state = block.GetComponent<CubeState>();
        // Only the "Solidified" tag marks a block as black, and every other tag leaves isBlack
        // false.
        state.isBlack = tag == "Solidified";
        return state;
    }

    /// The players in the scene, by player number (index 0 is player 1).
    public static CustomController[] Players()
    {
        // Slots for player numbers with no controller in the scene stay null.
        CustomController[] players = new CustomController[4];
        foreach (CustomController controller in UnityEngine.Object.FindObjectsOfType<CustomController>())
        {
            // The flags are tested in order, and a controller with none of the first three set
            // goes to index 3.
            players[controller.isPlayer1 ? 0 : controller.isPlayer2 ? 1 : controller.isPlayer3 ? 2 : 3] = controller;
        }
        return players;
    }

    /// Reads a field the scripts keep private (PauseMenu.paused).
    public static T Field<T>(object target, string name)
    {
        // The field is looked up on the object's runtime type, whether it is public or not, and
        // its value is cast to T. A name that no such field carries makes GetField return null,
        // and the call then throws.
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
    }

    static void Hud()
    {
        HUDManager hud = Manager<HUDManager>();
        hud.scoresText = new TextMesh[4];
        hud.scoresBackground = new MeshRenderer[4];
        hud.scoresIcons = new SpriteRenderer[4];
        for (int i = 0; i < 4; i++)
        {
            // This gives x values of 2, 6, 10 and 14 for players 1 to 4. The text sits at z -1, in
            // front of its background at -0.9, because the camera looks from z -10 toward larger
            // z.
            float x = 2f + i * 4f;
            hud.scoresText[i] = Child(hud.gameObject, "Score" + (i + 1), typeof(TextMesh), typeof(MeshRenderer)).GetComponent<TextMesh>();
            hud.scoresText[i].transform.position = new Vector3(x, 8.2f, -1f);
            hud.scoresBackground[i] = Child(hud.gameObject, "ScoreBackground" + (i + 1), typeof(MeshRenderer)).GetComponent<MeshRenderer>();
            hud.scoresBackground[i].transform.position = new Vector3(x, 8.2f, -0.9f);
            hud.scoresIcons[i] = Child(hud.gameObject, "Icon" + (i + 1), typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            // The icon sits one unit to the left of its player's score.
            hud.scoresIcons[i].transform.position = new Vector3(x - 1f, 8.2f, -1f);
        }
        hud.screenBackground = Child(hud.gameObject, "ScreenBackground", typeof(SpriteRenderer));
        hud.ScoreTotal = Child(hud.gameObject, "ScoreTotal", typeof(TextMesh), typeof(MeshRenderer)).GetComponent<TextMesh>();
        // Centred at x 7.5 like the camera, between the second and third scores.
        hud.ScoreTotal.transform.position = new Vector3(7.5f, 8.2f, -1f);
    }

    static GameObject PauseMenu()
    {
        GameObject pause = Root("PauseMenu");
        PauseMenu menu = pause.AddComponent<PauseMenu>();
        // The entries are kept in this order, Resume then Quit.
        menu.menuObjects = new[] { Child(pause, "Resume", typeof(TextMesh)), Child(pause, "Quit", typeof(TextMesh)) };
        menu.confirmMenu = Child(pause, "ConfirmQuit", typeof(TextMesh));
        menu.selectedColor = Color.yellow;
        menu.normalColor = Color.white;
        // The root is returned so that Build can hand it to ScoreManager.
        return pause;
    }

    static GameObject LevelAssets()
    {
        GameObject assets = Root("LevelSpecificAssets");
        Child(assets, "Details").AddComponent<LevelSpecificAssets>();
        MonsterSpriteGenerator monsters = Child(assets, "Monsters").AddComponent<MonsterSpriteGenerator>();
        // Every monster piece reuses the same two shared sprites made in Prefabs.
        monsters.BleedText = new List<GameObject> { monsterPart };
        monsters.MonsterSpriteBase = monsterPart;
        // One category per colour, in the order of Colors, with each size of eyes and details
        // holding the single shared sprite.
        monsters.SpriteCategories = Array.ConvertAll(Colors, c => new MonsterSpriteGenerator.SpritesForCubes
        {
            TagName = c,
            SmallEyes = new[] { monsterEye },
            MedEyes = new[] { monsterEye },
            BigEyes = new[] { monsterEye },
            SmallDetail = new[] { monsterPart },
            MedDetail = new[] { monsterPart },
            BigDetail = new[] { monsterPart },
            backTexture = new[] { monsterPart },
        });
        // One child for each set, named "BlackTiles" and "MonsterTiles", each told which set it
        // changes.
        foreach (string set in new[] { "Black", "Monster" })
        {
            Child(assets, set + "Tiles").AddComponent<ChangeSetOfSpriteCube>().WhatSpriteHeChange = set;
        }
        return assets;
    }

    static void Effects()
    {
        FXManager fx = Manager<FXManager>();
        string[] names = { "Jump", "DoubleJump", "Land", "LandStomp", "Step", "Step_Right", "WallRide", "WallJump", "WallJump_Right",
            "HarvestFX_circles", "Shoot", "HurtHitFx", "FartLeft", "FartRight" };
        // FxListSource keeps the order of names, each entry being the ParticleSystem of its own
        // prefab.
        fx.FxListSource = Array.ConvertAll(names, n => Particles(n).GetComponent<ParticleSystem>());
        fx.DashHarvestFX = Particles("DashHarvest");
        fx.FrozenFx = Sprite("Frozen");
        fx.FrozenFx.AddComponent<ParticleSystem>();
        fx.MonsterTransformFx = Particles("MonsterTransform");
        fx.EndOfComboLink = Sprite("ComboLinkArrow");
        fx.EndOfComboLink.AddComponent<LineTrianglePatch>();
    }

    static void PowerUps()
    {
        PowerUpManager powerUps = Manager<PowerUpManager>();
        powerUps.DestructableCube = Destructable;
        // One entry per colour, keyed by the colour's name, with the same special block used for
        // both multi and solo play.
        powerUps.PowerUpList = new List<PowerUpManager.PowerUps>(Array.ConvertAll(Colors, c => new PowerUpManager.PowerUps { tagName = c, MultiPU = Specials[c], SoloPU = Specials[c] }));
        // The box entry is keyed by the prefab's name, "PowerUpBox", and is added after the three
        // colours.
        powerUps.PowerUpList.Add(new PowerUpManager.PowerUps { tagName = PUBox.name, MultiPU = PUBox, SoloPU = PUBox });
        EffectCubeSpawnerManager spawner = Manager<EffectCubeSpawnerManager>();
        spawner.TimeInterval = new Vector2(8f, 12f);
        spawner.maxSpecialAllowed = 2;
        spawner.TestPreSpawn = Sprite("PowerUpWarning");
        // The array holds exactly three points to match the positions below, and all three
        // children share the name "SpawnPoint".
        spawner.SpawnPoints = new Transform[3];
        Vector3[] points = { new Vector3(7f, 3f, 0f), new Vector3(4f, 7f, 0f), new Vector3(11f, 7f, 0f) };
        for (int i = 0; i < points.Length; i++)
        {
            spawner.SpawnPoints[i] = Child(spawner.gameObject, "SpawnPoint").transform;
            spawner.SpawnPoints[i].position = points[i];
        }
    }

    static void Timers()
    {
        GameObject timer = Root("RoundTimer", typeof(TextMesh), typeof(MeshRenderer));
        timer.transform.position = new Vector3(7.5f, 7.6f, -1f);
        Child(timer, "LevelText", typeof(TextMesh), typeof(MeshRenderer));
        timer.AddComponent<RoundTimer>();
        SinglePlayerManager solo = Manager<SinglePlayerManager>();
        // One preset per value of the enum, each named with that value's name.
        foreach (SingleDifficultyMode difficulty in Enum.GetValues(typeof(SingleDifficultyMode)))
        {
            solo.SinglePlayerPresets.Add(new SinglePlayerManager.SinglePlayerDifficulty
            {
                Name = difficulty.ToString(),
                Difficulty = difficulty,
                TimerMax = 60f - 15f * ((int)difficulty % 3),
                BlocksToClearLevel = 15,
                CounterRowColumn = new Vector2(3f, 5f),
                maxTimerDrop = 20f,
                NumberOfBlocksForMaxTimeDrop = 15,
                SingleBlockTimeDrop = 2.5f,
                SpeedOfTimerPerLevel = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(10f, 1f)),
            });
        }
        solo.TimerGameObjectPrefab = Prefab("TimerLine");
        Child(solo.TimerGameObjectPrefab, "Line", typeof(MeshRenderer));
        Child(solo.TimerGameObjectPrefab, "End", typeof(SpriteRenderer));
    }

    static void Rounds()
    {
        RoundEndManager rounds = Manager<RoundEndManager>();
        rounds.background = Sprite("RoundBackground");
        // The icons are listed red, blue, green, which is not the order of Colors.
        rounds.pointsIcons = new[] { Sprite("RoundIconRed"), Sprite("RoundIconBlue"), Sprite("RoundIconGreen") };
        rounds.playerIcons = new[] { Sprite("Face1"), Sprite("Face2"), Sprite("Face3"), Sprite("Face4") };
        rounds.pointsText = Text("RoundPoints");
        rounds.worldInt = "1";
        rounds.levelInt = "1";
        // The initials entry that a score ranking in its mode's table asks for at the game end.
        rounds.highScoreInput = Root("HighScoreInput");
        HighScoreNameInput initials = rounds.highScoreInput.AddComponent<HighScoreNameInput>();
        // Five boxes: the first four start as "A", and the fifth reads "OK".
        initials.letterBox = new TextMesh[5];
        for (int i = 0; i < 5; i++)
        {
            initials.letterBox[i] = Child(rounds.highScoreInput, "Letter" + i, typeof(TextMesh)).GetComponent<TextMesh>();
            initials.letterBox[i].text = i < 4 ? "A" : "OK";
        }
        // Kept inactive until it is shown.
        rounds.highScoreInput.SetActive(false);

        GameEndManager end = Manager<GameEndManager>();
        end.endGamePanel = Sprite("EndGamePanel");
        foreach (string part in new[] { "Panel", "Highlighter", "star" })
        {
            Child(end.endGamePanel, part, typeof(SpriteRenderer));
        }
        // The star is made with the other parts, then hidden.
        end.endGamePanel.transform.Find("star").gameObject.SetActive(false);
        foreach (string stat in new[] { "Score", "ComboScore", "StealScore", "CloseScore" })
        {
            // Each statistic is a text child of the panel and has its own "scoreBG" sprite under
            // it.
            Child(Child(end.endGamePanel, stat, typeof(TextMesh), typeof(MeshRenderer)), "scoreBG", typeof(SpriteRenderer));
        }
        end.portrait = Sprite("Portrait");
        // Both arrays have four slots and no sprites in them. Serialized leaves these entries
        // null, because Sprite is a UnityEngine.Object.
        end.allPortraits = new Sprite[4];
        end.winPortraits = new Sprite[4];
        end.soloScorePanel = SoloPanel();
        end.MonsterSpawner = Prefab("MonsterSpawner");
        GameObject monster = Sprite("FallingMonster");
        monster.AddComponent<Rigidbody>();
        monster.AddComponent<MonsterDrop>();
        end.MonsterSpawner.AddComponent<MenuSpawnMonster>().monsterPool = new List<GameObject> { monster };
        end.confirmMenu = Root("ConfirmMenu", typeof(TextMesh));
        end.confirmMenu.SetActive(false);
        end.confirmMenuBack = Root("ConfirmMenuBack", typeof(SpriteRenderer));
        end.confirmMenuBack.SetActive(false);
    }

    static GameObject SoloPanel()
    {
        GameObject panel = Prefab("SoloScorePanel");
        ShowPlayersIcons icons = panel.AddComponent<ShowPlayersIcons>();
        icons.allIcons = new[] { Blank("Icon1"), Blank("Icon2"), Blank("Icon3"), Blank("Icon4") };
        // The colours are listed in the order red, blue, green, yellow, one for each of the four
        // icons.
        icons.allColors = new[] { Color.red, Color.blue, Color.green, Color.yellow };
        icons.playerSlots = new ShowPlayersIcons.PlayerSlot[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject slot = Child(panel, "Slot" + (i + 1));
            icons.playerSlots[i] = new ShowPlayersIcons.PlayerSlot
            {
                playerSlotParent = slot,
                playerText = Child(slot, "Name", typeof(TextMesh)).GetComponent<TextMesh>(),
                characterIcon = Child(slot, "Icon", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>(),
            };
        }
        SoloEndPanel solo = panel.AddComponent<SoloEndPanel>();
        solo.teamScore = Child(panel, "TeamScore", typeof(TextMesh)).GetComponent<TextMesh>();
        solo.m_Star = Child(panel, "Star", typeof(SpriteRenderer));
        solo.m_ShowPlayerIcons = icons;
        return panel;
    }

    /// The prefabs: blocks, their edge clone, the power-up blocks, the coin and the four characters.
    static void Prefabs()
    {
        // The existence of Cube stands for all the prefabs. UnityEngine.Object converts to false
        // once it is destroyed, so prefabs that have been destroyed are built again.
        if (Cube)
        {
            return;
        }
        // Cleared first so that a rebuild does not keep the colorBlocks from the last one.
        blocks.Clear();
        // Each shade lines up by index with names, so the last one, which is nearly black, belongs
        // to "Black".
        Color[] shades = { new Color(0.9f, 0.2f, 0.2f), new Color(0.2f, 0.8f, 0.3f), new Color(0.2f, 0.4f, 0.9f), new Color(0.1f, 0.1f, 0.1f) };
        string[] names = { "Red", "Green", "Blue", "Black" };
        for (int i = 0; i < names.Length; i++)
        {
            blocks[names[i]] = new colorBlocks
            {
                TagName = names[i],
                MainSprite = Blank(names[i]),
                InComboSprite = Blank(names[i] + "InCombo"),
                SelectedSprite = Blank(names[i] + "Selected"),
                BlankSprite = Blank(names[i] + "Blank"),
                colorOfCube = shades[i],
                colorOfParticles = shades[i],
            };
        }
        monsterPart = Sprite("MonsterPart");
        monsterEye = Sprite("MonsterEye");
        monsterEye.AddComponent<Animator>();
        GameObject pupil = Child(monsterEye, "Pupil", typeof(SpriteRenderer));
        // The blink animator and the follower both act on the pupil child, which follows within
        // 0.1 units.
        MonsterAnimationManager blink = monsterEye.AddComponent<MonsterAnimationManager>();
        blink.ThisAnimates = "Eye";
        blink.AnimationToPlay = new[] { "eye_blink" };
        blink.ObjectToAnimate = pupil;
        MonsterEyeFollower follower = monsterEye.AddComponent<MonsterEyeFollower>();
        follower.ObjectFollowing = pupil.transform;
        follower.MaxDistance = 0.1f;
        trailPart = Sprite("TrailPart");
        trailPart.AddComponent<TrailFade>();

        // Board blocks can be thrown, while the edge clone sits on its own layer without MoveThrow
        // or AcrossScreen.
        Cube = NewBlock("Cube", CubeLayer, true);
        Clone = NewBlock("CubeClone", CloneLayer, false);
        Clone.AddComponent<CubeClone>().thisCubeState = Clone.GetComponent<CubeState>();
        PUBox = NewBlock("PowerUpBox", CubeLayer, true);
        PUBox.tag = "Pickable";
        // These blocks start active with animation off and are tagged "Pickable", unlike board
        // blocks, which keep the tag they are given when placed.
        PUBox.GetComponent<CubeState>().isActive = true;
        PUBox.GetComponent<CubeAnimationManager>().NoAnim = true;
        PUbox box = PUBox.AddComponent<PUbox>();
        box.thisCubeState = PUBox.GetComponent<CubeState>();
        box.thisAnimator = PUBox.GetComponentInChildren<Animator>();
        box.collectedFX = Child(PUBox, "CollectedFX", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        // Lines up by index with Colors, so Red gets RedEffect, Green gets GreenEffect and Blue
        // gets BlueEffect.
        Type[] effects = { typeof(RedEffect), typeof(GreenEffect), typeof(BlueEffect) };
        for (int i = 0; i < Colors.Length; i++)
        {
            // The chained assignment stores the new block in Specials and also keeps it in a local
            // variable.
            GameObject special = Specials[Colors[i]] = NewBlock(Colors[i] + "Effect", CubeLayer, true);
            special.tag = "PU";
            special.GetComponent<CubeState>().isActive = true;
            // Replaces the "Black" default that NewBlock set with the block's own colour.
            special.GetComponent<CubeAnimationManager>().colorBlockDefault = blocks[Colors[i]];
            special.GetComponent<MoveThrow>().isSpecialITEM = true;
            SpecialCubeFXstartstop fx = special.AddComponent<SpecialCubeFXstartstop>();
            // The one IdleFX child is both the effect turned off on throw and the one turned off
            // on landing.
            fx.fxToTurnOffOnThrow = fx.fxToTurnOffOnLanded = Child(special, "IdleFX", typeof(ParticleSystem));
            fx.fxToTurnOnOnThrow = Child(special, "ThrownFX", typeof(ParticleSystem));
            ((CubeEffect)special.AddComponent(effects[i])).FXhit = Child(special, "HitFX", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        }
        Destructable = NewBlock("DestructableCube", CubeLayer, true);
        Destructable.tag = "Pickable";
        Destructable.GetComponent<CubeState>().isActive = true;
        Destructable.GetComponent<CubeAnimationManager>().NoAnim = true;
        DestructableCube destructable = Destructable.AddComponent<DestructableCube>();
        destructable.thisCubeState = Destructable.GetComponent<CubeState>();
        // This is the CubeVisual child that NewBlock put on the CubeState.
        destructable.visual = Destructable.GetComponent<CubeState>().CubeVisual;
        destructable.thisAnimator = Destructable.GetComponentInChildren<Animator>();
        destructable.collectedFX = Child(Destructable, "CollectedFX", typeof(ParticleSystem)).GetComponent<ParticleSystem>();

        // The coin sits on the default layer 0, not the cube layer.
        Coin = Prefab("Coin", 0, typeof(SpriteRenderer), typeof(Rigidbody));
        Coin.tag = "Coins";
        // Its sphere collider starts disabled.
        Coin.AddComponent<SphereCollider>().enabled = false;
        PickUpPoints coin = Coin.AddComponent<PickUpPoints>();
        coin.particlesCollect = Child(Coin, "Collect", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        coin.particlesContinue = Child(Coin, "Sparkle", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        coin.Visual = Child(Coin, "Visual", typeof(SpriteRenderer));
        coin.spriteRenderer = coin.Visual.GetComponent<SpriteRenderer>();
        Coin.AddComponent<CoinHoming>();

        Color[] playerColors = { new Color(1f, 0.3f, 0.3f), new Color(0.3f, 0.5f, 1f), new Color(0.3f, 0.9f, 0.4f), new Color(1f, 0.9f, 0.3f) };
        // Character i gets the name and colour at index i, so FatMaxk is player 1 and is red.
        for (int i = 0; i < 4; i++)
        {
            Characters[i] = NewCharacter(CharacterNames[i], playerColors[i]);
        }
        // Fills in the prefabs made above, because Prefab adds each one to made.
        Serialized();
    }

    /// A block: collider, CubeState with its visual, combo and monster children, CubeAnimationManager, CubeVisual; a thrown one
    /// also has MoveThrow (off until thrown) with its particles, and AcrossScreen.
    static GameObject NewBlock(string name, int layer, bool thrown)
    {
        // Every block root carries a BoxCollider on the layer it is given.
        GameObject block = Prefab(name, layer, typeof(BoxCollider));
        GameObject visual = Child(block, "CubeVisual", typeof(SpriteRenderer), typeof(Animator));
        GameObject inCombo = Child(block, "InComboSprite", typeof(SpriteRenderer));
        // The combo sprite starts hidden.
        inCombo.SetActive(false);
        GameObject monster = Child(block, "MonsterVisual", typeof(SpriteRenderer));
        CubeState state = block.AddComponent<CubeState>();
        state.CubeVisual = visual;
        state.InComboSprite = inCombo;
        state.MonsterVisual = monster;
        state.MonsterSpriteRenderer = monster.GetComponent<SpriteRenderer>();
        state.cubeAnimationManagerRef = block.AddComponent<CubeAnimationManager>();
        // Each block defaults to the "Black" colorBlocks, so blocks must be filled before this is
        // called.
        state.cubeAnimationManagerRef.colorBlockDefault = blocks["Black"];
        state.cubeVisual = block.AddComponent<CubeVisual>();
        if (thrown)
        {
            MoveThrow move = block.AddComponent<MoveThrow>();
            move.ThrowParticles = Child(block, "ThrowParticles", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            move.cubeJuice = Particles("CubeJuice");
            // MoveThrow is added but left off until the block is thrown.
            move.enabled = false;
            block.AddComponent<AcrossScreen>();
        }
        return block;
    }

    /// A character as PlayerManager copies it: the components on its root and the children the scripts find by name.
    static GameObject NewCharacter(string name, Color color)
    {
        // The root is on the player layer, 9, with a Rigidbody and a BoxCollider.
        GameObject character = Prefab(name, PlayerLayer, typeof(Rigidbody), typeof(BoxCollider));
        GameObject visual = Child(character, "Visual_player", typeof(SpriteRenderer), typeof(Animator), typeof(AnimationManager));
        visual.GetComponent<SpriteRenderer>().sprite = Blank(name);
        // The controller carries only a name and no animation data.
        visual.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { name = name + "Standing" };
        GroundCheck ground = Child(character, "GroundCheck").AddComponent<GroundCheck>();
        ground.checkDistance = 0.6f;
        // Blocks, players and clones: 256 | 512 | 2048, which is 2816.
        ground.layerMask = (1 << CubeLayer) | (1 << PlayerLayer) | (1 << CloneLayer);
        GameObject harvestFx = Child(character, "HarvestFx", typeof(LineRenderer));
        harvestFx.AddComponent<TrailFX>().fxTrailPart = trailPart;
        // The hands start hidden.
        Child(character, "harvestHands", typeof(SpriteRenderer)).SetActive(false);

        CustomController controller = character.AddComponent<CustomController>();
        controller.playerName = name;
        controller.isDoubleJump = true;
        controller.isWallJump = true;
        controller.maxSpeed = 6.65f;
        controller.groundAcceleration = 60f;
        controller.friction = 60f;
        controller.maxJumpHeight = 8f;
        controller.minJumpHeight = 4f;
        controller.maxWallJumpX = 6f;
        controller.maxWallJumpY = 8f;
        controller.doubleJumpHeight = 7f;
        controller.maxFallSpeed = 17.5f;
        Harvest harvest = character.AddComponent<Harvest>();
        // Blocks and clones: 256 | 2048, which is 2304.
        harvest.layerMask = (1 << CubeLayer) | (1 << CloneLayer);
        Shoot shoot = character.AddComponent<Shoot>();
        shoot.inventorySlotsMax = 1;
        // Shooting reads only the cube layer, 256, and holds one item at most.
        shoot.layerMask = 1 << CubeLayer;
        shoot.sloMoLine = Child(character, "SloMoLine", typeof(LineRenderer));
        shoot.sloMoLine.SetActive(false);
        character.AddComponent<TargetAiming>().TargetNear = Child(character, "TargetNear", typeof(SpriteRenderer)).transform;
        PlayerColor playerColor = character.AddComponent<PlayerColor>();
        playerColor.baseColor = color;
        // Each channel is scaled to 80 percent and alpha stays 1. For example, (1, 0.3, 0.3)
        // becomes (0.8, 0.24, 0.24).
        playerColor.satColor = new Color(color.r * 0.8f, color.g * 0.8f, color.b * 0.8f);
        playerColor.icon = Blank(name + "Icon");
        playerColor.winIcon = Blank(name + "WinIcon");
        playerColor.loseImage = Blank(name + "Lose");
        playerColor.winImage = Blank(name + "Win");
        character.AddComponent<HurtBounce>().cubeLayer = 1 << CubeLayer;
        character.AddComponent<PlayerSquash>().smokePuff = Particles("SmokePuff");
        character.AddComponent<FxCharacter>();
        character.AddComponent<FartAbility>();
        character.AddComponent<GotBullet>();
        GotMask mask = character.AddComponent<GotMask>();
        mask.maskedAnimator = new RuntimeAnimatorController { name = name + "Masked" };
        mask.MaskLostObject = Sprite("MaskLost");
        character.AddComponent<CollectPU>();
        character.AddComponent<LoseBlock>();
        character.AddComponent<AcrossScreen>();
        return character;
    }

    static T Manager<T>() where T : Component
    {
        // The object is named after the component type, for example "GridManager", and it is added
        // to made through Root.
        return Root(typeof(T).Name).AddComponent<T>();
    }

    static GameObject Root(string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        // Roots are added to made so that Serialized reaches them, along with all their children.
        made.Add(go);
        Add(go, components);
        return go;
    }

    static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        // Children are not added to made, because Serialized reaches them through their root.
        // Passing false keeps the local transform at the identity under the parent. Callers that
        // need a place set the world position afterwards.
        go.transform.SetParent(parent.transform, false);
        Add(go, components);
        return go;
    }

    // A prefab root is marked before anything is added, so nothing in it wakes.
    static GameObject Prefab(string name, int layer = 0, params Type[] components)
    {
        // The object passed to Host.Prefab is the fresh, empty one, and whatever it returns
        // becomes the root that gets the layer and components.
        GameObject go = Host.Prefab(new GameObject(name));
        made.Add(go);
        go.layer = layer;
        // Components are added in the order given.
        Add(go, components);
        return go;
    }

    static GameObject Sprite(string name)
    {
        return Prefab(name, 0, typeof(SpriteRenderer));
    }

    static GameObject Text(string name)
    {
        return Prefab(name, 0, typeof(TextMesh), typeof(MeshRenderer));
    }

    static GameObject Particles(string name)
    {
        return Prefab(name, 0, typeof(ParticleSystem));
    }

    static void Add(GameObject go, Type[] components)
    {
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
    }

    // As a scene file gives them: the scripts' serialized arrays, lists and strings left unset are empty rather than null, and
    // so are the entries of arrays of serializable classes.
    static void Serialized()
    {
        foreach (GameObject root in made)
        {
            // Passing true takes in inactive children as well, such as the combo sprite, the hands
            // and the high-score input.
            foreach (MonoBehaviour behaviour in root.GetComponentsInChildren<MonoBehaviour>(true))
            {
                // Walks each class from the behaviour's own type up to MonoBehaviour. DeclaredOnly
                // reads each field once, at the class that declares it, which is also the only
                // place where a base class's private fields can be found.
                for (Type t = behaviour.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Only public fields or fields marked SerializeField are set, and readonly
                        // ones are skipped. Static fields are never listed, because only instance
                        // fields are asked for.
                        if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly)
                        {
                            field.SetValue(behaviour, Empty(field.FieldType, field.GetValue(behaviour)));
                        }
                    }
                }
            }
        }
        // Cleared so that the next call only visits objects made after this one.
        made.Clear();
    }

    static object Empty(Type type, object value)
    {
        // Only a null string becomes "". A string that is already set is returned unchanged.
        if (value == null && type == typeof(string))
        {
            return "";
        }
        // A null List<> becomes a new empty list of the same type. A list that already exists is
        // left as it is, and its items are not visited.
        if (value == null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            return Activator.CreateInstance(type);
        }
        if (type.IsArray)
        {
            // A null array becomes an array of length 0. For one that exists, each entry goes
            // through Empty in turn. For example, a PlayerSlot[4] gets a new PlayerSlot in any
            // null slot, while entries of a Sprite[] stay null.
            Array array = (Array)value ?? Array.CreateInstance(type.GetElementType(), 0);
            for (int i = 0; i < array.Length; i++)
            {
                array.SetValue(Empty(type.GetElementType(), array.GetValue(i)), i);
            }
            return array;
        }
        // A new instance is made only for a null field of a [Serializable] class that is not a
        // UnityEngine.Object and has a public parameterless constructor. Any other value is
        // returned unchanged.
        bool serializable = type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(UnityEngine.Object).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null;
        return value == null && serializable ? Activator.CreateInstance(type) : value;
    }

    static Sprite Blank(string name)
    {
        // A sprite with only a name set, and no texture.
        return new Sprite { name = name };
    }
}

