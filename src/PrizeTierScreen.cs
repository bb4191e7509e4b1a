using System.Collections.Generic;
using System.Linq;
using MelriLor.Core;
using UnityEngine;
using UnityEngine.UI;

// The prize tiers of the current leaderboard, one entry per tier; back to the screen it was opened from.
public class PrizeTierScreen : UIScreen
{
    [SerializeField]
    private Text m_tierTemplate;

    private readonly List<Text> m_entries = new List<Text>();
    private UIScreen m_returnTo;

    protected override void Awake()
    {
        base.Awake();
        InitialiseButtonSFX();
    }

    public override void OnBeginTransitionIn()
    {
        m_returnTo = UIController.Instance.Transitioner.CurrentScreen;
        base.OnBeginTransitionIn();
        Populate();
    }

    public void _TransitionBack()
    {
        UIController.Instance.SetPreviousSelection(null);

        UIScreen back = m_returnTo != null ? m_returnTo : UIController.GarageScreen;
        if (back == UIController.GarageScreen)
        {
            HangarController.Instance.EnterHangar();
        }
        UIController.Transitioner.Transition(UITransitioner.TransitionType.Backward, this, back);
    }

    // A prize as the tiers list it: its amount, or a kit by its name.
    public static string PrizeText(GameReward reward)
    {
        Skin kit = SkinRewardUtilities.GetSkinReward(reward);
        return UILocalise.GetLocalizedString("ID_REWARD_" + reward.Type.ToString().ToUpperInvariant(), kit != null ? kit.LocalisedName : Utilities.FormatCurrency(reward.DataInt));
    }

    // Prizes side by side, each as the tiers list it.
    public static string PrizesText(IEnumerable<GameReward> rewards)
    {
        return string.Join("   ", rewards.Select(PrizeText).ToArray());
    }

    private void Populate()
    {
        foreach (Text entry in m_entries)
        {
            Destroy(entry.gameObject);
        }
        m_entries.Clear();

        RewardTierManager tiers = Singleton<RewardTierManager>.Instance;
        m_tierTemplate.gameObject.SetActive(false);
        if (!tiers.RewardTiersReady)
        {
            return;
        }

        for (int position = 1; ; ++position)
        {
            RewardTier tier = tiers.GetRewardTier(position);
            if (tier == null)
            {
                break;
            }

            Text entry = Instantiate(m_tierTemplate, m_tierTemplate.transform.parent, false);
            entry.gameObject.SetActive(true);
            entry.text = tier.GetRanksString();
            foreach (GameReward reward in tier.GameRewards)
            {
                entry.text += "   " + PrizeText(reward);
            }
            m_entries.Add(entry);

            if (tier.IsLastTier)
            {
                break;
            }
        }
    }
}
