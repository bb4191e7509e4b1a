// Stands in for the Steam client the Steamworks API talks to: its folder under the persistent data
// path, and the callbacks it posts, dispatched at the end of the frame.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Steamworks
{
	internal static class SteamClient
	{
		public const uint AppId = 480;

		private static readonly List<Action> s_pending = new List<Action>();

		static SteamClient()
		{
			PlayerLoop.FrameEnded += RunCallbacks;
			PlayerLoop.Resetting += s_pending.Clear;
		}

		public static string Folder
		{
			get { return Path.Combine(Application.persistentDataPath, "Steam"); }
		}

		public static ulong GameID
		{
			get { return (ulong)new CGameID(AppId); }
		}

		public static void Post<T>(T param)
		{
			s_pending.Add(() => Callback<T>.Dispatch(param));
		}

		private static void RunCallbacks()
		{
			Action[] callbacks = s_pending.ToArray();
			s_pending.Clear();
			foreach (Action callback in callbacks)
			{
				callback();
			}
		}
	}
}
