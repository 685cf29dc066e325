// The start: one level of the game played from the console. The engine's part is done here and in LevelScene; each line read
// holds a player's pad actions for some frames, and then what the screen shows is printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Rewired;
using UnityEngine;

/// <summary>
/// Each console line becomes held pad actions for one player, then the game runs the given number
/// of frames and a snapshot is printed.
/// </summary>
public static class Program
{
    /// <summary>
    /// The last action list given to each pad, keyed by Pads.SystemPlayer or by 0 to 3. The next
    /// line for that pad is compared with this list.
    /// </summary>
    static readonly Dictionary<int, List<string>> held = new Dictionary<int, List<string>>();
    /// <summary>
    /// Names of the scenes loaded since the last snapshot; sceneBuilder fills the list and Show
    /// empties it.
    /// </summary>
    static readonly List<string> loads = new List<string>();

    // Lines: "<player 1-4, or sys for the menus' pad> <actions held, e.g. L_XAxis=1 A RB> <frames>", or "wait <frames>";
    // a player's actions stay held until a later line for that player lists others. Frames last 1/60 s.
    public static void Main()
    {
        // Makes float.Parse in Hold and the number formats in Show use a dot on any machine
        // locale, so "L_XAxis=0.5" parses the same everywhere.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // A new temporary folder is handed to Host for the run's saves, and it is deleted with its
        // contents at the end.
        string save = Directory.CreateTempSubdirectory("example").FullName;
        Host.Reset(save);
        Pads.Reset();
        Host.scenes.Add(LevelScene.Name);
        // Every scene load passes through here, so its name is recorded for Show before LevelScene
        // builds the scene.
        Host.sceneBuilder = name =>
        {
            loads.Add(name);
            LevelScene.Build(name);
        };
        // A versus match of two players on time: one round of 30 seconds.
        LevelScene.Menus(2, 0, 0, 30, 1, "30");
        Host.Load(LevelScene.Name);
        // Drops the startup load, so the first snapshot lists only loads caused by input.
        loads.Clear();

        string line;
        // Stops at the end of input or once the game asks to quit. The frame loop below also
        // checks for a quit, so a quit partway through a line stops at once.
        while (!Host.quitRequested && (line = Console.ReadLine()) != null)
        {
            // A null separator splits on any whitespace, and empty entries are dropped, so extra
            // spaces or tabs do not matter.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            int frames, player = 0;
            // Blank lines and lines starting with # are skipped without an echo.
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                continue;
            }
            // A line is rejected if it has fewer than two words, if its last word is not an
            // integer, or if its first word is not wait, sys or 1 to 4. For example, "5 A 10" and
            // a bare "wait" are echoed with ? and run no frames.
            if (words.Length < 2 || !int.TryParse(words[words.Length - 1], out frames)
                || (words[0] != "wait" && words[0] != "sys" && !(int.TryParse(words[0], out player) && player >= 1 && player <= 4)))
            {
                Console.WriteLine("? " + line);
                continue;
            }
            if (words[0] != "wait")
            {
                // The words between the first and the last are the actions. "2 A 30" holds A on
                // pad 1, and "2 30" releases all of player 2's actions.
                Hold(words[0] == "sys" ? Pads.SystemPlayer : player - 1, words.Skip(1).Take(words.Length - 2).ToList());
            }
            Console.WriteLine("> " + line.Trim());
            // A count of zero or less runs no frame but still prints a snapshot.
            for (int i = 0; i < frames && !Host.quitRequested; i++)
            {
                Host.Frame();
            }
            Show();
        }
        if (Host.errors.Count > 0)
        {
            Console.WriteLine("errors logged: " + Host.errors.Count);
        }
        if (Host.quitRequested)
        {
            Console.WriteLine("quit");
        }
        Directory.Delete(save, true);
    }

    /// <summary>
    /// First releases the pad's previous actions that the new list leaves out, then sets each
    /// listed one. Listing the same button again changes nothing, so a second Down for A needs a
    /// line without A in between.
    /// </summary>
    static void Hold(int pad, List<string> actions)
    {
        List<string> before;
        if (held.TryGetValue(pad, out before))
        {
            foreach (string action in before.Where(a => !actions.Contains(a)))
            {
                // Only the name before = is released. Going from L_XAxis=1 to L_XAxis=-1 releases
                // the axis, then SetAxis below sets it to -1.
                Pads.Release(pad, action.Split('=')[0]);
            }
        }
        foreach (string action in actions)
        {
            string[] parts = action.Split('=');
            if (parts.Length > 1)
            {
                // float.Parse throws on a value such as L_XAxis=x, and nothing here catches it.
                Pads.SetAxis(pad, parts[0], float.Parse(parts[1]));
            }
            else
            {
                Pads.Press(pad, action);
            }
        }
        held[pad] = actions;
    }

    /// <summary>
    /// Prints the time, timer and pause line, then each present player's position and first held
    /// item. After that come the HUD, the active combos and the round and game end states, and last
    /// the scenes loaded since the previous snapshot. Each part is skipped when its object is not
    /// in the scene.
    /// </summary>
    static void Show()
    {
        string top = "  t " + Time.time.ToString("0.00");
        RoundTimer timer = UnityEngine.Object.FindObjectOfType<RoundTimer>();
        // An empty timer text is left out of the top line.
        if (timer != null && timer.GetComponent<TextMesh>().text != "")
        {
            top += " | timer " + timer.GetComponent<TextMesh>().text;
        }
        if (timer != null && GameModeManager.Instance.isSinglePlayer)
        {
            top += " | " + timer.transform.GetChild(0).GetComponent<TextMesh>().text;
        }
        PauseMenu pause = UnityEngine.Object.FindObjectOfType<PauseMenu>();
        if (pause != null && LevelScene.Field<bool>(pause, "paused"))
        {
            top += " | paused";
        }
        Console.WriteLine(top);

        CustomController[] players = LevelScene.Players();
        for (int i = 0; i < players.Length; i++)
        {
            // Empty slots are skipped but i still counts them, so the P labels match slot numbers.
            if (players[i] == null)
            {
                continue;
            }
            Vector3 p = players[i].transform.position;
            List<GameObject> inventory = players[i].GetComponent<Shoot>().inventory;
            Console.WriteLine("  P" + (i + 1) + " (" + p.x.ToString("0.0") + ", " + p.y.ToString("0.0") + ")" + (inventory.Count > 0 ? " holds " + inventory[0].tag : ""));
        }

        HUDManager hud = UnityEngine.Object.FindObjectOfType<HUDManager>();
        if (hud != null)
        {
            // Only score texts whose objects are active in the hierarchy are joined.
            string texts = string.Join(" ", hud.scoresText.Where(t => t.gameObject.activeInHierarchy).Select(t => t.text));
            if (hud.ScoreTotal.gameObject.activeInHierarchy)
            {
                texts += " total " + hud.ScoreTotal.text;
            }
            Console.WriteLine("  HUD " + texts + " | rounds won " + string.Join(" ", ScoreManager.Instance.roundScoreForPlayers));
        }

        ComboManager combos = UnityEngine.Object.FindObjectOfType<ComboManager>();
        if (combos != null)
        {
            foreach (ComboMain combo in combos.listOfActiveCombos)
            {
                Console.WriteLine("  combo " + combo.cubesInCombo.First().tag + " x" + combo.cubesInCombo.Count + " of P" + combo.playerWinning + ", " + combo.ComboTimer.ToString("0.0") + " s left");
            }
        }

        RoundEndManager rounds = UnityEngine.Object.FindObjectOfType<RoundEndManager>();
        if (rounds != null && rounds.doinIt)
        {
            Console.WriteLine("  round over");
        }
        if (rounds != null && rounds.highScoreInput.activeSelf)
        {
            // The texts of the first four letter boxes are joined with no separator.
            Console.WriteLine("  high score! initials " + string.Concat(rounds.highScoreInput.GetComponent<HighScoreNameInput>().letterBox.Take(4).Select(b => b.text)) + " (the menus' pad: stick up or down steps a letter, Confirm goes to the next)");
        }
        GameEndManager end = UnityEngine.Object.FindObjectOfType<GameEndManager>();
        if (end != null && end.isGame)
        {
            // Takes as many stats entries as there are present players and numbers them from P1 in
            // that order.
            string stats = string.Join(", ", PlayerStats.Instance.playersStats.Take(players.Count(p => p != null)).Select((s, i) =>
                "P" + (i + 1) + " score " + s.ScoreTotal + " combos " + s.ComboCount + " steals " + s.Steal + " closed " + s.ComboClosed));
            // gamePlayer counts from 0.
            Console.WriteLine("  game over, P" + (end.gamePlayer + 1) + " wins: " + stats);
            if (end.confirmMenu.activeSelf)
            {
                Console.WriteLine("  confirm? (Confirm plays again, Cancel goes back)");
            }
        }
        foreach (string scene in loads)
        {
            Console.WriteLine("  scene loaded: " + scene);
        }
        // Cleared so that each snapshot lists only the loads since the previous one.
        loads.Clear();
    }
}
