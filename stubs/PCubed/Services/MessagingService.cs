// Stand-in for the PCubed SDK: the user's messages on the game server.
using System;
using System.Collections.Generic;

namespace MelriLor.PCubed.Services
{
	public class MessagingService
	{
		readonly Server m_server;

		internal MessagingService(Server server)
		{
			m_server = server;
			Messages = new List<Message>();
		}

		public IList<Message> Messages { get; private set; }

		public void RefreshMessages(Action<bool> done)
		{
			Error error = CoreObjectManager.Check(true);
			IList<Message> messages = error == Error.NoError ? m_server.GetMessages(CurrentUserID) : null;
			CoreObjectManager.Answer(error, status =>
			{
				if (messages != null)
				{
					Messages = messages;
				}
				if (done != null)
				{
					done(messages != null);
				}
			});
		}

		public void MarkMessageRead(Message message, Action<bool> done)
		{
			Error error = CoreObjectManager.Check(true);
			if (error == Error.NoError)
			{
				m_server.MarkRead(CurrentUserID, message.GUID);
			}
			CoreObjectManager.Answer(error, status =>
			{
				if (done != null)
				{
					done(error == Error.NoError);
				}
			});
		}

		static long CurrentUserID
		{
			get { return CoreObjectManager.ServiceManager.GetService<UserService>().CurrentUser.PCubedID; }
		}
	}
}
