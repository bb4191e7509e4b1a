using UnityEngine;
using UnityEngine.UI;

// The settings toggle for Kiip rewards.
public class KiipToggle : MonoBehaviour
{
    [SerializeField]
    private Toggle m_toggle;

    void OnEnable()
    {
        m_toggle.isOn = !Profile.PlayerProfile.GameSettings.KiipDisabled;
    }

    public void _OnToggle(bool on)
    {
        Profile.PlayerProfile.GameSettings.KiipDisabled = !on;
        Profile.PlayerProfile.GameSettings.Save();
    }
}
