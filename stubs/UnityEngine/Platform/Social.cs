// Stand-in for UnityEngine.Social: the platform's game services (Game Center, Google Play Games), which are not rebuilt.
// The local user signs in; the progress reported for each achievement (the highest) is kept in Social.txt under the
// persistent data folder; ShowAchievementsUI prints each reported achievement with its progress.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Social
	{
		static Social()
		{
			PlayerLoop.Resetting += () => localUser.authenticated = false;
		}

		public static readonly SocialPlatforms.LocalUser localUser = new SocialPlatforms.LocalUser();

		static string ProgressFile
		{
			get { return Path.Combine(Application.persistentDataPath, "Social.txt"); }
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (localUser.authenticated)
			{
				Dictionary<string, double> reported = Reported();
				double kept;
				reported[achievementID] = reported.TryGetValue(achievementID, out kept) ? Math.Max(kept, progress) : progress;
				List<string> lines = new List<string>();
				foreach (KeyValuePair<string, double> achievement in reported)
					lines.Add(achievement.Key + "\t" + achievement.Value.ToString(CultureInfo.InvariantCulture));
				File.WriteAllLines(ProgressFile, lines);
			}
			callback(localUser.authenticated);
		}

		public static void ShowAchievementsUI()
		{
			Console.WriteLine("Social: achievements");
			foreach (KeyValuePair<string, double> achievement in Reported())
				Console.WriteLine("  " + achievement.Key + ": " + achievement.Value.ToString("0.#", CultureInfo.InvariantCulture) + "%");
		}

		static Dictionary<string, double> Reported()
		{
			Dictionary<string, double> reported = new Dictionary<string, double>();
			if (File.Exists(ProgressFile))
				foreach (string line in File.ReadAllLines(ProgressFile))
					reported[line.Split('\t')[0]] = double.Parse(line.Split('\t')[1], CultureInfo.InvariantCulture);
			return reported;
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public class LocalUser
	{
		internal bool authenticated;

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			callback(true);
		}
	}
}
