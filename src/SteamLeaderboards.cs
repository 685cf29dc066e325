using Steamworks;

/// <summary>
/// The last leaderboard download: SteamManager fills it, the level selection board waits on it
/// (null = not downloaded yet) and clears it.
/// </summary>
public static class SteamLeaderboards {

	public static bool canUpdate;
	public static bool canUpdateNear;

	public static LeaderboardEntry_t[] leaderboardUserInfo;
	public static LeaderboardEntry_t[] leaderboardUserInfoNearPlayer;
}
