using System.Collections.Generic;
using MelriLor.Core;

public static class SkinRewardUtilities
{
    // The first skin a skin-reward JSON unlocks (the ship save's format).
    public static Skin GetSkinReward(string json)
    {
        if (string.IsNullOrEmpty(json))
        {
            return null;
        }

        List<Skin> skins = ShipManager.Instance.GetSkinsFromReward(json, 1);
        return (skins != null && skins.Count > 0) ? skins[0] : null;
    }

    public static Skin GetSkinReward(GameReward reward)
    {
        if (reward == null || reward.Type != RewardType.ShipSkins)
        {
            return null;
        }
        return GetSkinReward(reward.DataString);
    }

    public static Skin GetSkinReward(RewardTier tier)
    {
        if (tier == null || tier.GameRewards == null)
        {
            return null;
        }

        foreach (GameReward reward in tier.GameRewards)
        {
            Skin skin = GetSkinReward(reward);
            if (skin != null)
            {
                return skin;
            }
        }
        return null;
    }

    // Whether the skin is a prize of the current tournament's reward tiers.
    public static bool IsTournamentReward(Skin skin)
    {
        RewardTierManager tiers = Singleton<RewardTierManager>.Instance;
        if (skin == null || !tiers.RewardTiersReady)
        {
            return false;
        }

        RewardTier previous = null;
        for (int position = 1; ; position++)
        {
            RewardTier tier = tiers.GetRewardTier(position);
            if (tier == null || tier == previous)
            {
                break;
            }

            Skin prize = GetSkinReward(tier);
            if (prize != null && prize.Data == skin.Data)
            {
                return true;
            }

            if (tier.IsLastTier)
            {
                break;
            }
            previous = tier;
        }
        return false;
    }
}
