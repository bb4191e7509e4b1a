/*
 * Tracks the daily reset from server time shifted by the configured hour, minute and second
 * offsets. Each frame it checks whether the shifted date has reached a new day. If so and the
 * server time is reliable, it stores the new day on DailyMissionManager, saves progress and raises
 * DayResetEvent. It also keeps the seconds left until the next shifted midnight for display.
 */
using System;
using UnityEngine;
using MelriLor.Core;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;

public class DailyResetTimer : Singleton<DailyResetTimer>
{
	// Set off times
	public int m_secOffset;
	public int m_minOffset;
	public int m_hourOffset;

	private long m_expiryTime;
	private int m_timeRemaining;
	private int m_currentDay;
	private int m_currentMonth;
	/// <summary>
	/// Sentinel -1 set in LoadDay; a stored day or month equal to it forces a reset on the first
	/// reliable check.
	/// </summary>
	private int m_invalidDate;

	TimeService m_timeService;
	
	// Public Accessors
	public int TimeRemaining { get { return m_timeRemaining; } }
	public bool Initialised { get; set; }

	void Start ()
	{
		m_timeService = CoreObjectManager.ServiceManager.GetService<TimeService>();

		LoadDay();
		UpdateTimeRemaining();

		Initialised = true;
	}

	public void Update ()
	{
		UpdateTimeRemaining();
	}
	
	void UpdateTimeRemaining ()
	{
		if(m_timeService == null)
		{
			m_timeService = CoreObjectManager.ServiceManager.GetService<TimeService>();
		}

		// Check for reset
		DateTime currDate = m_timeService.ComputedCurrentServerTime.AddHours(m_hourOffset).AddMinutes(m_minOffset).AddSeconds(m_secOffset);

		// Test date change
		if( IsNewDay(currDate) && m_timeService.ServerTimeReliability == TimeService.Reliability.TimeReliable)
		{
			SaveNewDay(currDate);
			NotifyListenersOfReset();
		}

		// Get expiry
		DateTime expiryDate = new DateTime(currDate.Year, currDate.Month, currDate.Day);
		expiryDate = expiryDate.AddDays(1);
		m_expiryTime = (expiryDate - DateTime.MinValue).Ticks;

		// Format time remaining
		DateTime expiry = new DateTime(m_expiryTime);
		TimeSpan timeRemaining = expiry - currDate;
		m_timeRemaining = (int)timeRemaining.TotalSeconds;
	}

	private bool IsNewDay(DateTime time)
	{
		if(m_currentDay == m_invalidDate || m_currentMonth == m_invalidDate)
			return true;

		return time.Day != m_currentDay || time.Month != m_currentMonth;
	}

	void LoadDay()
	{
		m_currentDay = DailyMissionManager.Instance.CurrentDay;
		m_currentMonth = DailyMissionManager.Instance.CurrentMonth;
		m_invalidDate = -1; // Set out of bounds for first run

		TimeService timeService = CoreObjectManager.ServiceManager.GetService<TimeService>();
		timeService.Synchronise(false);
	}

	void SaveNewDay (DateTime newDay)
	{
		m_currentDay = newDay.Day;
		m_currentMonth = newDay.Month;

		DailyMissionManager.Instance.CurrentDay = m_currentDay;
		DailyMissionManager.Instance.CurrentMonth = m_currentMonth;
		Profile.PlayerProfile.DailyMissionProgress.Save();
	}

	void NotifyListenersOfReset ()
	{
		if(GameEventManager.Instance.DayResetEvent != null)
		{
			GameEventManager.Instance.DayResetEvent();
		}
	}

	// Public Methods
	public string GetTimeString()
	{
		return Utilities.FormatExpiryTime(m_timeRemaining, false);
	}
}
