using UnityEngine;

// Tells when a number of real seconds has passed since the time was last saved.
public class Timeout
{
    private float m_timeout;
    private float m_savedTime;

    public Timeout(float seconds)
    {
        m_timeout = seconds;
        SaveTime();
    }

    public bool HasExpired()
    {
        return Time.realtimeSinceStartup - m_savedTime >= m_timeout;
    }

    public void SaveTime()
    {
        m_savedTime = Time.realtimeSinceStartup;
    }

    public void SetTimeout(float seconds)
    {
        m_timeout = seconds;
    }
}
