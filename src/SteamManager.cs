using UnityEngine;
using System.Collections;
using Steamworks;

/// <summary>
/// Keeps the Steam client for the whole run, on the object named "SteamManager": achievements, int
/// stats and leaderboards. Downloads run as coroutines on this object (callers stop them with
/// StopAllCoroutines) and, when done, fill the static array and flag of their kind and the
/// SteamLeaderboards buffer that the menus wait on.
/// </summary>
public class SteamManager : MonoBehaviour {

	public static SteamManager Instance { get; private set; }
	public static bool Initialized { get; private set; }

	public static bool leaderboardDownloaded;
	public static bool leaderboardDownloadedFriends;
	public static bool leaderboardDownloadedNearPlayer;

	public static LeaderboardEntry_t[] steamUserLeaderboardInfo;
	public static LeaderboardEntry_t[] steamUserLeaderboardInfoFriends;
	public static LeaderboardEntry_t[] steamUserLeaderboardInfoCurrentPlayer;

	void Awake () {
		// A scene loaded again brings its own copy; the first one, kept across scenes, stays.
		if (Instance != null && Instance != this) {
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);

		Initialized = SteamAPI.Init();
		if (!Initialized)
			Debug.LogWarning("[STEAM] No Steam client running");
	}

	void OnDestroy () {
		if (Instance != this)
			return;
		Instance = null;
		Initialized = false;
	}

	public static CSteamID GetUserID () {
		return SteamUser.GetSteamID();
	}

	public static void UnlockAchievement (string achievementName) {
		SteamUserStats.SetAchievement(achievementName);
	}

	/// <summary>
	/// Adds value to the stat, or sets the stat to value when replace is true.
	/// </summary>
	public static void UpdateSteamStat (string statName, int value, bool replace) {
		SteamUserStats.SetStat(statName, replace ? value : SteamUserStats.GetStat(statName) + value);
	}

	/// <summary>
	/// True once the stat has reached the threshold.
	/// </summary>
	public static bool CompareStats (string statName, int threshold) {
		return SteamUserStats.GetStat(statName) >= threshold;
	}

	public static void InitLeaderboard (string leaderboardName) {
		if (!SteamUserStats.FindOrCreateLeaderboard(leaderboardName))
			Debug.LogWarning("[LEADERBOARDS] No leaderboard named " + leaderboardName);
	}

	/// <summary>
	/// Uploads the local user's score; the board keeps their best one.
	/// </summary>
	public static void UpdateLeaderboard (string leaderboardName, int score) {
		InitLeaderboard(leaderboardName);
		SteamUserStats.UploadLeaderboardScore(leaderboardName, GetUserID(), score);
	}

	/// <summary>
	/// The first count rows of the board, among everyone or among the user and friends.
	/// </summary>
	public void GetLeaderboardInfo (string leaderboardName, int count, ELeaderboardDataRequest request) {
		StartCoroutine(DownloadLeaderboard(leaderboardName, request, 1, count));
	}

	/// <summary>
	/// range rows holding the user's, the larger half above it (range 4: two above, the user, one
	/// below).
	/// </summary>
	public void GetLeaderboardInfoAourndPlayer (string leaderboardName, int range) {
		StartCoroutine(DownloadLeaderboard(leaderboardName, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, -(range / 2), range - 1 - range / 2));
	}

	IEnumerator DownloadLeaderboard (string leaderboardName, ELeaderboardDataRequest request, int start, int end) {
		yield return null;

		LeaderboardEntry_t[] entries = SteamUserStats.DownloadLeaderboardEntries(leaderboardName, request, start, end);
		if (entries == null) {
			Debug.LogWarning("[LEADERBOARDS] Could not download " + leaderboardName);
			yield break;
		}

		if (request == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser) {
			steamUserLeaderboardInfoCurrentPlayer = entries;
			leaderboardDownloadedNearPlayer = true;
			SteamLeaderboards.leaderboardUserInfoNearPlayer = entries;
			SteamLeaderboards.canUpdateNear = true;
		}
		else {
			if (request == ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends) {
				steamUserLeaderboardInfoFriends = entries;
				leaderboardDownloadedFriends = true;
			}
			else {
				steamUserLeaderboardInfo = entries;
				leaderboardDownloaded = true;
			}
			SteamLeaderboards.leaderboardUserInfo = entries;
			SteamLeaderboards.canUpdate = true;
		}
	}
}
