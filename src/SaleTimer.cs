/*
 * Tracks how many whole seconds remain until a sale ends, given as an epoch time, by comparing it
 * each frame with the server time from the time service. It deactivates itself once the count
 * reaches zero, and it formats the remainder, or a localised finished label, for display.
 */
using UnityEngine;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;
using System;

public class SaleTimer : MonoBehaviour 
{
	private bool m_timerActive;
	
	private long m_expiryTime;
	
	private int m_timeRemaining;

	public bool IsActive { get { return this.m_timerActive; } }

	public void Update()
	{
		this.UpdateTimeRemaining();
	}
	
	private void UpdateTimeRemaining()
	{
		if (this.m_timerActive)
		{
			TimeService timeService = CoreObjectManager.ServiceManager.GetService<TimeService>();
			
			TimeSpan timeUntilExpiry = Helpers.EpochTimeToUTCTime(this.m_expiryTime) - timeService.ComputedCurrentServerTime;
			
			// Truncates to whole seconds and clamps past expiry to 0; for example, 90.7 s left
			// gives 90, and an expiry 5 s ago gives 0, which ends the timer.
			this.m_timeRemaining = Mathf.Max(0, (int) timeUntilExpiry.TotalSeconds);

			if (this.m_timeRemaining == 0)
			{
				this.m_timerActive = false;
			}
		}
	}
	
	public void SetSaleExpiry(long expiry)
	{
		// Zero or negative expiries switch the timer off instead of starting it.
		if(expiry > 0)
		{
			this.m_expiryTime = expiry;
			this.m_timerActive = true;
			// Computes the remainder at once, so GetTimeUntilSaleEnd is correct before the next
			// Update.
			this.UpdateTimeRemaining();
		}
		else
		{
			this.m_expiryTime = 0;
			this.m_timerActive = false;
		}
	}
	
	public string GetTimeUntilSaleEnd()
	{
		return this.m_timeRemaining <= 0
			? UILocalise.GetLocalizedString("ID_LB_TIME_FINISHED")
			: Utilities.FormatExpiryTime(this.m_timeRemaining, false);
	}
}
