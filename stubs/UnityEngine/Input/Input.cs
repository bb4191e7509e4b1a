// Stand-in for UnityEngine.Input: keys and mouse buttons fed by the console start
// (SetKey holds or releases a key, PressKey taps it for one frame); no joysticks, no touches.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_tapped = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static int touchCount { get { return 0; } }

		public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static string[] GetJoystickNames() { return new string[0]; }

		// Holds (true) or releases (false) a key from the next frame on.
		public static void SetKey(KeyCode key, bool held)
		{
			if (held && s_held.Add(key))
				s_down.Add(key);
			else if (!held && s_held.Remove(key))
				s_up.Add(key);
		}

		// Down during the next frame, released after it.
		public static void PressKey(KeyCode key)
		{
			SetKey(key, true);
			s_tapped.Add(key);
		}

		static Input()
		{
			PlayerLoop.FrameEnded += EndFrame;
			PlayerLoop.Resetting += () => { s_held.Clear(); s_tapped.Clear(); EndFrame(); };
		}

		static void EndFrame()
		{
			s_down.Clear();
			s_up.Clear();
			foreach (KeyCode key in s_tapped)
				if (s_held.Remove(key))
					s_up.Add(key);
			s_tapped.Clear();
		}
	}
}
