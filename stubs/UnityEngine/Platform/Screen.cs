// Stand-in for UnityEngine.Screen: a 1920x1080 display.
namespace UnityEngine
{
	public static class Screen
	{
		static readonly Resolution[] s_resolutions =
		{
			new Resolution(1280, 720), new Resolution(1366, 768), new Resolution(1600, 900), new Resolution(1920, 1080)
		};
		static Resolution s_current;

		static Screen()
		{
			SetResolution(1920, 1080, true);
			PlayerLoop.Resetting += () => SetResolution(1920, 1080, true);
		}

		public static int width { get; private set; }
		public static int height { get; private set; }
		public static float dpi { get { return 96f; } }
		public static bool fullScreen { get; set; } = true;
		public static Resolution currentResolution { get { return s_current; } }
		public static Resolution[] resolutions { get { return (Resolution[])s_resolutions.Clone(); } }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
			s_current = new Resolution(width, height);
		}
	}
}
