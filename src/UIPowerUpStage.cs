/*
 * One level pip on a power-up tile. Showing or hiding its active image marks whether that level
 * has been reached, and it exposes the active and glow images to other code.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPowerUpStage : MonoBehaviour
{

    [SerializeField]
    private Image m_active;
    public Image ActiveImage
    {
        get
        {
            return m_active;
        }
    }

    [SerializeField]
    private Image m_glowImage;
    public Image GlowImage
    {
        get
        {
            return m_glowImage;
        }
    }

    public void SetActiveState()
    {
        m_active.gameObject.SetActive(true);
    }

    public void SetInactiveState()
    {
        m_active.gameObject.SetActive(false);
    }
}
