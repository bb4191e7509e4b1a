/*
 * Keeps the player's alias, account ID and security score, separating an alias set locally from
 * the alias taken from a logged-in user. Setting Alias stores a pending value and marks it dirty.
 * LoggedIn records the user's ID and alias and can clear the dirty flag. Load and Save round-trip
 * all five stored fields, including the dirty flag, so a pending alias survives between sessions.
 */
namespace Profile
{
	using System;
	using MelriLor.Core.Storage;

	public class ProfilePCubed
	{
		// Constants
		private const String AliasKey     = "Player_Alias";
		private const String AliasValidatedKey = "Player_AliasValidated";
		private const String AliasDirtyKey = "Player_AliasDirty";
		private const String PCubedIDKey  = "Player_PCubedID";
		private const String SecurityScoreKey = "Player_SecurityScore";

		// Members
		private String  m_alias;
		private String  m_aliasValidated;
		private Boolean m_aliasDirty;
		private Int64   m_pcubedId;

		public Int32 SecurityScore{ get; set; }

		// ======================================================================================
		public ProfilePCubed()
		{
			m_alias         = String.Empty;
			m_aliasValidated   = String.Empty;
			m_aliasDirty    = false;
			m_pcubedId      = 0;

			SecurityScore   = 0;
		}

		// ======================================================================================
		public String Alias
		{
			get
			{
				// While an edit is pending, this returns the locally set alias; otherwise it
				// returns the alias last taken from a logged-in user. For example, after Alias =
				// "Ace" it reads "Ace" until LoggedIn(user, true) clears the flag, and then it
				// reads user.Alias.
				return m_aliasDirty ? m_alias : m_aliasValidated;
			}
			set
			{
				m_alias      = value;
				m_aliasDirty = true;
			}
		}

		// ======================================================================================
		public Boolean AliasDirty
		{
			get
			{
				return m_aliasDirty;
			}
		}

		// ======================================================================================
		public Int64 PCubedID
		{
			get
			{
				return m_pcubedId;
			}
		}

		// ======================================================================================
		public void Load()
		{
			m_alias            = ( String )KeyValueStorage.GetValue( AliasKey, String.Empty );
			m_aliasValidated   = ( String )KeyValueStorage.GetValue( AliasValidatedKey, String.Empty );
			m_aliasDirty       = ( Boolean )KeyValueStorage.GetValue( AliasDirtyKey, false );
			m_pcubedId         = ( Int64 )KeyValueStorage.GetValue( PCubedIDKey, 0 );

			SecurityScore      = ( Int32 )KeyValueStorage.GetValue( SecurityScoreKey, 0 );
		}

		// ======================================================================================
		public void Save()
		{
			KeyValueStorage.SetValue( AliasKey, m_alias );
			KeyValueStorage.SetValue( AliasValidatedKey, m_aliasValidated );
			KeyValueStorage.SetValue( AliasDirtyKey, m_aliasDirty );
			KeyValueStorage.SetValue( PCubedIDKey, m_pcubedId );

			KeyValueStorage.SetValue( SecurityScoreKey, SecurityScore );
		}

		// ======================================================================================
		public void LoggedIn( MelriLor.PCubed.User loggedInUser, bool resetDirtyFlag )
		{
			m_pcubedId       = loggedInUser.PCubedID;
			m_aliasValidated = loggedInUser.Alias;
			// When resetDirtyFlag is false, the flag keeps its current value, so a pending local
			// alias still wins over the user's alias in the Alias getter.
			m_aliasDirty     = resetDirtyFlag ? false : m_aliasDirty;
		}
	}
}
