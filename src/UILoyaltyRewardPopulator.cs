/*
 * Builds the row of loyalty-reward slots and marks each day as complete, current or incomplete
 * from the mission manager's reward index. Slots are created once, in Start, and later enables
 * refresh their states. A day reset refreshes straight away, or queues a full repopulation for the
 * next enable while the object is inactive. The header texts depend on whether bonus missions are
 * enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using MelriLor.Core;
using UnityEngine.UI;


public class UILoyaltyRewardPopulator : MonoBehaviour
{
    #region Unity Editor
    public UILoyaltyReward LoyaltyRewardTemplate;
    public UILoyaltyReward FinalReward;

    public Text Header;
    public Text SubHeader;
    #endregion

    #region Private Members
    private bool m_initialised = false;
    /// <summary>
    /// Set by OnDayReset while the object is inactive, and consumed by the next OnEnable.
    /// </summary>
    private bool m_queuedHardRefresh = false;

    public string CompleteMissionsKey = "ID_DM_COMPLETE_MISSIONS_CONSECUTIVE";
    public string CompleteSteamMissionsKey = "ID_STEAM_DM_COMPLETE_MISSIONS";

    public string LadderKey = "ID_STEAM_DM_REWARD_LADDER";
    public string LoyaltyRewardKey = "ID_DM_LOYALTY_REWARD";

    private UILoyaltyReward[] m_rewards = new UILoyaltyReward[DailyMissionRewardsManager.MaxRewardCount];
    #endregion

    #region Public Methods
    private void Start()
    {
        if (m_initialised == false)
        {
            CreateDailyRewards();

            RefreshUI();

            m_initialised = true;
        }
    }

    private void OnEnable()
    {
        // On the first enable, OnEnable runs before Start, so m_initialised is still false and
        // Start does the first refresh.
        if (m_initialised)
        {
            if (m_queuedHardRefresh)
            {
                RefreshUI(true);
                m_queuedHardRefresh = false;
            }
            else
            {
                RefreshUI();
            }
        }

        if ( SubHeader != null )
        {
	        if ( FeatureManager.Instance.BonusMissionsEnabled )
	        {
		        SubHeader.text = UILocalise.GetLocalizedString(CompleteMissionsKey);
	        }
	        else
	        { 
		        SubHeader.text = UILocalise.GetLocalizedString(CompleteSteamMissionsKey); 
	        }
        }

        if ( Header != null )
        {
	        if ( FeatureManager.Instance.BonusMissionsEnabled )
	        {
		        Header.text = UILocalise.GetLocalizedString(LoyaltyRewardKey);
	        }
	        else
	        { 
		        Header.text = UILocalise.GetLocalizedString(LadderKey); 
	        }
        }
    }

    public void OnDayReset()
    {
        if (m_initialised)
        {
            if (gameObject.activeInHierarchy)
            {
                RefreshUI(true);
            }
            else
            {
                m_queuedHardRefresh = true;
            }
        }
    }
    #endregion

    #region Private Methods
    private void CreateDailyRewards()
    {
        // Slot 0 is the template itself, slots 1 to 5 are clones placed beside it under the same
        // parent, and slot 6 is the separate final-reward object.
        m_rewards[0] = LoyaltyRewardTemplate;
        for (int i = 1; i < 6; i++)
        {
            UILoyaltyReward rewardObject = Instantiate(LoyaltyRewardTemplate);
            rewardObject.transform.SetParent(LoyaltyRewardTemplate.transform.parent, false);
            m_rewards[i] = rewardObject;
        }
        m_rewards[6] = FinalReward;
       
        PopulateElements();
    }

    private void PopulateElements()
    {
        List<DailyMissionRewardsManager.DailyMissionReward> rewards = Singleton<DailyMissionRewardsManager>.Instance.LoyaltyRewards;

        // Without reward data, the slots keep whatever they showed before.
        if (rewards == null) 
        {
            Log.Error("Rewards daily rewards, check DailyMissionRewardsManager.");
            return;
        }

        for (int i = 0; i < DailyMissionRewardsManager.MaxRewardCount; i++)
        {
            // Moving each slot to the end in index order makes the hierarchy follow day order,
            // with the final reward last.
            m_rewards[i].transform.SetAsLastSibling();

            // Day labels are one-based, so slot 0 shows day 1.
            m_rewards[i].SetDayIndex(i + 1);
            m_rewards[i].SetReward(rewards[i].Reward, rewards[i].Quantity);
        }
    }

    private void RefreshUI(bool repopulateElements = false)
    {
        if( repopulateElements )
        {
            PopulateElements();
        }

        int index = Singleton<DailyMissionManager>.Instance.RewardIndex;

        // Inside this loop i is always below index, so each earlier day is marked complete and not
        // current.
        for (int i = 0; i < index; i++)
        {
            m_rewards[i].SetState(UILoyaltyReward.State.Complete);
            m_rewards[i].SetAsCurrentDay(i == index);
        }

        // The current day shows as collected while bonus missions are running, and as complete
        // otherwise. Example: index 2 marks slots 0 and 1 complete, slot 2 current, and every
        // later slot incomplete.
        UILoyaltyReward.State state = Singleton<DailyMissionManager>.Instance.IsDoingBonusMissions ? UILoyaltyReward.State.Collected : UILoyaltyReward.State.Complete;
        m_rewards[index].SetState(state);
        m_rewards[index].SetAsCurrentDay(true);

        if ((index + 1) < DailyMissionRewardsManager.MaxRewardCount)
        {
            for (int i = index + 1; i < DailyMissionRewardsManager.MaxRewardCount; i++)
            {
                m_rewards[i].SetState(UILoyaltyReward.State.Incomplete);
                m_rewards[i].SetAsCurrentDay(false);
            }
        }
    }
    #endregion
}
