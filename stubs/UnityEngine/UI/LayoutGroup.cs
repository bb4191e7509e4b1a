// Stand-in for UnityEngine.UI.LayoutGroup: lays nothing out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class LayoutGroup : UIBehaviour
	{
	}
}
