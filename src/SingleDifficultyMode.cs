/// <summary>
/// Line timer presets, chosen by the number of players and the difficulty.
/// </summary>
public enum SingleDifficultyMode {
	Solo_Easy,
	Solo_Normal,
	Solo_Hard,
	Multi_Easy,
	Multi_Normal,
	Multi_Hard
}
