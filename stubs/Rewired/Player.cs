// Stands in for Rewired's Player: the state of its actions, fed by the console start.
using System.Collections.Generic;

namespace Rewired
{
	public class Player
	{
		private readonly HashSet<string> m_held = new HashSet<string>();
		private readonly HashSet<string> m_down = new HashSet<string>();
		private readonly HashSet<string> m_pressed = new HashSet<string>();
		private readonly Dictionary<string, float> m_axes = new Dictionary<string, float>();

		public bool GetButton(string actionName)
		{
			return m_held.Contains(actionName);
		}

		public bool GetButtonDown(string actionName)
		{
			return m_down.Contains(actionName);
		}

		public float GetAxis(string actionName)
		{
			float value;
			return m_axes.TryGetValue(actionName, out value) ? value : 0f;
		}

		// Holds (or lets go of) a button; it is "down" for the frame it goes down.
		public void SetButton(string actionName, bool held)
		{
			if (held && m_held.Add(actionName))
			{
				m_down.Add(actionName);
			}
			else if (!held)
			{
				m_held.Remove(actionName);
			}
		}

		// Presses a button for one frame: down and held that frame, let go at its end.
		public void PressButton(string actionName)
		{
			SetButton(actionName, true);
			m_pressed.Add(actionName);
		}

		public void SetAxis(string actionName, float value)
		{
			m_axes[actionName] = value;
		}

		internal void EndFrame()
		{
			m_down.Clear();
			foreach (string actionName in m_pressed)
			{
				m_held.Remove(actionName);
			}
			m_pressed.Clear();
		}

		internal void Clear()
		{
			m_held.Clear();
			m_down.Clear();
			m_pressed.Clear();
			m_axes.Clear();
		}
	}
}
