/*
 * Stores perk state in three entries: a per-slot unlock list, a per-slot list of selected perk
 * short names, and the perk inventory as JSON. Save reads these from the perk manager and the perk
 * database. Load hands each entry back to them and skips either slot list when it is absent.
 */
using System;
using System.Collections.Generic;
using MelriLor.Core;
using MelriLor.Core.Storage;

namespace Profile
{
	public class ProfilePerkProgress
	{
		// Constants
		private const String SelectedPerksKey   = "SelectedPerks";
		private const String PerkInventoryKey   = "PerkInventory";
		private const String PerkSlotUnlocksKey = "UnlockedPerkSlots";

		// ======================================================================================
		public ProfilePerkProgress()
		{
		  
		}

		// ======================================================================================
		public void Save()
		{			
			// Save the perk slot unlocks
			List< Value > perkSlotData = new List< Value >();
			foreach( PerkSlot slot in PerkManager.Instance.PerkSlots )
			{
				if( slot != null )
				{
					// A slot counts as unlocked when it is flagged so or when it holds a perk.
					// Null slots are skipped, so this list can be shorter than the slot list.
					perkSlotData.Add( slot.Unlocked || !slot.IsEmpty );
				}
			}
			KeyValueStorage.SetList( PerkSlotUnlocksKey, perkSlotData );
			
			// Save the selected perks
			List< Value > data = new List< Value >();
			foreach( PerkSlot slot in PerkManager.Instance.PerkSlots )
			{
				if( ( slot != null ) && !slot.IsEmpty )
				{
					data.Add( slot.Perk.ShortName );
				}
				else
				{
					// Empty and null slots are written as an empty string, which keeps one entry
					// per slot position.
					data.Add( String.Empty );
				}
			}
			KeyValueStorage.SetList( SelectedPerksKey, data );
			
			// Save the perk inventory in the json format
			String selectedPerksJSON = PerkDatabase.Instance.ConvertPerkInventoryToJSON();
			KeyValueStorage.SetValue( PerkInventoryKey, selectedPerksJSON );
		}

		// ======================================================================================
		public void Load()
		{
			ListValue perkUnlocks;
			if( KeyValueStorage.TryGetKeyValue( PerkSlotUnlocksKey, out perkUnlocks ) )
			{
				PerkManager.Instance.LoadPerkSlotUnlocks( perkUnlocks );
			}
			
			ListValue perkSlotContents;
			if( KeyValueStorage.TryGetKeyValue( SelectedPerksKey, out perkSlotContents ) )
			{
				PerkManager.Instance.LoadFromStoredPerkSlots( perkSlotContents );
			}
			
			String defaultResult = String.Empty;
			// With no stored inventory, the empty default string is still passed to the database.
			String rawData = KeyValueStorage.GetValue( PerkInventoryKey, defaultResult ).ToString();
			PerkDatabase.Instance.UpdatePerkInventoryFromJSON( rawData );
		}
	}
}
