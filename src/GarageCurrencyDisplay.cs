using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Shows the player's coins and shards; a reward animation may hold the old values until it starts.
public class GarageCurrencyDisplay : MonoBehaviour
{
    [SerializeField]
    private Text m_coinText;
    [SerializeField]
    private Text m_shardText;
    [SerializeField]
    private Text m_tokenText;
    [SerializeField]
    private Animator m_coinAnimator;
    [SerializeField]
    private Animator m_shardAnimator;

    public bool DelayUpdateUntilAnimationStarts { get; set; }

    void OnEnable()
    {
        Refresh();
    }

    void Update()
    {
        if (!DelayUpdateUntilAnimationStarts)
        {
            Refresh();
        }
    }

    public void ActivateRewards(IList<GameReward> rewards)
    {
        DelayUpdateUntilAnimationStarts = false;
        Refresh();

        if (rewards == null)
        {
            return;
        }

        foreach (GameReward reward in rewards)
        {
            if (reward.Type == RewardType.SoftCurrency || reward.Type == RewardType.Coins)
            {
                PlayCoinFlash();
            }
            else if (reward.Type == RewardType.HardCurrency)
            {
                PlayShardFlash();
            }
        }
    }

    public void PlayCoinFlash()
    {
        if (m_coinAnimator != null)
        {
            m_coinAnimator.SetTrigger("Flash");
        }
    }

    public void PlayShardFlash()
    {
        if (m_shardAnimator != null)
        {
            m_shardAnimator.SetTrigger("Flash");
        }
    }

    private void Refresh()
    {
        SetAmount(m_coinText, Profile.PlayerProfile.SoftCurrency.Current);
        SetAmount(m_shardText, Profile.PlayerProfile.HardCurrency.Current);
        SetAmount(m_tokenText, Profile.PlayerProfile.Tokens.Current);
    }

    private static void SetAmount(Text text, int amount)
    {
        if (text != null)
        {
            text.text = Utilities.FormatCurrency(amount);
        }
    }
}
