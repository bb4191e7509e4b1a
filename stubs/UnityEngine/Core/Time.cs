// Stand-in for UnityEngine.Time: frame times advanced by the PlayerLoop with its fixed frame time.
namespace UnityEngine
{
	public static class Time
	{
		internal static double s_time, s_unscaledTime;
		static float s_deltaTime, s_unscaledDeltaTime, s_timeScale = 1f, s_fixedDeltaTime = 0.02f;

		public static float deltaTime { get { return PlayerLoop.InFixedStep ? s_fixedDeltaTime : s_deltaTime; } }
		public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
		public static float time { get { return (float)s_time; } }
		public static float unscaledTime { get { return (float)s_unscaledTime; } }
		public static float realtimeSinceStartup { get { return (float)s_unscaledTime; } }
		public static int frameCount { get; private set; }
		public static float fixedDeltaTime { get { return s_fixedDeltaTime; } set { s_fixedDeltaTime = Mathf.Max(value, 0.0001f); } }

		public static float timeScale
		{
			get { return s_timeScale; }
			set
			{
				if (value < 0f)
					Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100.");
				else
					s_timeScale = Mathf.Min(value, 100f);
			}
		}

		internal static void Advance(float frameTime)
		{
			frameCount++;
			s_unscaledDeltaTime = frameTime;
			s_deltaTime = frameTime * s_timeScale;
			s_time += s_deltaTime;
			s_unscaledTime += frameTime;
		}

		internal static void Reset()
		{
			s_time = s_unscaledTime = 0;
			s_deltaTime = s_unscaledDeltaTime = 0f;
			s_timeScale = 1f;
			s_fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}
}
