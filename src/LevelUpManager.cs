/*
 * Loads a leveling table from the "Data/LevelingData" text resource into a list of levels, each
 * holding a number, an experience requirement and rewards parsed from short coded cells. Levels
 * are looked up by list position (level minus one), so every query assumes rows were loaded in
 * ascending, gap-free order starting at 1. Experience gains are converted into level-ups against
 * this table and written to the player profile. Resetting to a level re-grants the non-currency
 * rewards of every level up to it. Awake must load the table before any lookup, since validity is
 * bounded by the loaded count.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;
using MelriLor.Core;
using Profile;


public class LevelUpManager : Singleton<LevelUpManager> 
{
    /// <summary>
    /// Pairs a level number with its rewards so the ref overload of GetRewardsFromLevel can collect
    /// rewards from several levels into one list.
    /// </summary>
    public struct LevelUpReward
    {
        public int Level;
        public IList<GameReward> Rewards;

        public LevelUpReward(int level, IList<GameReward> rewards)
        {
            this.Level = level;
            this.Rewards = rewards;
        }
    }


    private const int InvalidData = -1;

    private List<LevelUpLevel> m_levels = new List<LevelUpLevel>();
    public List<LevelUpLevel> Levels { get { return m_levels; } }
    /// <summary>
    /// Static and shared by all callers; set back to 1 by both Awake and ResetMultipliers.
    /// </summary>
    public static float ExperienceMultiplier { get; set; }
    /// <summary>
    /// The highest level is the count of loaded rows, not the largest level number read, which is
    /// why level numbers must run 1..Count.
    /// </summary>
    public int MaxPossibleLevel { get { return this.Levels.Count; } }
    public bool PlayerAtMaxLevel { get{ return PlayerProfile.Experience.CurrentLevel == MaxPossibleLevel; } } 


    public static int ConvertDistanceToExperience(int distance)
    {
        // The division is integer division before the multiply: distance 250 gives 2, times 1.5 is
        // 3.0, giving 3; any distance under 100 gives 0 whatever the multiplier.
        return Mathf.CeilToInt((distance/100) * ExperienceMultiplier);
    }


	public void Awake() 
    {
        // Cache level info
        this.LoadLevelInfoFromFile();

        // Reset any multipliers
        ExperienceMultiplier = 1.0f;
	}


    public void ResetMultipliers()
    {
        ExperienceMultiplier = 1.0f;
    }


    public void LoadLevelInfoFromFile()
    {
        // A fresh list is built so calling this again replaces the table rather than appending to
        // it.
        m_levels = new List<LevelUpLevel>();

        var levelingData = Resources.Load("Data/LevelingData") as TextAsset;
        TSVFileReader tsv = new TSVFileReader(levelingData.text, true);

        // Column 0 holds the level number, column 1 the experience required, and every later
        // column holds one reward cell.
        for (int i = 0; i < tsv.NumRows; i++)
        {
            int level = tsv.GetInt(i, 0);
            int expReq = tsv.GetInt(i, 1);
            List<GameReward> rewards = new List<GameReward>();

            for(int c = 2; c < tsv.NumColumns; c++)
            {
                var reward = tsv.GetString(i, c);
                GameReward gameReward = GenerateGameRewardFromRawData(reward);
                if(null != gameReward)
                {
                    rewards.Add(gameReward);
                }
            }

            // Rows whose level reads as 0 are skipped with a warning, so they never take a list
            // slot.
            if(level != 0)
            {
                LevelUpLevel levelUpLevel = new LevelUpLevel(level, expReq, rewards);
                m_levels.Add(levelUpLevel);
            }
            else
            {
                Log.Warning("Cannot read LevelingData, skipping level, invalid data found! level:" + level + ", expReq:" + expReq);
            }
        }

        // Validation only logs; the loaded levels are kept even when it fails.
        if(false == ValidateLevelUpData())
            Log.Error("LevelingData did not pass validation! Check information is sequential and correct.");
    }


    // [ t:x ] t=type(P=perk, U=PowerUp, C=currency, S=perk slot), x=rewardId(perk/powerup enum) or currency amount
    public static GameReward GenerateGameRewardFromRawData(string rawData)
    {
        // Empty cells and cells starting with '0' yield null, so callers drop them rather than
        // adding empty rewards.
        if(string.IsNullOrEmpty(rawData) || rawData[0] == '0')
          return null;

        GameReward gameReward = null;
        char type = rawData[0];

        // Remove the "{prefix}:" from the data
        rawData = rawData.Remove(0, 2);

        if(type == 'P')
        {
            // Fill in the perk data
            PerkData perk = PerkDatabase.Instance.GetPerkByEnum(PerkTypes.Convert(rawData));
            if(null != perk)
            {
                int newPerks = 0;
                gameReward = new GameReward(RewardType.Perk, perk.ShortName, newPerks);
            }
            else
            {
                Log.Warning("Could not find Perk Data! name:" + rawData);
            }
        }
        else if(type == 'U')
        {
            PowerUpData powerUp = PowerUpDatabase.Instance.GetPowerUpByEnum(PowerUpTypes.Convert(rawData));
            if(null != powerUp)
            {
                int newPowerUp = 0;
                gameReward = new GameReward(RewardType.PowerUp, powerUp.ShortName, newPowerUp);
            }
            else
            {
                Log.Warning("Could not find PowerUp Data! name:" + rawData);
            }
        }
        else if(type == 'C')
        {
            // Fill in the currency data
            int newCurrency = 0;
            // If the amount does not parse, newCurrency stays 0 and a zero-amount currency reward
            // is still created.
            int.TryParse(rawData, out newCurrency);
            gameReward = new GameReward(RewardType.HardCurrency, newCurrency/*amount*/);
        }
        else if(type == 'S')
        {
            gameReward = new GameReward(RewardType.PerkSlot);
        }
        else
        {
            Log.Warning("LevelUpManager trying to generate reward from unknown data! code:" + type);
        }
        return gameReward;
    }


    public bool ValidateLevelUpData()
    {
        bool validLevelUpInfo = true;
        LevelUpLevel lastLevelUpLevel = null;

        foreach(var levelUpLevel in m_levels)
        {
            // The first level becomes the baseline whatever its number.
            if(null == lastLevelUpLevel)
            {
                lastLevelUpLevel = levelUpLevel;
                continue;
            }

            // we are missing a level...
            if(levelUpLevel.Number > ( lastLevelUpLevel.Number + 1) )
            {
                validLevelUpInfo = false;
                break;
            }
            else
            {
                // record the last one use to ensure level increment
                lastLevelUpLevel = levelUpLevel;
            }
        }
        return validLevelUpInfo;
    }



    public void AddExperience(int newExperience)
    {        
        // House keeping
        int experience = PlayerProfile.Experience.Experience + newExperience;
        // Level numbers start at 1, so a player at level 0 first aims for level 1.
        int nextLevel = PlayerProfile.Experience.CurrentLevel + 1; // no offset level 0 starts at 1         

        int numOfLevelUps = 0;

        // Loop through and see how many level ups we can get with our new exp.
        while(experience >= GetExperienceRequiredForLevel(nextLevel))
        {
            if(true == IsValidLevel(nextLevel))
            {
                experience -= GetExperienceRequiredForLevel(nextLevel);
                if(experience < 0)
                {
                    experience = 0;
                    Log.Warning("We miss calculated something! experience should NOT go below zero!");
                }
            }
            else
            {
                // At the maximum level any leftover experience is discarded rather than carried.
                experience = 0;
                break;
            }
            numOfLevelUps++;
            nextLevel++;
        }

        // double check that we did not go over our maximum level
        if(PlayerProfile.Experience.CurrentLevel + numOfLevelUps > this.MaxPossibleLevel)
        {
            Log.Warning("We miss calculated something! The player should NOT be able to increase its level above the Max Possible!");
            numOfLevelUps = this.MaxPossibleLevel - PlayerProfile.Experience.CurrentLevel;
        }

        if(numOfLevelUps > 0)
        {
            AdvertisingManager.Instance.SaveKiipMoment("leveled_up", 0d);
        }

        // The level is raised before the leftover experience is stored, and this runs even when no
        // level was gained, so plain gains are saved too.
        PlayerProfile.Experience.IncreaseLevel(numOfLevelUps);
        PlayerProfile.Experience.Experience = experience;
    }


    public int GetExperienceRequiredForLevel(int level)
    {
        if(false == IsValidLevel(level))
        {
            Log.Warning("Cannot get info using invalid level key! key:" + level);
            // Returning 0 for invalid levels is what lets AddExperience's loop reach its max-level
            // branch.
            return 0;
        }
        //-1 to account for zero offset (list) compared to levels
        return m_levels[level - 1].ExperienceRequired;
    }


    public IList<GameReward> GetRewardsFromLevel(int level)
    {
        if(false == IsValidLevel(level))
        {
            Log.Warning("Cannot get rewards using invalid level key! key:" + level);
            return null;
        }
        //-1 to account for zero offset (list) compared to levels
        return m_levels[level - 1].Rewards;
    }

    /// <summary>
    /// Adds an entry to rewards only when that list is non-null and the level has at least one
    /// reward; the level's rewards are returned either way.
    /// </summary>
    public IList<GameReward> GetRewardsFromLevel(int level, ref IList<LevelUpReward> rewards)
    {
        if(false == IsValidLevel(level))
        {
            Log.Warning("Cannot get rewards using invalid level key! key:" + level);
            return null;
        }

        IList<GameReward> gameRewards = m_levels[level - 1].Rewards;
        if(null != rewards && null != gameRewards && gameRewards.Count > 0)
            rewards.Add(new LevelUpReward(level, gameRewards));

        return gameRewards;
    }


    public bool IsValidLevel(int level)
    {
        // Valid levels are 1 through MaxPossibleLevel inclusive; 0 and negatives are rejected.
        return !( level <= 0 || level > this.MaxPossibleLevel );
    }


    public void ResetToLevel(int newLevel, int newExperience = 0, bool isLoading = false)
    {
        if(false == this.IsValidLevel(newLevel) || newExperience < 0)
        {
            string reset = string.Format("[level:{0}, exp:{1}]", newLevel, newExperience);
            Log.Warning("Trying to reset the player's level or experience to an invalid values! " + reset);
            return;
        }

        List<GameReward> cleanUpGameRewards = new List<GameReward>();

        // Stopping at the first higher number relies on the list being in ascending order.
        foreach(var level in m_levels)
        {
            if(level.Number > newLevel)
                break;

            foreach(var reward in level.Rewards)
            {
                // Currency, tokens and None are left out so resetting does not grant currency
                // again; only perks, power-ups, perk slots and other types are re-activated.
                if(reward.Type != RewardType.None && 
                   reward.Type != RewardType.HardCurrency &&
                   reward.Type != RewardType.Tokens)
                {
                    cleanUpGameRewards.Add(reward);
                }
            }
        }

        RewardHandler.Instance.ActivateRewards(cleanUpGameRewards, true, true, isLoading, false, "levelup");

        UIController.Instance.HUD.GarageCurrencyDisplay.ActivateRewards(cleanUpGameRewards);
    }

    public List<int> GetPerkSlotUnlockLevels()
    {
        List<int> result = new List<int>();

        // Reads the resource again instead of using the loaded list, so rows with level 0 are also
        // scanned here.
        var levelingData = Resources.Load("Data/LevelingData") as TextAsset;
        TSVFileReader tsv = new TSVFileReader(levelingData.text, true);

        for (int i = 0; i < tsv.NumRows; i++)
        {
            int level = tsv.GetInt(i, 0);

            for(int c = 2; c < tsv.NumColumns; c++)
            {
                string reward = tsv.GetString(i, c);
                GameReward gameReward = GenerateGameRewardFromRawData(reward);
                if(null != gameReward && gameReward.Type == RewardType.PerkSlot)
                {
                    // A level with several perk-slot cells is added once per cell, and levels
                    // appear in file order.
                    result.Add(level);
                }
            }
        }

        return result;
    }
}
