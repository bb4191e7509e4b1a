// Stand-in for the PCubed SDK's dispatcher: answers requests at the end of a frame of the player loop, after the caller has returned.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriLor.PCubed
{
	internal static class NextFrame
	{
		static List<Action> s_pending = new List<Action>();

		static NextFrame()
		{
			PlayerLoop.FrameEnded += Run;
			PlayerLoop.Resetting += () => s_pending.Clear();
		}

		public static void Post(Action action)
		{
			s_pending.Add(action);
		}

		static void Run()
		{
			List<Action> due = s_pending;
			s_pending = new List<Action>();
			foreach (Action action in due)
			{
				try
				{
					action();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}
}
