/*
 * Shows the next level's reward as pooled UIRewardIcon children. Initialise looks only at the last
 * entry of the list. A perk or power-up is looked up in its database to get a Resources sprite and
 * a localised name, while hard currency gets the premium currency icon and a formatted amount.
 * GetNextRewardIcon reuses or creates an icon and restyles its layout, then DeleteUnusedIcons
 * destroys pooled icons past the number used, which is at most one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIResultsRewardGroup : MonoBehaviour
{
	public UIRewardIcon RewardIconPrefab;
	public UIRewardIcon CurrencyRewardIconPrefab;
	public CurrencyIcons CurrencyIcons;

	public bool IsCurrencyOnly { get; set; }

	/// <summary>
	/// Index i holds the i-th icon shown; entries persist between Initialise calls and are trimmed
	/// by DeleteUnusedIcons.
	/// </summary>
	private List<UIRewardIcon> m_rewardIconPool =   new List<UIRewardIcon>();

	public void Initialise(IList<GameReward> nextRewards)
	{
		int numberOfIcons = 0;
		// Stays true for a null or empty list, and is cleared only when the last reward is not
		// hard currency.
		IsCurrencyOnly = true;

		// Returning here skips DeleteUnusedIcons, so icons from an earlier call stay in the pool
		// and on screen.
		if (nextRewards == null || nextRewards.Count == 0)
		{
			return;
		}

		if (nextRewards != null)
		{
			GameReward lastReward = nextRewards[nextRewards.Count - 1];
			if (lastReward.Type != RewardType.HardCurrency)
			{
				IsCurrencyOnly = false;
			}
		}

		if (nextRewards != null)
		{
			GameReward reward = nextRewards[nextRewards.Count - 1];

			string iconResource = string.Empty;
			string rewardName = string.Empty;

			if (reward.Type == RewardType.Perk)
			{
				PerkData data = PerkDatabase.Instance.GetPerkByShortName(reward.DataString);
				if (data != null)
				{
					iconResource = data.Icon.name;
					rewardName = data.Name;
				}
				else
				{
					Debug.Log("Could not find data on next level reward type! ID:" + reward.DataString);
				}

			}
			else if (reward.Type == RewardType.PowerUp)
			{
				PowerUpData data = PowerUpDatabase.Instance.GetPowerUpByShortName(reward.DataString);
				if (data != null)
				{
					iconResource = data.Icon.name;
					rewardName = data.Name;
				}
				else
				{
					Debug.Log("Could not find data on next level reward type! ID:" + reward.DataString);
				}
			}

			// When the perk or power-up lookup fails, iconResource stays empty and neither branch
			// adds an icon; a currency reward is also dropped when CurrencyIcons is unassigned.
			if (reward.Type == RewardType.HardCurrency && IsCurrencyOnly)
			{
				if (CurrencyIcons != null)
				{
					UIRewardIcon iconComponent = GetNextRewardIcon(numberOfIcons, true);
					iconComponent.SetNewIcon(CurrencyIcons.Premium);
					iconComponent.SetNewDescription(Utilities.FormatCurrency(reward.DataInt));
					numberOfIcons++;
				}
			}
			else if (!string.IsNullOrEmpty(iconResource))
			{
				UIRewardIcon iconComponent = GetNextRewardIcon(numberOfIcons);
				iconComponent.SetNewIcon(Resources.Load<Sprite>(iconResource));
				iconComponent.SetNewDescription(UILocalise.GetLocalizedString(rewardName));
				numberOfIcons++;
			}

		}

		DeleteUnusedIcons(numberOfIcons);

	}

	/// <summary>
	/// Creates icons from RewardIconPrefab even for currency, then copies icon size, description
	/// layout and description visibility from the matching prefab, because a pooled icon may last
	/// have been styled for the other kind.
	/// </summary>
	private UIRewardIcon GetNextRewardIcon(int index, bool isCurrency = false)
	{
		UIRewardIcon result = null;
		if (index >= m_rewardIconPool.Count)
		{
			GameObject obj = UnityEngine.Object.Instantiate<GameObject>(RewardIconPrefab.gameObject);
			obj.transform.SetParent(this.transform, false);
			obj.gameObject.SetActive(true);
			result = obj.GetComponent<UIRewardIcon>();
			m_rewardIconPool.Add(result);
		}
		else
		{
			result = m_rewardIconPool[index];
		}

		if (isCurrency)
		{
			result.Icon.rectTransform.sizeDelta = CurrencyRewardIconPrefab.Icon.rectTransform.sizeDelta;
			result.Description.rectTransform.anchorMax = CurrencyRewardIconPrefab.Description.rectTransform.anchorMax;
			result.Description.rectTransform.anchorMin = CurrencyRewardIconPrefab.Description.rectTransform.anchorMin;
			result.Description.rectTransform.sizeDelta = CurrencyRewardIconPrefab.Description.rectTransform.sizeDelta;
			result.Description.rectTransform.pivot = CurrencyRewardIconPrefab.Description.rectTransform.pivot;
			result.Description.rectTransform.anchoredPosition = CurrencyRewardIconPrefab.Description.rectTransform.anchoredPosition;
			result.Description.gameObject.SetActive(CurrencyRewardIconPrefab.Description.gameObject.activeSelf);
		}
		else
		{
			result.Icon.rectTransform.sizeDelta = RewardIconPrefab.Icon.rectTransform.sizeDelta;
			result.Description.rectTransform.anchorMax = RewardIconPrefab.Description.rectTransform.anchorMax;
			result.Description.rectTransform.anchorMin = RewardIconPrefab.Description.rectTransform.anchorMin;
			result.Description.rectTransform.sizeDelta = RewardIconPrefab.Description.rectTransform.sizeDelta;
			result.Description.rectTransform.pivot = RewardIconPrefab.Description.rectTransform.pivot;
			result.Description.rectTransform.anchoredPosition = RewardIconPrefab.Description.rectTransform.anchoredPosition;

			result.Description.gameObject.SetActive(RewardIconPrefab.Description.gameObject.activeSelf);
		}
		return result;
	}

	private void DeleteUnusedIcons(int indexUsed)
	{
		if (indexUsed < m_rewardIconPool.Count)
		{
			// Walks down from the end so RemoveAt never shifts an index still to visit; with three
			// pooled and one used, indices 2 then 1 are destroyed.
			for (int index = (m_rewardIconPool.Count - 1); index >= indexUsed; --index)
			{
				GameObject.Destroy(m_rewardIconPool[index].gameObject);
				m_rewardIconPool.RemoveAt(index);
			}
		}
	}

}
