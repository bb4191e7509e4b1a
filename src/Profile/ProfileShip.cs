/*
 * Saves and loads ship progress as one JSON string, which the ship manager produces and later
 * receives back.
 */
using System;
using MelriLor.Core;
using MelriLor.Core.Storage;

namespace Profile
{
	public class ProfileShip
	{
		// Constants
		private const String ShipProgressKey = "ShipProgress";
		
		// ======================================================================================
		public ProfileShip()
		{
		  
		}

		// ======================================================================================
		public void Save()
		{
			String data = ShipManager.Instance.ConvertToJSON();
			KeyValueStorage.SetValue( ShipProgressKey, data );
		}

		// ======================================================================================
		public void Load()
		{
			String data = String.Empty;
			// With no stored entry, the empty default string still goes to LoadFromJSON, which
			// decides how to handle it.
			data = KeyValueStorage.GetValue( ShipProgressKey, data ).ToString();
			ShipManager.Instance.LoadFromJSON( data );
		}
	}
}
