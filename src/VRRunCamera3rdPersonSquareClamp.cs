/*
 * VR third-person run camera that follows the ship only after it leaves a rectangle around the
 * camera. OnGameStarts places the camera at the anchor offset and then derives the half-sizes of
 * that rectangle from screen fractions. Each LateUpdate slides the camera just enough in X and Y
 * to keep the ship inside the rectangle, and tracks the ship in Z. In edit mode the gizmo shows
 * the rectangle when this mode is the debug camera.
 */
using UnityEngine;


public class VRRunCamera3rdPersonSquareClamp : VRRunCamera
{
    [SerializeField]
    Transform m_CamRenderTransform;

    /// <summary>
    /// Half-width and half-height of the dead zone, in world units. They are computed once in
    /// OnGameStarts.
    /// </summary>
    Vector2 m_worldCameraOffsets;

    [SerializeField]
    [Range(0.0f,1.0f)]
    private float m_screenOffsetX = 0.5f;
    [SerializeField]
    [Range(0.0f, 1.0f)]
    private float m_screenOffsetY = 0.5f;

    [SerializeField]
    bool m_DisableHeadPositionTracking = true;

    private void LateUpdate()
    {
        FollowWithClampTooffsets();
    }

    private void FollowWithClampTooffsets()
    {
        // Store position to apply later
        var shipPosition = m_shipTransform.localPosition;
        // In X and Y the camera moves only when the ship is outside the rectangle; inside it, the
        // camera holds still.
        var camPosition = m_camTransform.localPosition;

        // Calculate movement offsets
        float xOffsetMin = camPosition.x - m_worldCameraOffsets.x;
        float xOffsetMax = camPosition.x + m_worldCameraOffsets.x;

        bool xAboveMin = shipPosition.x > xOffsetMin;
        bool xBelowMax = shipPosition.x < xOffsetMax;
        bool xWithinBounds = xAboveMin && xBelowMax;
        if (!xWithinBounds)
        {
            // With the camera at x 0 and a half-width of 2, a ship at 3 moves the camera by 3 - 2
            // = 1, and a ship at -5 moves it by -5 - (-2) = -3, which leaves the ship on the edge.
            float diff = xAboveMin ? shipPosition.x - xOffsetMax : shipPosition.x - xOffsetMin;
            camPosition.x += diff;
        }

        float yOffsetMin = camPosition.y - m_worldCameraOffsets.y;
        float yOffsetMax = camPosition.y + m_worldCameraOffsets.y;

        bool yAboveMin = shipPosition.y > yOffsetMin;
        bool yBelowMax = shipPosition.y < yOffsetMax;
        bool yWithinBounds = yAboveMin && yBelowMax;
        if (!yWithinBounds)
        {
            float diff = yAboveMin ? shipPosition.y - yOffsetMax : shipPosition.y - yOffsetMin;
            camPosition.y += diff;
        }

        // Z is not clamped; it always follows the ship at the anchor's Z offset.
        camPosition.z = shipPosition.z + m_VRCamAnchor.localPosition.z;

        // When head tracking is disabled, the render transform's local position is subtracted from
        // the result; otherwise nothing is subtracted.
        Vector3 oculusSpaceOffset = m_DisableHeadPositionTracking ? m_CamRenderTransform.localPosition : Vector3.zero;
        m_camTransform.localPosition = camPosition - oculusSpaceOffset;
    }

    private Vector2 PrecomputeWorldCameraOffsets()
    {
        var shipPostion = m_shipTransform.localPosition;
        shipPostion.y = m_camTransform.position.y;
        // The ship point takes the camera's height before projection, so the bounds are measured
        // at the camera's level.
        var shipScreenPosition = (Vector2)m_camera.WorldToScreenPoint(shipPostion); //project our players position into the screen
        // Offsets scale the ship's own screen coordinate: a screen X of 400 with an offset of 0.5
        // gives 600.
        float worldBoundsX = shipScreenPosition.x + (shipScreenPosition.x * m_screenOffsetX); //project a point at our offset +x distance from player in screen space
        float worldBoundsY = shipScreenPosition.y + (shipScreenPosition.y * m_screenOffsetY); //project a point at our offset +y distance from player in screen space

        // Both points are unprojected at a depth of minus the camera's Z and compared with the
        // ship to give world half-sizes.
        Vector3 worldPointX = m_camera.ScreenToWorldPoint(new Vector3(worldBoundsX, shipScreenPosition.y, -m_camTransform.position.z));
        Vector3 worldPointY = m_camera.ScreenToWorldPoint(new Vector3(shipScreenPosition.x, worldBoundsY, -m_camTransform.position.z));

        return new Vector2(worldPointX.x - shipPostion.x, worldPointY.y - shipPostion.y);
    }

    public override void Initialize()
    {
    }

    public override void OnGameStarts(RunCameraEffects effects)
    {
        base.OnGameStarts(effects);

        // This must run before the precompute, which reads the camera position set here.
        m_camTransform.localPosition = m_shipTransform.localPosition + m_VRCamAnchor.localPosition;
        m_worldCameraOffsets = PrecomputeWorldCameraOffsets();

        // When debugging without a headset, the camera setup above still happens, but VR is never
        // enabled.
        if (DebugWithNoHMD)
            return;

        EnableVR();
    }

    public override void ApplyClearColour(FogSettings settings)
    {
    }

    public override void PlayDeathCamera()
    {
    }

    private void OnDrawGizmos()
    {
        // In edit mode, the gizmo is drawn only when this is the selected debug camera, and the
        // camera is first snapped to the anchor so that the drawn bounds match game start.
        if (Application.isEditor && !Application.isPlaying)
        {
            if (GetComponentInParent<RunCameraModeController>().DebugCamera == RunCameraModeController.CameraModeType.VR_3RD_PERSON_CLAMPED)
            {
                m_camTransform.localPosition = m_shipTransform.localPosition + m_VRCamAnchor.localPosition;
            }
            else
            {
                return;
            }
        }

        if (m_VRCamAnchor != null)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(m_VRCamAnchor.position, 2.0f);

            var shipPosition = m_shipTransform.localPosition;
            shipPosition.x = m_camTransform.localPosition.x;

            // While playing, the cached offsets are drawn; in the editor they are recomputed each
            // draw.
            var worldCameraOffsets = Application.isPlaying ? m_worldCameraOffsets : PrecomputeWorldCameraOffsets();

            var xPosMarker = shipPosition + Vector3.right * worldCameraOffsets.x;
            var xNegMarker = shipPosition + Vector3.left * worldCameraOffsets.x;
            var topMarker = shipPosition + Vector3.up * worldCameraOffsets.y;
            var bottomMarker = shipPosition + Vector3.down * worldCameraOffsets.y;
            Gizmos.DrawWireSphere(xPosMarker, 0.5f);
            Gizmos.DrawWireSphere(xNegMarker, 0.5f);
            Gizmos.DrawWireSphere(topMarker, 0.5f);
            Gizmos.DrawWireSphere(bottomMarker, 0.5f);

            // The box is twice each half-size, showing the full dead zone the ship can move in
            // without the camera following.
            Gizmos.DrawWireCube(shipPosition, new Vector3(worldCameraOffsets.x * 2.0f, worldCameraOffsets.y * 2.0f, 0.2f));
        }
    }
}
