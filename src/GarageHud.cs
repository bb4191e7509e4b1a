using MelriLor.Core;
using UnityEngine;
using UnityEngine.UI;

// The toolbar over the garage screens: the player's currencies and the store button.
public class GarageHud : MonoBehaviour
{
    [SerializeField]
    private GarageCurrencyDisplay m_currencyDisplay;
    [SerializeField]
    private Button m_storeButton;

    public GarageCurrencyDisplay GarageCurrencyDisplay { get { return m_currencyDisplay; } }

    public void EnableStoreButton(bool enable)
    {
        if (m_storeButton != null)
        {
            m_storeButton.interactable = enable;
        }
    }

    public void _OpenStore()
    {
        if (FeatureManager.Instance.IAPStore)
        {
            Singleton<PopupManager>.Instance.OpenPopup<StorePopup>();
        }
    }
}
