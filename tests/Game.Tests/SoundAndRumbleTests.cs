using System.Linq;
using Rewired;
using UnityEngine;
using Xunit;

public class SoundAndRumbleTests : GameTest
{
    // The game started with these options saved (a boot scene applies them, as the splash does), then a versus level: player 1 at
    // (2,1) beside a lone red block at (3,1), player 2 at (14,1) beside one at (13,1); each block, thrown inwards, lands alone against
    // the black block two cells away (a missed throw).
    static void StartLevel(bool music, bool sound, bool vibrate)
    {
        PlayerData.musicOnOffValue = music;
        PlayerData.soundOnOffValue = sound;
        PlayerData.vibrateOnOffValue = vibrate;
        GameSave.Save();
        NewRun();
        Host.Build(() => new GameObject("Boot").AddComponent<ApplyOptionsAtStart>());
        Host.Frame();
        LevelScene.Board = new[] { "", "", "", "", "", "", "", "...R.#.....#.R..", "################" }.Select(r => r.PadRight(16, '.')).ToArray();
        LevelScene.Menus(2, 0, 0, 30, 1, "30");
        PlayLevel();
        Host.Frames(30);
    }

    // Each pad pushes its stick inwards with RB for two frames: the player grabs the block there, or throws the one it holds.
    static void GrabOrThrow(params int[] pads)
    {
        foreach (int pad in pads)
        {
            Pads.SetAxis(pad, "L_XAxis", pad == 0 ? 1f : -1f);
            Pads.Press(pad, "RB");
        }
        Host.Frames(2);
        foreach (int pad in pads)
        {
            Pads.SetAxis(pad, "L_XAxis", 0f);
            Pads.Release(pad, "RB");
        }
    }

    // Runs a second of frames; for each joystick, how long it vibrates, in tenths of a second.
    static float[] Vibrating(params Joystick[] sticks)
    {
        float[] frames = new float[sticks.Length];
        for (int f = 0; f < 60; f++)
        {
            Host.Frame();
            for (int i = 0; i < sticks.Length; i++)
            {
                frames[i] += sticks[i].leftMotor > 0f && sticks[i].rightMotor > 0f ? 1 : 0;
            }
        }
        return frames.Select(f => Mathf.Round(f / 6f) / 10f).ToArray();
    }

    [Theory]
    [InlineData(true, true)]
    [InlineData(true, false)]
    [InlineData(false, true)]
    public void SavedSoundAndMusicOptionsRuleTheJumpAndTheLevelMusic(bool music, bool sound)
    {
        StartLevel(music, sound, true);
        SoundManager sounds = Singleton<SoundManager>.Instance;
        Assert.Equal(music, sounds.LevelMusic.isPlaying);

        Pads.Press(0, "A");
        Host.Frames(2);
        Assert.Equal(sound, sounds.JumpSound.isPlaying);
        Assert.Equal(music, sounds.LevelMusic.isPlaying);
        Assert.Empty(Host.errors);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AMissedThrowRumblesTheThrowersPadForItsDurationUnlessVibrationIsOff(bool vibrate)
    {
        Joystick pad1 = Pads.Plug(0, true), pad2 = Pads.Plug(1, true);
        StartLevel(true, true, vibrate);
        GrabOrThrow(0);
        Host.Frames(40);
        GrabOrThrow(0);
        // 0.1 s of the miss's rumble (CheckAdjacentManager), then still.
        Assert.Equal(new[] { vibrate ? 0.1f : 0f, 0f }, Vibrating(pad1, pad2));
        Assert.Equal(0f, pad1.leftMotor);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void EachPlayersRumbleIsTheirOwn()
    {
        Joystick pad1 = Pads.Plug(0, true);
        Pads.Plug(1, false);
        StartLevel(true, true, true);
        GrabOrThrow(0, 1);
        Host.Frames(40);
        // Player 2, without a vibrating pad, misses first: player 1's miss still rumbles.
        GrabOrThrow(1);
        Host.Frames(3);
        GrabOrThrow(0);
        Assert.Equal(new[] { 0.1f }, Vibrating(pad1));

        // Player 2 plugs a vibrating pad; both grab their blocks again and miss together: both pads rumble.
        Joystick pad2 = Pads.Plug(1, true);
        GrabOrThrow(0, 1);
        Host.Frames(40);
        GrabOrThrow(0, 1);
        Assert.Equal(new[] { 0.1f, 0.1f }, Vibrating(pad1, pad2));
        Assert.Empty(Host.errors);
    }
}
