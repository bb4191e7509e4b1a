// Stand-in for UnityEngine.MonoBehaviour: script messages, coroutines and Invoke.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken;
		internal bool m_started;
		internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

		internal override void Refresh()
		{
			if (!m_awoken && !m_destroyed && m_gameObject.activeInHierarchy)
			{
				m_awoken = true;
				Messages.Send(this, "Awake");
			}
			if (!m_destroyed && !m_gameObject.activeInHierarchy)
				StopAllCoroutines();
			base.Refresh();
		}

		internal override void OnBecameEnabled()
		{
			Messages.Send(this, "OnEnable");
			if (!m_started)
				PlayerLoop.QueueStart(this);
		}

		internal override void OnBecameDisabled() { Messages.Send(this, "OnDisable"); }

		internal override void SendDestroyMessages()
		{
			base.SendDestroyMessages();
			if (m_awoken)
				Messages.Send(this, "OnDestroy");
			StopAllCoroutines();
			CancelInvoke();
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutine.Start(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
				routine.Stop();
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in m_coroutines.ToArray())
				if (c.m_routine == routine)
					c.Stop();
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in m_coroutines.ToArray())
				c.Stop();
		}

		public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { PlayerLoop.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { PlayerLoop.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { PlayerLoop.CancelInvoke(this, methodName); }
		public bool IsInvoking() { return PlayerLoop.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return PlayerLoop.IsInvoking(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}
}
