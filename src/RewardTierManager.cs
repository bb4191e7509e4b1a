using System.Collections.Generic;
using MelriLor.Core;
using MelriLor.PCubed;

/// <summary>
/// The prize tiers of the current tournament, ordered from the top rank (position 1) down.
/// </summary>
public class RewardTierManager : Singleton<RewardTierManager>
{
	private List<RewardTier> m_tiers = new List<RewardTier>();

	public bool RewardTiersReady
	{
		get { return m_tiers.Count > 0; }
	}

	// rewardTiers: the "Rewards" list of a leaderboard announcement; each entry holds
	// "partition", "min_rank", "max_rank" and "rewards" (reward data as RewardHandler reads it).
	public void SetRewardTiers(IList<object> rewardTiers)
	{
		List<RewardTier> tiers = new List<RewardTier>();
		foreach (object entry in rewardTiers)
		{
			IDictionary<string, object> data = entry as IDictionary<string, object>;
			if (data == null)
			{
				continue;
			}

			int partition, minRank, maxRank;
			Helpers.TryGetNumericValue(data, GameMessageConstants.Partition, 0, out partition);
			Helpers.TryGetNumericValue(data, GameMessageConstants.MinRank, 0, out minRank);
			Helpers.TryGetNumericValue(data, GameMessageConstants.MaxRank, 0, out maxRank);

			object rewardData;
			data.TryGetValue(GameMessageConstants.Rewards, out rewardData);
			string rewardString = rewardData as string ?? (rewardData != null ? JSON.Serialise(rewardData) : null);
			IList<GameReward> rewards = string.IsNullOrEmpty(rewardString) ? null : RewardHandler.ParseRawRewardData(rewardString);

			tiers.Add(new RewardTier(partition, minRank, maxRank, rewards ?? new List<GameReward>()));
		}

		if (tiers.Count == 0)
		{
			ErrorTypes.LogError(PCubedErrorType.RewardTiersInvalid);
			return;
		}

		tiers.Sort();
		for (int i = 0; i < tiers.Count; i++)
		{
			tiers[i].Position = i + 1;
			tiers[i].IsLastTier = i == tiers.Count - 1;
		}
		m_tiers = tiers;
	}

	public RewardTier GetRewardTier(int position)
	{
		return m_tiers.Find(tier => tier.Position == position);
	}

	// Ranks below the last tier's range fall into the last tier.
	public RewardTier GetRewardTierFromRank(int rank)
	{
		foreach (RewardTier tier in m_tiers)
		{
			if (rank <= tier.MaxRank)
			{
				return tier;
			}
		}
		return m_tiers.Count > 0 ? m_tiers[m_tiers.Count - 1] : null;
	}
}
