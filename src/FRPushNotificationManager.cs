using System;
using System.Collections.Generic;
using UnityEngine;
using MelriLor.Core;
using MelriLor.PCubed;

/// <summary>
/// Schedules the game's local notifications (one per type; a new one replaces the old) on phones.
/// When the game comes back to the foreground, delivered ones are dropped and PushReset lets the schedulers renew theirs.
/// </summary>
public class FRPushNotificationManager : Singleton<FRPushNotificationManager>
{
	public enum PushType
	{
		NewDailyMission,
		LeaderboardEnding,
	}

	public event Action PushReset;

	[SerializeField]
	private string m_leaderboardEndingText = "ID_PUSH_LEADERBOARD_ENDING";

	[SerializeField]
	[Tooltip("Seconds before the end of a tournament that the player is reminded.")]
	private float m_leaderboardEndingWarning = 60.0f * 60.0f;

	private Dictionary<PushType, KeyValuePair<string, DateTime>> m_scheduled = new Dictionary<PushType, KeyValuePair<string, DateTime>>();

	public void SchedulePush(PushType type, string message, DateTime time)
	{
		if (!Application.isMobilePlatform || time <= DateTime.Now)
		{
			return;
		}

		m_scheduled[type] = new KeyValuePair<string, DateTime>(message, time);
		Log.Info(string.Format("Push scheduled: {0} at {1:u}: {2}", type, time, message));
	}

	public void OnLeaderboardAnnouncement(GameMessage announcement)
	{
		DateTime end = Helpers.EpochTimeToUTCTime(announcement.ExpiryTime).ToLocalTime();
		SchedulePush(PushType.LeaderboardEnding, UILocalise.GetLocalizedString(m_leaderboardEndingText), end.AddSeconds(-m_leaderboardEndingWarning));
	}

	private void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			return;
		}

		List<PushType> delivered = new List<PushType>();
		foreach (KeyValuePair<PushType, KeyValuePair<string, DateTime>> push in m_scheduled)
		{
			if (push.Value.Value <= DateTime.Now)
			{
				delivered.Add(push.Key);
			}
		}
		delivered.ForEach(type => m_scheduled.Remove(type));

		if (PushReset != null)
		{
			PushReset();
		}
	}
}
