using UnityEngine;

// Blocks all UI input while shown (during transitions and purchases).
public class InputShield : MonoBehaviour
{
    protected static InputShield s_instance;

    [SerializeField]
    private GameObject m_shield;

    public static InputShield Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = FindObjectOfType(typeof(InputShield)) as InputShield;
            }
            return s_instance;
        }
    }

    void Awake()
    {
        if (s_instance == null)
        {
            s_instance = this;
        }
    }

    void OnDestroy()
    {
        if (s_instance == this)
        {
            s_instance = null;
        }
    }

    public void Enable()
    {
        SetEnabled(true);
    }

    public void Disable()
    {
        SetEnabled(false);
    }

    private void SetEnabled(bool enabled)
    {
        if (m_shield != null)
        {
            m_shield.SetActive(enabled);
        }
    }
}
