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
    protected readonly string saveFolder = Directory.CreateTempSubdirectory("game-tests").FullName;

    protected GameTest()
    {
        Host.Reset(saveFolder);
        Pads.Reset();
        SteamAPI.Reset("Tester");
        NewRun();
    }

    /// The game started again: its static values back to their first ones (PlayerData loads the save again).
    protected static unsafe void NewRun()
    {
        foreach (Type type in typeof(PlayerData).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition && !t.Name.Contains("<")))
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

    public void Dispose()
    {
        Host.Reset(saveFolder);
        Directory.Delete(saveFolder, true);
    }
}
