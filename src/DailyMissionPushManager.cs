using System;
using MelriLor.Core;

public class DailyMissionPushManager : Singleton<DailyMissionPushManager>
{
	private void Start ()
	{
		// This runs at start and again whenever the push manager raises PushReset.
		Singleton<FRPushNotificationManager>.Instance.PushReset += Reset;
		Reset();
	}

	public void Reset()
	{
		// If (a bonus mission is currently running) -OR- (a new bonus mission has already been scheduled)
		// then submit a request to the FRPushNotificationManager to update the last Daily Mission notification
		if ((DailyMissionManager.Instance.HasCompletedDailyMissions && 
		     !DailyMissionManager.Instance.IsResetQueued) || 
		    m_hasScheduledDaily)
		{
			// Clearing the flag lets ScheduleDailyNotification replace the existing notification,
			// because its guard would otherwise skip it.
			m_hasScheduledDaily = false;
			ScheduleDailyNotification();
		}
	}


	public void ScheduleDailyNotification()
	{
		// Get the next reward index. This is the day of the Bonus Mission. Since Reward 0 is for the 1st day
		// of Bonus Missions we add 1 so that we can set up the message for the notification to arrive on the following day of this Bonus Mission
		int nextRewardIndex = DailyMissionManager.Instance.RewardIndex + 1;

		// If (we haven't scheduled them already this instance of the game) -AND-
		//    (the Daily Mission timer has initialised) -AND-
		//    (the player has completed the Daily Missions) -AND-
		//    (the next reward day is less than the maximum count of 7)
		// then create a new daily mission notification
		if (!m_hasScheduledDaily && 
        	Singleton<DailyResetTimer>.Instance.Initialised &&
 			DailyMissionManager.Instance.HasCompletedDailyMissions && 			
 			(nextRewardIndex<DailyMissionRewardsManager.MaxRewardCount))
		{
			// Passes RewardIndex + 2 as the day shown in the message. Example: RewardIndex 2 gives
			// nextRewardIndex 3, which must be below MaxRewardCount, and the text names day 4.
			ScheduleNewDailyMission(nextRewardIndex+1);
			m_hasScheduledDaily = true;
		}
	}


	public void ScheduleNewDailyMission(int nextDay)
	{
		// Determine when the message should appear. This will be after the current mission has reset 
		// and some time to collect the daily mission decided by a constant here. 
		// We get the current Time remaining until the mission resets to calculate the notification time
		double timeRemaining = Singleton<DailyResetTimer>.Instance.TimeRemaining;
		float postPeriod = 10.0f * 60.0f;
		// Example: 3600 s left until the reset gives a notification 70 minutes from now.
		TimeSpan notificationTimeRemaining = TimeSpan.FromSeconds(timeRemaining) + TimeSpan.FromSeconds(postPeriod);
		
		// Reschedule the Daily Mission notification to take place AFTER the current mission has run it's
		// course and we have announced that it is time for it to reset
		Singleton<FRPushNotificationManager>.Instance.SchedulePush(FRPushNotificationManager.PushType.NewDailyMission,
		                                                           UILocalise.GetLocalizedString(DailyMissionText, nextDay),
		                                                           DateTime.Now.Add(notificationTimeRemaining));	
	}


	public string DailyMissionText = "ID_PUSH_DAILY_MISSION";

	/// <summary>
	/// This is kept in memory only, so each run of the game can schedule once.
	/// </summary>
	private bool m_hasScheduledDaily = false;
}
