/*
 * Popup that offers to cover a shortfall in coins with premium currency. UpdateInfo must run
 * before _Confirm, because it stores the cost that both buttons use. Each path reports a result to
 * PurchaseManager, Completed or Cancelled, and closes the popup, except the path where the player
 * can't afford it.
 */
using UnityEngine;
using UnityEngine.UI;
using MelriLor.Core;

public class CurrencyConvertPopUp : UIPopup
{
    public Text CoinCostText;
    public Text HardCostText;

    private int m_purchaseCost;

    private const string BuyMissingSFX = "SFX/UI/BuyMissing";

    /// <summary>
    /// Awake here only hooks up the button sounds.
    /// </summary>
    protected override void Awake()
    {
        InitialiseButtonSFX();
    }

    public void UpdateInfo(int totalCost)
    {
        m_purchaseCost = totalCost;
        // Shows only the missing coins: a cost of 1000 with 700 held displays 300.
        CoinCostText.text = Utilities.FormatCurrency(m_purchaseCost - Profile.PlayerProfile.SoftCurrency.Current);
        HardCostText.text = Utilities.FormatCurrency(PurchaseManager.Instance.PremiumCostWithConversion(m_purchaseCost));
    }

    public void _Confirm()
    {
        if(PurchaseManager.Instance.CanAffordConversion(m_purchaseCost))
        {
            PurchaseManager.Instance.PurchaseWithConversion(m_purchaseCost);
            PurchaseManager.Instance.CompleteTransaction(PurchaseManager.Result.CompleteConversion);
            Singleton<AudioManager>.Instance.PlayManagedSFX(BuyMissingSFX);
            Singleton<PopupManager>.Instance.ClosePopup();
        }
        else
        {
            // The popup stays open here and no transaction result is sent. The store is also
            // opened when the IAP store feature is on.
            Singleton<AudioManager>.Instance.PlayManagedSFX(Singleton<FRAudioLibrary>.Instance.CantAfford);
            if (FeatureManager.Instance.IAPStore)
            {
                Singleton<PopupManager>.Instance.OpenPopup<StorePopup>(true);
            }
        }
    }

    public void _Close()
    {
        PurchaseManager.Instance.CompleteTransaction(PurchaseManager.Result.Cancelled);
        Singleton<PopupManager>.Instance.ClosePopup();
    }
}
