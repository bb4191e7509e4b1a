using UnityEngine;
using System;

/// <summary>
/// Base data class for all Power Up types
/// </summary>
public abstract class PowerUpData : ScriptableObject
{
	/// <summary>
	/// The file path for resources
	/// </summary>
	public const string ResourceDataPath = "PowerUpData/";

	/// <summary>
	/// Resolves to "Assets/Create/PowerUpData/", which is the resource folder name under the create
	/// menu path.
	/// </summary>
	public const string FullDataPath = "Assets/Create/" + ResourceDataPath;
	

	/// <summary>
	/// The max level for power up upgrades
	/// </summary>
	public const int MaxPowerUpUpgrades = 8;

	/// <summary>
	/// The value of a powerup that is locked and cannot be used
	/// </summary>
	public const int LockedLevel = -1;

	/// <summary>
	/// The name
	/// </summary>
	public string Name;

	/// <summary>
	/// Short version of the name (used for debug output)
	/// </summary>
	public string ShortName;

	/// <summary>
	/// The description
	/// </summary>
	public string Description;

	/// <summary>
	/// The stat description A
	/// </summary>
	public string StatDescriptionA;

	/// <summary>
	/// The stat description B
	/// </summary>
	public string StatDescriptionB;

	/// <summary>
	/// The lock description used to describe how to unlock the power up when it is locked
	/// </summary>
	public string LockDescription;
	
	/// <summary>
	/// The power up icon
	/// </summary>
	public Texture Icon;

	/// <summary>
	/// The preview sprite used in the powerups 3d preview 
	/// </summary>
	public Sprite PreviewSprite;

	/// <summary>
	/// The preview sprite when powerup is locked 
	/// </summary>
	public Sprite PreviewSpriteDesaturated;

	/// <summary>
	/// The type
	/// </summary>
	public PowerUpType Type;

	/// <summary>
	/// Colour data
	/// </summary>
	public Color MainColour = Color.white;
	public Color DarkColour = Color.white;

	/// <summary>
	/// The power up prefab
	/// </summary>
	public GameObject PowerupPrefab;

	/// <summary>
	/// Current level of the upgrade for this power up
	/// </summary>
	public int CurrentLevel = LockedLevel;

	/// <summary>
	/// Remaining power up time (between 0 to 1 fraction)
	/// </summary>
	public float TimeRemainingFraction { get { return m_timer / m_duration; } }

	/// <summary>
	/// Gets the duration for this power up.
	/// </summary>
	/// <value>The duration.</value>
	public float Duration { get { return m_duration; } }

	/// <summary>
	/// Gets a value indicating whether this <see cref="PowerUpData"/> is unlocked.
	/// </summary>
	/// <value><c>true</c> if unlocked; otherwise, <c>false</c>.</value>
	public bool Unlocked { get { return CurrentLevel > LockedLevel; } }

	/// <summary>
	/// Gets a value indicating whether this <see cref="PowerUpData"/> is at the max level.
	/// </summary>
	/// <value><c>true</c> if at max level; otherwise, <c>false</c>.</value>
	public bool AtMaxLevel { get { return CurrentLevel == MaxPowerUpUpgrades; } }

	/// <summary>
	/// Gets the next upgrade in cycle.
	/// </summary>
	/// <value>The next upgrade in cycle.</value>
	public int NextLevel
	{
		// Stops at MaxPowerUpUpgrades. For example, level 7 gives 8 and level 8 stays 8. A locked
		// power up (-1) gives 0.
		get { return CurrentLevel + 1 > MaxPowerUpUpgrades ? MaxPowerUpUpgrades : CurrentLevel + 1; }
	}

	/// <summary>
	/// Applies the powerup
	/// </summary>
	public abstract void Apply();

	/// <summary>
	/// Disable activation of this powerup
	/// </summary>
	public abstract void Disable();

	/// <summary>
	/// OnEnable callback
	/// </summary>
	protected virtual void OnEnable()
	{
		// Clears any countdown left from an earlier activation whenever the asset is enabled.
		m_timer = 0;
	}

	/// <summary>
	/// Update this instance
	/// </summary>
	/// <returns>Whether the powerup is still active</returns>
	public virtual bool Update()
	{
		if (m_timer > 0f)
		{
			// Unscaled time, so slow motion lowering Time.timeScale does not stretch a power up's
			// own duration.
			m_timer -= Time.unscaledDeltaTime;
			// Disable runs only on the frame the timer crosses zero. A timer already at 0 returns
			// false without calling it.
			if (m_timer < 0f)
			{
				m_timer = 0f;
				Disable();
			}
		}

		// The manager disables the power up when this turns false.
		return m_timer > 0f;
	}

	/// <summary>
	/// Push up level by one
	/// </summary>
	public void LevelUp()
	{
		if ( !AtMaxLevel )
		{
			// Must be read before CurrentLevel changes, because Unlocked is derived from it.
			var wasLocked = !Unlocked;
			// The floor of 1 makes a locked power up go from -1 straight to level 1, skipping 0.
			CurrentLevel = Mathf.Clamp( CurrentLevel + 1, 1, MaxPowerUpUpgrades );
			if ( wasLocked )
			{
				Unlock();
			}

			// Fires on every level increase, including the first unlock.
			MelriLor.Core.Singleton<AchievementsManager>.Instance.UpdateSubset( AchievementsManager.AchievementType.PowerupUpgrader );
		}
	}

	/// <summary>
	/// Sets this PowerUp to the specified level, and performs any unlock actions if needed.
	/// </summary>
	/// <param name="level">Level.</param>
	public void SetToLevel( int level, bool isLoading = false )
	{
		// Decided before CurrentLevel is assigned. When loading, unlock side effects never run,
		// even if the level rises above locked.
		bool unlocking = !isLoading && !Unlocked && level > LockedLevel;
		// For example, 12 becomes 8 and -5 becomes -1.
		CurrentLevel = Mathf.Clamp( level, LockedLevel, MaxPowerUpUpgrades );

		//sanity check - if we want to be unlocked make sure we're clamped to a minimum level of 1
		CurrentLevel = CurrentLevel == 0 ? 1 : CurrentLevel;
		if ( unlocking )
		{
			Unlock();
		}
	}

	/// <summary>
	/// Called when a powerup changes from locked to unlocked
	/// </summary>
	void Unlock()
	{
		// The newly unlocked power up gets the bonus weighting in random selection until it is
		// next applied.
		MelriLor.Core.Singleton<PowerUpManager>.Instance.SetPriorityPowerUp( this );
		//reset these or you'll always get the first powerup
		PowerUpDatabase.Instance.InitialiseShuffleBag();
		Profile.PlayerProfile.PowerUpProgress.AddRecentlyUnlocked( this );
	}

	/// <summary>
	/// Sets level to base level
	/// </summary>
	public void Reset()
	{
		// Only the level is reset. Timer and duration keep their values.
		CurrentLevel = LockedLevel;
	}

	public abstract CostType GetUpgradeCostType();
	public abstract int GetUpgradeCost();
	public abstract string GetStatDescriptionA();
	public abstract string GetStatDescriptionB();
	public abstract string GetUpgradeDescription();

	/// <summary>
	/// Print debug output to screen
	/// </summary>
	/// <param name="widthOffset">Width offset.</param>
	/// <param name="heightOffset">Height offset.</param>
	public virtual void PrintToScreen(float widthOffset, float heightOffset)
	{
		Utils.LogToScreen( Name, widthOffset, heightOffset );
		Utils.LogToScreen( "Timer: " + m_timer.ToString( "0.00" ), widthOffset, heightOffset + 10 );
	}

	protected float m_timer;
	/// <summary>
	/// Each subclass sets this in Apply. TimeRemainingFraction divides by it.
	/// </summary>
	protected float m_duration;

	/// <summary>
	/// PowerUpUpgradeCost represents a single upgrade step for a given powerup. 
	/// Each powerup can have 1 or more of these.
	/// </summary>
	[Serializable]
	public class PowerUpUpgradeCost 
	{
		public CostType Type; // cost type, in coins, gems, or tokens
		public int CostAmount; // cost amount
	}
}
