// Stand-in for UnityEngine.CanvasGroup: alpha and input switches of a UI subtree.
namespace UnityEngine
{
	public sealed class CanvasGroup : Component
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
		public bool ignoreParentGroups;
	}
}
