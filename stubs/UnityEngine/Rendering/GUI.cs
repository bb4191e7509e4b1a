// Stand-in for UnityEngine.GUI (the immediate-mode interface): draws nothing.
namespace UnityEngine
{
	public class GUI
	{
		public static void Label(Rect position, string text) { }
	}
}
