/*
 * Holds one gear's settings: a top forward speed that is scaled when read, flags for boosting and
 * sustainability, and events that Enable and Disable fire.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class ShipGear {
    [SerializeField]
    private float m_maxVelocityZ;
    public float SpeedScalar { get; set; }
    [SerializeField]
    private bool m_requiresBoosting;
    [SerializeField]
    private bool m_isSustainable = true;
    public UnityEvent OnGearEnable = new UnityEvent();
    public UnityEvent OnGearDisable = new UnityEvent();

    public ShipGear() {
        this.SpeedScalar = 1.0f;
    }

    public bool RequiresBoosting {
        get { return m_requiresBoosting; }
    }

    public bool IsSustainable {
        get { return m_isSustainable; }
    }

    public float MaxVelocityZ {
        // The setter stores the raw value while the getter scales it, so setting 50 with
        // SpeedScalar 1.2 reads back 60.
        get { return m_maxVelocityZ * this.SpeedScalar; }
        set { m_maxVelocityZ = value; }
    }

    public void Enable() {
        OnGearEnable.Invoke();
    }

    public void Disable() {
        OnGearDisable.Invoke();
    }
}
