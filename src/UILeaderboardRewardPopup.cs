using System.Collections.Generic;
using MelriLor.Core;
using UnityEngine.UI;

// The prizes won on the last leaderboard (already paid out when shown).
public class UILeaderboardRewardPopup : UIPopup
{
    public Text RankText;
    public Text ScoreText;
    public UIRankIcon RankIcon;
    public Text PrizesText;
    public UIResultsRewardGroup PerkPackGroup;

    protected override void Awake()
    {
        base.Awake();
        InitialiseButtonSFX();
    }

    public void UpdateInfo(int rank, int score, int tier, IList<GameReward> rewards, IList<GameReward> perkPackRewards)
    {
        RankText.text = "#" + Utilities.FormatRank(rank);
        ScoreText.text = Utilities.FormatDistanceWithMeasurement(score);

        RewardTier rewardTier = Singleton<RewardTierManager>.Instance.GetRewardTierFromRank(rank);
        RankIcon.Show(rewardTier != null);
        if (rewardTier != null)
        {
            RankIcon.UpdateIcon(rewardTier);
        }

        PrizesText.text = PrizeTierScreen.PrizesText(rewards ?? new List<GameReward>());
        UIController.Instance.HUD.GarageCurrencyDisplay.ActivateRewards(rewards);  // the HUD held the old amounts until the prize is shown
        PerkPackGroup.gameObject.SetActive(perkPackRewards != null && perkPackRewards.Count > 0);
        if (perkPackRewards != null)
        {
            PerkPackGroup.Initialise(perkPackRewards);
        }
    }

    public void _Collect()
    {
        Singleton<AudioManager>.Instance.PlayManagedSFX(Singleton<FRAudioLibrary>.Instance.MailCollect);
        Singleton<PopupManager>.Instance.ClosePopup();
    }
}
