// Stand-in for UnityEngine.EventSystems.BaseEventData.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		readonly EventSystem m_eventSystem;

		public BaseEventData(EventSystem eventSystem) { m_eventSystem = eventSystem; }

		public GameObject selectedObject
		{
			get { return m_eventSystem.currentSelectedGameObject; }
			set { m_eventSystem.SetSelectedGameObject(value, this); }
		}
	}
}
