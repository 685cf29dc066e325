/// <summary>
/// Values of PlayerDataLocal.modePick.
/// </summary>
public static class ModePicked {
	public const int singlePlayer = 1;
}
