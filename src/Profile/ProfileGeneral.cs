/*
 * Persists the premium manager's collected shard IDs as one storage list. Save copies the
 * manager's shared list into storage values. Load clears that same list in place and refills it
 * from storage, so the manager's list object is kept rather than replaced.
 */
using System;
using System.Collections.Generic;
using MelriLor.Core;
using MelriLor.Core.Storage;

namespace Profile
{
	public class ProfileGeneral
	{
		private const string ShardsCollectedKey = "ShardsCollected";	// Legacy PlayerPrefs key

		// ======================================================================================
		public ProfileGeneral()
		{
		  
		}

		// ======================================================================================
		public void Save()
		{
			List< Int32 > shardSet = PremiumManager.Instance.CollectedShards;
			// When the manager has no list, Save writes nothing, so any list already in storage
			// stays as it was.
			if( shardSet != null )
			{
				List< Value > collectedShards = new List< Value >();
				foreach( var id in shardSet )
				{
					collectedShards.Add( id );
				}
				KeyValueStorage.SetList( ShardsCollectedKey, collectedShards );
			}
		}

		// ======================================================================================
		public void Load()
		{
			List< Int32 > collectedShardsSet = PremiumManager.Instance.CollectedShards;
			// The list is cleared even when no stored list exists, so a missing key leaves the
			// manager with no shards rather than stale ones.
			collectedShardsSet.Clear();
			ListValue shardsArray;
			if( KeyValueStorage.TryGetKeyValue( ShardsCollectedKey, out shardsArray ) )
			{
				for( Int32 i = 0; i < shardsArray.Count; i++ )
				{
					Value value = shardsArray[ i ];
					Int32 id = ( Int32 )value;
					collectedShardsSet.Add( id );
				}
			}
		}
	}
}
