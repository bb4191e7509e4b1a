using UnityEngine;

/// <summary>
/// "TomPhysics": the ship's simpler movement without a rigidbody (Ship strips the rigidbody, movement and collider
/// when it is chosen). The ship hovers at a fixed height, accelerates to its gear's top speed (faster while boosting)
/// and steers with the input axis.
/// </summary>
public class ShipPhysics : MonoBehaviour
{
    [SerializeField]
    private float m_initialSpeed = 400f;

    [SerializeField]
    private float m_hoverHeight = 3.5f;

    [SerializeField]
    private float m_forwardAcceleration = 150f;

    [SerializeField]
    private float m_maxVelocityX = 300f;

    [SerializeField]
    private float m_lateralAcceleration = 900f;

    private Ship m_ship;
    private Vector3 m_velocity;
    private float m_inputXAxis;

    public Vector3 Velocity
    {
        get { return m_velocity; }
    }

    public float VelocityXRatio
    {
        get { return Mathf.Abs(m_velocity.x) / m_maxVelocityX; }
    }

    public float MaxVelocityX
    {
        get { return m_maxVelocityX; }
    }

    public float InputXAxis
    {
        get { return m_inputXAxis; }
    }

    public bool IsOnGround()
    {
        return transform.position.y <= m_hoverHeight + 0.01f;
    }

    private void Awake()
    {
        m_ship = GetComponent<Ship>();
    }

    public void Reset()
    {
        transform.position = new Vector3(0f, m_hoverHeight, 0f);
        m_velocity = new Vector3(0f, 0f, m_initialSpeed);
        m_inputXAxis = 0f;
    }

    private void FixedUpdate()
    {
        float dt = Time.deltaTime;
        ShipInput input = m_ship.Input;
        m_inputXAxis = input.enabled ? input.XAxis : 0f;

        float maxZ = m_ship.Transmission.MaxVelocityZ;
        float accelerationZ = m_ship.Booster.IsBoosting ? m_ship.Booster.GetBoostAcceleration(m_velocity.z) : m_forwardAcceleration;
        m_velocity.z = Mathf.MoveTowards(m_velocity.z, maxZ, accelerationZ * dt);
        m_velocity.x = Mathf.MoveTowards(m_velocity.x, m_inputXAxis * m_maxVelocityX, m_lateralAcceleration * dt);
        m_velocity.y = 0f;

        Vector3 position = transform.position;
        float distance = m_velocity.z * dt;
        position += m_velocity * dt;
        position.y = m_hoverHeight;
        transform.position = position;

        Game.Instance.RunStatTracker.UpdateDistanceTravelled(Mathf.Max(0f, distance));
    }
}
