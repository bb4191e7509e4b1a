/*
 * Deactivates its object in Awake unless the device reports force-touch support.
 */
using UnityEngine;

public class DisableByForceTouch : MonoBehaviour
{
    private void Awake()
    {
        gameObject.SetActive(MelriLor.Core.Singleton<ForceTouchManager>.Instance.DeviceHasForceTouchSupport);
    }
}
