/*
 * Controls a set of boost trail particle systems by toggling their emission and fading their start
 * colour from opaque white to transparent. OnEnable restarts every system with emission off;
 * Update switches emission on whenever the ship is boosting, fades the colour over the fade
 * duration and then turns emission off again. The first system's emission flag serves as the
 * on/off state for the whole array.
 */
using UnityEngine;


public class BoostTrail : MonoBehaviour 
{
    [SerializeField] private ParticleSystem[] m_boostParticles;
    [SerializeField] private float m_fadeOffDuration = 1.0f;

    private float m_fadeOffTimeElapsed = 0.0f;

    void OnEnable()
    {
        for (int i = 0; i < m_boostParticles.Length; ++i)
        {
            // Simulating zero time with restart set resets each system before it is played.
            m_boostParticles[i].Simulate(0.0f, true, true);
            m_boostParticles[i].Play();
            // Both Lerp endpoints are transparent white, so the start colour ends up fully
            // transparent.
            m_boostParticles[i].startColor = Color.Lerp(new Color(1.0f, 1.0f, 1.0f, 0.0f), new Color(1.0f, 1.0f, 1.0f, 0.0f), 1.0f);
            m_boostParticles[i].enableEmission = false;
        }
    }

    public void Enable()
    {
        for (int i = 0; i < m_boostParticles.Length; ++i)
        {
            m_boostParticles[i].enableEmission = true;
            // With a factor of 1 the Lerp yields its second colour, opaque white.
            m_boostParticles[i].startColor = Color.Lerp(new Color(1.0f, 1.0f, 1.0f, 0.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), 1.0f);
        }
    }

    public void Disable()
    {
        // The elapsed time is reset only after a fade has finished; during a fade this call
        // changes nothing.
        if (m_fadeOffTimeElapsed == m_fadeOffDuration)
        {
            m_fadeOffTimeElapsed = 0.0f;
        }
    }

    private void Update()
    {
        if (m_boostParticles[0].enableEmission)
        {
            Color startColor = Color.white;
            Color endColor = startColor;
            endColor.a = 0.0f;

            // Elapsed time is clamped so the Lerp factor never passes 1. Example: with a 1 s
            // duration and 0.25 s elapsed, the start colour is white at alpha 0.75.
            m_fadeOffTimeElapsed += Time.deltaTime;
            if (m_fadeOffTimeElapsed > m_fadeOffDuration)
            {
                m_fadeOffTimeElapsed = m_fadeOffDuration;
            }

            for (int i = 0; i < m_boostParticles.Length; ++i)
            {
                m_boostParticles[i].startColor = Color.Lerp(startColor, endColor, m_fadeOffTimeElapsed / m_fadeOffDuration);
            }

            // Exact equality can hold here because the elapsed time was clamped to the duration
            // just above.
            if (m_fadeOffTimeElapsed == m_fadeOffDuration)
            {
                for (int i = 0; i < m_boostParticles.Length; ++i)
                {
                    m_boostParticles[i].enableEmission = false;
                }
            }
        }

        // Polls the ship singleton each frame; once a fade has ended, emission is switched back on
        // at once if the ship is still boosting.
        if(!m_boostParticles[0].enableEmission && Ship.Instance.Booster.IsBoosting)
        {
                Enable();
        }
    }
}
