// Stands in for the Steamworks (Steam client) API: the local user's int stats and achievements, and leaderboards kept in memory.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamUserStats
	{
		static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
		static readonly HashSet<string> achievements = new HashSet<string>();
		// Each board's rows, best score first; of two equal scores the one reached first ranks higher.
		static readonly Dictionary<string, List<LeaderboardEntry_t>> leaderboards = new Dictionary<string, List<LeaderboardEntry_t>>();

		internal static void Clear()
		{
			stats.Clear();
			achievements.Clear();
			leaderboards.Clear();
		}

		/// <summary>The local user's stat; 0 until it is first set.</summary>
		public static int GetStat(string name)
		{
			int value;
			return stats.TryGetValue(name, out value) ? value : 0;
		}

		public static void SetStat(string name, int value)
		{
			stats[name] = value;
		}

		public static void SetAchievement(string name)
		{
			achievements.Add(name);
		}

		public static bool GetAchievement(string name)
		{
			return achievements.Contains(name);
		}

		/// <summary>Creates the named board unless it exists; false for a board with no name.</summary>
		public static bool FindOrCreateLeaderboard(string name)
		{
			if (string.IsNullOrEmpty(name))
				return false;
			if (!leaderboards.ContainsKey(name))
				leaderboards[name] = new List<LeaderboardEntry_t>();
			return true;
		}

		/// <summary>Records a user's score on a board found or created before; a user keeps only their best score.
		/// False when the board is unknown or the score does not beat the user's best.</summary>
		public static bool UploadLeaderboardScore(string name, CSteamID user, int score)
		{
			List<LeaderboardEntry_t> board;
			if (name == null || !leaderboards.TryGetValue(name, out board))
				return false;
			int old = board.FindIndex(e => e.m_steamIDUser == user);
			if (old >= 0)
			{
				if (board[old].m_nScore >= score)
					return false;
				board.RemoveAt(old);
			}
			int at = board.FindIndex(e => e.m_nScore < score);
			board.Insert(at < 0 ? board.Count : at, new LeaderboardEntry_t { m_steamIDUser = user, m_nScore = score });
			return true;
		}

		/// <summary>The rows at positions start to end (1 = first) of a board found or created before, each with its global rank:
		/// Global counts positions among all users; GlobalAroundUser counts them from the local user's (0 = theirs, -1 the
		/// one above), and gives no rows while they have no score; Friends counts them among the local user and friends.
		/// Null when the board is unknown.</summary>
		public static LeaderboardEntry_t[] DownloadLeaderboardEntries(string name, ELeaderboardDataRequest request, int start, int end)
		{
			List<LeaderboardEntry_t> board;
			if (name == null || !leaderboards.TryGetValue(name, out board))
				return null;
			CSteamID local = SteamUser.GetSteamID();
			List<LeaderboardEntry_t> rows = new List<LeaderboardEntry_t>();
			for (int i = 0; i < board.Count; i++)
			{
				LeaderboardEntry_t entry = board[i];
				entry.m_nGlobalRank = i + 1;
				if (request != ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends || entry.m_steamIDUser == local || SteamFriends.HasFriend(entry.m_steamIDUser))
					rows.Add(entry);
			}
			if (request == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser)
			{
				int mine = rows.FindIndex(e => e.m_steamIDUser == local) + 1;
				if (mine == 0)
					return new LeaderboardEntry_t[0];
				start += mine;
				end += mine;
			}
			List<LeaderboardEntry_t> found = new List<LeaderboardEntry_t>();
			for (int position = Math.Max(start, 1); position <= Math.Min(end, rows.Count); position++)
				found.Add(rows[position - 1]);
			return found.ToArray();
		}
	}
}
