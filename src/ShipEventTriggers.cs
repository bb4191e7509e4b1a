using UnityEngine;

/// <summary>
/// Contains methods needed for use by Events in the Ship Prefabs.
///
/// NOTE: should be the only script on the ship object aside from the Animator
/// components
/// </summary>
public class ShipEventTriggers : MonoBehaviour {
    /// <summary>
    /// Called from animation events on the ship prefab. Duration is fixed at 1, and only the
    /// intensity comes from the event.
    /// </summary>
    public void _Camera_Shake(float intensity) {
        if (GameEventManager.Instance.CameraShake != null) {
            GameEventManager.Instance.CameraShakeNoisy.Invoke(1, intensity); //duration, intensity
        }
    }

    /// <summary>
    /// targetFOV = numeric value to lerp camera to. E.g: 30.0
    /// </summary>
    public void _Camera_SetTargetFOV(float targetFOV) {
        // Each handler does nothing when its event is null, so animations can fire it before
        // listeners exist.
        if (GameEventManager.Instance.CameraFOVChange != null) {
            GameEventManager.Instance.CameraFOVChange.Invoke(targetFOV);
        }
    }

    public void _Cannonball_StartCannonBallMode() {
        if (GameEventManager.Instance.CannonballModeStarted != null) {
            GameEventManager.Instance.CannonballModeStarted.Invoke();
        }
    }

    public void _Cannonball_EndCannonBallMode() {
        if (GameEventManager.Instance.CannonballModeEnded != null) {
            GameEventManager.Instance.CannonballModeEnded.Invoke();
        }
    }
}
