using UnityEngine;

/// <summary>
/// The streams around the ship while the Slipstream perk raises its cruising speed.
/// </summary>
public class SlipstreamEffect : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem[] m_streams = new ParticleSystem[0];

    public void Enable()
    {
        gameObject.SetActive(true);
        foreach (ParticleSystem stream in m_streams)
        {
            stream.Play();
        }
    }

    public void Disable()
    {
        Disable(true);
    }

    // immediate: hide the streams now; otherwise let the particles already out fade on their own.
    public void Disable(bool immediate)
    {
        foreach (ParticleSystem stream in m_streams)
        {
            stream.Stop();
        }
        if (immediate)
        {
            gameObject.SetActive(false);
        }
    }
}
