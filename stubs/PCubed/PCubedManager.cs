// Stand-in for the PCubed SDK: the component that connects the client to the game server.
using System;
using System.Collections.Generic;
using MelriLor.Core;
using UnityEngine;

namespace MelriLor.PCubed
{
	public class PCubedManager : MonoBehaviour, IRequestErrorHandler
	{
		public event Action<PCubedManager, bool> ReadyStateChanged;

		readonly Dictionary<Error, List<Action<Request>>> m_errorHandlers = new Dictionary<Error, List<Action<Request>>>();
		bool m_connected;

		public bool IsReady { get; private set; }

		public T GetService<T>() where T : class
		{
			return CoreObjectManager.ServiceManager.GetService<T>();
		}

		// Connected, the manager is ready whenever the network is online.
		public void Connect(ConnectionConfig config)
		{
			if (!m_connected)
			{
				m_connected = true;
				NetworkState.NetworkStateChanged += OnNetworkStateChanged;
			}
			NextFrame.Post(() => OnNetworkStateChanged(NetworkState.CurrentState));
		}

		public void AddErrorHandler(Error error, Action<Request> handler)
		{
			if (!m_errorHandlers.ContainsKey(error))
			{
				m_errorHandlers[error] = new List<Action<Request>>();
			}
			m_errorHandlers[error].Add(handler);
		}

		internal void OnRequestFailed(Request request)
		{
			List<Action<Request>> handlers;
			if (m_errorHandlers.TryGetValue(request.Status.PCubedError, out handlers))
			{
				foreach (Action<Request> handler in handlers.ToArray())
				{
					handler(request);
				}
			}
		}

		void Awake()
		{
			CoreObjectManager.Managers.Add(this);
		}

		void OnDestroy()
		{
			CoreObjectManager.Managers.Remove(this);
			NetworkState.NetworkStateChanged -= OnNetworkStateChanged;
		}

		void OnNetworkStateChanged(NetworkState.Status status)
		{
			bool ready = status == NetworkState.Status.Online;
			if (ready != IsReady && this != null)
			{
				IsReady = ready;
				if (ReadyStateChanged != null)
				{
					ReadyStateChanged(this, ready);
				}
			}
		}
	}
}
