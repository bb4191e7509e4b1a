// Stands in for Steamworks.NET's SteamUserStats: the user's stats and achievements, kept by the
// stand-in client in a file under the persistent data path and answered through callbacks.
using System.Collections.Generic;
using System.IO;

namespace Steamworks
{
	public static class SteamUserStats
	{
		private static readonly Dictionary<string, int> s_stats = new Dictionary<string, int>();
		private static readonly HashSet<string> s_achieved = new HashSet<string>();
		private static readonly List<string> s_newlyAchieved = new List<string>();
		private static bool s_received;

		static SteamUserStats()
		{
			UnityEngine.PlayerLoop.Resetting += Clear;
		}

		private static string StatsFile
		{
			get { return Path.Combine(SteamClient.Folder, "UserStats.txt"); }
		}

		public static bool RequestCurrentStats()
		{
			if (!SteamManager.Initialized)
				return false;

			Clear();
			if (File.Exists(StatsFile))
			{
				foreach (string line in File.ReadAllLines(StatsFile))
				{
					string[] cells = line.Split('\t');
					if (cells[0] == "stat")
						s_stats[cells[1]] = int.Parse(cells[2]);
					else if (cells[0] == "achievement")
						s_achieved.Add(cells[1]);
				}
			}
			s_received = true;
			SteamClient.Post(new UserStatsReceived_t { m_nGameID = SteamClient.GameID, m_eResult = EResult.k_EResultOK });
			return true;
		}

		public static bool SetStat(string pchName, int nData)
		{
			if (!s_received)
				return false;
			s_stats[pchName] = nData;
			return true;
		}

		public static bool SetAchievement(string pchName)
		{
			if (!s_received)
				return false;
			if (s_achieved.Add(pchName))
				s_newlyAchieved.Add(pchName);
			return true;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = s_received && s_achieved.Contains(pchName);
			return s_received;
		}

		public static bool StoreStats()
		{
			if (!s_received)
				return false;

			var lines = new List<string>();
			foreach (KeyValuePair<string, int> stat in s_stats)
				lines.Add("stat\t" + stat.Key + "\t" + stat.Value);
			foreach (string achievement in s_achieved)
				lines.Add("achievement\t" + achievement);
			Directory.CreateDirectory(SteamClient.Folder);
			File.WriteAllLines(StatsFile, lines);

			SteamClient.Post(new UserStatsStored_t { m_nGameID = SteamClient.GameID, m_eResult = EResult.k_EResultOK });
			foreach (string achievement in s_newlyAchieved)
				SteamClient.Post(new UserAchievementStored_t { m_nGameID = SteamClient.GameID, m_rgchAchievementName = achievement });
			s_newlyAchieved.Clear();
			return true;
		}

		private static void Clear()
		{
			s_stats.Clear();
			s_achieved.Clear();
			s_newlyAchieved.Clear();
			s_received = false;
		}
	}
}
