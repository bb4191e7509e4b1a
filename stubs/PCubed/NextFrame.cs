// Stand-in for the PCubed SDK's dispatcher: answers requests on a later frame, from the player loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriLor.PCubed
{
	internal class NextFrame : MonoBehaviour
	{
		static NextFrame s_instance;

		List<Action> m_pending = new List<Action>();

		public static void Post(Action action)
		{
			if (s_instance == null)
			{
				s_instance = new GameObject("PCubed Dispatcher").AddComponent<NextFrame>();
			}
			s_instance.m_pending.Add(action);
		}

		void Update()
		{
			List<Action> due = m_pending;
			m_pending = new List<Action>();
			foreach (Action action in due)
			{
				try
				{
					action();
				}
				catch (Exception e)
				{
					MelriLor.Core.Log.Error(e.ToString());
				}
			}
		}
	}
}
