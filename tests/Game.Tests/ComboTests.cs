using System.Linq;
using Rewired;
using UnityEngine;
using Xunit;

public class ComboTests : GameTest
{
    // A versus match on time (60 s, one round) for the given players, on the given board (top row first, y 8 to 0).
    static void Play(int players, params string[] board)
    {
        LevelScene.Board = board;
        LevelScene.Menus(players, 0, 0, 60, 1, "30");
        PlayLevel();
        Host.Frames(30);
    }

    static ComboMain[] Combos()
    {
        return ComboManager.Instance.listOfActiveCombos.ToArray();
    }

    static int Score(int player)
    {
        return ScoreManager.Instance.scoreForPlayers[player - 1];
    }

    static playerStat Stats(int player)
    {
        return PlayerStats.Instance.playersStats[player - 1];
    }

    [Fact]
    public void AThirdRedBlockMakesACombo_ThatScoresForItsThrowerWhenItsTimerRunsOut()
    {
        // Player 2 waits on a ledge where a coin of the combo flies.
        LevelScene.Spawns[1] = new Vector3(14f, 6f, 0f);
        Play(2, "................", "................", "................", "..............#.", "................",
            "................", "................", "...R......RR....", "################");
        GrabAndThrow(0, 1f);
        Host.Seconds(0.5f);

        ComboMain combo = Assert.Single(Combos());
        Assert.Equal(1, combo.playerWinning);
        Assert.Equal(new[] { "Red", "Red", "Red" }, combo.cubesInCombo.Select(c => c.tag));
        CubeState[] blocks = combo.cubesInCombo.ToArray();

        Host.Seconds(5f);
        Assert.Empty(Combos());
        Assert.Equal(3, Score(1));
        Assert.Equal("3", HUDManager.Instance.scoresText[0].text);
        Assert.Equal(1, Stats(1).ComboCount);
        Assert.Single(Object.FindObjectsOfType<ComboMonster>());
        Assert.Equal(1, Score(2));   // the coin's point
        Assert.Equal("1", HUDManager.Instance.scoresText[1].text);

        // Some 30 s after it ended, the monster's blocks are blocks of a colour again.
        Host.Seconds(30f);
        Assert.Empty(Object.FindObjectsOfType<ComboMonster>());
        Assert.All(blocks, b => Assert.Contains(b.tag, LevelScene.Colors));
        Assert.Equal(new Vector3(2f, 2f, 1f), HUDManager.Instance.scoresText[0].transform.localScale);   // the leader's score, its punch over
    }

    [Fact]
    public void ACoinTakenByAThrownBlock_ScoresOnceForTheThrower()
    {
        LevelScene.Spawns[1] = new Vector3(14f, 1f, 0f);
        Play(2, "................", "................", "................", "................", "................",
            "................", "................", "...R.........R..", "################");
        GameObject coin = Object.Instantiate(LevelScene.Coin, new Vector3(9f, 2.5f, 0f), Quaternion.identity) as GameObject;
        coin.GetComponent<PickUpPoints>().pointValue = 3;
        Host.Seconds(1.5f);
        GrabAndThrow(1, -1f);
        Host.Seconds(1f);
        Assert.Equal(3, Score(2));

        Pads.SetAxis(1, "L_XAxis", -1f);   // player 2 walks through where the coin was
        Host.Seconds(1f);
        Pads.SetAxis(1, "L_XAxis", 0f);
        Host.Seconds(0.5f);
        Assert.True(LevelScene.Players()[1].transform.position.x < 8f);
        Assert.Equal(3, Score(2));
    }

    [Fact]
    public void ARedBlockLandedOnAnothersLiveCombo_StealsIt()
    {
        LevelScene.Spawns[1] = new Vector3(14f, 2f, 0f);
        Play(2, "................", "................", "................", "................", "................",
            "................", ".........#...R..", "...R......RR.##.", "################");
        GrabAndThrow(0, 1f);
        Host.Seconds(0.5f);
        Assert.Equal(1, Assert.Single(Combos()).playerWinning);
        GrabAndThrow(1, -1f);   // along the row above, onto the combo's first block

        ComboMain combo = Assert.Single(Combos());
        Assert.Equal(2, combo.playerWinning);
        Assert.Equal(4, combo.cubesInCombo.Count);
        Assert.Equal(1, Stats(2).Steal);
        Host.Seconds(6f);
        Assert.Equal(0, Score(1));
        Assert.Equal(4, Score(2));
    }

    [Fact]
    public void ClosingACombo_GivesTheWholeFusedComboToTheCloser()
    {
        // Player 1 makes a green combo, player 3 a red one; player 2 lands a red block on the red combo's end target,
        // touching the green combo first (through the loose red blocks above it).
        LevelScene.Spawns = new[] { new Vector3(1f, 1f, 0f), new Vector3(14f, 2f, 0f), new Vector3(12f, 1f, 0f), new Vector3(3f, 5f, 0f) };
        Play(3, "................", "................", "................", "................", "................",
            "................", "......RR.....R..", "..G..GG#RR.R.##.", "################");
        // This level has no monster art for these colours: the fused monster goes without eyes, details and back textures.
        SetCubeAtStartTemp.Instance.MonsterGenerator.SpriteCategories = new MonsterSpriteGenerator.SpritesForCubes[0];
        GrabAndThrow(0, 1f);
        GrabAndThrow(2, -1f);
        Assert.Equal(2, Combos().Length);
        GrabAndThrow(1, -1f);
        Host.Seconds(2f);

        Assert.Empty(Combos());
        Assert.Equal(new[] { 0, 27, 0 }, ScoreManager.Instance.scoreForPlayers);   // 9 blocks of 3 points
        Assert.Equal(1, Stats(2).Steal);
        Assert.Equal(1, Stats(2).ComboClosed);
        Assert.Equal(0, Stats(1).ComboCount);
        Assert.DoesNotContain(Host.errors, e => e.Contains("MonsterSpriteGenerator"));
    }

    [Fact]
    public void ABlockCompletingAWholeColumn_TurnsItRoundOneCellAlongTheThrow()
    {
        // Player 1 on a black block at (6,7) grabs the red at (7,8) on top of a red column down to (7,0), and throws it down.
        LevelScene.Spawns[0] = new Vector3(6f, 8f, 0f);
        Play(2, ".......R", "......#R", ".......R", ".......R", ".......R", ".......R", ".......R", ".......R", "#######R########");
        GridManager grid = Singleton<GridManager>.Instance;
        CubeState[] column = Enumerable.Range(0, 9).Select(y => grid.gridPoints[new Vector3(7f, y, 0f)].CubeItContains).ToArray();
        GrabOrThrow(0, 1f);
        Host.Frames(40);
        Pads.SetAxis(0, "L_YAxis", -1f);
        Pads.Press(0, "RB");
        for (int i = 0; i < 40 && Combos().Length == 0; i++)
        {
            Host.Frame();
            Pads.SetAxis(0, "L_YAxis", 0f);
            Pads.Release(0, "RB");
        }

        // Each block went one cell down, the bottom one round to the top; the one now at (7,0), on the row the top edge
        // mirrors, is set again while still moving onto it (as the red special block does to a combo's blocks).
        Host.Frames(2);
        Assert.Equal(9, Assert.Single(Combos()).cubesInCombo.Count);
        Assert.Equal(column.Skip(1).Append(column[0]), Enumerable.Range(0, 9).Select(y => grid.gridPoints[new Vector3(7f, y, 0f)].CubeItContains));
        SetCubeAtStartTemp.Instance.DirectSet(column[1], "Red", false);
        Host.Seconds(1f);
        Assert.Equal(new Vector3(7f, 0f, 0f), column[1].transform.position);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void AMonsterAndAStarEffectPlacedInTheLevel_Animate()
    {
        LevelScene.Menus(2, 0, 0, 60, 1, "30");
        Animator eye = null;
        SpriteRenderer ghost = null;
        GameObject monster = null, cloud = null;
        PlayLevel(scene =>
        {
            // A black ghost block, its sprite on itself: the level's black tiles take it in without its renderer looked up.
            CubeState ghostBlock = LevelScene.Block(new Vector3(9f, 6f, 0f), "Solidified");
            ghostBlock.ghostCube = true;
            ghost = ghostBlock.gameObject.AddComponent<SpriteRenderer>();
            monster = new GameObject("Monster");
            CubeState block = LevelScene.Block(new Vector3(7f, 6f, 0f), "Solidified");
            block.transform.parent = monster.transform;
            eye = new GameObject("Eye", typeof(Animator)).GetComponent<Animator>();
            eye.transform.parent = block.MonsterVisual.transform;
            MonsterAnimationManager blink = eye.gameObject.AddComponent<MonsterAnimationManager>();
            blink.ThisAnimates = "Eye";
            blink.AnimationToPlay = new[] { "eye_blink" };
            blink.ObjectToAnimate = new GameObject("Pupil", typeof(SpriteRenderer));
            blink.ObjectToAnimate.transform.parent = eye.transform;
            monster.AddComponent<ComboMonster>().isPlayAnimOnStartHardCode = true;
            new GameObject("Stars", typeof(ParticleSystem), typeof(FXStarParticles));
            // The pupil looks toward player 1; a cloud crosses the sky in a loop, moved by another object.
            MonsterEyeFollower follower = eye.gameObject.AddComponent<MonsterEyeFollower>();
            follower.ObjectFollowing = blink.ObjectToAnimate.transform;
            follower.MaxDistance = 0.1f;
            cloud = new GameObject("Cloud");
            cloud.transform.position = new Vector3(0f, 10f, 0f);
            BackgroundAnimateLoop loop = new GameObject("Sky").AddComponent<BackgroundAnimateLoop>();
            loop.AnimatedObject = cloud;
            loop.time = 2f;
            loop.StartPosition = cloud.transform.position;
            loop.EndPosition = new Vector3(4f, 10f, 0f);
            loop.isStartOnPlay = loop.isLoop = true;
        });
        eye.GetComponent<MonsterEyeFollower>().PlayerToFollow = LevelScene.Players()[0].transform;
        Host.Seconds(6f);
        Assert.Equal(2, ghost.sortingOrder);
        Assert.Equal("eye_blink", eye.currentState);
        Assert.DoesNotContain(Host.errors, e => e.Contains("ComboMonster") || e.Contains("FXStarParticles"));
        Assert.True(cloud.transform.position.x < 4f, "the cloud starts over once across");
        Assert.DoesNotContain(Host.errors, e => e.Contains("AnimEnded"));

        // The monster falls past player 1, its eye ending right of and below them: the pupil now looks left and up at them.
        monster.transform.position = new Vector3(5f, -10f, 0f);
        Host.Seconds(3f);
        Vector3 pupil = eye.transform.Find("Pupil").localPosition;
        Assert.True(pupil.x < 0f && pupil.y > 0f);
    }

    [Fact]
    public void ASlowMotionAskedOfAManagerNotYetInTheScene_EndsAtFullSpeed()
    {
        SloMoManager.Instance.StartSloMo(1f);
        Host.Seconds(2f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0.02f, Time.fixedDeltaTime);
    }

    [Fact]
    public void EachMergeOfARowOfBlocks_IsTracedWholeRoundItsOutline()
    {
        // A row of 300 blocks, its mesh holding their 602 corners, merged twice: the second time 2 units higher.
        GameObject row = new GameObject("Row");
        row.AddComponent<MeshFilter>().mesh = new Mesh { vertices = Enumerable.Range(0, 301)
            .SelectMany(x => new[] { new Vector3(x - 0.5f, -0.5f, 0f), new Vector3(x - 0.5f, 0.5f, 0f) }).ToArray() };
        MergeMesh merge = new GameObject("Merge").AddComponent<MergeMesh>();
        merge.ParentToMerge = row;
        merge.PointsToSpawn = Host.Prefab(new GameObject("Tracer"));
        foreach (float y in new[] { 0f, 2f })
        {
            row.transform.position = new Vector3(0f, y, 0f);
            merge.MergeParent = true;
            Host.Seconds(11f);
        }
        // Each merge's tracer went from its row's corner round the row and back to that corner.
        Assert.Equal(new[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(-0.5f, 1.5f, 0f) },
            Object.FindObjectsOfType<Transform>().Where(t => t.name == "Tracer(Clone)").Select(t => t.position).OrderBy(p => p.y));
        Assert.Empty(Host.errors);
    }
}
