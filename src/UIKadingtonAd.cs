/*
 * Sets an advert's label and button text to either a pre-order or a buy message, and makes its
 * child button open a web page.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIKadingtonAd : MonoBehaviour
{
    #region UnityEditor
    public Text Label;
    public Text ButtonLabel;

    [Header("Localise")]
    public string PreOrderKey;
    public string PreOrderButtonKey;
    public string BuyKey;
    public string BuyButtonKey;

    private Button m_button;
    #endregion

    #region Public Methods
    private void OnEnable()
    {
        // The profile flag is checked first. Remote config is consulted only while the profile
        // still says not released, and a released answer is saved to the profile.
        bool isReleased = Profile.PlayerProfile.GameSettings.IsKadingtonReleased;

        if( isReleased == false )
        {
            RemoteConfig.FRRemoteConfigSettings settings = MelriLor.Core.Singleton<RemoteConfigManager>.Instance.Settings;

            isReleased = settings.IsKadingtonReleased;
        }

        if( isReleased == true )
        {
            Label.text = UILocalise.GetLocalizedString( BuyKey );
            ButtonLabel.text = UILocalise.GetLocalizedString( BuyButtonKey );

            Profile.PlayerProfile.GameSettings.IsKadingtonReleased = true;        
        }
        else
        {
            Label.text = UILocalise.GetLocalizedString( PreOrderKey );
            ButtonLabel.text = UILocalise.GetLocalizedString( PreOrderButtonKey );
        }

        m_button = GetComponentInChildren<Button>();

        if( m_button != null )
        {
            // The listener added on each enable is removed in OnDisable, so enabling the object
            // again does not stack handlers.
            m_button.onClick.AddListener( OpenKadingtonLink );
        }
    }

    private void OnDisable()
    {
        if (m_button != null)
        {
            m_button.onClick.RemoveListener(OpenKadingtonLink);
        }
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Opens a fixed web address through Application.OpenURL.
    /// </summary>
    private void OpenKadingtonLink()
    {
        Application.OpenURL("http://links.example/fr/kadington");
    }
    #endregion
}
