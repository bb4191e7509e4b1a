/*
 * Shows a mission's reward inside a row. Currency rewards reveal the currency container and set
 * its icon and amount, while perk rewards hide that container.
 */
using UnityEngine;
using UnityEngine.UI;
using MelriLor.Core;
using Data;

public class UIDailyMissionRewardIcon : MonoBehaviour
{
    #region UnityEditor
    public Text CurrencyAmount;
    public CurrencyIcon CurrencyIcon;

    // Container objects for all different reward types
    public GameObject CurrencyIconParent;
    public GameObject PerksIconParent;
    #endregion

    #region Public Methods
    public void SetCurrencyIconState(RewardType type, int currencyAmount)
    {
        CurrencyIconParent.SetActive(true);
        
        // Each currency reward type maps to one cost type. Any other type leaves the container
        // shown without changing the icon.
        if (type == RewardType.SoftCurrency)
        {
            CurrencyIcon.SetState(CostType.Coin, currencyAmount);
        }
        else if (type == RewardType.HardCurrency)
        {
            CurrencyIcon.SetState(CostType.Premium, currencyAmount);
        }
        else if (type == RewardType.Tokens)
        {
            CurrencyIcon.SetState(CostType.Token, currencyAmount);
        }

    }

    public void SetPerksIconState(int quantity)
    {
        CurrencyIconParent.SetActive(false);
    }
    #endregion
}
