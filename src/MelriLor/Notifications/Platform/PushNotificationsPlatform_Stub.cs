/*
 * A no-op push notification platform: initialisation reports success, registering and
 * unregistering do nothing, and Enabled always reports false.
 */
using MelriLor.Notifications.Component;

namespace MelriLor.Notifications.Platform {
    internal class PushNotificationsPlatform_Stub : IPushNotificationsPlatform {

        public PushNotificationsPlatform_Stub() { }

        /// <summary>
        /// The component is ignored, and returning true lets callers carry on as if setup worked.
        /// </summary>
        public bool Initialise(PushNotificationsComponent comp) {
            return true;
        }
        public void RegisterDevice() { }
        public void UnregisterDevice() { }

        public bool Enabled() { return false; }

        public void Dispose() { }
    }
}
