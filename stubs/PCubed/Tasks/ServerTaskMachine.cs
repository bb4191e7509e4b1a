// Stand-in for the PCubed SDK: a login task; it ends, at the end of the frame, with the user logged in (metadata "user") or not.
using System;
using System.Collections.Generic;
using MelriLor.PCubed.Services;

namespace MelriLor.PCubed.Tasks
{
	public class ServerTaskMachine
	{
		readonly Action<ServerTaskMachine, Action<User>> m_task;

		internal ServerTaskMachine(Action<ServerTaskMachine, Action<User>> task)
		{
			m_task = task;
		}

		public TaskStatus TaskResult { get; private set; }
		public Dictionary<string, object> MachineMetaData { get; private set; }

		public void Begin(Action<ServerTaskMachine> onComplete, Dictionary<string, object> metaData)
		{
			MachineMetaData = metaData ?? new Dictionary<string, object>();
			m_task(this, user => NextFrame.Post(() =>
			{
				TaskResult = user != null ? TaskStatus.OK : TaskStatus.Failed;
				if (user != null)
				{
					MachineMetaData["user"] = user;
					CoreObjectManager.ServiceManager.GetService<UserService>().SetCurrentUser(user);
				}
				onComplete(this);
			}));
		}
	}
}
