// Stand-in for the PCubed SDK: the login tasks.
using System;
using MelriLor.Core;
using MelriLor.PCubed.AppIntegration;
using MelriLor.PCubed.Services;

namespace MelriLor.PCubed.Tasks
{
	public static class UserLoginTaskMachineFactory
	{
		// Logs in as the stored user (metadata "user", by any of its sign-in services), or as a new anonymous user.
		public static ServerTaskMachine CreateAutoLogin()
		{
			return new ServerTaskMachine((machine, finish) =>
			{
				if (CoreObjectManager.Check(false) != Error.NoError)
				{
					finish(null);
					return;
				}
				Server server = CoreObjectManager.ServiceManager.Server;
				object stored;
				if (!machine.MachineMetaData.TryGetValue("user", out stored))
				{
					string guid = Guid.NewGuid().ToString();
					finish(server.Login(User.AnonymousType, guid, guid));
					return;
				}
				User user = null;
				foreach (UserAuthService auth in ((User)stored).AllAuthServices)
				{
					user = user ?? server.Login(auth.Type, auth.ID, auth.Token);
				}
				finish(user);
			});
		}

		// Signs the logged-in user in with another service (metadata "service"), through its AuthServiceHandler.
		public static ServerTaskMachine CreateSignInWith()
		{
			return new ServerTaskMachine((machine, finish) =>
			{
				object service;
				machine.MachineMetaData.TryGetValue("service", out service);
				AuthServiceHandler handler = AuthServiceManager.Instance.GetAuthService(service as string);
				if (handler == null || CoreObjectManager.Check(true) != Error.NoError)
				{
					Log.Warning("PCubed: cannot sign in with " + service);
					finish(null);
					return;
				}
				long userId = CoreObjectManager.ServiceManager.GetService<UserService>().CurrentUser.PCubedID;
				handler.AuthenticateUser(true, (successful, token) =>
					finish(successful ? CoreObjectManager.ServiceManager.Server.SignInWith(userId, handler.AuthServiceName, token, token) : null));
			});
		}
	}
}
