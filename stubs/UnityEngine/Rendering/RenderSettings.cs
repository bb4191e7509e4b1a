// Stand-in for UnityEngine.RenderSettings: the scene's lighting and fog values.
namespace UnityEngine
{
	public static class RenderSettings
	{
		public static Color ambientSkyColor = new Color(0.212f, 0.227f, 0.259f, 1f);
		public static float ambientIntensity = 1f;
		public static bool fog;
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static float fogDensity = 0.01f;
		public static float fogStartDistance;
		public static float fogEndDistance = 300f;
	}
}
