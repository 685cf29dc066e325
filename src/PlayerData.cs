using System.Linq;

/// <summary>
/// Saved settings and records, written and read by GameSave. The type loads the save file, when
/// there is one, before any of its values is first read.
/// </summary>
public static class PlayerData {
	public static string languageValue = "English";
	public static bool musicOnOffValue = true;
	public static bool soundOnOffValue = true;
	public static bool vibrateOnOffValue = true;
	public static bool windowModeValue = true;
	// 0 means no resolution was ever chosen.
	public static int chosenResolutionValueX;
	public static int chosenResolutionValueY;
	public static bool isTutorialValue;

	public static int[] highscoresValue = new int[10];
	public static string[] highscoresNameValue = Enumerable.Repeat("--", 10).ToArray();
	public static int[] highscoresCoopValue = new int[10];
	public static string[] highscoresNameCoopValue = Enumerable.Repeat("--", 10).ToArray();
	public static int[] highscoresMultiValue = new int[10];
	public static string[] highscoresNameMultiValue = Enumerable.Repeat("--", 10).ToArray();

	// [world, level]: 1 = the level is unlocked / its unlock popup was seen.
	public static int[,] unlockedLevelsValue = new int[3, 6];
	public static int[,] unlockedLevelsPopupValue = new int[3, 6];

	static PlayerData() {
		GameSave.Load();
	}
}
