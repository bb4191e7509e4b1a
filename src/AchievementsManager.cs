using UnityEngine;
using System.Collections.Generic;

using MelriLor;



/// <summary>
/// Owns one AchievementState per entry in the data asset, kept in asset order.
/// </summary>
public class AchievementsManager : MelriLor.Core.Singleton<AchievementsManager>
{
	[System.Serializable]
	public class AchievementData
	{
		public string id;
		public AchievementType type;
		public string prerequisite;			// Empty if none...
		public bool secret;
		
		public int integer_data;			// For collect coins (total), travel Xm, boost, airtime etc...
		public string string_data;			// For unlock all perks...
		public int points_reward;
		public int tier;
		public int max_tier;
		
		public string name_string_id;
		public string incomplete_string_id;
		public string complete_string_id;

		public string gpg_id;
	}
	public enum AchievementType
	{
		CollectCoins,
		CollectPowerups,
		TravelTotal, 
		TravelOneRun,
		AirTime, 
		BoostTime,
		PowerupUpgrader,		// Upgrade all power-ups to max level
		PowerupAll,  			// Unlock all power-ups
		PerksAll,				// Unlock all perks
		PerksCombo,				// Try a different perk combination...
		PilotLevel,				// Get to pilot level X
		Divisions,				// Win X divisions - no longer needed
		PrizeTiers,				// Achieve T3 / T2 / T1 in a division...
		ConsecutiveDay,			// Play on X consecutive days...
		Weather					// Experience different weather conditions
	}
	
	private SteamAchievementsManager steam_achievements;
	
	List<AchievementData> achievements_data = new List<AchievementData>();
	
	List<AchievementState> achievement_states = new List<AchievementState>();
		
    public List<AchievementState> AchievementStates
    {
        get { return achievement_states; }
    }

	/// <summary>
	/// Load must come before BootCheck so the saved states are evaluated. The Steam component is
	/// only added when that feature is on.
	/// </summary>
	public void Initialise()
	{
	    Load();
		
		BootCheck();
		
		if (FeatureManager.IsFeatureEnabled(FeatureManager.Feature.Steamworks))
		{
			steam_achievements = gameObject.AddComponent<SteamAchievementsManager>();
		}
		
		SocialAuthenticate();
	}
	
	public void SocialAuthenticate()
	{
		Social.localUser.Authenticate(success => MelriLor.Core.Log.Debug("Social: signed in " + success));
	}
    
    
    public void ShowAchievementsUI()
    {
		Social.ShowAchievementsUI();
    }

	public void Load()
	{
		AchievementScriptableData d = Resources.Load("AchievementScriptableData") as AchievementScriptableData;
		achievements_data = d.achievementData;		

		// Replaces all in-memory states, so anything not yet saved is lost.
		achievement_states = new List<AchievementState>();

		foreach(AchievementData achievement_data in achievements_data)
		{
			AchievementState achievement_state = new AchievementState();
			achievement_state.achievement_data = achievement_data;
			achievement_state.Init();
			achievement_state.Load();
			achievement_states.Add(achievement_state);
		}
		
	}
	
	public void Save()
	{
		foreach(AchievementState achievement_state in achievement_states)
		{
			achievement_state.Save();
		}

	
	}
	
	/// <summary>
	/// Resets only in memory; Save must follow to persist it.
	/// </summary>
	public void Reset()
	{
		foreach(AchievementState achievement_state in achievement_states)
		{
			achievement_state.Reset();
		}
	}

	/// <summary>
	/// Repeats until a full pass changes nothing. Completion runs first, so a prerequisite finished
	/// in this pass unlocks its dependents in the second loop of the same pass. The loop ends
	/// because each state only moves forward: unlocks only leave Locked, and completions only leave
	/// incomplete states.
	/// </summary>
	void BootCheck()
	{
		bool found = true;
		
		while(found)
		{
			found = false;
			
			foreach(AchievementState achievement_state in achievement_states)
			{
				// And the state for 'is complete' cannot progress anymore...
				if(achievement_state.IsUnlocked () && !achievement_state.IsComplete ())
				{
					found |= achievement_state.UpdateCompletion();
				}						
			}
			
			foreach(AchievementState achievement_state in achievement_states)
			{
				// And the state for 'is unlocked' needs to be made available
				if(!achievement_state.IsUnlocked())
				{
					found |= achievement_state.UpdateUnlockState();
				}	
			}
		}
	}

	public void DebugForceCheck()
	{
		BootCheck ();	
	}
	
	/// <summary>
	/// Same loop as BootCheck. Then Steam storing is flagged, and every unlocked or complete
	/// achievement is reported; locked ones are not.
	/// </summary>
	public void OnGameEnd() 
	{
		bool found = true;
		
		while(found)
		{
			found = false;
			
			foreach(AchievementState achievement_state in achievement_states)
			{
				// And the state for 'is complete' cannot progress anymore...
				if(achievement_state.IsUnlocked () && !achievement_state.IsComplete ())
				{
					found |= achievement_state.UpdateCompletion();
				}						
			}
			
			foreach(AchievementState achievement_state in achievement_states)
			{
				// And the state for 'is unlocked' needs to be made available
				if(!achievement_state.IsUnlocked())
				{
					found |= achievement_state.UpdateUnlockState();
				}	
			}
		}
		
		if(steam_achievements != null)
		{
			steam_achievements.OnGameEnd ();	
		}
		
		foreach(AchievementState achievement_state in achievement_states)
		{
			if(achievement_state.IsUnlocked() || achievement_state.IsComplete())
				achievement_state.PushToSocial();
		}
		
	}
	
	/// <summary>
	/// Linear search; returns null when no state has this id.
	/// </summary>
	public AchievementState GetAchievementState(string id)
	{
		foreach(AchievementState achievement_state in achievement_states)
		{
			if(achievement_state.achievement_data.id == id)
				return achievement_state;
		}
		
		return null;		// If you're seeing null, have you added an achievement to map AchievementData.AchievementType onto the new ones
							// If none of achievements equal 0 then there's a mapping missing. Only add new ones onto the end of AchievementData.AchievementType
	}
	
	/// <summary>
	/// For tiered achievements of one type, a complete lower tier already in the list is replaced
	/// by a higher tier. At most one entry is removed per item, and the break also avoids changing
	/// the list while it is being enumerated. If the higher tier comes earlier in the list, the
	/// lower one stays.
	/// </summary>
	public List<AchievementState> GetUnlockedAndCompleteAchievements(bool secret)
	{
		List<AchievementState> unlocked_and_complete_achievements = new List<AchievementState>();
		
		foreach(AchievementState achievement_state in achievement_states)
		{
			if(achievement_state.achievement_data.secret == secret)
			{
				if(achievement_state.IsUnlocked() || achievement_state.IsComplete())
				{
					foreach(AchievementState unlocked_and_complete in unlocked_and_complete_achievements)
					{
						if(unlocked_and_complete.IsComplete () && unlocked_and_complete.achievement_data.type == achievement_state.achievement_data.type &&	
							unlocked_and_complete.achievement_data.tier < achievement_state.achievement_data.tier)
						{
							unlocked_and_complete_achievements.Remove(unlocked_and_complete);
							break;
						}
					}
					
					unlocked_and_complete_achievements.Add(achievement_state);
				}
			}
		}
		
		return unlocked_and_complete_achievements;
	}
	
	public List<AchievementState> GetNewlyCompleteAchievements()
	{
		List<AchievementState> achievements_to_callout = new List<AchievementState>();
		
		foreach(AchievementState achievement_state in achievement_states)
		{
			if(achievement_state.ShouldShowNewlyCompleteNotification())
			{
				achievements_to_callout.Add(achievement_state);	
			}
		}
		
		return achievements_to_callout;
	}
	
	/// <summary>
	/// Also true for NewlyCompleteNotified, since IsNewlyComplete includes it.
	/// </summary>
	public bool ShouldShowCallouts()
	{
		foreach(AchievementState achievement_state in achievement_states)
		{
			if(achievement_state.IsNewlyComplete () || achievement_state.IsNewlyUnlocked ())
			{
				return true;
			}
		}
		
		return false;	
	}
	
	/// <summary>
	/// Entries already in NewlyCompleteNotified are set to the same state again.
	/// </summary>
	public void SetNewlyCompleteFlagsToNotified()
	{
		// Mark the newly complete ones as all notified...
		foreach(AchievementState achievement_state in achievement_states)
		{
			if(achievement_state.IsNewlyComplete())
			{
				achievement_state.SetNewlyCompleteNotified();	
			}
		}	
	}
	
	public void ClearNewlyUnlockedFlags()
	{
		// Mark them as no longer either 'new' state
		foreach(AchievementState achievement_state in achievement_states)
		{
			if(achievement_state.IsNewlyUnlocked())
			{
				achievement_state.ClearNewlyUnlocked();	
			}
		}	
	}
	
	/// <summary>
	/// Both NewlyComplete and NewlyCompleteNotified become Complete.
	/// </summary>
	public void ClearNewlyCompleteFlags()
	{
		// Mark them as no longer either 'new' state
		foreach(AchievementState achievement_state in achievement_states)
		{
			if(achievement_state.IsNewlyComplete())
			{
				achievement_state.ClearNewlyComplete();	
			}
		}	
	}	
	
	public string LocalisedAchievementString(AchievementData achievementData, bool complete)
	{
		Data.StringTableData stringTableData = Data.Database.Instance.GetData<Data.StringTableData>();
		string sid = complete ? achievementData.complete_string_id : achievementData.incomplete_string_id;

		// integer_data fills the string's parameter, for example the target count.
		return stringTableData.TranslateWithParameter(sid, achievementData.integer_data);
	}

	public string LocalisedAchievementString(string languageName, AchievementData achievementData, bool complete)
	{	
		string sid = complete ? achievementData.complete_string_id : achievementData.incomplete_string_id;

		return sid;
	}

	/// <summary>
	/// No unlock pass runs here, so dependents of a newly completed entry wait for the next
	/// OnGameEnd or BootCheck. Return values are ignored.
	/// </summary>
	public  void UpdateSubset(AchievementType type)
	{
		int i;
		
		for(i = 0 ; i < achievement_states.Count; i++)
		{
			AchievementState achievement_state = achievement_states[i];
			if(achievement_state.achievement_data.type == type && achievement_state.IsUnlocked() && !achievement_state.IsComplete())
				achievement_state.UpdateCompletion();	
		}
	}
}
