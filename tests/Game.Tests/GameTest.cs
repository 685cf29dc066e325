using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Rewired;
using Steamworks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Each test starts a fresh run of the game in its own save folder: the engine, the pads, the Steam client and the game's static state.
public abstract class GameTest : IDisposable
{
    static readonly string[] board = LevelScene.Board;
    static readonly Vector3[] spawns = LevelScene.Spawns;
    protected readonly string saveFolder = Directory.CreateTempSubdirectory("game-tests").FullName;

    protected GameTest()
    {
        Host.Reset(saveFolder);
        Pads.Reset();
        SteamAPI.Reset("Tester");
        NewRun();
        LevelScene.Board = (string[])board.Clone();
        LevelScene.Spawns = (Vector3[])spawns.Clone();
    }

    /// The example's level (LevelScene), loaded as the menus leave it (LevelScene.Menus); alsoBuild adds to its scene while it is built.
    protected static void PlayLevel(Action<string> alsoBuild = null)
    {
        Host.scenes.Add(LevelScene.Name);
        Host.sceneBuilder = name =>
        {
            LevelScene.Build(name);
            alsoBuild?.Invoke(name);
        };
        Host.Load(LevelScene.Name);
    }

    /// The game started again: its static values back to their first ones (PlayerData loads the save again, first, as the others read it).
    protected static unsafe void NewRun()
    {
        foreach (Type type in typeof(PlayerData).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition && !t.Name.Contains("<")).OrderBy(t => t != typeof(PlayerData)))
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => !f.IsLiteral && !f.IsInitOnly))
            {
                field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
            if (type.TypeInitializer != null)
            {
                ((delegate*<void>)type.TypeInitializer.MethodHandle.GetFunctionPointer())();
            }
        }
    }

    /// The pad's stick pushed along x with RB for two frames: its player grabs the block on that side, or throws the held one that way.
    protected static void GrabOrThrow(int pad, float x)
    {
        Pads.SetAxis(pad, "L_XAxis", x);
        Pads.Press(pad, "RB");
        Host.Frames(2);
        Pads.SetAxis(pad, "L_XAxis", 0f);
        Pads.Release(pad, "RB");
    }

    /// The pad's player grabs the block on that side, then throws it the same way, and the block lands.
    protected static void GrabAndThrow(int pad, float x)
    {
        GrabOrThrow(pad, x);
        Host.Frames(40);
        GrabOrThrow(pad, x);
        Host.Frames(30);
    }

    /// A player's button pressed for a frame, then released, and the game run on.
    protected static void Tap(int pad, string action, int frames = 30)
    {
        Pads.Press(pad, action);
        Host.Frame();
        Pads.Release(pad, action);
        Host.Frames(frames);
    }

    /// The initials that a score ranking in its table asks for at the game end, each letter stepped up from A with the
    /// menus' stick, then confirmed.
    protected static void Enter(string name)
    {
        foreach (char letter in name)
        {
            for (int i = 0; i < letter - 'A'; i++)
            {
                Pads.SetAxis(Pads.SystemPlayer, "MoveVertical", 1f);
                Host.Frame();
                Pads.SetAxis(Pads.SystemPlayer, "MoveVertical", 0f);
                Host.Seconds(0.2f);
            }
            Pads.Press(Pads.SystemPlayer, "Confirm");
            Host.Frame();
            Pads.Release(Pads.SystemPlayer, "Confirm");
            Host.Frame();
        }
    }

    public void Dispose()
    {
        Host.Reset(saveFolder);
        Directory.Delete(saveFolder, true);
    }
}
