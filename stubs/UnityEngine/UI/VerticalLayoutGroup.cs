// Stand-in for UnityEngine.UI.VerticalLayoutGroup.
namespace UnityEngine.UI
{
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}
}
