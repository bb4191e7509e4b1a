// Stand-in for UnityEngine.Application: the platform and language the start sets, data folders, OpenURL (printed), Quit.
using System;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Application
	{
		static string s_persistentDataPath;

		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

		// A folder of our own: GAME_DATA_DIR if set, else one under the temp folder; created when first asked for.
		public static string persistentDataPath
		{
			get
			{
				if (s_persistentDataPath == null)
				{
					string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
					persistentDataPath = string.IsNullOrEmpty(dir) ? Path.Combine(Path.GetTempPath(), "ShipRunner") : dir;
				}
				return s_persistentDataPath;
			}
			set
			{
				Directory.CreateDirectory(value);
				s_persistentDataPath = value;
			}
		}

		// From the game assembly's product and version (the csproj's); the start may set them.
		public static string productName { get; set; } = typeof(Application).Assembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product;
		public static string version { get; set; } = typeof(Application).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion.Split('+')[0];

		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

		// Set by Quit; the start ends when it sees it.
		public static bool QuitRequested;

		public static void Quit() { QuitRequested = true; }

		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

		public static void LoadLevel(string name) { Debug.Log("LoadLevel: " + name); }

		internal static void Reset()
		{
			platform = RuntimePlatform.LinuxPlayer;
			systemLanguage = SystemLanguage.English;
			QuitRequested = false;
		}
	}
}
