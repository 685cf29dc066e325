// Stands in for the Steamworks (Steam client) API: the client, its one signed-in local user and the users it knows by name.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	/// <summary>The client. Nothing is sent anywhere: users, stats, achievements and leaderboards live in memory for the run.</summary>
	public static class SteamAPI
	{
		/// <summary>Set by the host: false plays a machine with no Steam client running, so Init fails.</summary>
		public static bool ClientRunning = true;

		public static bool Init()
		{
			return ClientRunning;
		}

		/// <summary>For the host between two runs: forgets every user, stat, achievement and leaderboard, and signs in a
		/// new local user under the given name (the machine's user name when none is given).</summary>
		public static void Reset(string localUserName = null)
		{
			ClientRunning = true;
			SteamFriends.Clear(localUserName ?? Environment.UserName);
			SteamUserStats.Clear();
		}
	}

	public static class SteamUser
	{
		/// <summary>The signed-in local user.</summary>
		public static CSteamID GetSteamID()
		{
			return SteamFriends.localUser;
		}
	}

	/// <summary>Every user the client knows, with a name; some are the local user's friends.</summary>
	public static class SteamFriends
	{
		static readonly Dictionary<CSteamID, string> names = new Dictionary<CSteamID, string>();
		static readonly HashSet<CSteamID> friends = new HashSet<CSteamID>();
		static ulong lastID;
		internal static CSteamID localUser;

		static SteamFriends()
		{
			Clear(Environment.UserName);
		}

		internal static void Clear(string localUserName)
		{
			names.Clear();
			friends.Clear();
			lastID = 0;
			localUser = AddUser(localUserName, false);
		}

		/// <summary>For the host: another user, with a name and a new id, a friend of the local user or not.</summary>
		public static CSteamID AddUser(string name, bool isFriend)
		{
			CSteamID id = new CSteamID(++lastID);
			names[id] = name;
			if (isFriend)
				friends.Add(id);
			return id;
		}

		internal static bool HasFriend(CSteamID id)
		{
			return friends.Contains(id);
		}

		/// <summary>The name of any known user, the local user included; empty for an unknown id.</summary>
		public static string GetFriendPersonaName(CSteamID id)
		{
			string name;
			return names.TryGetValue(id, out name) ? name : "";
		}
	}
}
