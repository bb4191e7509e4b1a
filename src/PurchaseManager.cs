using UnityEngine;

/// <summary>
/// Purchase manager acts as a gateway for all currency payments.
/// Manager handles the validation and various conversion popups for spending.
/// 
/// Conversion uses the premium currency to convert the currency user is trying to buy with
/// </summary>
public class PurchaseManager : MonoBehaviour
{
    public enum Currency
    {
        Soft,
        Hard,
        Token,
    }

    public enum Result
    {
        Complete,
        CompleteConversion,
        Cancelled,
        StoreOpened,
    }

    public delegate void PurchaseCompleteHandler(Result result);

    /// <summary>
    /// Only one handler can be pending; a later failed purchase replaces the earlier one.
    /// </summary>
    private static PurchaseManager s_instance;
    private PurchaseManager.PurchaseCompleteHandler m_purchaseHandler;

    /// <summary>
    /// Lazily creates a GameObject hosting the manager the first time it is accessed.
    /// </summary>
    public static PurchaseManager Instance 
    {
        get
        {
            if (s_instance == null)
            {
                GameObject go = new GameObject("PurchaseManager");
                s_instance = go.AddComponent<PurchaseManager>();
            }

            return s_instance;
        }
        private set
        {
            s_instance = value;
        }
    }

    /// <summary>
    /// Checks if the user is already looking at a type of purchase flow to prevent additional purchase flows.
    /// Used for deep link store popups as we want to return straight to store, but don't want to display multiple purchase flows
    /// </summary>
    public bool IsInPurchaseFlow
    {
        get
        {
            // Only the topmost popup is checked, so a purchase popup under another one is not
            // detected.
            UIScreen screen = MelriLor.Core.Singleton<PopupManager>.Instance.TopPopUp;
            return screen is CurrencyConvertPopUp || screen is StorePopup || screen is TokenInfoPopUp;
        }
    }

    /// <summary>
    /// Performing a quick check if the wallet has sufficient funds to buy.
    /// Does not open additional sales pop ups prompting for conversion etc.
    /// </summary>
    /// <param name="cost">The amount you want to check.</param>
    /// <param name="type">Which currency type to check.</param>
    /// <returns></returns>
    public bool CanAffordItem(int cost, Currency type)
    {
        switch (type)
        {
            case Currency.Soft:
                {
                    return Profile.PlayerProfile.SoftCurrency.CanAfford(cost);
                }
            case Currency.Hard:
                {
                    return Profile.PlayerProfile.HardCurrency.CanAfford(cost);
                }
            case Currency.Token:
                {
                    return Profile.PlayerProfile.Tokens.CanAfford(cost);
                }
        }

        // Reached only for a value outside the three cases.
        return false;
    }

    /// <summary>
    /// Performs the purchase of where the currency prompts a string of additional purchase windows.
    /// </summary>
    /// <param name="cost">The amount you want to check</param>
    /// <param name="type">Which currency type to check</param>
    /// <param name="handler">Purchase completion callback to return here when done with purchase propmts</param>
    /// <returns></returns>
    public bool PurchaseItem(int cost, Currency type, PurchaseCompleteHandler handler)
    {
        // Stays Cancelled unless the chosen currency covers the cost.
        Result result = Result.Cancelled;

        switch (type)
        {
            case Currency.Soft:
                {
                    if (Profile.PlayerProfile.SoftCurrency.CanAfford(cost))
                    {
                        Profile.PlayerProfile.SoftCurrency.Spend(cost, Profile.ProfileCurrency.ChangeType.Spent);
                        result = Result.Complete;
                    }
                    else
                    {
                        // Sets the popup's cost before opening it, so the conversion offer shows
                        // this amount.
                        MelriLor.Core.Singleton<AudioManager>.Instance.PlayManagedSFX(MelriLor.Core.Singleton<FRAudioLibrary>.Instance.CantAfford, false);
                        CurrencyConvertPopUp popup = MelriLor.Core.Singleton<PopupManager>.Instance.GetPopup<CurrencyConvertPopUp>();
                        if (popup != null)
                        {
                            popup.UpdateInfo(cost);
                        }

                        MelriLor.Core.Singleton<PopupManager>.Instance.OpenPopup<CurrencyConvertPopUp>(false);
                    }
                    break;
                }
            case Currency.Hard:
                {
                    if (Profile.PlayerProfile.HardCurrency.CanAfford(cost))
                    {
                        Profile.PlayerProfile.HardCurrency.Spend(cost, Profile.ProfileCurrency.ChangeType.Spent);
                        result = Result.Complete;
                    }
                    else
                    {
                        MelriLor.Core.Singleton<AudioManager>.Instance.PlayManagedSFX(MelriLor.Core.Singleton<FRAudioLibrary>.Instance.CantAfford, false);

                        // Only open the store if we have it turned on for the country.
                        if (FeatureManager.Instance.IAPStore)
                        {
                            MelriLor.Core.Singleton<PopupManager>.Instance.OpenPopup<StorePopup>(false);
                        }
                    }
                    break;
                }
            case Currency.Token:
                {
                    if (Profile.PlayerProfile.Tokens.CanAfford(cost))
                    {
                        Profile.PlayerProfile.Tokens.Spend(cost, Profile.ProfileCurrency.ChangeType.Spent);
                        result = Result.Complete;
                    }
                    else
                    {
                        MelriLor.Core.Singleton<AudioManager>.Instance.PlayManagedSFX(MelriLor.Core.Singleton<FRAudioLibrary>.Instance.CantAfford, false);

                        MelriLor.Core.Singleton<PopupManager>.Instance.OpenPopup<TokenInfoPopUp>(false);
                    }
                    break;
                }
        }

        // purchase complete
        if (result == Result.Complete)
        {
            if (handler != null)
            {
                handler(result);
            }

            return true;
        }
        else
        {
            m_purchaseHandler = handler;
            return false;
        }
    }

    public void PurchaseWithConversion(int totalCost)
    {
        // Only the shortfall is converted, e.g. total 250 with 100 soft gives 150 to convert.
        int coinCost = totalCost - Profile.PlayerProfile.SoftCurrency.Current;
        int softCurrency = Profile.PlayerProfile.SoftCurrency.Current;

        // spend coins that the player has with no conversion
        Profile.PlayerProfile.SoftCurrency.Spend(softCurrency, Profile.ProfileCurrency.ChangeType.Converted);

        // convert missing coins to hard currency and spend
        Profile.PlayerProfile.HardCurrency.Spend(CalculatePremiumValueOfCoin(coinCost), Profile.ProfileCurrency.ChangeType.Spent);
    }

    public int PremiumCostWithConversion(int totalCost)
    {
        // Must match what PurchaseWithConversion charges, so both use the same shortfall formula.
        int coinCost = totalCost - Profile.PlayerProfile.SoftCurrency.Current;
        return CalculatePremiumValueOfCoin(coinCost);
    }

    public bool CanAffordConversion(int coin)
    {
        return Profile.PlayerProfile.HardCurrency.CanAfford(PremiumCostWithConversion(coin));
    }

    /// <summary>
    /// Rounds up so a partial hard unit is charged in full, e.g. 150 coins at 100 per hard unit
    /// costs 2.
    /// </summary>
    private int CalculatePremiumValueOfCoin(int coin)
    {
        return Mathf.CeilToInt((float)coin / (float)MelriLor.Core.Singleton<RemoteConfigManager>.Instance.Settings.SoftValueComparedToHard);
    }

    /// <summary>
    /// Does nothing when no failed purchase left a handler behind.
    /// </summary>
    public void CompleteTransaction(Result result)
    {
        if (m_purchaseHandler != null)
        {
            m_purchaseHandler(result);
        }
    }

    #region Hard => Soft

    public bool CanAffordHardToSoftConversion(int hardQuantity)
    {
        return Profile.PlayerProfile.HardCurrency.CanAfford(hardQuantity);
    }

    public void ConvertHardToSoft(int hardQuantity)
    {
        Profile.PlayerProfile.HardCurrency.Spend(hardQuantity, Profile.ProfileCurrency.ChangeType.Spent);
        // Uses the same rate as GetConvertedHardToSoftValue, e.g. 3 hard at 100 gives 300 soft.
        Profile.PlayerProfile.SoftCurrency.Increase(hardQuantity * MelriLor.Core.Singleton<RemoteConfigManager>.Instance.Settings.SoftValueComparedToHard, Profile.ProfileCurrency.ChangeType.Converted);
    }

    public int GetConvertedHardToSoftValue(int hardQuantity)
    {
        return hardQuantity * MelriLor.Core.Singleton<RemoteConfigManager>.Instance.Settings.SoftValueComparedToHard;
    }

    #endregion

    #region Convert Type

    public static Currency CostTypeToCurrency(CostType type)
    {
        switch (type)
        {
            case CostType.Coin:
                return Currency.Soft;
            case CostType.Premium:
                return Currency.Hard;
            case CostType.Token:
                return Currency.Token;
            // Unmapped types log a warning and fall back to Soft.
            default:
                Debug.LogWarning("Can't convert this type: " + type);
                break;
        }

        return Currency.Soft;
    }

    public static CostType CurrencyToCostType(Currency type)
    {
        switch (type)
        {
            case Currency.Soft:
                return CostType.Coin;
            case Currency.Hard:
                return CostType.Premium;
            case Currency.Token:
                return CostType.Token;
        }

        // Reached only for a value outside the three cases; falls back to CostType.None.
        Debug.LogWarning("Type does not convert");
        return CostType.None;
    }

    #endregion
}
