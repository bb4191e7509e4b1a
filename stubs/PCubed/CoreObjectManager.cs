// Stand-in for the PCubed SDK: the client's shared objects, and how requests are answered.
using System;
using System.Collections.Generic;
using MelriLor.Core;
using MelriLor.PCubed.Services;

namespace MelriLor.PCubed
{
	public static class CoreObjectManager
	{
		static ServiceManager s_serviceManager;
		static bool s_connected;
		internal static readonly List<PCubedManager> Managers = new List<PCubedManager>();

		public static readonly ServerConnection ServerConnection = new ServerConnection();
		public static readonly Downloader Downloader = new Downloader();

		static CoreObjectManager()
		{
			NetworkState.NetworkStateChanged += status => UpdateManagers();
			UnityEngine.PlayerLoop.Resetting += () => s_connected = false;
		}

		internal static bool IsConnected
		{
			get { return s_connected; }
		}

		internal static void Connect()
		{
			s_connected = true;
			NextFrame.Post(UpdateManagers);
		}

		static void UpdateManagers()
		{
			foreach (PCubedManager manager in Managers.ToArray())
			{
				manager.UpdateReady();
			}
		}

		// The services belong to the server of the current data folder.
		public static ServiceManager ServiceManager
		{
			get
			{
				Server server = Server.Current;
				if (s_serviceManager == null || s_serviceManager.Server != server)
				{
					s_serviceManager = new ServiceManager(server);
				}
				return s_serviceManager;
			}
		}

		// Why a request cannot reach the server: no network, or (where a session is needed) nobody logged in.
		internal static Error Check(bool needsSession)
		{
			if (NetworkState.CurrentState == NetworkState.Status.Offline)
			{
				return Error.PCubedTimeOut;
			}
			if (needsSession && !ServiceManager.GetService<UserService>().IsCurrentUserAuthenticated)
			{
				return Error.InvalidSession;
			}
			return Error.NoError;
		}

		// Answers a request at the end of the frame; a failed one goes to the error handlers first.
		internal static void Answer(Error error, Action<RequestStatus> answer)
		{
			NextFrame.Post(() =>
			{
				RequestStatus status = new RequestStatus(error);
				if (error != Error.NoError)
				{
					Log.Warning("PCubed: request failed: " + error);
					foreach (PCubedManager manager in Managers.ToArray())
					{
						manager.OnRequestFailed(new Request(status));
					}
				}
				answer(status);
			});
		}
	}
}
