using System;
using System.Collections;
using UnityEngine;
using UnityEngine.VR;

/// <summary>
/// Turns VR on (a device load that takes a frame, and works only with a headset present) and off, and tells who
/// registered each time the setting changes. The run cameras ask for it: the VR cameras turn it on, the desktop one off.
/// </summary>
public class VRManager : MonoBehaviour
{
    [SerializeField]
    private string m_deviceName = "OpenVR";

    [SerializeField]
    [Tooltip("How long the prompt to put the headset on stays before the run goes on.")]
    private float m_promptDuration = 3f;

    private Action<bool> m_settingsChanged;

    public bool IsVREnabled
    {
        get { return VRSettings.enabled; }
    }

    public bool EnablingVR { get; private set; }

    public void RegisterForVRSettingsChanges(Action<bool> callback)
    {
        m_settingsChanged += callback;
    }

    // With a headset present but VR off, asks the player to put it on (they can turn VR on from the pause screen),
    // then the run goes on.
    public IEnumerator PromptToUseVRSet(Action onContinue)
    {
        if (VRDevice.isPresent && !IsVREnabled)
        {
            MelriLor.Core.Log.Info("VRManager: a VR headset is connected - turn VR on from the pause screen to use it.");
            yield return new WaitForSecondsRealtime(m_promptDuration);
        }

        if (onContinue != null)
        {
            onContinue();
        }
    }

    public void EnableVRAsync()
    {
        if (EnablingVR || IsVREnabled)
        {
            return;
        }

        EnablingVR = true;
        StartCoroutine(EnableVR());
    }

    private IEnumerator EnableVR()
    {
        VRSettings.LoadDeviceByName(m_deviceName);
        yield return null;

        VRSettings.enabled = true;
        EnablingVR = false;
        if (!IsVREnabled)
        {
            MelriLor.Core.Log.Warning("VRManager: no VR headset found, VR stays off.");
            VRSettings.LoadDeviceByName("");
        }
        Notify();
    }

    public void DisableVR()
    {
        if (!IsVREnabled && !EnablingVR)
        {
            return;
        }

        StopAllCoroutines();
        EnablingVR = false;
        VRSettings.enabled = false;
        VRSettings.LoadDeviceByName("");
        Notify();
    }

    // The pause screen's VR switch: the run camera changes mode, which turns VR on or off; back to the desktop
    // camera if VR could not come on.
    public void OnPauseScreenVRToogle()
    {
        RunCameraModeController cameras = Game.Instance.RunCameraController;
        if (IsVREnabled || EnablingVR)
        {
            cameras.LoadAndInitializeCamera(RunCameraModeController.CameraModeType.Desktop);
            return;
        }

        cameras.LoadAndInitializeCamera(RunCameraModeController.CameraModeType.VR_1ST_PERSON);
        StartCoroutine(FallBackToDesktop(cameras));
    }

    private IEnumerator FallBackToDesktop(RunCameraModeController cameras)
    {
        while (EnablingVR)
        {
            yield return null;
        }

        if (!IsVREnabled)
        {
            cameras.LoadAndInitializeCamera(RunCameraModeController.CameraModeType.Desktop);
        }
    }

    private void Notify()
    {
        if (m_settingsChanged != null)
        {
            m_settingsChanged(IsVREnabled);
        }
    }
}
