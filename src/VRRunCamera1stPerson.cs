/*
 * First-person VR mode that places the camera rig at the ship's local position plus the anchor
 * offset. While head position tracking is disabled, each LateUpdate also subtracts the render
 * transform's local position, so any movement of that transform cancels out. For example, ship
 * (2,0,0), anchor (0,1,0) and render offset (0.1,0,0) put the rig at (1.9,1,0). OnGameStarts
 * places the rig and then enables VR unless DebugWithNoHMD is set.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class VRRunCamera1stPerson : VRRunCamera
{
    [SerializeField]
    private Transform m_CamRenderTransform;

    [SerializeField]
    private bool m_DisableHeadPositionTracking = true;


    //if camera is a child of the ship, we have to take into account the ship position
    private void LateUpdate()
    {
        Vector3 localCameraPos = m_DisableHeadPositionTracking ? m_CamRenderTransform.localPosition : Vector3.zero;
        // This runs in LateUpdate so that it uses the ship's position after that frame's movement.
        m_camTransform.localPosition = m_shipTransform.localPosition + m_VRCamAnchor.localPosition - localCameraPos;
    }

    public override void Initialize()
    {

    }

    public override void OnGameStarts(RunCameraEffects effects)
    {
        base.OnGameStarts(effects);

        // Places the rig before VR is requested; the render offset is not subtracted here.
        m_camTransform.localPosition = m_shipTransform.localPosition + m_VRCamAnchor.localPosition;

        if (DebugWithNoHMD)
        {
            return;
        }

        EnableVR();
    }

    public override void ApplyClearColour(FogSettings settings)
    {
        //vr will use skybox
    }

    // Play specific camera effects
    public override void PlayDeathCamera()
    {

    }

    private void OnDrawGizmos()
    {
        // For scene view purpose only
        RunCameraModeController.CameraModeType debugCameraMode = GetComponentInParent<RunCameraModeController>().DebugCamera;
        if (Application.isEditor && !Application.isPlaying)
        {
            if (debugCameraMode == RunCameraModeController.CameraModeType.VR_1ST_PERSON)
            {
                // In edit mode, the rig is previewed at its start position only while this mode is
                // the debug camera.
                m_camTransform.localPosition = m_shipTransform.localPosition + m_VRCamAnchor.localPosition;
            }
            else
            {
                return;
            }
        }
    }
}
