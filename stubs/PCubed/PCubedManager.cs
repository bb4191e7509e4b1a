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

		public bool IsReady { get; private set; }

		public T GetService<T>() where T : class
		{
			return CoreObjectManager.ServiceManager.GetService<T>();
		}

		// The connection is the client's, shared by every manager: each is ready while connected and online.
		public void Connect(ConnectionConfig config)
		{
			CoreObjectManager.Connect();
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

		internal void UpdateReady()
		{
			bool ready = CoreObjectManager.IsConnected && NetworkState.IsOnline;
			if (ready != IsReady && this != null)
			{
				IsReady = ready;
				if (ReadyStateChanged != null)
				{
					ReadyStateChanged(this, ready);
				}
			}
		}

		void Awake()
		{
			CoreObjectManager.Managers.Add(this);
			NextFrame.Post(UpdateReady);
		}

		void OnDestroy()
		{
			CoreObjectManager.Managers.Remove(this);
		}
	}
}
