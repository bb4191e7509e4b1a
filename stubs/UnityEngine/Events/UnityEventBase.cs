// Stand-in for UnityEngine.Events.UnityEventBase: the listeners of an event, in the order they were added.
// There is no inspector here, so the "persistent" listeners are the added ones.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public abstract class UnityEventBase
	{
		class Listener
		{
			public Delegate Call;
			public UnityEventCallState State = UnityEventCallState.RuntimeOnly;
		}

		readonly List<Listener> m_listeners = new List<Listener>();

		protected void AddCall(Delegate call) { m_listeners.Add(new Listener { Call = call }); }

		protected void RemoveCall(Delegate call)
		{
			int i = m_listeners.FindIndex(l => l.Call.Equals(call));
			if (i >= 0)
				m_listeners.RemoveAt(i);
		}

		protected void InvokeCalls(Action<Delegate> invoke)
		{
			foreach (Listener l in m_listeners.ToArray())
				if (l.State != UnityEventCallState.Off)
					invoke(l.Call);
		}

		public void RemoveAllListeners() { m_listeners.Clear(); }

		public int GetPersistentEventCount() { return m_listeners.Count; }
		public Object GetPersistentTarget(int index) { return m_listeners[index].Call.Target as Object; }
		public string GetPersistentMethodName(int index) { return m_listeners[index].Call.Method.Name; }
		public void SetPersistentListenerState(int index, UnityEventCallState state) { m_listeners[index].State = state; }
	}
}
