/*
 * Tracks the player's level and experience, kept at zero or above, plus a per-partition tally of
 * how often each leaderboard rank and tier has been reached. Save clamps the numbers and writes
 * level and experience under their own keys, then writes the leaderboard tallies as one JSON
 * string. Load reads the tallies first, then level and experience, using the values already in
 * memory as defaults. ResetToLevel also resets the perk, power-up and level-up managers, so it is
 * the path to use when the level must change together with game state.
 */
using System.Collections.Generic;
using MelriLor.Core;
using MelriLor.Core.Storage;
using UnityEngine;

namespace Profile
{
	public class ProfileExperience
	{
        const string PlayerLevelKey = "Player_Level";
        const string PlayerExpKey = "Player_Exp";
        const string PastResultsKey = "LeaderboardResults";

        /// <summary>
        /// Short keys used inside each partition's JSON object, e.g.
        /// {"p_1":{"r":{"5":2},"t":{"3":1}}}, meaning rank 5 twice and tier 3 once in partition 1.
        /// </summary>
        const string RanksKey = "r";
        const string TiersKey = "t";

	    public ProfileExperience()
	    {
	    }

	    /// <summary>
	    /// Setting goes through SetLevel, so a negative value is stored as 0.
	    /// </summary>
	    public int CurrentLevel
		{
			get{ return m_currentLevel;}

			set
			{
				SetLevel(value);
			}
		}

        public int Experience
        {
            get { return m_experience; }

            set
            {
                SetExperience(value);
            }
        }

        public void Save()
		{
            // Clamping first keeps negative values out of storage.
            ClampData();
			KeyValueStorage.SetValue(PlayerLevelKey, m_currentLevel);
            KeyValueStorage.SetValue(PlayerExpKey, m_experience);

            SavePastLeaderboardResults();
		}

		public void Load()
		{
            LoadPastLeaderboardResults();
            // The current in-memory values are the defaults, so on a first run with nothing stored
            // the level stays at its initial 1 and experience at 0.
            m_currentLevel = (int)KeyValueStorage.GetValue(PlayerLevelKey, m_currentLevel);
            m_experience = (int)KeyValueStorage.GetValue(PlayerExpKey, m_experience);
            ClampData();
		}

        public void IncreaseLevel(int amount)
        {
            // A negative amount lowers the level but never below 0: level 3 with amount -5 gives
            // 0.
            m_currentLevel = Mathf.Clamp(m_currentLevel + amount, 0, int.MaxValue);
        }

		void SetLevel(int level)
		{
			m_currentLevel = Mathf.Clamp(level, 0, int.MaxValue);
		}

        void SetExperience(int experience)
        {
            m_experience = Mathf.Clamp(experience, 0, int.MaxValue);
        }

        public void LoadFromPrivateUserState(object level, object experience)
        {
            ResetToLevel(level.ToInt32(), experience.ToInt32());
        }

        /// <summary>
        /// The values are assigned unclamped and then clamped, so the managers below always receive
        /// non-negative numbers.
        /// </summary>
        public void ResetToLevel(int level, int experience = 0)
        {
            m_currentLevel = level;
            m_experience = experience;
            ClampData();

            PerkManager.Instance.Reset();
            PowerUpManager.Instance.Reset();
            LevelUpManager.Instance.ResetToLevel(m_currentLevel, m_experience, false);
        }

        public void AddLeaderboardResult(int partition, int rank, int tier)
        {
            // Partition 0 is filed under the same key as partition 1, "p_1".
            if (partition == 0) partition = 1;

            // Partition 3 becomes "p_3"; these strings are the top-level keys of the saved JSON.
            string partitionKey = "p_" + partition.ToString();
            if(m_pastLeaderboardResults.ContainsKey(partitionKey))
            {
                LeaderboardResults currentResults = m_pastLeaderboardResults[partitionKey];
                UpdatePastLeaderboardData(currentResults.Ranks, rank);
                UpdatePastLeaderboardData(currentResults.Tiers, tier);
            }
            else
            {
                LeaderboardResults results = new LeaderboardResults();
                results.Ranks.Add(new LeaderboardData(rank, 1));
                results.Tiers.Add(new LeaderboardData(tier, 1));
                m_pastLeaderboardResults.Add(partitionKey, results);
            }
        }

        /// <summary>
        /// Linear scan that increments the count of every entry matching data, or appends a new
        /// entry with count 1. With ranks [(5,2)], rank 5 gives [(5,3)] and rank 7 gives
        /// [(5,2),(7,1)]. A null list is left alone.
        /// </summary>
        void UpdatePastLeaderboardData(List<LeaderboardData> results, int data)
        {
            if(results != null)
            {
                bool contains = false;
                for (int i = 0; i < results.Count; i++)
                {
                    if (results[i].Data == data)
                    {
                        contains = true;
                        results[i].NumOfTimes += 1;
                    }
                }

                if (!contains)
                {
                    results.Add(new LeaderboardData(data, 1));
                }
            }
        }

        public void LoadPastLeaderboardResults()
        {
            // Clearing first means a repeated Load replaces the tallies instead of merging into
            // them.
            m_pastLeaderboardResults.Clear();

            string results = string.Empty;

            results = KeyValueStorage.GetValue(PastResultsKey, results).ToString();

            // Nothing stored, or an empty string, leaves the tallies empty.
            if(string.IsNullOrEmpty(results))
            {
                return;
            }

            Dictionary<string, object> dict = JSON.Deserialise(results) as Dictionary<string, object>;

            foreach(KeyValuePair<string, object> line in dict)
            {
                LeaderboardResults lbResults = new LeaderboardResults();

                // A null partition value still gets an entry with empty rank and tier lists.
                if (line.Value != null)
                {
                    Dictionary<string, object> lbLine = line.Value as Dictionary<string, object>;

                    RetrieveLeaderboardData(lbLine, RanksKey, out lbResults.Ranks);
                    RetrieveLeaderboardData(lbLine, TiersKey, out lbResults.Tiers);
                
                }
                m_pastLeaderboardResults.Add(line.Key, lbResults);
            }
        }

        void RetrieveLeaderboardData(IDictionary<string, object> partitionData, string key, out List<LeaderboardData> leaderboardData)
        {
            // The out list is always assigned, so a missing key or a non-object value yields an
            // empty list.
            leaderboardData = new List<LeaderboardData>();

            if (partitionData.ContainsKey(key))
            {
                var placementData = partitionData[key] as Dictionary<string, object>;

                if(placementData != null)
                {
                    foreach (var placement in placementData)
                    {
                        // Keys are the decimal strings written by SavePastLeaderboardResults;
                        // int.Parse throws on a key that is not a number.
                        int placementKey = int.Parse(placement.Key);
                        leaderboardData.Add(new LeaderboardData(placementKey, placement.Value.ToInt32()));
                    }
                }
            }
        }

        /// <summary>
        /// Builds the same nested layout that LoadPastLeaderboardResults reads. A null entry still
        /// writes empty "r" and "t" objects, so it loads back as empty lists.
        /// </summary>
        public void SavePastLeaderboardResults()
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();

            foreach (KeyValuePair<string, LeaderboardResults> line in m_pastLeaderboardResults)
            {
                Dictionary<string, object> lbRankLine = new Dictionary<string, object>();
                Dictionary<string, object> lbTierLine = new Dictionary<string, object>();
                Dictionary<string, object> lbLine = new Dictionary<string, object>();

                LeaderboardResults lbResults = line.Value;

                if (lbResults != null)
                {
                    foreach(var leaderboardData in lbResults.Ranks)
                    {
                        // Values become string keys because JSON object keys are strings.
                        // Dictionary.Add throws on a repeated key, so each list must hold each
                        // value at most once, which UpdatePastLeaderboardData keeps true.
                        lbRankLine.Add(leaderboardData.Data.ToString(), leaderboardData.NumOfTimes);
                    }

                    foreach (var leaderboardData in lbResults.Tiers)
                    {
                        lbTierLine.Add(leaderboardData.Data.ToString(), leaderboardData.NumOfTimes);
                    }
                }

                lbLine.Add(RanksKey, lbRankLine);
                lbLine.Add(TiersKey, lbTierLine);
                dict.Add(line.Key, lbLine);
            }
          
            KeyValueStorage.SetValue(PastResultsKey, JSON.Serialise(dict)); 
        }

        void ClampData()
        {
            m_currentLevel = Mathf.Clamp(m_currentLevel, 0, int.MaxValue);
            m_experience = Mathf.Clamp(m_experience, 0, int.MaxValue);
        }

        public override string ToString ()
		{
			return string.Format ("ProfileExperience: Level:{0}, Experience:{1}", m_currentLevel, m_experience);
		}

        /// <summary>
        /// One partition's history, stored as (value, count) pairs.
        /// </summary>
        private class LeaderboardResults
        {
            public List<LeaderboardData> Ranks = new List<LeaderboardData>();
            public List<LeaderboardData> Tiers = new List<LeaderboardData>();
        }

        // NumOfTimes is the number of times that this player has seen this rank or tier.
        private class LeaderboardData
        {
            public int Data;
            public int NumOfTimes;

            public LeaderboardData(int data, int numOfTimes)
            {
                Data = data;
                NumOfTimes = numOfTimes;
            }
        }

        private int m_experience;
        /// <summary>
        /// Starts at 1, and Load falls back to this when no level is stored.
        /// </summary>
        private int m_currentLevel = 1;
        private Dictionary<string, LeaderboardResults> m_pastLeaderboardResults = new Dictionary<string, LeaderboardResults>();
    }
}
