using System;
using MelriLor.Core;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;

/// <summary>
/// Watches the current tournament's end (server time) and tells the LeaderboardManager when it has passed.
/// </summary>
public class TournamentTimer : Singleton<TournamentTimer>
{
	private DateTime m_expiry;
	private bool m_running;

	// expiryTime: seconds since the epoch (GameMessage.ExpiryTime).
	public void SetTournamentExpiry(long expiryTime)
	{
		m_expiry = Helpers.EpochTimeToUTCTime(expiryTime);
		m_running = true;
	}

	private void Update()
	{
		if (!m_running)
		{
			return;
		}

		TimeService timeService = CoreObjectManager.ServiceManager.GetService<TimeService>();
		if (timeService != null && timeService.ComputedCurrentServerTime >= m_expiry)
		{
			m_running = false;
			Log.Debug("TournamentTimer: the tournament has ended.");
			Singleton<LeaderboardManager>.Instance.LeaderboardAnnouncementExpired();
		}
	}
}
