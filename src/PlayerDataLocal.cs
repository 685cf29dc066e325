/// <summary>
/// This session's choices made in the menus and read by the level scenes; not saved.
/// </summary>
public static class PlayerDataLocal {
	// 0 versus, 1 solo/coop, 3 tutorial.
	public static int modePick;
	// Character index picked by each player, -1 for an empty slot.
	public static int[] charactersPick = new int[] { -1, -1, -1, -1 };
	// "Easy", "Normal" or "Hard".
	public static string difficulty;
	// 0 time, 1 points, 2 stock.
	public static int roundType;
	public static int roundOption;
	public static int roundNumber;
	public static int currentWorldInt;
	public static int currentLevelInt;
}
