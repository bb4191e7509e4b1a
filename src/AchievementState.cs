/*
 * Tracks one achievement's lifecycle and progress. A state machine moves it from Locked through
 * NewlyUnlocked and Unlocked to NewlyComplete, NewlyCompleteNotified and Complete. Load and Save
 * persist only the unlock state, as an int under a per-id key. The progress values are recomputed
 * from profile, run and database data whenever UpdateCompletion runs. UpdateUnlockState and
 * UpdateCompletion return true when they change state, so a caller can repeat passes until nothing
 * changes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MelriLor;
using MelriLor.Core;



public class AchievementState
{
	/// <summary>
	/// Saved as its int value, so reordering or inserting members changes what previously stored
	/// values mean.
	/// </summary>
	enum UnlockState
	{
		Locked,						// The achievement is still locked
		NewlyUnlocked,				// Unlocked this round
		Unlocked,
		NewlyComplete,				// Completed this round
		NewlyCompleteNotified,
		Complete
	}

	/// <summary>
	/// Formatted with the achievement id, e.g. id "coins1" gives the key "a:coins1_u".
	/// </summary>
	private const string ProfileKey_AchievementUnlockState = "a:{0}_u";		// This holds the unlock state		

	public AchievementsManager.AchievementData achievement_data;
	
	private UnlockState unlock_state;
	
	private float completion_fraction;
	/// <summary>
	/// Holds whichever count the last completion update computed; for prize tiers it is the tier
	/// reached, not a collected amount.
	/// </summary>
	private int completion_int;				// For achievements based on simple values - coins collected, distance travelled...
	private string completion_string;
	
	public int CompletionCount {
		get
		{
			return completion_int;
		}
	}
	
	public float CompletionFraction {
		get
		{
			return completion_fraction;
		}	
	}
	
	public string CompletionString {
		get
		{
			return completion_string;
		}	
	}
	
	string GetProfileKey_UnlockState()
	{
		return string.Format(ProfileKey_AchievementUnlockState, achievement_data.id);
	}
	
	public void Reset()
	{
		unlock_state = UnlockState.Locked;
	}
	
	public void Init()
	{
		
	}
	
	public void Load()
	{
		// A missing key returns the default 0, which casts to Locked.
		unlock_state = (UnlockState)(int) MelriLor.Core.Storage.KeyValueStorage.GetValue(GetProfileKey_UnlockState(),0);
	}
	
	// Unlock state
	public void Save()
	{
		MelriLor.Core.Storage.KeyValueStorage.SetValue(GetProfileKey_UnlockState(), (int)unlock_state);
	}
	
	public void PushToSocial()
	{	
		// Reports a percentage: 100 once complete, otherwise the fraction scaled, e.g. 0.25 gives
		// 25. The result callback does nothing.
		Social.ReportProgress(achievement_data.gpg_id, IsComplete() ? 100.0 : completion_fraction * 100.0, success => { });
	}
	
	public bool IsComplete()
	{
		// The complete group and the unlocked group do not overlap, so a completed achievement is
		// not reported as unlocked, and Locked belongs to neither.
		return unlock_state == UnlockState.NewlyComplete ||
				unlock_state == UnlockState.NewlyCompleteNotified ||
				unlock_state == UnlockState.Complete;	
	}
	
	public bool IsUnlocked()
	{
		return unlock_state == UnlockState.NewlyUnlocked ||
				unlock_state == UnlockState.Unlocked;	
	}
	
	public void Unlock()
	{
		unlock_state = UnlockState.NewlyUnlocked;
	}
	
	public bool IsNewlyUnlocked()
	{
		return unlock_state == UnlockState.NewlyUnlocked;	
	}
	
	public bool IsNewlyComplete()
	{
		return unlock_state == UnlockState.NewlyComplete ||
				unlock_state == UnlockState.NewlyCompleteNotified;	
	}
	
	public bool ShouldShowNewlyCompleteNotification()
	{
		return unlock_state == UnlockState.NewlyComplete;	
	}
	
	public void ClearNewlyUnlocked()
	{
		unlock_state = UnlockState.Unlocked;	
	}
	
	/// <summary>
	/// Besides the state change, this notifies the run stat tracker and the advertising manager, so
	/// every completion path triggers both.
	/// </summary>
	public void SetNewlyComplete()
	{
		Log.Debug(string.Format("Achievement {0} is now newly complete", achievement_data.id));
		
		unlock_state = UnlockState.NewlyComplete;
		
		Game.Instance.RunStatTracker.AchievementCompleted();
	
		AdvertisingManager.Instance.SaveKiipMoment("achievement", 0d);
	}
	
	public void SetNewlyCompleteNotified()
	{
		unlock_state = UnlockState.NewlyCompleteNotified;	
	}
	
	public void ClearNewlyComplete()
	{
		unlock_state = UnlockState.Complete;	
	}
	
	/// <summary>
	/// Only a Locked achievement can move on. It unlocks when it has no prerequisite or the
	/// prerequisite is already complete. For example, if A is the prerequisite of B, B unlocks on
	/// the pass after A completes.
	/// </summary>
	public bool UpdateUnlockState()
	{
		if(unlock_state != UnlockState.Locked)
			return false;
		
		// If a prerequisite has not been completed yet...
		if(achievement_data.prerequisite != string.Empty && !AchievementsManager.Instance.GetAchievementState ( achievement_data.prerequisite ).IsComplete ())
			return false;
		
		Log.Debug(string.Format("Achievement {0} is now unlocked", achievement_data.id));
		
		unlock_state = UnlockState.NewlyUnlocked;	
		
		return true;	// Have to keep recursing until this returns false
	}
	
	public bool UpdateCompletionSimple(int new_value)
	{
		completion_int = new_value;
		// Progress as a fraction of the target, e.g. 250 against an integer_data of 1000 gives
		// 0.25. Completion fires when the value reaches or passes the target.
		completion_fraction = (float)completion_int / (float)achievement_data.integer_data;
		
		if(completion_int >= achievement_data.integer_data)
		{
			SetNewlyComplete();
			return true;
		}
		
		return false;	
	}
	
	/// <summary>
	/// Counts power-ups at max level and measures them against the configured integer_data target.
	/// </summary>
	private bool UpdatePowerupsMaxed()
	{
		IList<WeightedPowerUpData> power_ups =PowerUpDatabase.Instance.PowerUps;
		int powers_maxed = 0;
		
		foreach(WeightedPowerUpData power_up in power_ups)
		{
			if(power_up.PowerUpData.AtMaxLevel)
			   powers_maxed++;
		}
		
		completion_int =  powers_maxed;
		completion_fraction = (float)completion_int / (float)achievement_data.integer_data;
		
		if(completion_int >= achievement_data.integer_data)
		{
			SetNewlyComplete();
			return true;
		}
		
		return false;	
	}
	
	private bool UpdatePowerupsUnlocked()
	{
		IList<WeightedPowerUpData> power_ups = PowerUpDatabase.Instance.PowerUps;
		int powers_unlocked = 0;
		
		foreach(WeightedPowerUpData power_up in power_ups)
		{
			if(power_up.PowerUpData.Unlocked)
			   powers_unlocked++;
		}
		
		completion_int =  powers_unlocked;
		// Unlike the maxed check, the target here is the total number of power-ups in the database
		// rather than integer_data.
		completion_fraction = (float)completion_int / (float)power_ups.Count;
		
		if(completion_int >= power_ups.Count)
		{
			SetNewlyComplete();
			return true;
		}
		
		return false;	
	}
	
	private bool UpdatePerksUnlocked()
	{
		List<PerkData> perks = PerkDatabase.Instance.Perks;
		int perks_unlocked = 0;
		
		foreach(PerkData perk in perks)
		{
			if(perk.IsUnlocked)
				perks_unlocked++;
		}
		
		completion_int =  perks_unlocked;
		// Every perk must be unlocked; the target is the perk list's size.
		completion_fraction = (float)completion_int / (float)perks.Count;
		
		if(completion_int >= perks.Count)
		{
			SetNewlyComplete();
			return true;
		}
		
		return false;	
	}
	
	public bool UpdateHighestTier(int new_value)
	{
		completion_int = new_value;
		// Lower tier numbers rank higher, so the ratio is inverted, e.g. target 2 with tier 4
		// reached gives 0.5. Reaching tier 2 or 1 completes it.
		completion_fraction = (float)achievement_data.integer_data / (float)completion_int;
		
		if(completion_int <= achievement_data.integer_data)
		{
			SetNewlyComplete();
			return true;
		}
		
		return false;	
	}
	
	/// <summary>
	/// An achievement that is already complete returns false immediately, so its completion side
	/// effects cannot fire twice. Otherwise the type selects which statistic is checked.
	/// </summary>
	public bool UpdateCompletion()			// Returns true if this achievement completes			
	{
		if(IsComplete())
			return false;
		
		// Achievements we've got...
		switch(achievement_data.type)
		{
			case AchievementsManager.AchievementType.CollectCoins:		return UpdateCompletionSimple(Profile.PlayerProfile.GameStatistics.CoinsCollected);
			case AchievementsManager.AchievementType.CollectPowerups:		return UpdateCompletionSimple(Profile.PlayerProfile.GameStatistics.PowerupsCollected);
			case AchievementsManager.AchievementType.TravelTotal:		return UpdateCompletionSimple(Profile.PlayerProfile.GameStatistics.TotalDistance);
			case AchievementsManager.AchievementType.TravelOneRun:		return UpdateCompletionSimple(Game.Instance.RunStatTracker.DistanceTravelled);
			// The float time is floored to whole units before comparing, e.g. 59.9 becomes 59.
			case AchievementsManager.AchievementType.AirTime:			return UpdateCompletionSimple((int)Mathf.Floor(Profile.PlayerProfile.GameStatistics.TotalTimeInAir));
			case AchievementsManager.AchievementType.BoostTime:			return UpdateCompletionSimple((int)Mathf.Floor(Profile.PlayerProfile.GameStatistics.TotalBoostTime));
			case AchievementsManager.AchievementType.PowerupUpgrader:	return UpdatePowerupsMaxed();
			case AchievementsManager.AchievementType.PowerupAll:		return UpdatePowerupsUnlocked();
			case AchievementsManager.AchievementType.PerksAll:			return UpdatePerksUnlocked();
			case AchievementsManager.AchievementType.PerksCombo:		return UpdateCompletionSimple(Profile.PlayerProfile.GameStatistics.UniquePerkCombosUsed);
			case AchievementsManager.AchievementType.PilotLevel:		return UpdateCompletionSimple(Profile.PlayerProfile.Experience.CurrentLevel);
			// This type never completes through this path.
			case AchievementsManager.AchievementType.Divisions:			return false;
			case AchievementsManager.AchievementType.PrizeTiers:		return UpdateHighestTier(Profile.PlayerProfile.GameStatistics.HighestTierReached);
			case AchievementsManager.AchievementType.ConsecutiveDay:	return UpdateCompletionSimple(Profile.PlayerProfile.GameStatistics.ConsecutiveDaysPlayed);
			case AchievementsManager.AchievementType.Weather:			return UpdateCompletionSimple(Profile.PlayerProfile.GameStatistics.WeatherConditionsSeen);
			default: break;	
		}
		return false;				
	}
}
