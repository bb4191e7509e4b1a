namespace Profile
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using MelriLor.Core;
	using MelriLor.Core.Storage;

	/// <summary>
	/// Lifetime run statistics. Save and Load must use the same key and type for each field, or a
	/// saved value is read back as the default. Each Add/Set method also refreshes its matching
	/// achievement subset.
	/// </summary>
	public class ProfileGameStatistics
	{
		// Persistant game stats
		public Int32        GameCount;
		public Single       TotalPlayTime ;
		public Int32        GreatestDistance;
		public Int32        PreviousDistance;

		public String       CurrentLeaderboardMessageGUID = String.Empty;

		/// <summary>
		/// Number of coins collected
		/// </summary>
		public Int32        CoinsCollected{ get; private set; }

		/// <summary>
		/// Number of powerups collected
		/// </summary>
		public Int32        PowerupsCollected{ get; private set; }

		/// <summary>
		/// Total distance traveled
		/// </summary>
		public Int32        TotalDistance{ get; private set; }

		/// <summary>
		/// Total time in air
		/// </summary>
		public Single       TotalTimeInAir{ get; private set; }

		/// <summary>
		/// Total boost time
		/// </summary>
		public Single       TotalBoostTime{ get; private set; }

		/// <summary> The number of ingame powerups upgraded </summary>
		public int          PowerupsUpgraded { get; private set; }

		/// <summary>
		/// Number of consecutive days played
		/// </summary>
		public Int32        ConsecutiveDaysPlayed{ get; private set; }

		/// <summary>
		/// Weather Conditions seen, plus one ( the starting condition )
		/// </summary>
		public Int32        WeatherConditionsSeen { get; private set; }

		// Number of unique perk combinations used
		public Int32        UniquePerkCombosUsed{ get { return m_perkCombosUsed.Count; } }

		/// <summary>
		/// Number of runs since the last high score has been set
		/// </summary>
		public Int32        RunsSinceHighScore{ get; private set; }

		/// <summary>
		/// Distance markers achieved, starting as high as possible
		/// </summary>
		public Int32        HighestTierReached{ get; private set; }

		// Constants
		private const string ProfileKey_CurrentLeaderboardMessageGUID   = "current_leaderboard_msg_guid";
		private const string ProfileKey_CoinsCollected      = "s:coins_collected";
		private const string ProfileKey_PowerupsCollected   = "s:powerups_collected";
		private const string ProfileKey_TotalDistance       = "s:total_distance";
		private const string ProfileKey_TotalTimeInAir      = "s:total_time_in_air";
		private const string ProfileKey_TotalBoostTime      = "s:total_boost_time";

		// Power up stuffs...
		private const string ProfileKey_PowerupsUpgraded         = "s:powerups_upgraded";

		// Misc stats
		private const string ProfileKey_ConsecutiveDaysPlayed    = "s:consecutive_days_played";
		private const string ProfileKey_LastMeasuredYear         = "s:last_measured_year";
		private const string ProfileKey_LastMeasuredDay          = "s:last_measured_day";
		private const string ProfileKey_WeathersSeen             = "s:weathers_seen";

		// Perk Masks
		private const string ProfileKey_PerkComboKey             = "s:perk_combos";

		// Distance Marker stuff
		private const string ProfileKey_RunsSinceHighScore       = "s:runs_since_high_score";
		private const string ProfileKey_HighestTierReached       = "s:highest_tier_reached";

		private const string ProfileKey_PurchasesMade            = "s:purchases_made";
		private const string ProfileKey_LastMapSeed        = "s:last_seed";
		
		// Last measured times, used to calculate consecutive days played
		private Int32       m_lastMeasuredYear;
		private Int32       m_lastMeasuredDay;

		/// <summary>
		/// Number of purchases made in game
		/// </summary>
		public Int32        PurchasesMade { get; set; }

		/// <summary>
		/// Unique seed for the last created map
		/// </summary>
		public Int32		LastMapSeed { get; set; }

		private List< Int32 > m_perkCombosUsed = new List< Int32 >(); 

		// ======================================================================================
		public ProfileGameStatistics()
		{
			GameCount      = 0;
			TotalPlayTime  = 0;			
			GreatestDistance = 0;
			PreviousDistance = 0;
			CoinsCollected = 0;
			PowerupsCollected = 0;
			TotalDistance = 0;
			TotalTimeInAir = 0;
			TotalBoostTime = 0;
			ConsecutiveDaysPlayed = 0;
			WeatherConditionsSeen = 0;
			RunsSinceHighScore = 0;
			// A lower tier value counts as better, because SetTierReached keeps the minimum.
			// Int32.MaxValue therefore means no tier has been reached yet. Load uses the same
			// default.
			HighestTierReached = Int32.MaxValue;
			m_lastMeasuredYear = 0;
			m_lastMeasuredDay = 0;
			PurchasesMade = 0;
			LastMapSeed = 0;
			m_perkCombosUsed = new List< Int32 >();
		}

		// ======================================================================================
		public void Save()
		{
			// These four keys are bare strings rather than "s:" constants. Renaming any key on
			// either side strands the value already saved under the old name.
			KeyValueStorage.SetValue( "game_count", GameCount );
			KeyValueStorage.SetValue( "total_playtime", TotalPlayTime );
			KeyValueStorage.SetValue( "greatest_distance", GreatestDistance );
			KeyValueStorage.SetValue( "previous_distance", PreviousDistance );
			KeyValueStorage.SetValue( ProfileKey_CurrentLeaderboardMessageGUID, CurrentLeaderboardMessageGUID );
			KeyValueStorage.SetValue( ProfileKey_CoinsCollected, CoinsCollected );
			KeyValueStorage.SetValue( ProfileKey_PowerupsCollected, PowerupsCollected );
			KeyValueStorage.SetValue( ProfileKey_TotalDistance, TotalDistance );
			KeyValueStorage.SetValue( ProfileKey_TotalTimeInAir, TotalTimeInAir );
			KeyValueStorage.SetValue( ProfileKey_TotalBoostTime, TotalBoostTime );
			KeyValueStorage.SetValue( ProfileKey_ConsecutiveDaysPlayed, ConsecutiveDaysPlayed );
			KeyValueStorage.SetValue( ProfileKey_LastMeasuredYear, m_lastMeasuredYear );
			KeyValueStorage.SetValue( ProfileKey_LastMeasuredDay, m_lastMeasuredDay );
			KeyValueStorage.SetValue( ProfileKey_WeathersSeen, WeatherConditionsSeen );
			KeyValueStorage.SetValue( ProfileKey_RunsSinceHighScore, RunsSinceHighScore );
			KeyValueStorage.SetValue( ProfileKey_HighestTierReached, HighestTierReached );
			KeyValueStorage.SetValue( ProfileKey_PurchasesMade, PurchasesMade );
			KeyValueStorage.SetValue( ProfileKey_LastMapSeed, LastMapSeed );
			
			// Save out the perk combo list
			List< Value > comboList = new List< Value >(); 
			// Masks are stored in insertion order. Load rebuilds the list from them, and
			// PerkSetUsed has already kept them unique.
			foreach( Int32 mask in m_perkCombosUsed )
			{
				comboList.Add( mask );
			}
			KeyValueStorage.SetList( ProfileKey_PerkComboKey, comboList );
		}

		// ======================================================================================
		public void Load()
		{
			// Read in the variables
			GameCount     	   = ( Int32 )KeyValueStorage.GetValue( "game_count", 0);
			// Each default matches the type that Save writes: float for the Single fields, 0 for
			// the Int32 counters and Int32.MaxValue for the tier.
			TotalPlayTime      = ( Single )KeyValueStorage.GetValue( "total_playtime", 0.0f);
			GreatestDistance   = ( Int32 )KeyValueStorage.GetValue( "greatest_distance", 0);
			PreviousDistance   = ( Int32 )KeyValueStorage.GetValue( "previous_distance", 0);
			CurrentLeaderboardMessageGUID = (String)KeyValueStorage.GetValue( ProfileKey_CurrentLeaderboardMessageGUID, String.Empty );
			CoinsCollected = ( Int32 )KeyValueStorage.GetValue( ProfileKey_CoinsCollected, 0);
			PowerupsCollected = ( Int32 )KeyValueStorage.GetValue( ProfileKey_PowerupsCollected, 0);
			TotalDistance = ( Int32 )KeyValueStorage.GetValue( ProfileKey_TotalDistance, 0);
			TotalTimeInAir = ( Single )KeyValueStorage.GetValue( ProfileKey_TotalTimeInAir, 0.0f);
			TotalBoostTime = ( Single )KeyValueStorage.GetValue( ProfileKey_TotalBoostTime, 0.0f);
			ConsecutiveDaysPlayed = ( Int32 )KeyValueStorage.GetValue( ProfileKey_ConsecutiveDaysPlayed, 0);
			WeatherConditionsSeen = ( Int32 )KeyValueStorage.GetValue( ProfileKey_WeathersSeen, 0);
			RunsSinceHighScore = ( Int32 )KeyValueStorage.GetValue( ProfileKey_RunsSinceHighScore, 0);
			HighestTierReached = ( Int32 )KeyValueStorage.GetValue( ProfileKey_HighestTierReached, Int32.MaxValue);
			PurchasesMade = ( Int32 )KeyValueStorage.GetValue( ProfileKey_PurchasesMade, 0);
			m_lastMeasuredYear = ( Int32 )KeyValueStorage.GetValue( ProfileKey_LastMeasuredYear, 0 );
			m_lastMeasuredDay = ( Int32 )KeyValueStorage.GetValue( ProfileKey_LastMeasuredDay, 0 );
			LastMapSeed = ( Int32 )KeyValueStorage.GetValue( ProfileKey_LastMapSeed, 0 );

			// Load in the perk combo masks
			m_perkCombosUsed = new List< Int32 >(); 
			ListValue comboList;
			if( KeyValueStorage.TryGetKeyValue( ProfileKey_PerkComboKey, out comboList ) )
			{
				foreach( Value combo in comboList )
				{
					m_perkCombosUsed.Add( ( Int32 )combo );
				}
			}
		}

		// ======================================================================================
		public void ResetGreatestDistance()
		{
			GreatestDistance = 0;
		}

		// ======================================================================================
		public void SetGreatestDistance( Int32 distance )
		{
			GreatestDistance = distance;
		}

		/// <summary>
		/// Updates the cumulative count of coins collected.
		/// </summary>
		/// <param name="coins">The number of coins collected in a game.</param>
		public void AddCoins( Int32 coins )
		{
			// The total is updated before the achievement refresh so that the achievements see the
			// new value. The same order holds in every Add method below.
			CoinsCollected += coins;
			
			// From here we can now update coin related achievements	
			AchievementsManager.Instance.UpdateSubset( AchievementsManager.AchievementType.CollectCoins );
		}
		
		/// <summary>
		/// Updates the cumulative count of the power ups collected
		/// </summary>
		/// <param name="count">The number of power ups collected in a game.</param>
		public void AddPowerupsCollected( Int32 count )
		{
			PowerupsCollected += count;
			
			// From here we can now update power up collection related achievements	
			AchievementsManager.Instance.UpdateSubset( AchievementsManager.AchievementType.CollectPowerups );
		}

		/// <summary>
		/// Updates the total distance traveled.
		/// </summary>
		/// <param name="distance">The cumulative distance travelled in a game.</param>
		public void AddDistance( Int32 distance )
		{
			TotalDistance += distance;
			
			// From here we can now update travel related achievements
			AchievementsManager.Instance.UpdateSubset( AchievementsManager.AchievementType.TravelTotal );
		}

		/// <summary>
		/// Updates the total time in air.
		/// </summary>
		/// <param name="time">The amount of flight time achieved in a game.</param>
		public void AddTimeInAir( Single time )
		{
			TotalTimeInAir += time;
			
			// From here we can now update applicable achievements
			AchievementsManager.Instance.UpdateSubset( AchievementsManager.AchievementType.AirTime );
		}

		/// <summary>
		/// Updates the total time in boost.
		/// </summary>
		/// <param name="time">The amount of time in boost.</param>
		public void AddBoostTime( Single time )
		{
			TotalBoostTime += time;
			
			// From here we can now update applicable achievements
			AchievementsManager.Instance.UpdateSubset( AchievementsManager.AchievementType.BoostTime );
		}

		/// <summary>
		/// Sets the number of weather conditions seen.
		/// </summary>
		/// <param name="number">The number of unique weather conditions seen in a game.</param>
		public void SetWeatherConditionsSeen( int number )
		{
			// This keeps the maximum rather than a sum, because the argument is a per-game count.
			// For example, with 3 stored, a game reporting 2 leaves 3 and a game reporting 4 sets
			// 4.
			WeatherConditionsSeen = Mathf.Max( WeatherConditionsSeen, number );
			
			// From here we can now update weather related achievements
			AchievementsManager.Instance.UpdateSubset( AchievementsManager.AchievementType.Weather );
		}

		/// <summary>
		/// Adds new unique build to the list of builds used.
		/// </summary>
		/// <param name="mask">Binary mask of the build used in a game.</param>
		public void PerkSetUsed( Int32 mask )
		{
			// The Contains check keeps the list free of duplicates, so UniquePerkCombosUsed counts
			// distinct masks. Each call scans the whole list.
			if( !m_perkCombosUsed.Contains( mask ) )
			{
				m_perkCombosUsed.Add ( mask );
			}
			
			// From here we can now update perk related achievements
			AchievementsManager.Instance.UpdateSubset( AchievementsManager.AchievementType.PerksCombo );
		}

		/// <summary>
		/// Updates the recorded days of play.
		/// </summary>
		public void UpdateDaysPlayed()
		{
			DateTime now = DateTime.Now;
			int year = now.Year;
			int day = now.DayOfYear;
			// A year of 0 means no day has been measured yet, which is the constructor and Load
			// default. In that case the streak starts at 1.
			if( m_lastMeasuredYear == 0 )
			{
				ConsecutiveDaysPlayed = 1;
			}
			else if( m_lastMeasuredYear != year )
			{
				// Across a year change, the streak only continues if the last play was the final
				// day of the previous year and today is day 1. For example, last day 365 of a
				// non-leap year followed by day 1 gives +1. A leap year instead needs day 366.
				Int32 lastDayOfYear = DateTime.IsLeapYear( m_lastMeasuredYear ) ? 366 : 365;
				if( ( year == m_lastMeasuredYear + 1 ) && ( day == 1 ) && ( m_lastMeasuredDay == lastDayOfYear ) )
				{
					ConsecutiveDaysPlayed++;
				}
				else
				{
					ConsecutiveDaysPlayed = 1;
				}
			}
			else
			{
				// Within the same year, a day that is not later (the same day or an earlier clock)
				// leaves the streak untouched. For example, last 40 and today 41 gives +1, while
				// today 43 resets the streak to 1.
				if( day > m_lastMeasuredDay )
				{
					if( day == m_lastMeasuredDay + 1 )
					{
						ConsecutiveDaysPlayed++;
					}
					else
					{
						ConsecutiveDaysPlayed = 1;
					}
				}
			}
			
			// Today is recorded on every call, even when the streak did not change. The dates come
			// from local time.
			m_lastMeasuredYear = year;
			m_lastMeasuredDay = day;
			
			// From here we can now update day achievements
			AchievementsManager.Instance.UpdateSubset( AchievementsManager.AchievementType.ConsecutiveDay );
		}

		/// <summary>
		/// Records whether a high score was set.
		/// </summary>
		/// <param name="wasSet">If set to <c>true</c> was set.</param>
		public void HighScoreSet( bool wasSet )
		{
			// Any run that does not set a high score extends the count. A new high score restarts
			// it at 0.
			if( wasSet )
			{
				RunsSinceHighScore = 0;
			}
			else
			{
				RunsSinceHighScore++;
			}
		}

		/// <summary>
		/// Attempts to set the newest distance marker tier.
		/// </summary>
		/// <param name="tier">The distance marker achieved in a game.</param>
		public void SetTierReached( Int32 tier )
		{
				// Only a smaller tier value replaces the stored one, so reporting a larger tier
				// never overwrites it.
				HighestTierReached = Mathf.Min( tier, HighestTierReached );
		}

		/// <summary>
		/// Text format of the object definition
		/// </summary>
		public override string ToString()
		{
			// Only GameCount and TotalPlayTime are included, and the text ends with a newline.
			return string.Format("ProfileGameStatistics: GameCount:{0}, TotalPlayTime:{1}\n", GameCount, TotalPlayTime );
		}
	}
}
