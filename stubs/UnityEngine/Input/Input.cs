// Stand-in for UnityEngine.Input: keys, mouse buttons and one touch fed by the console start
// (SetKey holds or releases a key, PressKey taps it for one frame, SetTouch/ReleaseTouch a finger); no joysticks.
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
		static Touch? s_touch;

		public static int touchCount { get { return s_touch.HasValue ? 1 : 0; } }
		public static bool touchPressureSupported { get { return true; } }  // the start's finger has a pressure

		public static Touch GetTouch(int index)
		{
			if (index != 0 || !s_touch.HasValue)
				throw new System.ArgumentException("Index out of bounds.");
			return s_touch.Value;
		}

		// Puts (or moves) a finger on the screen with a pressure from 0 to 1, held until ReleaseTouch.
		public static void SetTouch(Vector2 position, float pressure)
		{
			s_touch = new Touch { position = position, pressure = pressure, maximumPossiblePressure = 1f };
		}

		public static void ReleaseTouch() { s_touch = null; }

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
			PlayerLoop.Resetting += () => { s_held.Clear(); s_tapped.Clear(); s_touch = null; EndFrame(); };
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
