// Stand-in for the PCubed SDK: keeps a copy of the user's saved data (the key-value store) on the server.
using System.Collections.Generic;
using System.Linq;
using MelriLor.Core.Storage;

namespace MelriLor.PCubed.Services
{
	public class CloudSaveService
	{
		readonly Server m_server;

		internal CloudSaveService(Server server)
		{
			m_server = server;
		}

		public void Synchronise()
		{
			Error error = CoreObjectManager.Check(true);
			if (error == Error.NoError)
			{
				m_server.StoreCloudSave(CoreObjectManager.ServiceManager.GetService<UserService>().CurrentUser.PCubedID, Snapshot());
			}
			CoreObjectManager.Answer(error, status => { });
		}

		static Dictionary<string, object> Snapshot()
		{
			return KeyValueStorage.GetKeySpace().ToDictionary(pair => pair.Key, pair => (object)pair.Value.ToData());
		}
	}
}
