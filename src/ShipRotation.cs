using UnityEngine;

/// <summary>
/// Turns the ship's model with its motion: it banks and yaws into its sideways speed, pitches with the ground and
/// adds the barrel roll when one is under way.
/// </summary>
[RequireComponent(typeof(ShipMovement))]
public class ShipRotation : MonoBehaviour
{
    [SerializeField]
    private float m_maxBankAngle = 30f;

    [SerializeField]
    private float m_maxYawAngle = 12f;

    [SerializeField]
    private float m_bankSpeed = 8f;

    private Ship m_ship;
    private ShipMovement m_movement;
    private ShipBarrelRoll m_barrelRoll;
    private float m_bank;

    private void Awake()
    {
        m_ship = GetComponent<Ship>();
        m_movement = GetComponent<ShipMovement>();
        m_barrelRoll = GetComponent<ShipBarrelRoll>();
    }

    private void OnEnable()
    {
        m_bank = 0f;
    }

    private void LateUpdate()
    {
        float ratio = Mathf.Clamp(m_movement.Velocity.x / m_movement.MaxVelocity.x, -1f, 1f);
        m_bank = Mathf.Lerp(m_bank, -ratio * m_maxBankAngle, Mathf.Clamp01(Time.deltaTime * m_bankSpeed));

        Vector3 euler = new Vector3(-m_movement.GroundPitch, ratio * m_maxYawAngle, m_bank);
        if (m_barrelRoll != null && m_barrelRoll.enabled)
        {
            m_barrelRoll.HandleRoll(ref euler, m_bank);
        }

        m_ship.ModelTransform.localRotation = Quaternion.Euler(euler);
    }
}
