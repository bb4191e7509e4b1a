using UnityEngine;
using UnityEngine.UI;

// The settings toggle for steering by force touch.
public class ForceTouchToggle : MonoBehaviour
{
    [SerializeField]
    private Toggle m_toggle;
    [SerializeField]
    private Text m_label;
    [SerializeField]
    private string m_onKey;
    [SerializeField]
    private string m_offKey;

    void OnEnable()
    {
        m_toggle.isOn = !Profile.PlayerProfile.GameSettings.ForceTouchDisabled;
        Localise();
    }

    public void _OnToggle(bool on)
    {
        Profile.PlayerProfile.GameSettings.ForceTouchDisabled = !on;
        Profile.PlayerProfile.GameSettings.Save();
        Localise();
    }

    public void Localise()
    {
        m_label.text = UILocalise.GetLocalizedString(m_toggle.isOn ? m_onKey : m_offKey);
    }
}
