using System.Collections.Generic;
using UnityEngine;
using MelriLor.Core;
using MelriLor.PCubed;

/// <summary>
/// This singleton holds the player's daily and bonus mission state, and ConvertToJSON and
/// LoadFromJSON round-trip it.
/// </summary>
public class DailyMissionManager : Singleton<DailyMissionManager>
{
	public int CurrentDay
	{
		get { return m_currentDay; }
		set { m_currentDay = value; }
	}
	
	public int CurrentMonth
	{
		get { return m_currentMonth; }
		set { m_currentMonth = value; }
	}

	public int LastSeenSetIndex
	{
		get { return m_lastSeenSetIndex; }
		set { m_lastSeenSetIndex = value; }
	}

	public List<int> SeenSetIndexes
	{
		get { return m_seenSetIndexes; }
		set { m_seenSetIndexes = value; }
	}

	public int LastSeenBonusSetIndex
	{
		get { return m_lastSeenBonusSetIndex; }
		set { m_lastSeenBonusSetIndex = value; }
	}

	public List<int> SeenBonusSetIndexes
	{
		get { return m_seenBonusSetIndexes; }
		set { m_seenBonusSetIndexes = value; }
	}

	public bool HasCompletedDailyMissions
	{
		get { return m_hasCompletedDailyMissions; }
		set { m_hasCompletedDailyMissions = value; }
	}

	public bool HasCollectedDailyReward
	{
		get { return m_hasCollectedDailyReward; }
		set { m_hasCollectedDailyReward = value; }
	}

	public Skin AwardedSkin
	{
		get { return m_awardedSkin; }
		set { m_awardedSkin = value; }
	}

	public int RewardIndex
	{
		get { return m_rewardIndex; }
		set { m_rewardIndex = value; }
	}
	
	public DailyMissionTracker MissionTracker
	{
		get { return m_missionTracker; }
		private set { m_missionTracker = value; }
	}

	public DailyMissionSet MissionSet
	{
		get { return m_missionSet; }
		private set { m_missionSet = value; }
	}

	public DailyMissionLocaliser Localiser
	{
		get { return m_localiser; }
	}
	
	public DailyMissionRewardsManager Rewards
	{
		get { return GetComponent<DailyMissionRewardsManager>(); }
	}

	public bool IsInitialised
	{
		get { return (m_missionSet != null); }
	}

	public bool IsAllMissionsCollected
	{
		get 
		{ 
			// If there's no mission set then all Missions can't be collected for it!
			if (m_missionSet == null) { return false; }

			// If any of the missions in this set have not been collected then return FALSE
			List<DailyMission> missions = m_missionSet.Missions;
			foreach (DailyMission mission in missions) 
			{ 
				if (!mission.IsCollected) { return false; }
			}
			
			return true;
		}
	}

	public bool IsAllMissionsFinished
	{
		get 
		{
			// If any of the missions in this set are not completed then return FALSE
			List<DailyMission> missions = m_missionSet.Missions;
			foreach (DailyMission mission in missions) 
			{ 
				if (!mission.IsComplete) { return false; }
			}

			return true;
		}
	}

	public bool IsResetQueued
	{
		get { return m_isResetQueued; }
		private set { m_isResetQueued = value; }
	}

	public bool IsDoingBonusMissions
	{
		get { return (HasCompletedDailyMissions && HasCollectedDailyReward); }
	}

	private void Awake()
	{
		m_localiser = GetComponent<DailyMissionLocaliser>();
	}

	private void Start()
	{
		// If (Daily Missions are turned Off) then don't listen for Reset Events
		if (FeatureManager.Instance.BonusMissionsEnabled) { GameEventManager.Instance.DayResetEvent += QueueReset; }

		// This is assigned in Start, so MissionTracker is null until this object has started.
		m_missionTracker = GetComponent<DailyMissionTracker>();
	}

	public void Reset()
	{
		// This clears the saved state but leaves the queued reset flag untouched. Null seen lists
		// are accepted by the next selection, which starts a fresh list.
		m_currentDay = InvalidDate;
		m_currentMonth = InvalidDate;
		m_lastSeenSetIndex = 0;
		m_seenSetIndexes = null;
		m_lastSeenBonusSetIndex = 0;
		m_seenBonusSetIndexes = null;
		m_hasCompletedDailyMissions = false;
		m_hasCollectedDailyReward = false;
		m_awardedSkin = null;
		m_rewardIndex = 0;
		m_missionSet = null;
	}

	public void LoadTodaysMissionSet()
	{
		// If (the player hasn't completed the days missions) then create a new mission set otherwise create a new Bonus Mission Set
		if (!IsDoingBonusMissions) 
		{
			// LastSeenSetIndex must be a valid index into m_missionSets. The bonus path likewise
			// needs LastSeenBonusSetIndex to be in range of m_bonusMissionSets.
			m_missionSet = m_missionSets[LastSeenSetIndex];
		}
		else
		{
			// Get the index of the last seen bonus mission set
			int lastSeenIndex = LastSeenBonusSetIndex;
			m_missionSet = m_bonusMissionSets[lastSeenIndex];
		}
		
		// Initialise the difficulties of the current mission set
		m_missionSet.InitialiseDifficulties();
	}

	public void QueueReset()
	{
		m_isResetQueued = true;
	}
		
	public void RolloverToNextDay()
	{
		// This must run before the flags below are cleared. It only advances while
		// IsDoingBonusMissions is true, and that becomes false once both flags are reset.
		UpdateRewardIndex();
		
		HasCompletedDailyMissions = false;
		HasCollectedDailyReward = false;
		AwardedSkin = null;

		RandomlySelectNextMissionIndex(true);
		
		m_isResetQueued = false;
	}

	// Selects a random daily/bonus mission set to assign to the player based on
	// an index that is randomly chosen from 0 to the Set.Count of the daily/bonus missions sets assigned in the Inspector
	private void RandomlySelectNextMissionIndex(bool isPrimary)
	{		
		List<DailyMissionSet> availableSet = new List<DailyMissionSet>();

		List<int> seenIndexes = null;
		// InvalidDate also serves as the "no set seen yet" marker, which is checked by
		// lastSeenIndex >= 0 below.
		int lastSeenIndex = InvalidDate;
		List<DailyMissionSet> activeSets = null;
		
		// Start by assigning all the variables we're going to use in the method
		if (isPrimary)
		{
			seenIndexes = SeenSetIndexes;
			lastSeenIndex = LastSeenSetIndex;
			activeSets = m_missionSets;
		}
		else
		{
			seenIndexes = SeenBonusSetIndexes;
			lastSeenIndex = LastSeenBonusSetIndex;
			activeSets = m_bonusMissionSets;
		}

		if (seenIndexes == null)
		{
			Log.Debug("DailyMissionManager - RandomlySelectNextMissionIndex() - seenIndexes was null!");
			seenIndexes = new List<int>();
		}

		// This checks to see if all sets have been shown and if they have will restart
		int shownCount = 0;
		// A set counts as shown if it is in the history or was the last one, so the same set is
		// not picked twice in a row while others remain. activeSets needs at least two entries
		// once one has been seen, or nothing is left to pick.
		for (int i = 0; i < activeSets.Count; i++)
		{
			if (seenIndexes.Contains(i) || i == lastSeenIndex) 
			{ 	
				shownCount++;
				continue;
			}

			availableSet.Add(activeSets[i]);
		}

		// Check to see if all sets of missions have been shown and reset the seenIndexes
		if (shownCount == activeSets.Count) 
		{ 
			// Add all sets back to the availableSets list
			availableSet.AddRange(activeSets);
			
			// Remove last shown index set from available sets
			if (lastSeenIndex >= 0) { availableSet.Remove(availableSet[lastSeenIndex]); }

			// The history restarts here, and the new pick is added below, so it begins with one
			// entry.
			seenIndexes = new List<int>();
		}

		// Shuffle the available sets list
		availableSet.Shuffle();

		// Randomly pick a mission set from the available sets and assign it to the mission manager
		int nextSetIndex = Random.Range(0, availableSet.Count);
		DailyMissionSet nextSet = availableSet[nextSetIndex];
		MissionSet = nextSet;
		
		// The chosen set is an entry of the serialized list and is reused across days, so it is
		// reset before its difficulties are set up.
		MissionSet.Reset();	
		MissionSet.InitialiseDifficulties();

		// Working out the index of the missionSet so that we can store the index in seenIndexes so that we can choose
		// the next set at random
		int nextSetInManager = activeSets.FindIndex(x => x == nextSet);
		seenIndexes.Add(nextSetInManager);

		if (isPrimary)
		{
			LastSeenSetIndex = nextSetInManager;
			SeenSetIndexes = seenIndexes;
		}
		else
		{
			LastSeenBonusSetIndex = nextSetInManager;
			SeenBonusSetIndexes = seenIndexes;
		}
		
		// Save all changes made to PlayerProfile
		Profile.PlayerProfile.DailyMissionProgress.Save();
	}

	// Should be called exactly before assigning new bonus mission
	private void UpdateRewardIndex()
	{
		if (IsDoingBonusMissions)
		{
			RewardIndex++;

			// Return back to 1st day of rewards
			if (RewardIndex >= DailyMissionRewardsManager.MaxRewardCount)
			{
				RewardIndex = 0;
			}
		}
	}

	// Reset the bonus missions	
	public void ResetBonusMissions()
	{
		// This picks a new bonus set only, and RewardIndex and the completion flags are left
		// unchanged.
		RandomlySelectNextMissionIndex(false);
	}

	// Get a specific mission based on the directed mission type
	public DailyMission GetDailyMissionOfType(DailyMissionType type)
	{
		// This returns the first mission of the given type, or null when no set is loaded or none
		// matches.
		if (m_missionSet == null) { return null; }

		List<DailyMission> missions = m_missionSet.Missions;

		for (int i = 0; i < missions.Count; i++) 
		{
			DailyMission mission = missions[i];
			
			// If this mission matches the desired DailyMissionType return it
			if (mission.MissionType == type) { return mission; }
		}
		
		// We probably don't have a set loaded or it's not a type that this set is using
		return null;
	}

	// Fetch JSON data as a string
	public string ConvertToJSON()
	{
		Dictionary<string, object> writeSystem = new Dictionary<string, object>();
		writeSystem.Add(CurrentDayKey, CurrentDay);
		writeSystem.Add(CurrentMonthKey, CurrentMonth);
		writeSystem.Add(HasCompletedDailyMissionsKey, HasCompletedDailyMissions);
		writeSystem.Add(HasCollectedDailyRewardKey, HasCollectedDailyReward);
		writeSystem.Add(LastSeenSetIndexKey, LastSeenSetIndex);
		writeSystem.Add(SeenSetIndexesKey, SeenSetIndexes);
		writeSystem.Add(LastSeenBonusSetIndexKey, LastSeenBonusSetIndex);
		writeSystem.Add(SeenBonusSetIndexesKey, SeenBonusSetIndexes);
		writeSystem.Add(RewardIndexKey, RewardIndex);
		writeSystem.Add(MissionResetKey, IsResetQueued);

		// Save awarded skin
		if (AwardedSkin != null)
		{
			// The skin is saved only when its JSON is non-empty. Otherwise loading keeps the
			// in-memory AwardedSkin unchanged.
			string skinData = ShipManager.Instance.CreateSkinRewardJSON(AwardedSkin.Data, true);
			if (!string.IsNullOrEmpty(skinData)) { writeSystem.Add(AwardedSkinKey, skinData); }
		}
		
		// Loop through 3 daily missions in this set to write their data to JSON
		List<DailyMission> missions = null;
		if (MissionSet != null) { missions = MissionSet.Missions; }
		
		Dictionary<string, object> jsonMissions = new Dictionary<string, object>();
		// This always writes MaxMissions entries, keyed "Mission0" to "Mission2", so the set must
		// hold at least that many missions. With no set loaded, zeroed entries are written.
		for (int a = 0; a < MaxMissions; a++)
		{
			Dictionary<string,object> jsonData = new Dictionary<string,object>();
			jsonData.Add(MissionProgressKey, (MissionSet != null) ? missions[a].Progress : 0);
			jsonData.Add(MissionCollectedKey, (MissionSet != null) ? missions[a].IsCollected : false);
			jsonData.Add(MissionEventFiredKey, (MissionSet != null) ? missions[a].HasFiredCompletedEvent : false);
			jsonData.Add(MissionTimeActiveKey, (MissionSet != null) ? missions[a].TimeActive : 0.0f);

			jsonMissions.Add(MissionKey + a, jsonData);
		}
		
		writeSystem.Add(MissionsListKey, jsonMissions);

		return JSON.Serialise(writeSystem);
	} 

	// Load JSON back in from saved data
	public void LoadFromJSON(string jsonData) 
	{
		// A stored "0" is treated like an empty save.
		if (string.IsNullOrEmpty(jsonData) ||
		    jsonData == "0") 
		{ 
			Log.Warning("JSON data is invalid!");
			return; 
		}

		object obj = JSON.Deserialise(jsonData);
		if(obj == null) 
		{ 
			Log.Warning("Unable to deserialise JSON! json:" + jsonData);
			return; 
		}

		// Cast the object to be a key-value pair
		Dictionary<string, object> readSystem = obj as Dictionary<string, object>;

		// Load all basic mission manager values
		readSystem.TryGetTypedValue(CurrentDayKey, CurrentDay, out m_currentDay);
		readSystem.TryGetTypedValue(CurrentMonthKey, CurrentMonth, out m_currentMonth);
		readSystem.TryGetTypedValue(HasCompletedDailyMissionsKey, HasCompletedDailyMissions, out m_hasCompletedDailyMissions);
		readSystem.TryGetTypedValue(HasCollectedDailyRewardKey, HasCollectedDailyReward, out m_hasCollectedDailyReward);
		readSystem.TryGetTypedValue(LastSeenSetIndexKey, LastSeenSetIndex, out m_lastSeenSetIndex);
		readSystem.TryGetTypedValue(SeenSetIndexesKey, new List<int>(), out m_seenSetIndexes);
		readSystem.TryGetTypedValue(LastSeenBonusSetIndexKey, LastSeenBonusSetIndex, out m_lastSeenBonusSetIndex);
		readSystem.TryGetTypedValue(SeenBonusSetIndexesKey, new List<int>(), out m_seenBonusSetIndexes);
		readSystem.TryGetTypedValue(RewardIndexKey, RewardIndex, out m_rewardIndex);
		// Restoring the queued flag keeps a pending day rollover across a restart.
		readSystem.TryGetTypedValue(MissionResetKey, m_isResetQueued, out m_isResetQueued);
		
		// Convert the saved skin reward data back into a Skin and update our AwardedSkin in prep to be asigned
		string awardedSkin = string.Empty;
		readSystem.TryGetTypedValue(AwardedSkinKey, awardedSkin, out awardedSkin);
		
		if (!string.IsNullOrEmpty(awardedSkin)) 
		{
			Skin reward = SkinRewardUtilities.GetSkinReward(awardedSkin);
			// An unreadable skin string leaves the current AwardedSkin in place.
			if (reward != null) { AwardedSkin = reward; }
		}	

		// Load the saved Daily Mission set from the JSON
		LoadTodaysMissionSet();
		
		List<DailyMission> missions = MissionSet.Missions;
		
		// Load all 3 Daily Missions and assign to a dictionary them later
		Dictionary<string, object> dailyMissions = new Dictionary<string, object>();
		if (readSystem.TryGetTypedValue(MissionsListKey, out dailyMissions))
		{ 
			for (int a = 0; a < MaxMissions; a++)
			{
				Dictionary<string, object> missionInfo = new Dictionary<string, object>();
				// Assign each daily mission with it's saved values and if none are found just assign the default values
				if (dailyMissions.TryGetTypedValue(MissionKey + a, out missionInfo))
				{	
					// Each default is the mission's current value, so a missing key leaves that
					// value unchanged. Passing these by out requires them to be fields, not
					// properties.
					missionInfo.TryGetTypedValue(MissionProgressKey, missions[a].Progress, out missions[a].Progress);
					missionInfo.TryGetTypedValue(MissionCollectedKey, missions[a].IsCollected, out missions[a].IsCollected);
					missionInfo.TryGetTypedValue(MissionEventFiredKey, missions[a].HasFiredCompletedEvent, out missions[a].HasFiredCompletedEvent);
					missionInfo.TryGetTypedValue(MissionTimeActiveKey, missions[a].TimeActive, out missions[a].TimeActive);
				}
				
			}
		}

		// Protection when going into a game, quitting application and upgrading/re-installing the game. We don't
		// write out all saved missions and so if the player has collected all bonus missions we must reset them
		if (IsDoingBonusMissions && 
		    IsAllMissionsCollected) { ResetBonusMissions(); }
	}

	public void LoadFromPrivateUserState(object state)
	{
		// This only logs. A null or non-string state reaches LoadFromJSON as null and is rejected
		// there.
		if (state == null) 
		{ 
			Log.Warning("Cannot update Ships/Skins from Private User State!");
		}
		
		string stateAsString = state as string;
		LoadFromJSON(stateAsString);
	}


	// -- Fields -- //

	public const int MaxMissions = 3;
	public const int InvalidDate = -1;

	private int m_currentDay = InvalidDate;
	private int m_currentMonth = InvalidDate;

	// === Missions Sets === //

	[SerializeField] 
	private List<DailyMissionSet> m_missionSets;

	[SerializeField] 
	private List<DailyMissionSet> m_bonusMissionSets;

	private List<int> m_seenSetIndexes = new List<int>();

	private List<int> m_seenBonusSetIndexes = new List<int>();

	private DailyMissionLocaliser m_localiser;
	private DailyMissionSet m_missionSet;
	private DailyMissionTracker m_missionTracker;
	
	private int m_lastSeenSetIndex;
	private int m_lastSeenBonusSetIndex;
	
	private bool m_hasCompletedDailyMissions;
	private bool m_hasCollectedDailyReward;

	// === Skins === //

	private Skin m_awardedSkin;

	// === Rewards === //

	private int m_rewardIndex;

	// == Internal == //

	private bool m_isResetQueued;
	
	
	// -- Saving/Loading -- //
	
	private const string CurrentDayKey						= "CurrentDay";
	/// <summary>
	/// These strings are the save format, so renaming one makes existing saves load that value as
	/// its default. SeenBonusSetIndexes is stored under "BonusSetIndexes".
	/// </summary>
	private const string CurrentMonthKey 					= "CurrentMonth";
	private const string HasCompletedDailyMissionsKey		= "HasCompletedDailyMissions";
	private const string HasCollectedDailyRewardKey			= "HasCollectedDailyReward";
	private const string LastSeenSetIndexKey  				= "LastSeenSetIndex";
	private const string SeenSetIndexesKey					= "SeenSetIndexes";
	private const string LastSeenBonusSetIndexKey 			= "LastSeenBonusSetIndex";
	private const string SeenBonusSetIndexesKey				= "BonusSetIndexes";
	private const string RewardIndexKey 					= "RewardIndex";
	private const string MissionProgressKey					= "MissionProgress";
	private const string MissionCollectedKey				= "MissionCollected";
	private const string MissionEventFiredKey				= "MissionEventFired";
	private const string MissionTimeActiveKey				= "MissionTimeActive";
	private const string AwardedSkinKey						= "AwardedSkin";
	private const string MissionsListKey					= "Missions";
	private const string MissionKey							= "Mission";
	private const string MissionResetKey					= "ResetQueued";
} 
