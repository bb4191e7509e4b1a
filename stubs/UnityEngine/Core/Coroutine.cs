// Stand-in for UnityEngine.Coroutine, with the scheduler that resumes coroutines in the player loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal enum Phase { Update, FixedUpdate, EndOfFrame }

		static readonly List<Coroutine> s_running = new List<Coroutine>();

		internal readonly MonoBehaviour m_owner;
		internal readonly IEnumerator m_routine;
		internal bool m_done;
		Phase m_phase;
		double m_resumeTime = double.MinValue;
		bool m_realtime;
		Coroutine m_child;
		AsyncOperation m_operation;

		Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_owner = owner;
			m_routine = routine;
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine(owner, routine);
			owner.m_coroutines.Add(c);
			s_running.Add(c);
			c.Advance();
			return c;
		}

		internal void Stop()
		{
			m_done = true;
			m_owner.m_coroutines.Remove(this);
		}

		// Runs the routine to its next yield and notes what it waits for.
		void Advance()
		{
			while (!m_done)
			{
				bool more;
				try
				{
					more = m_routine.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e, m_owner);
					more = false;
				}
				if (!more || m_done)
				{
					Stop();
					return;
				}
				object wait = m_routine.Current;
				m_phase = Phase.Update;
				m_resumeTime = double.MinValue;
				m_child = null;
				m_operation = null;
				if (wait is WaitForSeconds)
					m_resumeTime = Time.s_time + ((WaitForSeconds)wait).m_seconds;
				else if (wait is WaitForSecondsRealtime)
				{
					m_realtime = true;
					m_resumeTime = Time.s_unscaledTime + ((WaitForSecondsRealtime)wait).m_seconds;
				}
				else if (wait is WaitForFixedUpdate)
					m_phase = Phase.FixedUpdate;
				else if (wait is WaitForEndOfFrame)
					m_phase = Phase.EndOfFrame;
				else if (wait is Coroutine)
					m_child = (Coroutine)wait;
				else if (wait is AsyncOperation)
					m_operation = (AsyncOperation)wait;
				else if (wait is IEnumerator)
					m_child = Start(m_owner, (IEnumerator)wait);
				if (m_child != null && m_child.m_done || m_operation != null && m_operation.isDone)
					continue;
				return;
			}
		}

		bool Ready
		{
			get
			{
				if (m_child != null)
					return m_child.m_done;
				if (m_operation != null)
					return m_operation.isDone;
				return (m_realtime ? Time.s_unscaledTime : Time.s_time) >= m_resumeTime - 1e-6;
			}
		}

		// Resumes the coroutines of this phase that are ready; one whose nested routine ends in this pass resumes in it too.
		internal static void Resume(Phase phase)
		{
			HashSet<Coroutine> resumed = new HashSet<Coroutine>();
			bool progressed = true;
			while (progressed)
			{
				progressed = false;
				foreach (Coroutine c in s_running.ToArray())
				{
					if (c.m_done || resumed.Contains(c))
						continue;
					if (c.m_owner.m_destroyed || !c.m_owner.gameObject.activeInHierarchy)
						c.Stop();
					else if (c.m_phase == phase && c.Ready)
					{
						resumed.Add(c);
						c.m_realtime = false;
						c.Advance();
						progressed = true;
					}
				}
			}
			s_running.RemoveAll(c => c.m_done);
		}

		internal static void Clear() { s_running.Clear(); }
	}
}
