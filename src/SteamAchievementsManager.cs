using UnityEngine;
using System.Collections.Generic;

using MelriLor.Core;

/// <summary>
/// Mirrors achievement states to Steam stats and achievements. AchievementsManager adds it only
/// when the Steamworks feature is enabled.
/// </summary>
public class SteamAchievementsManager : MonoBehaviour
{
	// Request stats
	private Steamworks.CGameID m_GameID;
	private bool m_bRequestedStats;
	private bool m_bStatsValid;
	private bool m_bStoreStats;
	
	// Callbacks for Steam stats
	protected Steamworks.Callback<Steamworks.UserStatsReceived_t> m_UserStatsReceived;
	protected Steamworks.Callback<Steamworks.UserStatsStored_t> m_UserStatsStored;
	protected Steamworks.Callback<Steamworks.UserAchievementStored_t> m_UserAchievementStored;
	
	void Start()
	{
		// Without Steam the callbacks are never registered, and Update also returns early.
		if(!SteamManager.Initialized)
			return;
		
		// Cache the GameID for use in the Callbacks
		m_GameID = new Steamworks.CGameID(Steamworks.SteamUtils.GetAppID());
		
		m_UserStatsReceived = Steamworks.Callback<Steamworks.UserStatsReceived_t>.Create(OnUserStatsReceived);
		m_UserStatsStored = Steamworks.Callback<Steamworks.UserStatsStored_t>.Create(OnUserStatsStored);
		m_UserAchievementStored = Steamworks.Callback<Steamworks.UserAchievementStored_t>.Create(OnAchievementStored);
		
		m_bRequestedStats = false;
		m_bStatsValid = false;
	}
	
	void Update()
	{
		if(!SteamManager.Initialized)
			return;
		
		// Request user stats.
		if (!m_bRequestedStats)
		{
			// Is Steam Loaded? if no, can't get stats, done
			if (!SteamManager.Initialized)
			{
				m_bRequestedStats = true;
				return;
			}
			
			// If yes, request our user stats
			bool bSuccess = Steamworks.SteamUserStats.RequestCurrentStats();
			// If the request returns false, it is retried next frame.
			m_bRequestedStats = bSuccess;
		}
		
		// Wait until the stats have been received
		if (!m_bStatsValid)
		{
			// Nothing is written until stats arrive with an OK result, so a game end before that
			// only sets m_bStoreStats and waits.
			return;
		}
		
		// Store stats in the Steam database if necessary
		if (m_bStoreStats)
		{
			List<AchievementState> achievement_states = AchievementsManager.Instance.AchievementStates;
			
			foreach(AchievementState achievement_state in achievement_states)
			{
				// The stat name is the type's name, so all achievements of one type write the same
				// stat and the last one in list order wins. Renaming an AchievementType member
				// changes the Steam stat name.
				if(achievement_state.IsUnlocked() || achievement_state.IsComplete())
					Steamworks.SteamUserStats.SetStat(achievement_state.achievement_data.type.ToString(), achievement_state.CompletionCount);

				if(achievement_state.IsComplete())
				{
					// The Steam achievement API name must match the local id.
					Steamworks.SteamUserStats.SetAchievement(achievement_state.achievement_data.id);
					
					Log.Debug(string.Format("ID: {0}, COMPLETE", achievement_state.achievement_data.id));
				}
				else
				{
					Log.Debug(string.Format("ID: {0}, Count: {1} / {2}", achievement_state.achievement_data.id, achievement_state.CompletionCount, achievement_state.achievement_data.integer_data));
				}
			}
			
			// A failed store keeps the flag set, so it is retried every frame.
			bool bSuccess = Steamworks.SteamUserStats.StoreStats();
			// If this failed, we never sent anything to the server, try
			// again later.
			m_bStoreStats = !bSuccess;
		}
	}
	
	public void OnGameEnd()
	{
		// Storing is deferred to Update, which also waits for valid stats.
		m_bStoreStats = true;	
	}
	
	//-----------------------------------------------------------------------------
	// Purpose: We have stats data from Steam. It is authoritative, so update
	//			our data with those results now.
	//-----------------------------------------------------------------------------
	private void OnUserStatsReceived( Steamworks.UserStatsReceived_t pCallback )
	{
		Log.Debug ("OnUserStatsReceived");
		
		if(!SteamManager.Initialized)
			return;

		// we may get callbacks for other games' stats arriving, ignore them
		if(m_GameID != (Steamworks.CGameID)pCallback.m_nGameID)
			return;

		if(pCallback.m_eResult == Steamworks.EResult.k_EResultOK)
		{
			Log.Debug("Received stats and achievements from Steam\n");
			m_bStatsValid = true;
			
			// load achievements
			List<AchievementState> achievement_states = AchievementsManager.Instance.AchievementStates;
			
			foreach(AchievementState achievement_state in achievement_states)
			{
				bool has_achieved_in_steam = false;
				bool bSuccess;
				bSuccess = Steamworks.SteamUserStats.GetAchievement(achievement_state.achievement_data.id, out has_achieved_in_steam);
				if(bSuccess)
				{
					// but we want to not keep applying it now
					if(has_achieved_in_steam && !achievement_state.IsComplete())
					{
						// Steam wins for achievements it already holds: the local state becomes
						// NewlyComplete, with its callout and side effects. A locally complete
						// achievement is never reverted.
						achievement_state.SetNewlyComplete();
					}
				}
				else
				{
					Log.Debug("SteamUserStats.GetAchievement failed for Achievement " + achievement_state.achievement_data.id + "\nIs it registered in the Steam Partner site?");
				}
			}
		}
		else
		{
			Log.Error("RequestStats - failed, " + pCallback.m_eResult);
		}
	}
	
	//-----------------------------------------------------------------------------
	// Purpose: Our stats data was stored!
	//-----------------------------------------------------------------------------
	private void OnUserStatsStored(Steamworks.UserStatsStored_t pCallback)
	{
		// we may get callbacks for other games' stats arriving, ignore them
		if(m_GameID != (Steamworks.CGameID)pCallback.m_nGameID)
			return;

		Log.Debug ("OnUserStatsStored");
		
		if(pCallback.m_eResult == Steamworks.EResult.k_EResultOK)
		{
			Log.Debug ("StoreStats - success");
		}
		else if(pCallback.m_eResult == Steamworks.EResult.k_EResultInvalidParam)
		{
			Log.Error("StoreStats - some failed to validate");
			// One or more stats we set broke a constraint. They've been reverted,
			// and we should re-iterate the values now to keep in sync.
			Steamworks.UserStatsReceived_t callback = new Steamworks.UserStatsReceived_t();
			// A synthetic OK result reruns the receive handler so Steam's state is applied again.
			callback.m_eResult = Steamworks.EResult.k_EResultOK;
			callback.m_nGameID = (ulong)m_GameID;
			OnUserStatsReceived(callback);
		}
		else
		{
			Log.Error("StoreStats - failed, " + pCallback.m_eResult);
		}
	}
	
	// ---------------------------------------------------------------------------
	
	void OnAchievementStored(Steamworks.UserAchievementStored_t pCallback)
	{
		// we may get callbacks for other games' stats arriving, ignore them
		if(m_GameID != (Steamworks.CGameID)pCallback.m_nGameID)
			return;

		Log.Debug ("OnAchievementStored");
		
		// A max progress of 0 marks a full unlock rather than a progress notice.
		if(0 == pCallback.m_nMaxProgress)
		{
			Log.Debug ("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
		}
		else
		{
			Log.Debug ("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
		}
	}
}
