using MelriLor.Notifications.Component;

namespace MelriLor.Notifications
{
    internal interface IPushNotificationsPlatform
    {
        bool Initialise(PushNotificationsComponent comp);
        void RegisterDevice();
        void UnregisterDevice();
        bool Enabled();
        void Dispose();
    }
}
