// Stand-in for the PCubed SDK: keeps a copy of the user's saved data (the key-value store) on the server and reads it back.
using System;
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

		// The saved key-value store, each value with its type; success is false when nothing is saved.
		public void Retrieve(Action<bool, Dictionary<string, KeyValue>, RequestStatus> done)
		{
			Error error = CoreObjectManager.Check(true);
			Dictionary<string, object> data = error == Error.NoError ? m_server.LoadCloudSave(CoreObjectManager.ServiceManager.GetService<UserService>().CurrentUser.PCubedID) : null;
			CoreObjectManager.Answer(error, status => done(data != null, data == null ? null : data.ToDictionary(pair => pair.Key, pair => KeyValue.FromData(pair.Value)), status));
		}

		static Dictionary<string, object> Snapshot()
		{
			return KeyValueStorage.GetKeySpace().ToDictionary(pair => pair.Key, pair => (object)pair.Value.ToData());
		}
	}
}
