using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Slow motion data.
/// </summary>
public class SlowMotionData : PowerUpData
{
	/// <summary>
	/// The slow motion power up upgrades.
	/// </summary>
	public List< SlowMotionUpgrade > Upgrades;

	/// <summary>
	/// Whether this instance is boosted - is used for debug text in the PrintToScreen function
	/// </summary>
	private bool m_isBoosted = false;

	/// <summary>
	/// The pursuer - stored here to make sure it's only ever found once
	/// </summary>
	private Pursuer m_pursuer = null;

	#region Initialisation
	/// <summary>
	/// OnEnable callback
	/// </summary>
	protected override void OnEnable()
	{
		m_isBoosted = false;
		// Clears the cached pursuer so the next Apply looks it up again.
		m_pursuer = null;

		base.OnEnable();
	}
	#endregion

	#region Slowmo Effect
	/// <summary>
	/// Get the duration of the powerup in seconds.
	/// </summary>
	/// <returns>The duration.</returns>
	public float GetDuration()
	{
		float duration = 0f;

		// Set duration
		if (IsValidUpgradeLevel(CurrentLevel))
		{
			duration = GetUpgrade(CurrentLevel).Duration;
		}
		
		return duration;
	}

	/// <summary>
	/// Get the time scale value for the current level of the upgrade we're at in this powerup
	/// </summary>
	/// <returns>The time scale.</returns>
	public float GetTimeScale()
	{
		float timeScale = 0;

		// Set time scale
		if (IsValidUpgradeLevel(CurrentLevel))
		{
			timeScale = GetUpgrade(CurrentLevel).TimeScale;
		}
		
		return timeScale;
	}

	/// <summary>
	/// Applies slow motion.
	/// </summary>
	public override void Apply()
	{
		// Get pursuer
		if (m_pursuer == null)
		{
			// Searched only when nothing is cached, as the lookup scans the scene.
			m_pursuer = GameObject.FindObjectOfType<Pursuer>();
		}
		
		// Set duration and timer
		m_duration = GetDuration();
		// An upgrade's TimeScale is the amount of speed removed. For example, 0.3 gives
		// Time.timeScale 0.7, and a locked level gives 0, leaving time at normal speed.
		m_timer = m_duration;

		// Apply slow motion to game time
		Time.timeScale = 1f - GetTimeScale();

		// Check if we are at max level and boosted
		if (AtMaxLevel && Ship.Instance.Booster.IsFullyCharged)
		{
			// Apply slow motion to pursuer
			m_isBoosted = true;
			// The pursuer stops fully only at max level with a full booster charge, checked once
			// at Apply.
			m_pursuer.SpeedModifier = 0;
		}
	}

	/// <summary>
	/// Disable slow motion.
	/// </summary>
	public override void Disable()
	{
		// Reset state
		m_isBoosted = false;
		m_timer = 0;
		// Restores pursuer speed only. Time.timeScale is eased back afterwards in Update.
		m_pursuer.SpeedModifier = 1;
	}

	/// <summary>
	/// Update this instance
	/// </summary>
	/// <returns>Whether the powerup is still active</returns>
	public override bool Update ()
	{
		var state = base.Update ();
		// Once the timer ends, time scale climbs 0.25 per unscaled second. For example, 0.7
		// reaches 1 after 1.2 s.
		if (!state && Time.timeScale != 1.0f)
		{
			Time.timeScale += Time.unscaledDeltaTime * .25f;

			if (Time.timeScale > 1.0f)
			{
				Time.timeScale = 1.0f;
				// Clamping the overshoot ends the power up this frame.
				return false;
			}
		}
		// Stays active while the time scale is still easing back, so the manager keeps updating
		// it.
		return state || Time.timeScale != 1.0f;
	}
	#endregion

	#region Upgrade Management
	/// <summary>
	/// Gets the next upgrade cost type.
	/// </summary>
	/// <returns>The upgrade cost type.</returns>
	public override CostType GetUpgradeCostType()
	{
		CostType cost = CostType.None;
		// Locked maps to level 0, which is never valid, so the result is CostType.None and a cost
		// of 0.
		int level = ( Unlocked ) ? NextLevel : 0;
		if (IsValidUpgradeLevel(level))
		{
			cost = GetUpgrade(level).Type;
		}
		return cost;
	}

	/// <summary>
	/// Gets the next upgrade cost amount.
	/// </summary>
	/// <returns>The upgrade cost.</returns>
	public override int GetUpgradeCost()
	{
		int level = ( Unlocked ) ? NextLevel : 0;
		int amount = 0;
		if (IsValidUpgradeLevel(level))
		{
			amount = GetUpgrade(level).CostAmount;
		}
		return amount;
	}

	/// <summary>
	/// Returns the stat description A for the UI
	/// </summary>
	/// <returns>The stat description a.</returns>
	public override string GetStatDescriptionA()
	{
		return ( Unlocked ) ? UILocalise.GetLocalizedString( StatDescriptionA, GetDuration() ) : string.Empty;
	}

	/// <summary>
	/// Returns the stat description B for the UI
	/// </summary>
	/// <returns>The stat description b.</returns>
	public override string GetStatDescriptionB()
	{
		return ( Unlocked ) ? UILocalise.GetLocalizedString( StatDescriptionB, GetTimeScale() ) : string.Empty;
	}

	/// <summary>
	/// Gets the upgrade description.
	/// </summary>
	/// <returns>The upgrade description.</returns>
	public override string GetUpgradeDescription()
	{
		SlowMotionUpgrade curStats;
		SlowMotionUpgrade nextStats;

		// Locked gives no current stats and so an empty string. At max level NextLevel equals
		// CurrentLevel, the stats match, and the result is also empty.
		curStats = GetUpgrade( CurrentLevel );
		nextStats = GetUpgrade( NextLevel );

		if( curStats == null || nextStats == null )
		{
			return string.Empty;
		}

		// A duration increase is shown in preference to a time scale increase. The next level's
		// value is shown, not the difference.
		if( nextStats.Duration > curStats.Duration )
		{
			return UILocalise.GetLocalizedString( StatDescriptionA + "_UPGRADE", nextStats.Duration );
		}
		else if( nextStats.TimeScale > curStats.TimeScale )
		{
			return UILocalise.GetLocalizedString( StatDescriptionB + "_UPGRADE", nextStats.TimeScale );
		}
		else
		{
			return string.Empty;
		}

	}
	#endregion

	#region Debugging
	/// <summary>
	/// Print debug output to screen
	/// </summary>
	/// <param name="widthOffset">Width offset.</param>
	/// <param name="heightOffset">Height offset.</param>
	public override void PrintToScreen(float widthOffset, float heightOffset)
	{
		base.PrintToScreen( widthOffset, heightOffset );
		Utils.LogToScreen( "TimesScale: " + Time.timeScale, widthOffset, heightOffset + 20 );

		if (m_isBoosted)
		{
			// Only reached after a boosted Apply, which is where m_pursuer is set.
			Utils.LogToScreen( "PursuerSpeedMod: " + m_pursuer.SpeedModifier + " (Boosted)", widthOffset, heightOffset + 30 );
		}
	}
	#endregion

	/// <summary>
	/// Get stats data for upgrade specified by level
	/// </summary>
	/// <returns>The upgrade.</returns>
	/// <param name="level">Level.</param>
	SlowMotionUpgrade GetUpgrade( int level )
	{
		if (IsValidUpgradeLevel(level))
		{
			// Level n reads Upgrades[n - 1].
			return Upgrades[ level - 1 ];
		}
		return null;
	}

	/// <summary>
	/// Determines whether this instance is at a valid upgrade level.
	/// </summary>
	/// <returns><c>true</c> if this instance is valid upgrade level the specified level; otherwise, <c>false</c>.</returns>
	/// <param name="level">Level.</param>
	public bool IsValidUpgradeLevel( int level )
	{
		if (Upgrades == null)
		{
			return false;
		}

		return (level > 0) && !(level > Upgrades.Count);
	}

	/// <summary>
	/// The possible stats values for a single upgrade - they're stored in the specific power up class though.
	///</summary>
	[Serializable]
	public class SlowMotionUpgrade: PowerUpUpgradeCost
	{
		public float Duration;
		public float TimeScale;
	}
}
