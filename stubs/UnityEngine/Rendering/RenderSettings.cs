// Stand-in for UnityEngine.RenderSettings: the scene's lighting and fog values.
namespace UnityEngine
{
	public static class RenderSettings
	{
		public static Color ambientSkyColor;
		public static float ambientIntensity;
		public static bool fog;
		public static FogMode fogMode;
		public static Color fogColor;
		public static float fogDensity;
		public static float fogStartDistance;
		public static float fogEndDistance;

		static RenderSettings()
		{
			Defaults();
			PlayerLoop.Resetting += Defaults;
		}

		static void Defaults()
		{
			ambientSkyColor = new Color(0.212f, 0.227f, 0.259f, 1f);
			ambientIntensity = 1f;
			fog = false;
			fogMode = FogMode.ExponentialSquared;
			fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
			fogDensity = 0.01f;
			fogStartDistance = 0f;
			fogEndDistance = 300f;
		}
	}
}
