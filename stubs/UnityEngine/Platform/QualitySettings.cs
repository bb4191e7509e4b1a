// Stand-in for UnityEngine.QualitySettings: Unity's default quality levels.
namespace UnityEngine
{
	public static class QualitySettings
	{
		static readonly string[] s_names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int s_level = s_names.Length - 1;

		static QualitySettings()
		{
			PlayerLoop.Resetting += () => s_level = s_names.Length - 1;
		}

		public static string[] names { get { return (string[])s_names.Clone(); } }
		public static ColorSpace activeColorSpace { get; set; } = ColorSpace.Linear;

		public static int GetQualityLevel() { return s_level; }
		public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_level = Mathf.Clamp(index, 0, s_names.Length - 1); }
		public static void IncreaseLevel() { SetQualityLevel(s_level + 1); }
		public static void DecreaseLevel() { SetQualityLevel(s_level - 1); }
	}
}
