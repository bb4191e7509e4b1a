/*
 * Persists power-up progress in three entries: power-up levels as a JSON string, the selected
 * power-up by short name, and the recently unlocked power-ups by short name. Save gets the levels
 * from the power-up database, while Load passes them to the power-up manager. Load resolves stored
 * names back to PowerUpData through the database. The recently unlocked list acts as a set through
 * its add and remove helpers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MelriLor.Core;
using MelriLor.Core.Storage;

namespace Profile
{
	public class ProfilePowerUpProgress
	{
		// Constants
		private const String PowerUpsKey           = "PowerUps";
		private const String SelectedPowerUpKey    = "SelectedPowerUp";
		private const String RecentlyUnlockedKey   = "RecentlyUnlockedPowerUps";

		// Public
		public PowerUpData              SelectedPowerUp    = null;
		/// <summary>
		/// Entries added through AddRecentlyUnlocked are unique. Save writes them by short name in
		/// list order.
		/// </summary>
		public List< PowerUpData >      RecentlyUnlocked   = new List< PowerUpData >();

		// ======================================================================================
		public ProfilePowerUpProgress()
		{
		  
		}

		// ======================================================================================
		public void Save()
		{
			// Power up levels are saved as JSON by the PowerUpDatabase
			String powerUpString = PowerUpDatabase.Instance.ConvertPowerUpLevelsToJSON();
			KeyValueStorage.SetValue( PowerUpsKey, powerUpString );
			
			// Current power up
			if( SelectedPowerUp != null )
			{
				KeyValueStorage.SetValue( SelectedPowerUpKey, SelectedPowerUp.ShortName );
			}
			else
			{
				// An empty string marks no selection, and Load turns it back into null.
				KeyValueStorage.SetValue( SelectedPowerUpKey, String.Empty );
			}
			
			// Recently unlocked
			if( RecentlyUnlocked != null )
			{
				List<Value> recentlyUnlocked = new List< Value >();	
				
				foreach( PowerUpData data in RecentlyUnlocked )
				{
					recentlyUnlocked.Add( data.ShortName ); 
				}
				
				KeyValueStorage.SetList( RecentlyUnlockedKey, recentlyUnlocked );
			}
		}

		// ======================================================================================
		public void Load()
		{
			// Power up levels are handed to the PowerUpManager
			String defaultResult = String.Empty;
			String rawData = KeyValueStorage.GetValue( PowerUpsKey, defaultResult ).ToString();
			PowerUpManager.Instance.LoadFromStoredPowerUpData( rawData );
			
			// Current power up
			String defaultSelectedResult = String.Empty;
			String storedPowerUp = ( String )KeyValueStorage.GetValue( SelectedPowerUpKey, defaultSelectedResult );
			if( !String.IsNullOrEmpty( storedPowerUp ) )
			{
				SelectedPowerUp = PowerUpDatabase.Instance.GetPowerUpByShortName( storedPowerUp );
			}
			else
			{
				SelectedPowerUp = null;
			}
			
			// Recently unlocked items
			ListValue recentlyUnlocked;
			// Load appends to the existing list rather than replacing it. Names the database does
			// not resolve to a power-up are dropped.
			if( KeyValueStorage.TryGetKeyValue( RecentlyUnlockedKey, out recentlyUnlocked ) )
			{
				for( Int32 i = 0; i < recentlyUnlocked.Count; i++ )
				{
					Value keyValue = recentlyUnlocked[ i ];
					String powerUpName = keyValue.ToString();
					PowerUpData powerUp = PowerUpDatabase.Instance.GetPowerUpByShortName( powerUpName );
					if( powerUp != null )
					{
						AddRecentlyUnlocked( powerUp );
					}
				}
			}
		}		
		
		// ======================================================================================
		public void LoadFromPrivateUserState( object state )
		{
			// When state is not a string, null is passed to the database.
			String state_str = state as String;
			PowerUpDatabase.Instance.LoadFromPrivateUserState( state_str );
			// Only the database is updated from the state. The recently unlocked list is just made
			// non-null here, not reloaded.
			if( RecentlyUnlocked == null )
			{
				RecentlyUnlocked = new List< PowerUpData >();
			}
		}
		
		// ======================================================================================
		public void AddRecentlyUnlocked( PowerUpData data )
		{
			// Duplicates are ignored, so the list holds each power-up at most once.
			if( !RecentlyUnlocked.Contains( data ) )
			{
				RecentlyUnlocked.Add( data );
			}
		}
		
		// ======================================================================================
		public void RemoveRecentlyUnlocked( PowerUpData data )
		{
			if( RecentlyUnlocked.Contains( data ) )
			{
				RecentlyUnlocked.Remove( data );
			}
		}
		
		// ======================================================================================
		public void ResetRecentlyUnlocked()
		{
			// This assigns a new empty list rather than clearing the old one, so a reference
			// obtained earlier keeps its old entries.
			RecentlyUnlocked = new List< PowerUpData >();
		}
	}
}
