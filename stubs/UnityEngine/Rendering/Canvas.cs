// Stand-in for UnityEngine.Canvas: keeps its settings; draws nothing.
namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode;
		public Camera worldCamera;
		public int sortingOrder;
	}
}
