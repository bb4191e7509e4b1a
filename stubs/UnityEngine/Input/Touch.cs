// Stand-in for UnityEngine.Touch: one finger on the screen, with its pressure.
namespace UnityEngine
{
	public struct Touch
	{
		public Vector2 position { get; set; }
		public float pressure { get; set; }
		public float maximumPossiblePressure { get; set; }
	}
}
