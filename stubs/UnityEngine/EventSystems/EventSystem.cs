// Stand-in for UnityEngine.EventSystems.EventSystem: the UI selection. There is no pointer, so nothing is ever under it.
namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		static EventSystem s_current;
		GameObject m_currentSelected;

		public GameObject firstSelectedGameObject;
		public bool sendNavigationEvents = true;

		// The enabled event system; one is made when the scene has none.
		public static EventSystem current
		{
			get
			{
				if (s_current == null || !s_current.isActiveAndEnabled)
				{
					EventSystem found = FindObjectOfType<EventSystem>();
					s_current = found != null && found.isActiveAndEnabled ? found : new GameObject("EventSystem").AddComponent<EventSystem>();
				}
				return s_current;
			}
			set { s_current = value; }
		}

		public GameObject currentSelectedGameObject { get { return m_currentSelected; } }
		public bool alreadySelecting { get; private set; }

		protected override void OnEnable()
		{
			base.OnEnable();
			if (s_current == null || !s_current.isActiveAndEnabled)
				s_current = this;
		}

		protected override void Start()
		{
			base.Start();
			if (m_currentSelected == null && firstSelectedGameObject != null)
				SetSelectedGameObject(firstSelectedGameObject);
		}

		public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }

		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (alreadySelecting)
			{
				Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
				return;
			}
			if (selected == m_currentSelected)
				return;
			alreadySelecting = true;
			ExecuteEvents.Execute<IDeselectHandler>(m_currentSelected, pointer, (h, d) => h.OnDeselect(d));
			m_currentSelected = selected;
			ExecuteEvents.Execute<ISelectHandler>(m_currentSelected, pointer, (h, d) => h.OnSelect(d));
			alreadySelecting = false;
		}

		public bool IsPointerOverGameObject() { return false; }
	}
}
