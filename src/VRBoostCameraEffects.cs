/*
 * Slides the VR camera anchor between its starting local position and m_BoostCameraOffset
 * according to the ship's forward (z) velocity. OnEnable gathers the ship rigidbody and the anchor
 * of the current VR run camera, and disables the component if either is missing, for example when
 * the desktop mode is active. Update then maps velocity linearly onto a blend between 0 and 1.
 */
using UnityEngine;

public class VRBoostCameraEffects : MonoBehaviour
{
    [SerializeField]
    private Vector3 m_BoostCameraOffset;

    [SerializeField][Tooltip("x = the min ship velocity in z coord, y = the max shipt velocity in Z coord")]
    private Vector2 m_shipVelocityZLimits;

    private Transform m_camAnchorPoint;

    private Rigidbody m_shipRigidBody;

    private Vector3 m_defaulltBoostCamOffset;

    private float m_precomputedInvVelocityRange;

	// Use this to initialize reference that this component relies on
	void OnEnable ()
    {
		if(Ship.Instance == null)
        {
            enabled = false;
            return;
        }

        m_shipRigidBody = Ship.Instance.Rigidbody;

        // The cast yields null for non-VR run cameras, which leaves the anchor unset and disables
        // the component below.
        VRRunCamera vrRunCamera = Game.Instance.RunCamera as VRRunCamera;
        if (vrRunCamera != null)
        {
            m_camAnchorPoint = vrRunCamera.GetCameraTargetAnchor();
        }

        if (m_shipRigidBody == null || m_camAnchorPoint == null)
        {
            enabled = false;
            return;
        }

        // The starting position is captured on each enable, from wherever the anchor is at that
        // moment.
        m_defaulltBoostCamOffset =  m_camAnchorPoint.localPosition;

        // This assumes that we've initialized the ship velocity limits correctly.
        m_precomputedInvVelocityRange = m_shipVelocityZLimits == Vector2.zero ? 1.0f : 1.0f / (m_shipVelocityZLimits.y - m_shipVelocityZLimits.x);
    }
	
	void Update ()
    {
        float velocity = m_shipRigidBody.velocity.z;
        // With limits (20, 60), the factor is 0.025, so a velocity of 40 gives 0.5 and the anchor
        // sits halfway; below 20 it stays at the start and above 60 at the full offset.
        float time = Mathf.Clamp01((velocity - m_shipVelocityZLimits.x) * m_precomputedInvVelocityRange);

        // The blend is already clamped, so the unclamped lerp never overshoots.
        m_camAnchorPoint.localPosition = Vector3.LerpUnclamped(m_defaulltBoostCamOffset, m_BoostCameraOffset, time);
	}
}
