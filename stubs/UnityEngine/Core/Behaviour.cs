// Stand-in for UnityEngine.Behaviour: a component that can be enabled and disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		internal bool m_activeEnabled;  // what the behaviour was last told: active in the hierarchy and enabled

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (m_gameObject != null)
					Refresh();
			}
		}

		public bool isActiveAndEnabled { get { return m_activeEnabled; } }

		internal virtual void Refresh()
		{
			bool now = !m_destroyed && m_gameObject.activeInHierarchy && m_Enabled;
			if (now == m_activeEnabled)
				return;
			m_activeEnabled = now;
			if (now)
				OnBecameEnabled();
			else
				OnBecameDisabled();
		}

		internal virtual void OnBecameEnabled() { }
		internal virtual void OnBecameDisabled() { }

		internal override void SendDestroyMessages()
		{
			if (m_activeEnabled)
			{
				m_activeEnabled = false;
				OnBecameDisabled();
			}
		}
	}
}
