/*
 * Base for the VR camera modes. OnGameStarts switches each shared effect on or off from the public
 * flags, and ToneMapping also drives the camera's HDR setting. GetCameraTargetAnchor exposes the
 * anchor that VRBoostCameraEffects moves.
 */
using UnityEngine;

public abstract class VRRunCamera : RunCamera
{
    public bool DebugWithNoHMD;
    [SerializeField]
    protected Transform m_camTransform;

    [SerializeField]
    protected Transform m_shipTransform;

    [SerializeField]
    protected Transform m_VRCamAnchor;

    public bool CameraTilt = true;
    public bool CameraNoise = true;
    public bool CameraShake = true;
    public bool FOVMotion = true;
    public bool ToneMapping = true;

    public override void OnGameStarts(RunCameraEffects effects)
    {
        effects.cameraTiltEffect.enabled = CameraTilt;
        effects.cameraNoiseEffect.enabled = CameraNoise;
        effects.cameraShakeEffect.enabled = CameraShake;
        effects.cameraFOVMotionEffect.enabled = FOVMotion;

        // HDR and the tone mapping effect are switched together from the same flag.
        m_camera.hdr = ToneMapping;
        effects.cameraToneMappingEffect.enabled = ToneMapping;
    }

    public Transform GetCameraTargetAnchor()
    {
        return m_VRCamAnchor;
    }

}
