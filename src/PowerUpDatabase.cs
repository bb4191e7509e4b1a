using UnityEngine;
using System.Collections.Generic;
using MelriLor.PCubed;
using MelriLor.Core;

/// <summary>
/// Power up database.
/// 
/// This class stores a reference to all the powerup data files in the project and adds random number generator weighting
/// from the WeightedPowerUpData class
/// </summary>
public class PowerUpDatabase : ScriptableObject 
{
	/// <summary>
	/// The file path for resources
	/// </summary>
	public const string ResourceDataPath = "PowerUpData/";
	/// <summary>
	/// Cached on first access to Instance.
	/// </summary>
	private static PowerUpDatabase s_instance;

	/// <summary>
	/// A weighted list of all the power ups in the game
	/// </summary>
	[SerializeField]
	private List<WeightedPowerUpData> m_powerUps = new List<WeightedPowerUpData>();


	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static PowerUpDatabase Instance
	{
		get
		{
			if( s_instance == null )
			{
				// If the asset is not found, this stays null and every later access tries the load
				// again.
				s_instance = LoadOrCreateInstance();
			}
			return s_instance;
		}
	}

	/// <summary>
	/// Forces loading of the instance
	/// </summary>
	static PowerUpDatabase LoadOrCreateInstance()
	{
		// Concatenating a Type uses its name, giving "PowerUpData/PowerUpDatabase". The asset must
		// sit at that path inside a Resources folder.
		string resourcePath = ResourceDataPath + typeof( PowerUpDatabase );
		PowerUpDatabase storedObject = Resources.Load( resourcePath ) as PowerUpDatabase;
		
		if( storedObject != null )
		{
			return storedObject;
		}

		return storedObject;
	}

	/// <summary>
	/// Gets the power ups.
	/// </summary>
	/// <value>The power ups.</value>
	public IList<WeightedPowerUpData> PowerUps
	{
		get { return m_powerUps; }
	}

	/// <summary>
	/// The shuffle bag
	/// </summary>
	IList<WeightedPowerUpData> m_shuffleBag;

	/// <summary>
	/// Gets the shuffled power ups.
	/// </summary>
	/// <value>The shuffled power ups.</value>
	public IList<WeightedPowerUpData> ShuffledPowerUps
	{
		get { return m_shuffleBag; }
	}
	/// <summary>
	/// Force a synchronous load for the power up database scriptable object
	/// </summary>
	public void ForceLoad()
	{
	}

	/// <summary>
	/// Initialise the shuffle bag
	/// </summary>
	public void InitialiseShuffleBag()
	{
		// Rebuilt from scratch each time, holding only unlocked entries. It must be rebuilt after
		// any unlock, or the new power up is never picked.
		m_shuffleBag = new List<WeightedPowerUpData>();
		foreach (WeightedPowerUpData powerUp in PowerUps) 
		{
			if( powerUp.PowerUpData.Unlocked )
			{
				m_shuffleBag.Add( powerUp );
			}
		}
	}

	/// <summary>
	/// Reset all powerups in scriptable object back to base level
	/// </summary>
	public void Reset()
	{
		foreach (WeightedPowerUpData powerUp in PowerUps) 
		{
			powerUp.PowerUpData.Reset();
		}
	}

	public void LoadFromPrivateUserState( object state )
    {
		if( state == null )
        {
			Log.Warning( "Cannot update PowerUps from Private User State!" );
		}

		// A null or non-string state becomes null here, which the JSON update logs and ignores.
		var json = state as string;

		UpdatePowerUpLevelsFromJSON( json );
    }

	/// <summary>
	/// Updates the power-up levels from JSON.
	/// </summary>
	/// <param name="json">Json.</param>
	public void UpdatePowerUpLevelsFromJSON( string json )
    {
		if (string.IsNullOrEmpty(json)) 
        {
			Log.Warning("Trying to update powerup progress with invalid data!");
			return;
		}
		
		var obj = JSON.Deserialise( json );
		if (obj != null)
		{
			var dict = (obj as Dictionary<string, object> );
			foreach( var data in PowerUps )
            {
				// Keys are ShortName, matching what ConvertPowerUpLevelsToJSON writes. Power ups
				// missing from the data keep their current level.
				if( dict.ContainsKey( data.PowerUpData.ShortName ) )
                {
					int lvl = 0;
					if( Helpers.TryGetNumericValue<int>( dict, data.PowerUpData.ShortName, lvl, out lvl ) )
                    {
						// Assigned directly: no clamping and no unlock side effects, unlike
						// SetToLevel.
						data.PowerUpData.CurrentLevel = lvl;
                    }
                }
            }
        }
		else
		{
			Log.Error("Unable to deserialise powerup progress JSON! data:" + json);
		}
	}

	/// <summary>
	/// Converts the power-up levels to JSON.
	/// </summary>
	/// <returns>The power-up levels to JSON.</returns>
	public string ConvertPowerUpLevelsToJSON()
    {
		Dictionary<string, object> dict = new Dictionary< string, object >();
		foreach( var data in PowerUps ) 
        {
			// Locked power ups write no key, so loading this JSON back leaves their level
			// untouched.
			if( data.PowerUpData.CurrentLevel != PowerUpData.LockedLevel )
            {
				dict.Add( data.PowerUpData.ShortName, data.PowerUpData.CurrentLevel );
            }
        }
		return JSON.Serialise( dict );
    }

	/// <summary>
	/// Gets the type of the power up data by.
	/// </summary>
	/// <returns>The power up by type.</returns>
	/// <param name="powerUpType">Power up type.</param>
	public PowerUpData GetPowerUpByEnum( PowerUpType powerUpType )
    {
        // The first entry with a matching Type wins.
        foreach (WeightedPowerUpData powerUp in PowerUps) 
		{
			if( powerUp.PowerUpData.Type == powerUpType )
			{
				return powerUp.PowerUpData;	
			}
		}

        Log.Warning(string.Format("PowerUp of Type '{0}' could not be found. Check the enum has been assigned to a scriptable object.",powerUpType.ToString()));
        
        return null;
    }
	
	public PowerUpData GetPowerUpByShortName( string name )
    {
		if (string.IsNullOrEmpty(name)) 
        {
			return null;
		}

		foreach (WeightedPowerUpData powerUp in PowerUps) 
        {
			// Case-sensitive, culture-aware comparison. The first match is returned.
			if( string.Compare( powerUp.PowerUpData.ShortName, name ) == 0)
			{
				return powerUp.PowerUpData;	
			}
		}

        Log.Warning(string.Format("PowerUp of the name {0} could not be found. Check your spelling.", name));

        return null;
    }
}
