using UnityEngine;

namespace MelriLor.Notifications.Component {
    public class PushNotificationsComponent : MonoBehaviour {

    }
}
