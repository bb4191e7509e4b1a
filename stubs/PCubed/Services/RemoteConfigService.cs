// Stand-in for the PCubed SDK: the remote configs the server publishes.
using System;
using System.Collections.Generic;

namespace MelriLor.PCubed.Services
{
	public class RemoteConfigService
	{
		readonly Server m_server;
		Dictionary<string, RemoteConfigResource> m_resources = new Dictionary<string, RemoteConfigResource>();

		internal RemoteConfigService(Server server)
		{
			m_server = server;
		}

		public int AppVersionForConfigs { get; set; }
		public bool ConfigLoadedFromServer { get; private set; }

		public IDictionary<string, RemoteConfigResource> Resources
		{
			get { return m_resources; }
		}

		public RemoteConfigResource GetResource(string name)
		{
			RemoteConfigResource resource;
			return m_resources.TryGetValue(name, out resource) ? resource : null;
		}

		public AsyncPCubedOperation<bool> RequestLatestConfig(bool force, Action<bool> done = null)
		{
			AsyncPCubedOperation<bool> operation = new AsyncPCubedOperation<bool>();
			Error error = CoreObjectManager.Check(false);
			Dictionary<string, RemoteConfigResource> configs = error == Error.NoError ? m_server.GetConfigs() : null;
			CoreObjectManager.Answer(error, status =>
			{
				if (configs != null)
				{
					m_resources = configs;
					ConfigLoadedFromServer = true;
				}
				operation.Complete(configs != null);
				if (done != null)
				{
					done(configs != null);
				}
			});
			return operation;
		}
	}
}
