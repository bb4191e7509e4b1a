using UnityEngine;

/// <summary>
/// Holds the ship at a height above the ground below it (the first surface on the ground layers, never lower than
/// the plane the ground tiles sit on) with a damped spring, and tells the movement whether it is on the ground.
/// </summary>
[RequireComponent(typeof(ShipMovement))]
public class FloaterOffsetFromLayerV2 : MonoBehaviour
{
    [SerializeField]
    private LayerMask m_groundLayers = (1 << 0) | (1 << 10);

    [SerializeField]
    private float m_groundPlaneHeight = 0f;

    [SerializeField]
    [Tooltip("Height above the ground the ship floats at.")]
    private float m_offset = 3.5f;

    [SerializeField]
    [Tooltip("Above offset + this, the ship is in the air: only gravity pulls it.")]
    private float m_groundTolerance = 1.5f;

    [SerializeField]
    private float m_stiffness = 40f;

    [SerializeField]
    private float m_damping = 12f;

    private Rigidbody m_rigidbody;
    private ShipMovement m_movement;

    private void Awake()
    {
        m_rigidbody = GetComponent<Rigidbody>();
        m_movement = GetComponent<ShipMovement>();
    }

    private void FixedUpdate()
    {
        float ground = m_groundPlaneHeight;
        RaycastHit hit;
        if (Physics.Raycast(transform.position + Vector3.up * 50f, Vector3.down, out hit, 10000f, m_groundLayers) && hit.point.y > ground)
        {
            ground = hit.point.y;
        }

        float height = transform.position.y - ground;
        bool grounded = height <= m_offset + m_groundTolerance;

        if (grounded)
        {
            float lift = m_stiffness * (m_offset - height) - m_damping * m_rigidbody.velocity.y - Physics.gravity.y;
            m_rigidbody.AddForce(Vector3.up * lift * m_rigidbody.mass);
        }

        if (grounded != m_movement.IsGrounded)
        {
            m_movement.IsJumping = !grounded && m_rigidbody.velocity.y > 0f;
            m_movement.IsGrounded = grounded;
        }
        m_movement.GroundPitch = 0f;
    }
}
