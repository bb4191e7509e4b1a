using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Signal Scrambler data.
/// </summary>
public class SignalScramblerData : PowerUpData
{
	/// <summary>
	/// The signal scrambler power up upgrades.
	/// </summary>
	public List< SignalScramblerUpgrade > Upgrades;

	/// <summary>
	/// Fallback length of time the powerup will disable the pursuers for
	/// when no upgrade duration is set.
	/// </summary>
	private const float TestDuration = 5.0f;

	#region Initialisation
	/// <summary>
	/// OnEnable callback
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();
	}
	#endregion

	/// <summary>
	/// Upgrades is indexed by level starting at 1: level n reads Upgrades[n - 1].
	/// </summary>
	public float GetDuration()
	{
		float duration = 0;

		// Set default duration
		if (IsValidUpgradeLevel(CurrentLevel))
		{
			duration = GetUpgrade(CurrentLevel).Duration;
		}

		
		// A zero duration falls back to TestDuration, so the scrambler always runs for some time.
		// This covers a locked level, a level past the list, or a configured 0.
		if (duration == 0f)
		{
			duration = TestDuration;
		}

		return duration;
	}

	/// <summary>
	/// Apply Signal Scrambler.
	/// </summary>
	public override void Apply()
	{
		// Set duration and timer
		m_duration = GetDuration();
		m_timer = m_duration;
		
		// Apply slow motion to pursuer
		if( Game.Instance.Pursuer != null ) // If we've powered up and we're a replay, then we don't always have a pursuer
		{
			Game.Instance.Pursuer.SetSignalScramberTime(m_duration);
		}

		// The HUD indicator is enabled even when there is no pursuer.
		UIController.Instance.RunScreen.PursuerHUD.EnableScrambler();
	}

	/// <summary>
	/// Disable Signal Scrambler.
	/// </summary>
	public override void Disable()
	{
		UIController.Instance.RunScreen.PursuerHUD.DisableScrambler();
	}

	/// <summary>
	/// Get the specific cost type of the next upgrade.
	/// </summary>
	/// <returns>The upgrade cost type.</returns>
	public override CostType GetUpgradeCostType()
	{
		CostType cost = CostType.None;
		// Locked maps to level 0, which is never valid, so a locked scrambler reports
		// CostType.None and a cost of 0.
		int level = ( Unlocked ) ? NextLevel : 0;
		if (IsValidUpgradeLevel(level))
		{
			cost = GetUpgrade(level).Type;
		}
		return cost;
	}

	/// <summary>
	/// Get the amount of the next upgrade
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
	/// Get the first description to be displayed on screen for the current level of the upgrade
	/// </summary>
	/// <returns>The stat description a.</returns>
	public override string GetStatDescriptionA()
	{
		return ( Unlocked ) ? UILocalise.GetLocalizedString( StatDescriptionA, GetDuration() ) : string.Empty;
	}

	/// <summary>
	/// Get the second description to be displayed on screen for the current level of the upgrade
	/// </summary>
	/// <returns>The stat description b.</returns>
	public override string GetStatDescriptionB()
	{
		return string.Empty;
	}

	/// <summary>
	/// Get the description of the next upgrade for upgrades to be displayed on the upgrade popup for this powerup
	/// </summary>
	/// <returns>The upgrade description.</returns>
	public override string GetUpgradeDescription()
	{
		if (!AtMaxLevel)
		{
			// Get levels to compare
			int level = ( Unlocked ) ? NextLevel : 1; // get at least level one (for base level 0 power ups)
			float durationA = 0f;
			float durationB = 0f;
		
			// Get stats for A description
			if (IsValidUpgradeLevel(level))
			{
				durationA = GetUpgrade( level ).Duration;
				 
				if (IsValidUpgradeLevel(level - 1))
				{
					durationB = GetUpgrade( level - 1 ).Duration;
				}
			}

			// Return difference as description
			return UILocalise.GetLocalizedString( StatDescriptionA + "_UPGRADE", durationA - durationB );
		}

		return string.Empty;
	}

	/// <summary>
	/// Get stats data for upgrade specified by level
	/// </summary>
	/// <returns>The upgrade.</returns>
	/// <param name="level">Level.</param>
	SignalScramblerUpgrade GetUpgrade( int level )
	{
		if (IsValidUpgradeLevel(level))
		{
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

		// Valid levels run from 1 to Upgrades.Count. For example, with 3 entries, levels 1 to 3
		// are valid.
		return (level > 0) && !(level > Upgrades.Count);
	}

	/// <summary>
	/// The possible stats values for each upgrade step
	///</summary>
	[Serializable]
	public class SignalScramblerUpgrade : PowerUpUpgradeCost
	{
		public float Duration;
	}
}
