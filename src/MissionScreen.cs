using UnityEngine;
using System.Collections.Generic;

// The first pre-run screen: today's daily missions (and the loyalty ladder).
public class MissionScreen : UIScreen
{
    [SerializeField]
    private UIDailyMissionGroup m_missionGroup;

    protected override void Awake()
    {
        base.Awake();
        InitialiseButtonSFX();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        DailyMissionManager manager = DailyMissionManager.Instance;
        if (manager.HasCompletedDailyMissions && !manager.HasCollectedDailyReward && manager.IsAllMissionsCollected)
        {
            List<GameReward> rewards = manager.Rewards.PopulateRewards(manager.Rewards.GetLoyaltyGameReward(manager.RewardIndex));
            manager.Rewards.CollectRewards(null, rewards, true);
            PopupManager.Instance.OpenPopup<UIDailyMissionRewardPopUp>(false);
            ((UIDailyMissionRewardPopUp)PopupManager.Instance.TopPopUp).Populate(null, rewards, true);
            manager.HasCollectedDailyReward = true;
        }

        // With bonus missions off (stages) the next stage starts once the ladder reward is collected.
        bool newDay = manager.IsResetQueued || (!FeatureManager.Instance.BonusMissionsEnabled && manager.IsDoingBonusMissions);
        if (newDay)
        {
            manager.RolloverToNextDay();
        }

        if (m_missionGroup != null)
        {
            m_missionGroup.Initialise(newDay);
        }
    }

    public void _TransitionBack()
    {
        UIController.Instance.SetPreviousSelection(null);
        HangarController.Instance.EnterHangar();
        UIController.Transitioner.Transition(UITransitioner.TransitionType.Backward, this, UIController.GarageScreen);
    }

    public void _TransitionToNext()
    {
        UIController.Instance.SetPreviousSelection(null);
        HangarController.Instance.EnterSkins();
        InputShield.Instance.Enable();
        UIController.Transitioner.Transition(UITransitioner.TransitionType.Forward, this, UIController.SkinsScreen);
    }
}
