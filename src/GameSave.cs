/*
 * Save writes the PlayerData values to a text file under the persistent data folder, and Load puts
 * them back in the same order. Load reads lines by position from one shared queue, so Save and
 * Load must list the fields in the same order. A setting added to one and not the other shifts
 * every later value. Arrays carry their own length line. The two grids carry none and are read at
 * the sizes PlayerData already gives them. PlayerData's static constructor calls Load, so Load
 * runs before any saved value is first read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Writes every PlayerData value to playerData.dat, one value a line (an array as its length, then
/// its items; a level grid as its cells, row by row), and reads them back in the same order.
/// </summary>
public static class GameSave {

	static string FilePath() {
		// Every save and load goes to this one file.
		return Application.persistentDataPath + "/playerData.dat";
	}

	/// <summary>
	/// With the default arrays the file has 110 lines: 8 settings, six arrays of 1 + 10 lines and
	/// two 3×6 grids of 18 lines.
	/// </summary>
	public static void Save() {
		List<string> lines = new List<string>();
		lines.Add(PlayerData.languageValue);
		// bool.ToString gives "True" or "False", which bool.Parse in Load reads back.
		lines.Add(PlayerData.musicOnOffValue.ToString());
		lines.Add(PlayerData.soundOnOffValue.ToString());
		lines.Add(PlayerData.vibrateOnOffValue.ToString());
		lines.Add(PlayerData.windowModeValue.ToString());
		lines.Add(PlayerData.chosenResolutionValueX.ToString());
		lines.Add(PlayerData.chosenResolutionValueY.ToString());
		lines.Add(PlayerData.isTutorialValue.ToString());
		AddArray(lines, PlayerData.highscoresValue);
		AddArray(lines, PlayerData.highscoresNameValue);
		AddArray(lines, PlayerData.highscoresCoopValue);
		AddArray(lines, PlayerData.highscoresNameCoopValue);
		AddArray(lines, PlayerData.highscoresMultiValue);
		AddArray(lines, PlayerData.highscoresNameMultiValue);
		// foreach on a two-dimensional array goes row by row, the same order as ReadGrid's nested
		// loops.
		foreach (int cell in PlayerData.unlockedLevelsValue) {
			lines.Add(cell.ToString());
		}
		foreach (int cell in PlayerData.unlockedLevelsPopupValue) {
			lines.Add(cell.ToString());
		}
		// The whole file is rewritten on each save.
		File.WriteAllLines(FilePath(), lines);
	}

	/// <summary>
	/// Does nothing while there is no save file, so the defaults stay.
	/// </summary>
	public static void Load() {
		if (!File.Exists(FilePath())) {
			return;
		}
		// A queue lets the helpers below each take their lines from where the previous read
		// stopped.
		Queue<string> lines = new Queue<string>(File.ReadAllLines(FilePath()));
		// A file with fewer lines than Save writes makes Dequeue throw InvalidOperationException
		// partway, and the values read before that stay replaced.
		PlayerData.languageValue = lines.Dequeue();
		PlayerData.musicOnOffValue = bool.Parse(lines.Dequeue());
		PlayerData.soundOnOffValue = bool.Parse(lines.Dequeue());
		PlayerData.vibrateOnOffValue = bool.Parse(lines.Dequeue());
		PlayerData.windowModeValue = bool.Parse(lines.Dequeue());
		PlayerData.chosenResolutionValueX = int.Parse(lines.Dequeue());
		PlayerData.chosenResolutionValueY = int.Parse(lines.Dequeue());
		PlayerData.isTutorialValue = bool.Parse(lines.Dequeue());
		// New arrays take the saved length, so a saved count of 5 gives 5 high scores rather than
		// the default 10.
		PlayerData.highscoresValue = Array.ConvertAll(ReadArray(lines), int.Parse);
		PlayerData.highscoresNameValue = ReadArray(lines);
		PlayerData.highscoresCoopValue = Array.ConvertAll(ReadArray(lines), int.Parse);
		PlayerData.highscoresNameCoopValue = ReadArray(lines);
		PlayerData.highscoresMultiValue = Array.ConvertAll(ReadArray(lines), int.Parse);
		PlayerData.highscoresNameMultiValue = ReadArray(lines);
		// The grids are filled in place and keep their 3×6 shape; any lines left after them are
		// ignored.
		ReadGrid(lines, PlayerData.unlockedLevelsValue);
		ReadGrid(lines, PlayerData.unlockedLevelsPopupValue);
	}

	static void AddArray<T>(List<string> lines, T[] values) {
		lines.Add(values.Length.ToString());
		foreach (T value in values) {
			lines.Add(value.ToString());
		}
	}

	static string[] ReadArray(Queue<string> lines) {
		// The count line comes first, then that many item lines.
		string[] values = new string[int.Parse(lines.Dequeue())];
		for (int i = 0; i < values.Length; i++) {
			values[i] = lines.Dequeue();
		}
		return values;
	}

	static void ReadGrid(Queue<string> lines, int[,] grid) {
		// Reads GetLength(0) × GetLength(1) lines, 18 for a 3×6 grid.
		for (int w = 0; w < grid.GetLength(0); w++) {
			for (int l = 0; l < grid.GetLength(1); l++) {
				grid[w, l] = int.Parse(lines.Dequeue());
			}
		}
	}
}
