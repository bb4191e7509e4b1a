// Stand-in for the PCubed SDK: the logged-in user, logout and alias changes.
using System;

namespace MelriLor.PCubed.Services
{
	public class UserService
	{
		readonly Server m_server;

		internal UserService(Server server)
		{
			m_server = server;
		}

		public event Action<User> LoginChanged;
		public event Action<User> UserModified;

		public User CurrentUser { get; private set; }

		public bool IsCurrentUserAuthenticated
		{
			get { return CurrentUser != null && CurrentUser.IsAuthenticated; }
		}

		public void Logout()
		{
			SetCurrentUser(null);
		}

		public void ChangeCurrentUserAlias(string alias, Action<bool, User, RequestStatus> done)
		{
			Error error = CoreObjectManager.Check(true);
			User user = error == Error.NoError ? m_server.SetAlias(CurrentUser.PCubedID, alias) : null;
			CoreObjectManager.Answer(error, status =>
			{
				if (user != null)
				{
					CurrentUser = user;
					if (UserModified != null)
					{
						UserModified(user);
					}
				}
				done(user != null, user, status);
			});
		}

		internal void SetCurrentUser(User user)
		{
			CurrentUser = user;
			if (LoginChanged != null)
			{
				LoginChanged(user);
			}
		}
	}
}
