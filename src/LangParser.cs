using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Menu texts by key, read on first use from lang.tsv beside the game's assembly: a header row
/// naming the languages, then one row a key with its text in each language, tab separated. The
/// language in force is PlayerData.languageValue; an unknown key is returned as it is.
/// </summary>
public static class LangParser {

	public static bool initialized;

	static string[] languages;
	static Dictionary<string, string[]> texts = new Dictionary<string, string[]>();

	static LangParser() {
		string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "lang.tsv"));
		languages = lines[0].Split('\t');
		for (int i = 1; i < lines.Length; i++) {
			string[] row = lines[i].Split('\t');
			texts[row[0]] = row;
		}
		initialized = true;
	}

	public static void SetLanguage(string name) {
		PlayerData.languageValue = name;
	}

	public static string GetString(string key) {
		string[] row;
		int column = Array.IndexOf(languages, PlayerData.languageValue);
		if (key != null && column > 0 && texts.TryGetValue(key, out row) && column < row.Length) {
			return row[column];
		}
		return key;
	}
}
