/*
 * An empty Unity component: attaching it to a GameObject adds no behaviour.
 */
using UnityEngine;

namespace MelriLor.Notifications.Component {
    public class LocalNotificationsComponent : MonoBehaviour {

    }
}
