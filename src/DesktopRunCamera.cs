/*
 * Drives the desktop camera mode. Initialize adds FollowTarget and LookAtTarget helpers to this
 * object once, and LateUpdate then eases their offsets. The follow x offset follows the ship's
 * sideways velocity, and the look-at y offset tracks the camera's vertical motion while the ship
 * is airborne. PlayDeathCamera freezes the camera by disabling both helpers and raising a flash.
 * OnGameStarts re-enables the helpers and the shared effects and snaps the camera to the anchor
 * point.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class DesktopRunCamera : RunCamera
{
    [SerializeField]
    private Transform m_anchorPoint = null;

    [SerializeField]
    [Tooltip("Camera will go up before the ship does.")]
    private bool m_cameraLeads = false;

    private FollowTarget m_followTarget;
    private LookAtTarget m_lookAtTarget;

    private float MinLookLimitY
    {
        // The limits are relative to the base look offset, e.g. a base y of 0 with the defaults
        // gives a range of -4 to 6.
        get { return m_lookAtOffset.y + m_minLookLimitY; }
    }

    private float MaxLookLimitY
    {
        get { return m_lookAtOffset.y + m_maxLookLimitY; }
    }

    #region Position

    [Header("Position")]
    [Space(5)]

    [SerializeField]
    private Vector3 m_positionOffset = Vector3.zero;

    [SerializeField]
    [Tooltip("Approximately the time it will take to reach the target. A smaller value will reach the target faster. ie. A smaller value will increase smoothing.")]
    private float m_followSmoothTimeX = 0.1f;

    [SerializeField]
    [Tooltip("Approximately the time it will take to return to 0. A smaller value will reach the target faster. ie. A smaller value will increase smoothing.")]
    private float m_followReturnSmoothTimeX = 0.05f;

    /// <summary>
    /// SmoothDamp state; only the x component is used.
    /// </summary>
    private Vector3 m_followVelocity = Vector3.zero;

    #endregion

    #region Rotation

    [Header("Rotation")]
    [Space(5)]

    [SerializeField]
    private Vector3 m_lookAtOffset = Vector3.zero;

    [SerializeField]
    [Tooltip("Approximately the time it will take to reach the target. A smaller value will reach the target faster. ie. A smaller value will increase smoothing.")]
    private float m_rotateSmoothTime = 0.1f;

    [SerializeField]
    [Tooltip("Speed that the look at position will change.")]
    private float m_lookSpeed = 2.5f;

    [SerializeField]
    [Tooltip("The look at target position will never fall below this value.")]
    private float m_minLookLimitY = -4;

    [SerializeField]
    [Tooltip("The look at target position will never go above this value.")]
    private float m_maxLookLimitY = 6;

    private Vector3 m_lookVelocity = Vector3.zero;
    /// <summary>
    /// Camera position from the previous frame, used to measure vertical movement per frame.
    /// OnGameStarts resets it to the anchor.
    /// </summary>
    private Vector3 m_prevTargetPosition = Vector3.zero;

    #endregion

    #region DEATH_CAM

    private bool m_deathCam;
    private float m_deathCamTimeElapsed;
    private float m_deathCamDuration = 5.0f;

    #endregion

    private void OnEnable()
    {
        // LoadAndInitializeCamera calls Initialize before setting enabled. When this component
        // goes from disabled to enabled, this therefore runs after the FollowTarget exists and
        // points it at the ship body, which Initialize itself never sets.
        if (m_followTarget != null && Game.Instance != null)
        {
            m_followTarget.Target = Game.Instance.Ship.BodyTransform;
        }
    }

    // Use LateUpdate to adapt the camera dynamically as the ship could have moved earlier.
    private void LateUpdate()
    {
        // During the death cam the helpers are already disabled, so their offsets are left frozen.
        if (m_deathCam)
        {
            return;
        }

        float velocityRatio = Ship.Instance.VelocityXRatio;
        float direction = Mathf.Sign(Ship.Instance.Velocity.x);
        SetNewPositionOffset(velocityRatio, direction);
        SetNewLookAt();
    }

    private void Update()
    {
        if (!m_deathCam)
        {
            return;
        }

        // Only the elapsed time is advanced here, and it stops at m_deathCamDuration.
        m_deathCamTimeElapsed += Time.deltaTime;
        if (m_deathCamTimeElapsed >= m_deathCamDuration)
        {
            m_deathCamTimeElapsed = m_deathCamDuration;
            return;
        }
    }

    private void SetNewPositionOffset(float velocityRatio, float direction)
    {
        // Example: ratio 0.8, offset x 3 and direction -1 give a target x of -2.4.
        velocityRatio = Mathf.Clamp(velocityRatio, -1, 1);

        // Calculate the new position
        float x = velocityRatio * m_positionOffset.x * direction;
        float smoothTime = m_followSmoothTimeX;

        float steeringAxis = Ship.Instance.SteeringAxis;

        // If we aren't steering in any direction then follow slower.
        if (steeringAxis == 0.0f)
        {
            // With the defaults, the time used when not steering is half the steering time, and a
            // shorter SmoothDamp time reaches the target sooner.
            smoothTime = m_followReturnSmoothTimeX;
        }

        //Linear interpolation is too rigid and did not look very good.

        //Set an new position, we only affect x pos ,protect the others
        Vector3 newPositionOffset = m_followTarget.PositionOffset;
        newPositionOffset.x = Mathf.SmoothDamp(newPositionOffset.x, x, ref m_followVelocity.x, smoothTime);
        // y and z are reset from the serialized offset every frame, so only x is ever eased.
        newPositionOffset.y = m_positionOffset.y;
        newPositionOffset.z = m_positionOffset.z;
        m_followTarget.PositionOffset = newPositionOffset;
    }

    private void SetNewLookAt()
    {
        // The target starts from the base offset, not the current one, so on the ground the
        // look-at offset eases back to base. In the air, the target is the base offset plus only
        // this frame's movement.
        Vector3 newLookAtOffset = m_lookAtOffset;
        // Calculate new look at
        if (!Ship.Instance.IsOnGround)
        {
            //calculate look at position Y speed based on the ship position from the min to max position so when the ship is a half jump it will move middle speed.

            float moveSpeed = 1.0f;

            float velocityY = Ship.Instance.Velocity.y;
            if (velocityY >= 0.0f)
            {
                //calc from max to y pos
                moveSpeed = 1.0f - ((m_lookAtTarget.Offset.y - MinLookLimitY) / (MaxLookLimitY - MinLookLimitY));
            }
            else
            {
                //calc from y pos to min
                moveSpeed = ((m_lookAtTarget.Offset.y - MinLookLimitY) / (MaxLookLimitY - MinLookLimitY));
            }

            // The FollowTarget lives on this object, so this is the camera's own vertical change.
            // For example, a rise of 0.2 with moveSpeed 0.5 and lookSpeed 2.5 gives 0.25.
            float newYPosDiff = (m_followTarget.transform.position.y - m_prevTargetPosition.y) * Mathf.Abs(moveSpeed) * m_lookSpeed;

            if (!m_cameraLeads)
            {
                // Unless the camera leads, the look-at point moves opposite to the camera's
                // vertical motion.
                newYPosDiff *= -1.0f;
            }

            newLookAtOffset.y = Mathf.Clamp(newLookAtOffset.y + newYPosDiff, MinLookLimitY, MaxLookLimitY);
        }

        m_lookAtTarget.Offset = Vector3.SmoothDamp(
            m_lookAtTarget.Offset,
            newLookAtOffset,
            ref m_lookVelocity,
            m_rotateSmoothTime);

        // The position is stored after use, so the next frame measures a fresh delta.
        m_prevTargetPosition = m_followTarget.transform.position;
    }

    public override void Initialize()
    {
        // The helpers are created only on the first call; later calls only make sure VR is off.
        if (m_followTarget != null)
        {
            DisableVR();
            return;
        }

        Vector3 offsetPosition = m_positionOffset;
        // The camera starts centred, and SetNewPositionOffset eases x out from there.
        offsetPosition.x = 0.0f;

        m_followTarget = gameObject.AddComponent<FollowTarget>();
        m_followTarget.PositionOffset = offsetPosition;

        m_lookAtTarget = gameObject.AddComponent<LookAtTarget>();
        m_lookAtTarget.hideFlags = HideFlags.HideInInspector;
        m_lookAtTarget.Target = Ship.Instance.transform;
        m_lookAtTarget.Offset = m_lookAtOffset;

        DisableVR();
    }

    // Allow us to enable play or other flow specific aspects of the camera
    public override void OnGameStarts(RunCameraEffects effects)
    {
        effects.cameraTiltEffect.enabled = true;
        effects.cameraNoiseEffect.enabled = true;
        effects.cameraShakeEffect.enabled = true;
        effects.cameraFOVMotionEffect.enabled = true;
        m_deathCam = false;

        if (m_followTarget)
        {
            m_followTarget.enabled = true;
        }

        if (m_lookAtTarget)
        {
            m_lookAtTarget.enabled = true;
        }

        // Measuring the first delta from the anchor avoids a look jump caused by wherever the
        // camera sat before.
        m_prevTargetPosition = m_anchorPoint.position;
        transform.localPosition = m_prevTargetPosition;
    }

    // Play specific camera effects
    public override void PlayDeathCamera()
    {
        m_deathCam = true;

        if (m_followTarget)
        {
            m_followTarget.enabled = false;
        }

        if (m_lookAtTarget)
        {
            m_lookAtTarget.enabled = false;
        }

        m_deathCamTimeElapsed = 0.0f;

        // Invoking a delegate with no subscribers throws, so the flash is raised only if something
        // listens.
        if (GameEventManager.Instance.CameraFlash != null)
        {
            GameEventManager.Instance.CameraFlash(0.35f, 2.0f);
        }
    }

    public override void ApplyClearColour(FogSettings settings)
    {
        // When fog is disabled, the previous background colour is kept.
        if (m_camera != null && settings.Enable)
        {
            m_camera.backgroundColor = settings.Colour;
        }
    }

    private void OnDrawGizmos()
    {
        // In edit mode, this snaps the camera to the anchor only when the desktop mode is being
        // debugged; in any other mode it draws nothing. In play mode, it always draws the anchor
        // sphere.
        if (Application.isEditor && !Application.isPlaying)
        {
            if (m_anchorPoint != null && GetComponentInParent<RunCameraModeController>().DebugCamera == RunCameraModeController.CameraModeType.Desktop)
            {
                transform.localPosition = m_anchorPoint.position;
            }
            else
            {
                return;
            }
        }
        if (m_anchorPoint != null)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(m_anchorPoint.position, 2.0f);
        }
    }
}
