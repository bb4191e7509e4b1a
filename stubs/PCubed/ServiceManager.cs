// Stand-in for the PCubed SDK: holds the client's services for one game server.
using System;
using System.Collections.Generic;
using MelriLor.PCubed.Services;

namespace MelriLor.PCubed
{
	public class ServiceManager
	{
		readonly Dictionary<Type, object> m_services = new Dictionary<Type, object>();

		internal ServiceManager(Server server)
		{
			Server = server;
			Add(new UserService(server));
			Add(new TimeService());
			Add(new MessagingService(server));
			Add(new CloudSaveService(server));
			Add(new LeaderboardService(server));
			Add(new RemoteConfigService(server));
			Add(new RewardService(server));
		}

		internal Server Server { get; private set; }

		public T GetService<T>() where T : class
		{
			object service;
			return m_services.TryGetValue(typeof(T), out service) ? (T)service : null;
		}

		void Add(object service)
		{
			m_services[service.GetType()] = service;
		}
	}
}
