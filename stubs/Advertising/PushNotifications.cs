// Stand-in for the maker's push service: registering the device gives it a token (at the end of the frame) while online.
using System;
using MelriLor.Core;

namespace MelriLor.Notifications
{
	public class PushNotifications
	{
		static PushNotifications s_instance = new PushNotifications();

		static PushNotifications()
		{
			UnityEngine.PlayerLoop.Resetting += () => s_instance = new PushNotifications();
		}

		string m_token;

		public static PushNotifications Instance
		{
			get { return s_instance; }
		}

		public event Action<string> DeviceRegistered;
		public event Action<string> DeviceRegistrationError;

		public void RegisterDevice()
		{
			bool online = NetworkState.CurrentState == NetworkState.Status.Online;
			MelriLor.PCubed.NextFrame.Post(() =>
			{
				if (!online)
				{
					if (DeviceRegistrationError != null)
					{
						DeviceRegistrationError("offline");
					}
					return;
				}
				m_token = m_token ?? Guid.NewGuid().ToString("N");
				if (DeviceRegistered != null)
				{
					DeviceRegistered(m_token);
				}
			});
		}
	}
}
