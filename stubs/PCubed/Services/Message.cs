// Stand-in for the PCubed SDK: a message the game server sends to the user.
using System.Collections.Generic;

namespace MelriLor.PCubed.Services
{
	public class Message
	{
		internal Message(string guid, int type, IDictionary<string, object> data, IDictionary<string, object> payload, long expiryTime)
		{
			GUID = guid;
			Type = type;
			Data = data;
			PayloadDescription = payload != null ? PayloadDescription.CreateFromDataTree(payload) : null;
			ExpiryTime = expiryTime;
		}

		public string GUID { get; private set; }
		public int Type { get; private set; }
		public IDictionary<string, object> Data { get; private set; }
		public PayloadDescription PayloadDescription { get; private set; }
		public long ExpiryTime { get; private set; }
	}
}
