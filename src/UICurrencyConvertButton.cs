/*
 * Shows and performs a fixed-size exchange of hard currency for soft currency. On enable, the
 * labels come from remote config. A click checks affordability, converts, animates the gain and
 * the loss on the garage HUD, then saves the profile; otherwise it plays a can't-afford sound.
 */
using UnityEngine;
using UnityEngine.UI;
using MelriLor.Core;
using Rewired;
using System.Collections.Generic;

public class UICurrencyConvertButton : MonoBehaviour
{
    public Text HardText;
    public Text SoftText;

    private string HardValue
    {
        get    { return HardText.text; }
        set    { HardText.text = value; }
    }

    private string SoftValue
    {
        get { return SoftText.text; }
        set { SoftText.text = value; }
    }

    void OnEnable()
    {
        // Update Exchange Rate and display values.
        int hardValue = Singleton<RemoteConfigManager>.Instance.Settings.HardConversionQuantity;
        // The displayed soft amount is the hard amount times the rate; for example, 10 hard at a
        // rate of 50 shows 500 soft.
        int softValue = hardValue * Singleton<RemoteConfigManager>.Instance.Settings.SoftValueComparedToHard;

        HardValue = Utilities.FormatCurrency(Singleton<RemoteConfigManager>.Instance.Settings.HardConversionQuantity);
        SoftValue = Utilities.FormatCurrency(softValue);
    }

    //BUTTONS
    public void _OnButtonClick_Convert() 
    {
        int hardValue = Singleton<RemoteConfigManager>.Instance.Settings.HardConversionQuantity;

        if (PurchaseManager.Instance.CanAffordHardToSoftConversion(hardValue))
        {
            PurchaseManager.Instance.ConvertHardToSoft(hardValue);

            // The animated payout comes from PurchaseManager rather than the label's calculation,
            // and it is read after the conversion has run.
            int softPayoutValue = PurchaseManager.Instance.GetConvertedHardToSoftValue(hardValue);

            List<GameReward> rewards = new List<GameReward>()
            {
                new GameReward(RewardType.SoftCurrency, softPayoutValue),
                new GameReward(RewardType.HardCurrency, -hardValue)
            };

            UIController.Instance.HUD.GarageCurrencyDisplay.ActivateRewards(rewards);

            Singleton<AudioManager>.Instance.PlaySFX(Singleton<FRAudioLibrary>.Instance.CurrencyConvertButton);

            // The profile is saved only after a successful conversion.
            Profile.PlayerProfile.Save();
            
        }
        else
        {
            AudioManager.Instance.PlayManagedSFX(Singleton<FRAudioLibrary>.Instance.CantAfford);
        }
    }

}
