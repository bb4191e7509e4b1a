/*
 * Fills the next-unlock panel of the results screen, either with the rewards and level still to
 * come or with a max-level panel. Both paths also set which share buttons are visible. Play and
 * Reset only show or hide the group through its alpha.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using MelriLor.Core;
using Rewired;

public class ResultsNextUnlockPhase : MonoBehaviour
{
	public CanvasGroup Group;
	
	public UIResultsRewardGroup RewardGroup;
	
	public Text NextUnlockLevelText; 
	public Text UnlockText;
	public Text CurrencyText;

	public GameObject UnlockRewardParent;
	public GameObject CurrencyRewardParent;
	
	public GameObject UnlockLevelParent;
	public GameObject MaxLevelParent;
	
	[Header("Localise")]
	public string UnlocksKey = "UNLOCKS";
	public string RewardsKey = "REWARDS";

	public GameObject ShareButtonParent;
	public GameObject ShareRecordingButtonParent;

	public void Initialise(IList<GameReward> nextRewards, int nextLevel)
	{
		if(RewardGroup != null)
		{
			RewardGroup.Initialise(nextRewards);
			
			// The heading reads "rewards" when the group holds only currency and "unlocks"
			// otherwise.
			if(RewardGroup.IsCurrencyOnly)
			{
				UnlockText.text = UILocalise.GetLocalizedString(RewardsKey);
			}
			else
			{
				UnlockText.text = UILocalise.GetLocalizedString(UnlocksKey);
			}
		}
		
		if(NextUnlockLevelText != null)
		{
			NextUnlockLevelText.text = nextLevel.ToString();
		}
		
		InitialiseSocialShareEntities();
	}
	
	public void InitialiseMaxLevel()
	{
		// At max level the reward, level and currency parts are hidden and only the max-level
		// panel remains.
		UnlockRewardParent.SetActive(false);
		UnlockLevelParent.SetActive(false);
		CurrencyRewardParent.SetActive(false);
		
		MaxLevelParent.SetActive(true);
		
		InitialiseSocialShareEntities();
	}
	
	public void Play()
	{
		Group.alpha = 1f;
	}
	
	public void Reset()
	{
		Group.alpha = 0f;
	}

	private void InitialiseSocialShareEntities()
	{
		// With social sharing off, both share buttons are hidden.
		if (!FeatureManager.IsFeatureEnabled (FeatureManager.Feature.SocialShare)) {
			if (ShareButtonParent != null) {
				ShareButtonParent.SetActive (false);
			}

			if (ShareRecordingButtonParent != null) {
				ShareRecordingButtonParent.SetActive (false);
			}
		}
		else {
			if (ShareButtonParent != null) {
				// Sharing is offered only after more than one game has been played.
				ShareButtonParent.SetActive (Profile.PlayerProfile.GameStatistics.GameCount > 1);
			}

			if (ShareRecordingButtonParent != null) {
				// Sharing a recording also needs ReplayKit to be enabled on the screen recorder.
				ShareRecordingButtonParent.SetActive (Profile.PlayerProfile.GameStatistics.GameCount > 1 && ScreenRecorder.Instance.ReplayKitEnabled());
			}
		}
	}
}
