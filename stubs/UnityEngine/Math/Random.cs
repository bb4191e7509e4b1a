// Stand-in for UnityEngine.Random: one shared System.Random.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_random = new System.Random();

		public static void InitState(int seed) { s_random = new System.Random(seed); }

		public static float value { get { return (float)s_random.NextDouble(); } }

		// min inclusive, max exclusive (min when max <= min), as Unity.
		public static int Range(int min, int max) { return max <= min ? min : s_random.Next(min, max); }

		// Both ends inclusive; mixed so huge ranges do not overflow.
		public static float Range(float min, float max)
		{
			float t = (float)(s_random.Next(0, (1 << 24) + 1) / (double)(1 << 24));
			return min * (1f - t) + max * t;
		}
	}
}
