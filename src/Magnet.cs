using UnityEngine;

/// <summary>
/// The ship's magnet field (on the "Magnet" layer): while it has a radius, coins that enter it fly to the ship.
/// The coin's own trigger starts its magnet effect; the CoinManager moves it.
/// </summary>
[RequireComponent(typeof(SphereCollider))]
public class Magnet : MonoBehaviour
{
    private SphereCollider m_field;
    private float m_radius;

    public bool IsActive
    {
        get { return m_radius > 0f; }
    }

    private void Awake()
    {
        m_field = GetComponent<SphereCollider>();
        m_field.isTrigger = true;
        Reset();
    }

    public void Reset()
    {
        m_radius = 0f;
        m_field.radius = 0f;
        m_field.enabled = false;
    }

    public void AddRadius(float radius)
    {
        m_radius += radius;
        m_field.radius = m_radius;
        m_field.enabled = IsActive;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!IsActive)
        {
            return;
        }

        CoinPickUp coin = other.GetComponent<CoinPickUp>();
        if (coin != null)
        {
            CoinManager.Instance.RegisterCoin(coin.transform);
        }
    }
}
