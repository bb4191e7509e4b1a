/*
 * Defines the camera mode contract and the controller that switches between modes. Each RunCamera
 * goes through Initialize, then enabling, then OnGameStarts, and also handles a death camera and a
 * clear colour. RunCameraEffects bundles the shared effect components that each mode switches on
 * or off. RunCameraModeController keeps one RunCamera per mode, indexed by the enum's integer
 * value, so m_cameraModesComponents must be ordered Desktop, VR_3RD_PERSON_CLAMPED, VR_1ST_PERSON.
 * At game start it picks either the debug mode or a mode from the VR state. If VR fails to come
 * up, it falls back to desktop.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;


public abstract class RunCamera : MonoBehaviour
{
    [SerializeField]
    protected Camera m_camera;

    public Camera Camera
    {
        get { return m_camera; }
    }

    public abstract void Initialize();
    public abstract void OnGameStarts(RunCameraEffects effects);
    public abstract void PlayDeathCamera();
    public abstract void ApplyClearColour(FogSettings settings);

    protected void EnableVR()
    {
        // VR is only requested here and finishes asynchronously; CheckForVRSuccesfullyEnabled
        // waits for the outcome.
        if (Game.Instance != null)
            Game.Instance.VRManager.EnableVRAsync();
    }

    protected void DisableVR()
    {
        if (Game.Instance != null)
            Game.Instance.VRManager.DisableVR();
    }
}

[Serializable]
public class RunCameraEffects
{
    public CameraTilt cameraTiltEffect;
    public CameraNoise cameraNoiseEffect;
    public CameraShake cameraShakeEffect;
    public CameraFOVMotion cameraFOVMotionEffect;
    public FRTonemapping cameraToneMappingEffect;
}

public class RunCameraModeController : MonoBehaviour
{
    public enum CameraModeType
    {
        Desktop,
        VR_3RD_PERSON_CLAMPED,
        VR_1ST_PERSON
    }

    [SerializeField]
    private RunCamera[] m_cameraModesComponents;

    [SerializeField]
    private RunCameraEffects m_RunCameraEffects;

    [SerializeField]
    private bool m_debugRunCamera;

    [SerializeField]
    private CameraModeType m_CameraModeToDebug;

    private CameraModeType m_CurrentCameraMode; 
    public CameraModeType CurrentCameraMode
    {
        get
        {
            return m_CurrentCameraMode;
        }
    }

    public CameraModeType DebugCamera
    {
        get { return m_CameraModeToDebug; }
    }

    public RunCamera runCamera
    {
        // Returns the component for the current mode, relying on the array order matching the
        // enum.
        get { return m_cameraModesComponents[(int)m_CurrentCameraMode]; }
    }

    public void OnGameStart()
    {
        if (m_debugRunCamera)
        {
            LoadAndInitializeCamera(m_CameraModeToDebug);
        }
        else
        {
            LoadCameraPreference();
        }
    }

    public void LoadAndInitializeCamera(CameraModeType tMode)
    {
        int index = (int)tMode;
        // m_CurrentCameraMode starts as Desktop, so the first call disables the desktop entry. If
        // tMode equals the current mode, the same component is disabled and then re-enabled, which
        // runs its OnEnable again.
        m_cameraModesComponents[(int)m_CurrentCameraMode].enabled = false;
        m_CurrentCameraMode = tMode;
        // Initialize must come before enabling so that OnEnable sees initialized state, and
        // OnGameStarts runs last.
        m_cameraModesComponents[index].Initialize();
        m_cameraModesComponents[index].enabled = true;
        m_cameraModesComponents[index].OnGameStarts(m_RunCameraEffects);
    }

    private void LoadCameraPreference()
    {
        if (Game.Instance == null)
        {
            return;
        }

        CameraModeType startingCamType = Game.Instance.VRManager.IsVREnabled ? CameraModeType.VR_1ST_PERSON : CameraModeType.Desktop;
        LoadAndInitializeCamera(startingCamType);

        // There isn't much of any type of HMD support code in the runcamera, so the app will need to verify 
        // the camera connected after this filter, which does currently exist
        if (startingCamType != CameraModeType.Desktop)
        {
            // The coroutine is hosted on the VRManager object, so it runs and stops with that
            // object rather than this one.
            Game.Instance.VRManager.StartCoroutine(CheckForVRSuccesfullyEnabled());
        }
    }

    private IEnumerator CheckForVRSuccesfullyEnabled()
    {
        if (Game.Instance == null)
            yield break;

        VRManager vrManger = Game.Instance.VRManager;

        // Waits until the asynchronous enable has settled before checking the result.
        yield return new WaitWhile(() => vrManger.EnablingVR);

        if (!vrManger.IsVREnabled)
        {
            // Falls back to desktop when VR did not come up, which also disables the VR mode
            // component.
            LoadAndInitializeCamera(CameraModeType.Desktop);
        }

    }
}
