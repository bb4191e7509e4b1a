/*
 * Popup that shows the rewards earned from a daily mission or from the loyalty ladder, and hands
 * them over on collect. Populate picks a currency, perk or ship-skin layout from the first
 * reward's type and sets the title. A null mission marks a loyalty reward, whose title becomes a
 * day or stage heading. Pressing collect passes the stored rewards to the HUD's garage currency
 * display, then either opens the filled duplicate-skin popup or closes.
 */
using UnityEngine;
using UnityEngine.UI;
using MelriLor.Core;
using Data;
using System.Collections.Generic;

public class UIDailyMissionRewardPopUp : UIPopup
{
    #region UnitEditor
    public Text Title;
    public UIRewardIcon[] Icons;
    public UISkinReward SkinRewardIcon;
    public UnityEngine.UI.Button CollectButton;

    [Header("Parents")]
    public GameObject PerkGroupParent;
    public GameObject CurrencyParent;
    public GameObject SkinParent;
    public GameObject CurrencyIcon;
    #endregion

    #region Private Members
    /// <summary>
    /// Kept from Populate until collect is pressed, then cleared.
    /// </summary>
    private List<GameReward> m_rewards;
    private int m_loyaltyDay;
    #endregion

    #region Public Methods
    [Header("Localisation")]
    public string PerksWonKey = "ID_DM_YOU_WON_PERKS";
    public string CurrencyWonKey = "ID_DM_YOU_WON_REWARD";
    public string LoyaltyKey = "ID_DM_LOYALTY_REWARD_DAY_FORMAT";

    public string RewardLadderKey = "ID_STEAM_DM_REWARD_LADDER";
    public string StageKey = "ID_STEAM_DM_STAGE_FORMAT";

    #endregion

    #region Public Methods
	protected override void Awake()
    {
        base.Awake();
        HookUpButton();

        InitialiseButtonSFX();
    }

	private void OnDisable()
	{
		if( CurrencyIcon != null )
		{
			// Collapsing the currency icon to zero scale on disable, as Populate also does, makes
			// each showing start with it hidden.
			CurrencyIcon.transform.localScale = Vector3.zero;
		}
	}

    public void Populate(DailyMission mission, List<GameReward> rewardsEarned, bool collectImmediately = false)
    {
        m_rewards = rewardsEarned;
        // RewardIndex is zero-based, so index 2 gives loyalty day 3.
        m_loyaltyDay = Singleton<DailyMissionManager>.Instance.RewardIndex + 1;

        // Only the first reward decides the layout, so rewardsEarned must hold at least one entry.
        RewardType type = rewardsEarned[0].Type;
        CostType currencyType = CostType.None;

        if( CurrencyIcon != null )
	    {
		    CurrencyIcon.transform.localScale = Vector3.zero;
	    }

        switch (type)
        {
            case RewardType.SoftCurrency:
            case RewardType.HardCurrency:
            case RewardType.Tokens:
                switch (type)
                {
                    case RewardType.SoftCurrency:
                        currencyType = CostType.Coin;
                        break;
                    case RewardType.HardCurrency:
                        currencyType = CostType.Premium;
                        break;
                    case RewardType.Tokens:
                        currencyType = CostType.Token;
                        break;
                }

                Title.text = UILocalise.GetLocalizedString(CurrencyWonKey);
                PerkGroupParent.SetActive(false);
                CurrencyParent.SetActive(true);
                SkinParent.SetActive(false);

                // Populate
                CurrencyParent.GetComponent<CurrencyIconModel>().SetState(currencyType, rewardsEarned[0].DataInt);

                break;
            case RewardType.Perk:
                Title.text = UILocalise.GetLocalizedString(PerksWonKey);
                PerkGroupParent.SetActive(true);
                CurrencyParent.SetActive(false);
                SkinParent.SetActive(false);

                if (rewardsEarned.Count > Icons.Length)
                {
                    Debug.LogError("Incorrect number of rewards created: " + rewardsEarned.Count);
                }

                // Each perk reward names its perk by DataString, which is looked up for the icon
                // and localised name, and uses DataInt as the quantity. Icons beyond the reward
                // count are hidden.
                for (int j = 0; j < rewardsEarned.Count; j++)
                {
                    GameReward currentReward = rewardsEarned[j];
                    PerkData perk = PerkDatabase.Instance.GetPerkByShortName(currentReward.DataString);
                    Icons[j].gameObject.SetActive(true);
                    Icons[j].SetNewIcon(perk.Icon);
                    Icons[j].SetNewDescription(UILocalise.GetLocalizedString(perk.Name));
                    Icons[j].SetQuantity(currentReward.DataInt);
                }
                for (int j = rewardsEarned.Count; j < Icons.Length; j++)
                {
                    Icons[j].gameObject.SetActive(false);
                }

                break;
            // This branch keeps the earlier title text unless the loyalty title below replaces it.
            // If no skin matches, the skin icon is left as it was.
            case RewardType.ShipSkins:
                PerkGroupParent.SetActive(false);
                CurrencyParent.SetActive(false);
                SkinParent.SetActive(true);
                Skin skin = SkinRewardUtilities.GetSkinReward(rewardsEarned[0]);
                if( skin != null )
                {
                    SkinRewardIcon.Populate(skin);
                }
                break;
        }

        // title
		bool isLoyaltyReward = mission == null;
        if (isLoyaltyReward)
        {
			if ( FeatureManager.Instance.BonusMissionsEnabled )
	        {
		        Title.text = UILocalise.GetLocalizedString(LoyaltyKey, m_loyaltyDay);
	        }
	        else
	        { 
		        Title.text = string.Format( "{0} ({1})",
			        							UILocalise.GetLocalizedString( RewardLadderKey ),
			        							UILocalise.GetLocalizedString( StageKey, m_loyaltyDay ) ); 
	        }
        }
    }
    #endregion

    #region Private Methods
    private void HookUpButton()
    {
        if (CollectButton != null)
        {
            // Clearing existing listeners first means this code leaves a single OnCollectPressed
            // handler.
            CollectButton.onClick.RemoveAllListeners();
            CollectButton.onClick.AddListener(OnCollectPressed);
        }
    }

    private void OnCollectPressed()
    {
        Singleton<AudioManager>.Instance.PlayManagedSFX(Singleton<FRAudioLibrary>.Instance.MailCollect, false);

        UIController.Instance.HUD.GarageCurrencyDisplay.ActivateRewards(m_rewards);
        ExcludeFromStack = true;

        // Clearing the currency model leaves the currency layout blank for the next use.
        CurrencyParent.GetComponent<CurrencyIconModel>().SetState(CostType.None);

        DuplicateSkinPopup duplicateSkin = Singleton<PopupManager>.Instance.GetPopup<DuplicateSkinPopup>();
        // A duplicate-skin popup that has already been filled is opened next. Otherwise the skin
        // icon's resources are unloaded and the popup manager is asked to close a popup.
        if (duplicateSkin.IsPopulated)
        {
            Singleton<PopupManager>.Instance.OpenPopup<DuplicateSkinPopup>(false);
        }
        else
        {
            SkinRewardIcon.UnloadResources();
            Singleton<PopupManager>.Instance.ClosePopup(null);
        }
        m_rewards = null;
    }
    #endregion
}
