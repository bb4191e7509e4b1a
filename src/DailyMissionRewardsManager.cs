/*
 * Turns daily-mission outcomes into game rewards: a fixed seven-rung loyalty ladder,
 * per-difficulty rewards with a separate bonus set, and randomly rolled perk packs. Start builds
 * the difficulty lookup tables once. Before that, when the IAP store feature is off, it scales the
 * hard-currency loyalty rungs and the primary difficulty rewards by the premium multiplier.
 * CollectReward is the main path: it looks up the reward for the mission's difficulty, expands
 * packs and skins through PopulateRewards, and grants them through CollectRewards. It then shows
 * the reward popup and saves mission progress.
 */
using UnityEngine;
using System.Collections.Generic;
using MelriLor.Core;

public class DailyMissionRewardsManager : Singleton<DailyMissionRewardsManager>
{
    /// <summary>
    /// Loyalty rungs, gathered by LoyaltyRewards into a list indexed by the day passed to
    /// GetLoyaltyGameReward, so their count matches MaxRewardCount.
    /// </summary>
    [Header("Loyalty Rewards")]
    [SerializeField]
    private DailyMissionReward m_rung0;
    [SerializeField]
    private DailyMissionReward m_rung1;
    [SerializeField]
    private DailyMissionReward m_rung2;
    [SerializeField]
    private DailyMissionReward m_rung3;
    [SerializeField]
    private DailyMissionReward m_rung4;
    [SerializeField]
    private DailyMissionReward m_rung5;
    [SerializeField]
    private DailyMissionReward m_rung6;

    [Header("Rewards for difficulty (Primary)")]
    [SerializeField]
    private DailyMissionReward m_hard;
    [SerializeField]
    private DailyMissionReward m_medium;
    [SerializeField]
    private DailyMissionReward m_easy;

    /// <summary>
    /// Used instead of the primary set while DailyMissionManager reports bonus missions in
    /// progress; ApplyPremiumMultipliers does not scale these.
    /// </summary>
    [Header("Rewards for difficulty (Bonus)")]
    [SerializeField]
    private DailyMissionReward m_hardBonus;
    [SerializeField]
    private DailyMissionReward m_mediumBonus;
    [SerializeField]
    private DailyMissionReward m_easyBonus;

    /// <summary>
    /// Factor applied in ApplyPremiumMultipliers; with the default 5, a hard-currency rung of 10
    /// becomes 50.
    /// </summary>
    [SerializeField]
    private int m_premiumMultipler = 5;

    /// <summary>
    /// Quantity awarded of each perk picked from the matching value group in a standard pack.
    /// </summary>
    [Header("Perks per bundle (Standard)")]
    [SerializeField] int HighValue;
    [SerializeField] int MidValue;
    [SerializeField] int LowValue;

    /// <summary>
    /// Each vector holds one weight per perk slot: x for the first roll, y for the second, z for
    /// the third. This is why packs are clamped to MaxPerksPerPack.
    /// </summary>
    [Header("Random weights (Standard)")] 
    [SerializeField]
    private Vector3 m_highWeights;
    [SerializeField]
    private Vector3 m_mediumWeights;
    [SerializeField]
    private Vector3 m_lowWeights;

    [Header("Perks per bundle (Large)")]
    [SerializeField] int HighValueLarge;
    [SerializeField] int MidValueLarge;
    [SerializeField] int LowValueLarge;

    /// <summary>
    /// Same per-slot layout as the standard weights, used for PerkPackLarge rewards.
    /// </summary>
    [Header("Random weights (Large)")] 
    [SerializeField]
    private Vector3 m_highWeightsLarge;
    [SerializeField]
    private Vector3 m_mediumWeightsLarge;
    [SerializeField]
    private Vector3 m_lowWeightsLarge;

    /// <summary>
    /// Pool of perks split by value group when rolling packs; it is also copied into
    /// m_perkValueGroups in Start, where a perk listed twice makes Dictionary.Add throw.
    /// </summary>
    [Space(5)]
    [SerializeField]
    List<PerkValuePair> m_perkValues;

	public const int MaxPerksPerPack = 3;
    public const int MaxRewardCount = 7;

    Dictionary<PerkData, ValueGroup> m_perkValueGroups;
    /// <summary>
    /// Built in Start from the primary and bonus difficulty fields; GetGameRewardForDifficulty
    /// returns these stored GameReward instances themselves.
    /// </summary>
    Dictionary<DailyMissionDifficulty, GameReward> m_difficultyRewards;
    Dictionary<DailyMissionDifficulty, GameReward> m_difficultyBonusRewards;

    /// <summary>
    /// Lazily built cache behind LoyaltyRewards. ApplyPremiumMultipliers writes scaled rungs back
    /// into it, so later reads see the scaled quantities while the m_rungN fields keep their
    /// serialized values.
    /// </summary>
    List<DailyMissionReward> m_rungs;

    /// <summary>
    /// Values 0 to 2 follow the low, medium, high order of weights in GetWeightedRandomRoll, so a
    /// rolled index casts straight to a group.
    /// </summary>
    public enum ValueGroup : int
    {
        Low = 0,
        Medium,
        High
    }

    [System.Serializable]
    public struct DailyMissionReward
    {
        public RewardType Reward;
        public int Quantity;
    }

    [System.Serializable]
    public struct DifficultyRewardPair
    {
        public DailyMissionDifficulty Difficulty;
        public DailyMissionReward Reward;
    }

    [System.Serializable]
    public struct PerkValuePair
    {
        public PerkData Perk;
        public ValueGroup Value;
    }

    public List<DailyMissionReward> LoyaltyRewards
    {
        get
        {
            if (m_rungs == null)
            {
                m_rungs = new List<DailyMissionReward>()
                {
                    m_rung0,
                    m_rung1,
                    m_rung2,
                    m_rung3,
                    m_rung4,
                    m_rung5,
                    m_rung6,
                };
            }

            return m_rungs;
        }
    }

    private void Start()
    {
        m_perkValueGroups = new Dictionary<PerkData, ValueGroup>();
        foreach (PerkValuePair pair in m_perkValues)
        {
            m_perkValueGroups.Add(pair.Perk, pair.Value);
        }

        // Scaling must come before the GameRewards below are created, because they take the
        // quantities as they stand at this point.
        if (!FeatureManager.Instance.IAPStore)
        {
            ApplyPremiumMultipliers();
        }

        m_difficultyRewards = new Dictionary<DailyMissionDifficulty, GameReward>();
        m_difficultyRewards.Add(DailyMissionDifficulty.Easy, CreateGameRewardFromDailyMissionReward(m_easy));
        m_difficultyRewards.Add(DailyMissionDifficulty.Medium, CreateGameRewardFromDailyMissionReward(m_medium));
        m_difficultyRewards.Add(DailyMissionDifficulty.Hard, CreateGameRewardFromDailyMissionReward(m_hard));

        m_difficultyBonusRewards = new Dictionary<DailyMissionDifficulty, GameReward>();
        m_difficultyBonusRewards.Add(DailyMissionDifficulty.Easy, CreateGameRewardFromDailyMissionReward(m_easyBonus));
        m_difficultyBonusRewards.Add(DailyMissionDifficulty.Medium, CreateGameRewardFromDailyMissionReward(m_mediumBonus));
        m_difficultyBonusRewards.Add(DailyMissionDifficulty.Hard, CreateGameRewardFromDailyMissionReward(m_hardBonus));
    }

    void ApplyPremiumMultipliers()
    {
        List<DailyMissionReward> rungs = LoyaltyRewards;
        for (int i = 0; i < rungs.Count; i++)
        {
            if (rungs[i].Reward == RewardType.HardCurrency)
            {
                // List elements are struct copies, so the scaled reward is built anew and written
                // back by index; assigning rungs[i].Quantity directly does not compile.
                DailyMissionReward mod = new DailyMissionReward();
                mod.Reward = rungs[i].Reward;
                mod.Quantity = (rungs[i].Quantity * m_premiumMultipler);
                rungs[i] = mod;
            }
        }

        // Only primary difficulty rewards scale; bonus rewards keep their configured quantities.
        m_easy.Quantity *= m_premiumMultipler;
        m_medium.Quantity *= m_premiumMultipler;
        m_hard.Quantity *= m_premiumMultipler;
    }

    GameReward CreateGameRewardFromDailyMissionReward(DailyMissionReward dailyMissionReward)
    {
        return new GameReward(dailyMissionReward.Reward, dailyMissionReward.Quantity);
    }

	public GameReward GetGameReward(DailyMission mission)
	{
		return GetGameRewardForDifficulty( mission.Difficulty );
	}

	/// <summary>
	/// day is a zero-based rung index; a value at or past the rung count logs an error and returns
	/// null.
	/// </summary>
	public GameReward GetLoyaltyGameReward(int day)
	{
		if(LoyaltyRewards == null || day >= LoyaltyRewards.Count)
		{
			Log.Error("List invalid or day invalid: " + day);
			return null;
		}

		return new GameReward(LoyaltyRewards[day].Reward, LoyaltyRewards[day].Quantity);
	}

	/// <summary>
	/// Needs Start to have run, since both dictionaries are created there. Easy, Medium and Hard
	/// are each added in Start, so the missing-key branch covers only other values.
	/// </summary>
	public GameReward GetGameRewardForDifficulty(DailyMissionDifficulty difficulty)
	{
        if (!DailyMissionManager.Instance.IsDoingBonusMissions)
        {
            if (!m_difficultyRewards.ContainsKey(difficulty))
            {
                Log.Warning("Doesnt contain difficulty: " + difficulty);
                return null;
            }

            return m_difficultyRewards[difficulty];
        }
        else
        {
            if (!m_difficultyBonusRewards.ContainsKey(difficulty))
            {
                Log.Warning("Doesnt contain difficulty: " + difficulty);
                return null;
            }

            return m_difficultyBonusRewards[difficulty];
        }
	}

    public void CollectReward(DailyMission mission)
    {
        // Rewards are granted and the mission marked collected before the popup opens, and
        // progress is saved after the mission is marked collected.
        GameReward reward = GetGameReward(mission);

        List<GameReward> rewards = PopulateRewards(reward);

        CollectRewards(mission, rewards, true);
        
        // Relies on OpenPopup leaving the new popup on top; TopPopUp is cast with as, so any other
        // popup there would give null.
        PopupManager.Instance.OpenPopup<UIDailyMissionRewardPopUp>(false);
        UIDailyMissionRewardPopUp popUp = PopupManager.Instance.TopPopUp as UIDailyMissionRewardPopUp;
        popUp.Populate(mission, rewards, true);
        Profile.PlayerProfile.DailyMissionProgress.Save();
    }

    /// <summary>
    /// Expands one configured reward into what the player receives. PerkPack and PerkPackLarge
    /// become individual perk rewards, with DataInt as the perk count, and ShipSkins becomes one
    /// skin reward. Anything else passes through unchanged.
    /// </summary>
    public List<GameReward> PopulateRewards(GameReward reward)
    {
		List<GameReward> rewards = new List<GameReward>(); 

        if (reward.Type == RewardType.PerkPack)
        {
            rewards.AddRange(CreatePerkPack(reward.DataInt));
        }
        else if (reward.Type == RewardType.PerkPackLarge)
        {
            rewards.AddRange(CreatePerkPack(reward.DataInt, true));
        }
        else if (reward.Type == RewardType.ShipSkins)
        {
            string rewardStr = string.Empty;
            // The skin is created once and kept on DailyMissionManager, so repeated calls reuse
            // the same skin instead of making a new one.
            if (DailyMissionManager.Instance.AwardedSkin == null)
            {
                Skin skin = ShipManager.Instance.CreateShipSkinMissionReward(0);
                DailyMissionManager.Instance.AwardedSkin = skin;
            }

            rewardStr = ShipManager.Instance.CreateSkinRewardJSON(DailyMissionManager.Instance.AwardedSkin.Data, true);

            rewards.Add(new GameReward(RewardType.ShipSkins, rewardStr, 1));
        }
        else
        {
            rewards.Add(reward);
        }
        
        return rewards;
    }

    /// <summary>
    /// delayAnimation matters only when some reward is hard currency, coins or tokens; the HUD
    /// currency display then waits for the reward animation instead of updating now. A null mission
    /// is accepted and simply not marked collected.
    /// </summary>
    public void CollectRewards(DailyMission mission, List<GameReward> rewards, bool delayAnimation = false)
    {
		// Activate and set as spent
		RewardHandler.Instance.ActivateRewards( rewards, false, false, false, true, "dailymission" );

		// Hard coded delayed award of hard currency until the end of the animation
		bool hasHardCurrency = false;
		if(delayAnimation)
		{
			foreach(var r in rewards)
			{
                if( r.Type == RewardType.HardCurrency || r.Type == RewardType.Coins || r.Type == RewardType.Tokens) 
				{
					hasHardCurrency =true;
					break;
				}
			}
		}
			

		if(delayAnimation && hasHardCurrency)
		{
			UIController.Instance.HUD.GarageCurrencyDisplay.DelayUpdateUntilAnimationStarts = true;			
		}
		else 
		{
			UIController.Instance.HUD.GarageCurrencyDisplay.ActivateRewards( rewards );				
		}

        if (mission != null)
            mission.IsCollected = true;
    }

    /// <summary>
    /// Rolls up to MaxPerksPerPack perks. Example: quantity 5 logs a warning and yields 3 perks;
    /// quantity 0 or less yields an empty list without touching the perk pool.
    /// </summary>
    public List<GameReward> CreatePerkPack(int quantity, bool largePack = false)
    {
        if (quantity <= 0)
        {
            return new List<GameReward>();
        }

        List<GameReward> perkRewards = new List<GameReward>( quantity );

        // Get a lot of splits of each
        List<PerkValuePair> lowPerks = m_perkValues.FindAll((x) => { return x.Value == ValueGroup.Low; });
        List<PerkValuePair> midPerks = m_perkValues.FindAll((x) => { return x.Value == ValueGroup.Medium; });
        List<PerkValuePair> highPerks = m_perkValues.FindAll((x) => { return x.Value == ValueGroup.High; });

        // FindAll returns new lists, so the RemoveRandom calls below shrink only these copies: one
        // entry cannot be picked twice in a pack, and m_perkValues stays intact.
        Dictionary<ValueGroup, List<PerkValuePair>> valuesDict = new Dictionary<ValueGroup, List<PerkValuePair>>(3);
        valuesDict[ValueGroup.Low] = lowPerks;
        valuesDict[ValueGroup.Medium] = midPerks;
        valuesDict[ValueGroup.High] = highPerks;
        
        // Clamp quantity
        if (quantity > MaxPerksPerPack)
        {
			Log.Warning( "Too many perks are awarded in this pack: " + quantity );
            quantity = MaxPerksPerPack;
        }
        
        for (int i = 0; i < quantity; i++)
        {
            // Roll i uses the i-th weight component, so the first, second and third perk can
            // follow different odds.
            ValueGroup value = (ValueGroup)GetWeightedRandomRoll(i, largePack);

            List<PerkValuePair> valueList = valuesDict[value];

            var pickedPerk = valueList.RemoveRandom();
            var perkData = pickedPerk.Perk;
            // A perk's quantity depends only on its group and the pack size; for example, a High
            // perk in a large pack gives HighValueLarge.
            var quantityToAward = GetValueGroupPerkQuantity(value, largePack);

            perkRewards.Add( new GameReward( RewardType.Perk, perkData.ShortName, quantityToAward ) );
        }

        return perkRewards;
    }

    /// <summary>
    /// Picks 0, 1 or 2 (low, medium, high) with probability proportional to this roll's weights.
    /// Example: weights 0.5, 0.3, 0.2 give a total of 1.0, and a draw of 0.65 exceeds 0.5. That
    /// leaves 0.15, which is within 0.3, so Medium is returned. If all weights are 0, the draw is 0
    /// and Low is returned.
    /// </summary>
    private int GetWeightedRandomRoll(int rollCount, bool largePack = false)
    {
        List<float> rolls = new List<float>();
		if (largePack)
		{
	        rolls.Add(m_lowWeightsLarge[rollCount]);
	        rolls.Add(m_mediumWeightsLarge[rollCount]);
	        rolls.Add(m_highWeightsLarge[rollCount]);
		}
		else
		{
	        rolls.Add(m_lowWeights[rollCount]);
	        rolls.Add(m_mediumWeights[rollCount]);
	        rolls.Add(m_highWeights[rollCount]);
		}

        float total = 0;
        foreach (float roll in rolls)
        {
            total += roll;
        }

        float random = Random.Range(0, total);
        int rolled = -1;
        for (int i = 0; i < rolls.Count; i++)
        {
            if (random <= rolls[i])
            {
                rolled = i;
                break;
            }
            random -= rolls[i];
        }

        return rolled;
    }

    /// <summary>
    /// Falls back to 0 only for values outside the three defined groups.
    /// </summary>
    private int GetValueGroupPerkQuantity(ValueGroup value, bool largePack = false)
    {
		if(largePack){
            switch (value)
            {
                case ValueGroup.Low: return LowValueLarge;
                case ValueGroup.Medium: return MidValueLarge;
                case ValueGroup.High: return HighValueLarge;
            }
		} else {
            switch (value)
            {
                case ValueGroup.Low: return LowValue;
                case ValueGroup.Medium: return MidValue;
                case ValueGroup.High: return HighValue;
            }
		}

        return 0;
    }
}
