/*
 * Feeds run statistics into today's daily missions. Start subscribes handlers to the run stat
 * tracker and to game events. Each handler looks up the active mission of its type, adds to or
 * sets its progress, then calls SendCompleteEvent, which announces a mission's completion at most
 * once. Total distance takes two steps: deltas add progress during the run, and on the results
 * screen the value is rebuilt. That rebuild uses the progress saved at the start of the run plus
 * the best distance this playthrough.
 */
using UnityEngine;
using System.Collections.Generic;
using MelriLor.Core;

public class DailyMissionTracker : MonoBehaviour 
{
    /// <summary>
    /// DistanceTotal progress captured when a fresh run starts; it is the base for the end-of-run
    /// recount.
    /// </summary>
    int m_previousDistanceTotal;

    DailyMissionManager m_missionManager;

    void Start()
    {
        var runStatTracker = Game.Instance.RunStatTracker;
        runStatTracker.DistanceTravelledEvent += OnDistanceUpdated;
        runStatTracker.DistanceTravelledInAirEvent += UpdateDistanceInAirTotal;
        runStatTracker.ZoneReachedEvent += UpdateZoneReached;
        runStatTracker.JumpEvent += UpdateJumpCount;
        runStatTracker.PerfectZoneEvent += UpdatePerfectCount;
        runStatTracker.FullBoostBarUsedEvent += UpdateFullBoostUsedCount;
        runStatTracker.PursuerEvadedEvent += UpdateEvadePursuerCount;
        runStatTracker.BoostInAirEvent += UpdateBoostInAirCount;
		runStatTracker.CoinCollectedEvent += UpdateCoinsCollectedTotal;
		runStatTracker.CoinCollectedWithMagnetEvent += UpdateCollectCoinsWithMagnetTotal;
		runStatTracker.PowerUpCollectedEvent += UpdateCollectPowerUpsTotal;
        runStatTracker.MysteryObjectCollectedEvent += UpdateCollectMysteryObjectsTotal;
        GameEventManager.Instance.StateChanged += OnGameStateChanged;
        GameEventManager.Instance.EnteredResultsScreen += OnEnteredResultsScreen;
        m_missionManager = DailyMissionManager.Instance;
    }

    private void OnGameStateChanged(Game.GameState state)
    {
        // Reads the game's current state rather than the state argument.
        if (Game.Instance.State == Game.GameState.FreshRun)
        {
            DailyMission distanceMission = m_missionManager.GetDailyMissionOfType(DailyMissionType.DistanceTotal);
            if (distanceMission != null)
            {
                m_previousDistanceTotal = distanceMission.Progress;
            }
        }
    }

    private void OnEnteredResultsScreen()
    {
        UpdateDistanceTravelledTotalEndOfRun();
        UpdateDistanceTravelledInOneRun(Game.Instance.RunStatTracker.BestDistanceThisPlayThrough);
    }

    private void OnDistanceUpdated(int deltaDistance, int distanceTravelled)
    {
        UpdateDistanceTravelledTotal(deltaDistance);
        UpdateDistanceTravelledInOneRun(distanceTravelled);
    }

    private void UpdateDistanceTravelledTotalEndOfRun()
    {
        DailyMission distanceMission = m_missionManager.GetDailyMissionOfType(DailyMissionType.DistanceTotal);
        if (distanceMission != null)
        {
            // Progress is overwritten rather than added to, so the per-delta additions made during
            // the run are replaced. Example: 1200 at run start plus a best distance of 800 gives
            // 2000.
            distanceMission.Progress = 0;
            distanceMission.AddProgress(m_previousDistanceTotal);
            distanceMission.AddProgress(Game.Instance.RunStatTracker.BestDistanceThisPlayThrough);
            SendCompleteEvent(distanceMission);
        }
    }

    public void UpdateDistanceTravelledTotal(int deltaDistance)
    {
        DailyMission distanceMission = m_missionManager.GetDailyMissionOfType(DailyMissionType.DistanceTotal);
        if (distanceMission != null)
        {
            distanceMission.AddProgress(deltaDistance);
            SendCompleteEvent(distanceMission);
        }
    }

    /// <summary>
    /// Uses SetProgress, as UpdateZoneReached does, because these missions track the current value
    /// rather than a sum.
    /// </summary>
    public void UpdateDistanceTravelledInOneRun(int distanceTravelled)
    {
        DailyMission distanceMission = m_missionManager.GetDailyMissionOfType(DailyMissionType.DistanceInSingleRun);
        if (distanceMission != null)
        {
            distanceMission.SetProgress(distanceTravelled);
            SendCompleteEvent(distanceMission);
        }
    }

    public void UpdateDistanceInAirTotal(int deltaDistance)
    {
        DailyMission distanceInAirMission = m_missionManager.GetDailyMissionOfType(DailyMissionType.DistanceInAirTotal);
        if (distanceInAirMission != null)
        {
            distanceInAirMission.AddProgress(deltaDistance);
            SendCompleteEvent(distanceInAirMission);
        }
    }

    public void UpdateZoneReached(int zoneReached)
    {
        DailyMission reachZoneMission = m_missionManager.GetDailyMissionOfType(DailyMissionType.ReachZone);
        if (reachZoneMission != null)
        {
            reachZoneMission.SetProgress(zoneReached);
            SendCompleteEvent(reachZoneMission);
        }
    }

    /// <summary>
    /// The count argument is ignored and each event adds one, as in the perfect, full-boost,
    /// boost-in-air and evade handlers below.
    /// </summary>
    public void UpdateJumpCount(int jumps)
    {
        DailyMission jumpsMission = m_missionManager.GetDailyMissionOfType(DailyMissionType.JumpTotal);
        if (jumpsMission != null)
        {
            jumpsMission.AddProgress(1);
            SendCompleteEvent(jumpsMission);
        }
    }

    public void UpdatePerfectCount(int perfectCount)
    {
        DailyMission perfectMission = m_missionManager.GetDailyMissionOfType(DailyMissionType.PerfectTotal);
        if (perfectMission != null)
        {
            perfectMission.AddProgress(1);
            SendCompleteEvent(perfectMission);
        }
    }

    public void UpdateFullBoostUsedCount(int wholeBoostCount)
    {
        DailyMission useFullBoostMission = m_missionManager.GetDailyMissionOfType(DailyMissionType.UseFullBoostTotal);
        if (useFullBoostMission != null)
        {
            useFullBoostMission.AddProgress(1);
            SendCompleteEvent(useFullBoostMission);
        }
    }

    public void UpdateBoostInAirCount(int boostInAirCount)
    {
        DailyMission useBoostInAirMission = m_missionManager.GetDailyMissionOfType(DailyMissionType.UseBoostInAirTotal);
        if (useBoostInAirMission != null)
        {
            useBoostInAirMission.AddProgress(1);
            SendCompleteEvent(useBoostInAirMission);
        }
    }

    public void UpdateEvadePursuerCount(int evadePursuerCount)
    {
        DailyMission evadePursuerMission = m_missionManager.GetDailyMissionOfType(DailyMissionType.EvadePursuerTotal);
        if (evadePursuerMission != null)
        {
            evadePursuerMission.AddProgress(1);
            SendCompleteEvent(evadePursuerMission);
        }
    }

	/// <summary>
	/// Collection handlers add the amount collected in this event; the running total argument is
	/// not used.
	/// </summary>
	public void UpdateCoinsCollectedTotal(int collected, int totalCollected)
	{
		DailyMission collectCoinsMission = m_missionManager.GetDailyMissionOfType(DailyMissionType.CollectCoinsTotal);
		if (collectCoinsMission != null)
		{
			collectCoinsMission.AddProgress(collected);
			SendCompleteEvent(collectCoinsMission);
		}
	}

    public void UpdateCollectMysteryObjectsTotal(int collected, int totalCollected)
    {
        DailyMission missionCollectMysteryObject = m_missionManager.GetDailyMissionOfType(DailyMissionType.CollectMysteryObjectTotal);
        if (missionCollectMysteryObject != null)
        {
            missionCollectMysteryObject.AddProgress(collected);
            SendCompleteEvent(missionCollectMysteryObject);
        }
    }

	public void UpdateCollectPowerUpsTotal(int collected, int totalCollected)
	{
		DailyMission powerUpsMission = m_missionManager.GetDailyMissionOfType(DailyMissionType.CollectPowerUpTotal);
		if (powerUpsMission != null)
		{
			powerUpsMission.AddProgress(collected);
			SendCompleteEvent(powerUpsMission);
		}
	}

	public void UpdateCollectCoinsTotal(int collected, int totalCollected)
	{
		DailyMission collectCoinsMission = m_missionManager.GetDailyMissionOfType(DailyMissionType.CollectCoinsTotal);
		if (collectCoinsMission != null)
		{
			collectCoinsMission.AddProgress(collected);
			SendCompleteEvent(collectCoinsMission);
		}
	}

	public void UpdateCollectCoinsWithMagnetTotal(int collected, int totalCollected)
	{
		DailyMission collectCoinsWithMagnetMission = m_missionManager.GetDailyMissionOfType(DailyMissionType.CollectCoinsWithMagnetTotal);
		if (collectCoinsWithMagnetMission != null)
		{
			collectCoinsWithMagnetMission.AddProgress(collected);
			SendCompleteEvent(collectCoinsWithMagnetMission);
		}
	}

	/// <summary>
	/// Adds play time to every mission that is not yet complete; with no mission set it does
	/// nothing.
	/// </summary>
	public void AccumulateTime(float playTime)
	{
		if(m_missionManager.MissionSet == null) return;
		
		List<DailyMission> missions = m_missionManager.MissionSet.Missions;
		foreach(DailyMission mission in missions)
		{
			if(!mission.IsComplete)
			{
				mission.AddTime(playTime);
			}
		}
	}

    /// <summary>
    /// HasFiredCompletedEvent makes this run once per mission, and missions already collected are
    /// skipped. It shows the completion banner, flags the mission as completed this run and counts
    /// it in the run stats.
    /// </summary>
    private void SendCompleteEvent(DailyMission dailyMission)
    {
        if (dailyMission.IsComplete && !dailyMission.IsCollected && !dailyMission.HasFiredCompletedEvent)
        {
            UIController.Instance.RunScreen.TriggerMissionComplete(
                dailyMission.GetFormatedDescription());
            dailyMission.HasFiredCompletedEvent = true;
            dailyMission.WasCompletedThisRun = true;
            Game.Instance.RunStatTracker.DailyMissionCompleted();

			// Once every mission is finished, an advertising moment keyed "all_daily_missions" is
			// recorded; HasCompletedDailyMissions is set only for the regular set, not for bonus
			// missions.
			if(m_missionManager.IsAllMissionsFinished)
			{
                AdvertisingManager.Instance.SaveKiipMoment("all_daily_missions", 0.0);

				if(!m_missionManager.IsDoingBonusMissions)
				{
					m_missionManager.HasCompletedDailyMissions = true;
				}
			}
        }
    }
}
