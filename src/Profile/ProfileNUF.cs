using System;
using MelriLor.Core.Storage;

namespace Profile
{
	public class ProfileNUF
	{
		public ProfileNUF()
		{
		  State = NUFManager.NUFState.Intro;
		}
		
		///<summary>
		/// Returns true if the player has completed the tutorial
		///</summary>
		public Boolean Completed
		{
		  // This depends on enum order: any state at or after Nuw_TransitionToWorld counts as
		  // complete, so reordering the enum changes the result.
		  get { return ( Int32 )State >= ( Int32 )NUFManager.NUFState.Nuw_TransitionToWorld; }
		}

		///<summary>
		/// Current state of the player through the tutorial
		///</summary>
		public NUFManager.NUFState State {get; set;}
		
		///<summary>
		/// The duration, in seconds, for the longest boost the player has used
		///</summary>
		public Single LongestBoostDuration {get; set;}
		
		///<summary>
		///  Saves this profile section to the keyvalue store
		///</summary>
		public void Save() 
		{
		  // State is stored as its integer value and cast back on Load, so renumbering enum
		  // members shifts saved progress.
		  KeyValueStorage.SetValue("Player_NUFStage", ( Int32 )State  );
		  KeyValueStorage.SetValue("Player_NUFLongestBoostDuration", LongestBoostDuration );
		}

		///<summary>
		///  Loads the tutorial profile from the keyvalue store
		///</summary>
		public void Load() 
		{
			// Load the particular player stage data
			State = ( NUFManager.NUFState )( Int32 )KeyValueStorage.GetValue( "Player_NUFStage", ( Int32 )NUFManager.NUFState.Intro );
			
			// A missing key yields 0, the same value the property holds on a new profile.
			LongestBoostDuration = ( Single )KeyValueStorage.GetValue( "Player_NUFLongestBoostDuration", 0.0f );
		}
	}
}
