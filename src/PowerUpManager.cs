using UnityEngine;
using MelriLor.Core;

/// <summary>
/// Power up manager.
/// </summary>
public class PowerUpManager : Singleton< PowerUpManager > 
{
	/// <summary>
	/// Toggle to show power-up debug output on screen
	/// </summary>
	[SerializeField]
	bool m_printLogToScreen;

	/// <summary>
	/// The sound effect for picking up coins
	/// </summary>
	[SerializeField]
	GameObject m_coinPickupPrefab;

	/// <summary>
	/// Timer to display message on screen when picking up a power up
	/// </summary>
	float m_pickUpDisplayTimer = 0;
	
	/// <summary>
	/// Duration to display the message on screen
	/// </summary>
	float m_pickUpDisplayDuration = 2;

	/// <summary>
	/// Text when picking up a power up
	/// </summary>
	string m_pickUpText = string.Empty;
	
	/// <summary>
	/// The active power up
	/// </summary>
	PowerUpData m_activePowerUp;

	/// <summary>
	/// The weighted power up
	/// </summary>
	PowerUpData m_priorityPowerUp;

	/// <summary>
	/// The active slow motion power up
	/// </summary>
	SlowMotionData m_slowMotion;


	#region PowerUp Colour
	/// <summary>
	/// Colors
	/// </summary>
	public Color WhiteMain = Color.white;
	public Color WhiteDark = Color.white;
	
	/// <summary>
	/// Colors
	/// </summary>
	public Color GreyMain = Color.grey;
	public Color GreyDark = Color.grey;
	#endregion

	/// <summary>
	/// The new powerup bonus weighting - this modifies the results of the random generator
	/// </summary>
	[SerializeField]
	private float m_newPowerupBonusWeighting = 2f;

	#region Initialisation

	public void Awake()
	{
		// Reading Instance makes the database asset load when the manager wakes.
		PowerUpDatabase.Instance.ForceLoad();
	}

    /// <summary>
    /// Loads all powerups from json data and reinitialises the shuffle bag
    /// </summary>
    /// <param name="jsonData">Json data.</param>
	public void LoadFromStoredPowerUpData( string jsonData )
	{
		// Levels must be loaded first: gem weighting and the shuffle bag both filter on Unlocked,
		// which depends on them.
		PowerUpDatabase.Instance.UpdatePowerUpLevelsFromJSON( jsonData );
        //We have to apply Gem upgrades after everything has been loaded, otherwise you'll get overlap over upgrades.
		ApplyGemUpgrades();

		PowerUpDatabase.Instance.InitialiseShuffleBag();
	}

	#endregion

	/// <summary>
	/// Update this instance
	/// </summary>
	public void Update()
	{
		// While paused or loading, nothing counts down, so power up timers freeze.
		if (PauseManager.IsPaused) 
		{
			return;
		}

		if( LevelLoadController.Instance.LoadingRequired ) 
		{
			return;
		}

		// if we have an active power up -  update it 
		if (m_activePowerUp != null) 
		{
			if (!m_activePowerUp.Update()) 
			{
				// Cleared here so the separate slow motion block below does not update it again
				// this frame.
				if (m_activePowerUp == m_slowMotion)
				{
					m_slowMotion = null;
				}
				DisableActivePowerUp ();
			}
		}

		// if we have an active slow motion - update it 
		if (m_slowMotion != null && m_slowMotion != m_activePowerUp) 
		{
			// Slow motion replaced by another power up has already been disabled, but its Update
			// keeps easing Time.timeScale back to 1 until it returns false.
			if (!m_slowMotion.Update())
			{
				m_slowMotion.Disable();
				m_slowMotion = null;
			}
		}

		// remove pick up text 
		if (m_pickUpDisplayTimer > 0f)
		{
			// Scaled time, so the pickup message lingers longer during slow motion.
			m_pickUpDisplayTimer -= Time.deltaTime;
			
			if (m_pickUpDisplayTimer < 0f)
			{
				m_pickUpDisplayTimer = 0f;
			}
		}
	}

	/// <summary>
	/// Generates a random power up
	/// </summary>
	public void ApplyRandomPowerUp()
	{
        PowerUpData powerupData = RandomlySelectPowerUp();
		ApplyPowerup( powerupData ); 
	}

	/// <summary>
	/// Activates the Power Up of the Enumerated type
	/// </summary>
	/// <param name="type">PowerUpType to be actived</param>
	public void ApplyPowerup( PowerUpType type )
	{
		PowerUpData powerupData = PowerUpDatabase.Instance.GetPowerUpByEnum( type );
		if( powerupData )
		{
			ApplyPowerup( powerupData );
		}
	}

	/// <summary>
	/// Applies the passed in power up
	/// </summary>
	/// <param name="powerUp">Power up.</param>
	public void ApplyPowerup( PowerUpData powerUp )
    {
		// Applying the priority power up ends its bonus weighting.
		if( m_priorityPowerUp == powerUp )
        {
			m_priorityPowerUp = null;
        }

		// The previous power up is disabled before the new one applies. Applying the same power up
		// again disables it and restarts it.
		DisableActivePowerUp();

		powerUp.Apply();
		m_activePowerUp = powerUp;

		// The cast holds only if every asset with Type SlowMotion is a SlowMotionData.
		if (m_activePowerUp.Type == PowerUpType.SlowMotion)
		{
			m_slowMotion = (SlowMotionData) m_activePowerUp;
		}

		m_pickUpDisplayTimer = m_pickUpDisplayDuration;
		m_pickUpText = m_activePowerUp.Name;

		if( GameEventManager.Instance.PowerUpActivated != null )
        {
			GameEventManager.Instance.PowerUpActivated.Invoke( m_activePowerUp );
        }
	
        Game.Instance.RunStatTracker.PowerUpUsed( powerUp.Type );
	}

	#region Instantiation
	/// <summary>
	/// Spawns at the given transform, then reparents to its parent, keeping world position.
	/// </summary>
	public void GenerateRandomPowerup(Transform transform)
	{
		PowerUpData powerupData = RandomlySelectPowerUp();

		GameObject powerupGameObject = (GameObject) GameObject.Instantiate ( powerupData.PowerupPrefab, transform.position, Quaternion.identity );

		PowerUp powerup = powerupGameObject.GetComponent< PowerUp > ();
		if( powerup )
		{
			powerup.Type = powerupData.Type;
			powerup.transform.SetParent( transform.parent, true );
		}
	}
	#endregion

	#region Powerup Utility
	public bool ApplyPowerUp( int powerUpIndex )
	{
		PowerUpData powerUp = null;
		PowerUpDatabase database = PowerUpDatabase.Instance;
		// An index outside PowerUps returns false and leaves the active power up as it is.
		if( powerUpIndex >= 0 && 
		   powerUpIndex < database.PowerUps.Count )
		{
			powerUp = database.PowerUps[ powerUpIndex ].PowerUpData;
		}

		if( powerUp == null || string.IsNullOrEmpty( powerUp.LockDescription ) )
		{
			return false;
		}

		DisableActivePowerUp();
		powerUp.Apply();
		m_activePowerUp = powerUp;
		
		if (m_activePowerUp.Type == PowerUpType.SlowMotion)
		{
			m_slowMotion = (SlowMotionData) m_activePowerUp;
		}
		
		m_pickUpDisplayTimer = m_pickUpDisplayDuration;
		m_pickUpText = m_activePowerUp.Name;
	
		if( GameEventManager.Instance.PowerUpActivated != null )
		{
			GameEventManager.Instance.PowerUpActivated.Invoke( m_activePowerUp );
		}

		return true;
	}

	/// <summary>
	/// Awards the power up specified by the passed in parameters
	/// </summary>
	/// <param name="powerUpName">Power up name.</param>
	/// <param name="level">Level.</param>
	public void AwardPowerUp( string name, int level, bool isLoading = false )
    {
		if( string.IsNullOrEmpty( name ) )
        {
			Log.Warning("Cannot unlock powerup with invalid name!");
			return;
        }

		var powerUp = PowerUpDatabase.Instance.GetPowerUpByShortName( name );
		if( powerUp == null )
        {
			// Fallback: the name is parsed as a case-insensitive enum name. Unparsable names
			// become NumTypes and are then looked up like any other type.
			powerUp = PowerUpDatabase.Instance.GetPowerUpByEnum( PowerUpTypes.Convert( name ) );
        }

		if( powerUp != null )
        {
			// isLoading suppresses unlock side effects such as priority weighting and the recently
			// unlocked list.
			powerUp.SetToLevel( level, isLoading );
        }
		else
        {
			Log.Warning("Could not find PowerUp Data! Cannot award PowerUp, name:" + name);
        }
	}

	/// <summary>
	/// Awards the power up specified by the passed in parameters
	/// </summary>
	/// <param name="type">Power up type</param>
	/// <param name="level">Level.</param>
	public void AwardPowerUp( PowerUpType type, int level )
	{
		var powerUp = PowerUpDatabase.Instance.GetPowerUpByEnum( type );
		if( powerUp != null )
		{
			powerUp.SetToLevel( level );
		}
		else
		{
			Log.Warning("Could not find PowerUp Data! Cannot award PowerUp, name:" + type);
		}
	}

	/// <summary>
	/// Sets the priority power up.
	/// </summary>
	/// <param name="powerUp">Power up.</param>
	public void SetPriorityPowerUp( PowerUpData powerUp )
    {
        m_priorityPowerUp = powerUp;
    }

	/// <summary>
	/// Removes any power ups.
	/// 
	/// Used when dying so you don't get back your powerup
	/// </summary>
	public void RemoveAnyPowerUps()
	{
		DisableActivePowerUp();

		// remove slowmo 
		if (m_slowMotion != null) 
		{
			m_slowMotion = null;
			// Time scale is restored at once here, not eased back as in SlowMotionData.Update.
			Time.timeScale = 1f;
		}
	}

	/// <summary>
	/// Disable the currently active power up
	/// </summary>
	void DisableActivePowerUp()
	{
	    if (m_activePowerUp != null)
	    {
	        if( GameEventManager.Instance.PowerUpDeactivated != null )
	        {
	            // Listeners are notified before Disable runs.
	            GameEventManager.Instance.PowerUpDeactivated.Invoke( m_activePowerUp );
	        }

			m_activePowerUp.Disable();
			m_activePowerUp = null;
		}
	}
	#endregion

	#region Random Number Generator
	/// <summary>
	/// Randomly select the next power up based on weighting.
	/// </summary>
	/// <returns>The power up.</returns>
	PowerUpData RandomlySelectPowerUp()
	{
		// With no shuffle bag, the first database entry is returned.
		PowerUpDatabase database = PowerUpDatabase.Instance;

		// default to default powerup 
		PowerUpData powerUp = database.PowerUps[0].PowerUpData;

		// make sure database exists 
		if (database == null)
		{
			return powerUp;
		}

		// make sure we have a bag to choose from 
		if (database.ShuffledPowerUps == null)
		{
			return powerUp;
		}

		// calculate maximum weighting (basically add all weightings up)
		float randomWeightingMax = 0f;
		foreach (WeightedPowerUpData weightedPowerUp in database.ShuffledPowerUps)
		{
			if( weightedPowerUp.PowerUpData.Unlocked )
            {
				if( m_priorityPowerUp == weightedPowerUp.PowerUpData )
				{
					// The priority entry counts its weighting times the bonus. For example,
					// weights 1, 1 and 2, with the bonus 2 on the third, total 6.
					randomWeightingMax += (weightedPowerUp.Weighting * m_newPowerupBonusWeighting);
				}
				else
				{
					randomWeightingMax += weightedPowerUp.Weighting;
				}
			}
		}

		// pick a random value from 0 to randomWeightingMax
		float randomValue = Random.Range(0f, randomWeightingMax);

		// find power up by 
		foreach(  WeightedPowerUpData weightedItem in database.ShuffledPowerUps )
		{
			// Walks the same bag, subtracting each weight. In the example above, a value up to 1
			// picks the first, up to 2 the second, and up to 6 the third.
			float modifiedWeight = weightedItem.Weighting;
			if( m_priorityPowerUp == weightedItem.PowerUpData )
			{
				modifiedWeight *= m_newPowerupBonusWeighting;
			}

			// find the item in the list where randomValue could fit 
			if (randomValue <= modifiedWeight )
			{
				// this is the item 
				powerUp = weightedItem.PowerUpData;

				// Stops at the first entry whose band contains the value. If none matches, the
				// first database entry stays selected.
				break;
			}
			else
			{
				// otherwise decrease range and try again
				randomValue -= modifiedWeight;
			}
		}


		return powerUp;
	}

	/// <summary>
	/// Apply all gem upgrades to all the gems that are unlocked
	/// </summary>
	private void ApplyGemUpgrades()
	{
		PowerUpDatabase database = PowerUpDatabase.Instance;

		foreach (WeightedPowerUpData weighted in database.PowerUps)
		{
			if( weighted.PowerUpData is GemData )
			{
				var gem = weighted.PowerUpData as GemData;
				if( gem.Unlocked )
				{
					// Multiplies the shared asset entry in place. For example, weight 10 with
					// spawn chance 0.5 becomes 15, and a second call compounds it to 22.5.
					weighted.Weighting *= 1 + gem.GetSpawnChance();
				}
			}
		}
	}
	#endregion

	/// <summary>
	/// Gets the active power up time remaining fraction.
	/// </summary>
	/// <returns>The active power up time remaining fraction.</returns>
	public float GetActivePowerUpTimeRemainingFraction()
	{
		if (m_activePowerUp != null)
		{
			return m_activePowerUp.TimeRemainingFraction;
		}

		// Zero when nothing is active.
		return 0;
	}

	/// <summary>
	/// Reset this instance.
	/// </summary>
	public void	Reset()
	{
		// References are dropped without calling Disable, and every power up level returns to
		// locked.
		m_activePowerUp = null;
		m_priorityPowerUp = null;
		m_slowMotion = null;
		PowerUpDatabase.Instance.Reset();
	}

	/// <summary>
	/// Spawns a coin sound effect with a random pitch applied to it
	/// </summary>
	/// <param name="position">The position at which to spawn the coin sound effect (used in 3D sounds)</param>
	public GameObject SpawnCoinPickup( Vector3 position )
	{
		return (GameObject) Instantiate( m_coinPickupPrefab, position, Quaternion.identity );
	}
}
