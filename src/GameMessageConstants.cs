/*
 * Holds the string keys used to read fields out of a message's Data dictionary, plus lists that
 * group the keys under each message kind. GameMessage reads Title, Text, Version, Type,
 * CustomAction, ParamInt, ParamString and ImageURL through these keys. The lists are filled from
 * the key fields during static initialisation, so they hold the key strings as they were at that
 * moment.
 */
using System.Collections.Generic;

public class GameMessageConstants
{
	/// <summary>
	/// The fields are static but not readonly. Reassigning one changes later lookups but not the
	/// lists already built at the bottom of the class.
	/// </summary>
	public static string Title = "title";
    public static string Text = "text";
	public static string Version = "Version";
    public static string Type = "type";
	public static string LeaderboardName = "LeaderboardName";
	public static string MapSeed = "MapSeed";
	/// <summary>
	/// RewardsName and Rewards are distinct strings that differ only in capitalisation, so they
	/// name different entries.
	/// </summary>
	public static string RewardsName = "Rewards";
	public static string Promotion = "Promotion";
	public static string Partition = "partition";
	public static string MinRank = "min_rank";
	public static string MaxRank = "max_rank";
	public static string RewardId = "reward_id";
	public static string RewardContent = "reward_content";
	public static string Rewards = "rewards";
	public static string Items = "items";
	public static string Data = "data";
	public static string RewardRank = "rank";
	public static string RewardScore = "score";
	public static string RewardTier = "tier";
	public static string RewardsHardCurrency = "HardCurrency";
	public static string RewardsSoftCurrency = "SoftCurrency";
	public static string RewardsTokens = "Tokens";
	public static string RewardsPerkType = "PerkType";
	public static string RewardsPerkAmount = "PerkAmount";
	public static string RewardsPerkPack = "NumPerkTypes";
	public static string RewardsPerkSlotNumber = "PerkSlotNumber";
	public static string RewardsPowerUpType = "PowerUpType";
	public static string RewardsPowerUpLevel = "PowerUpLevel";
	public static string SkinName = "SkinName";
	public static string RewardsShips = "ShipData";
	public static string RewardsShipSkins = "SkinData";
    public static string RewardsShipModules = "ModuleData";

	public static string CustomAction = "CustomAction";
	public static string ParamInt = "ParamInt";
	public static string ParamString = "ParamString";
	public static string ImageURL = "ImageURL";
	public static string AdCampaignVersion = "AdCampaignVersion";
	public static string PermanentSkinUpdate = "PermanentSkinUpdate";
	

	/// <summary>
	/// Keys for sale announcements, grouped together in SaleAnnouncementRequiredData.
	/// </summary>
	public static string MessageNameKey = "name";
	public static string PriorityKey = "priority";
	public static string ProductIdentifiersKey = "productIdentifiers";
	public static string PayloadKey = "payload";




	
	/// <summary>
	/// Static field initialisers run in textual order, so every key above is already assigned when
	/// these lists are built. Each list is a separate mutable instance shared by all readers.
	/// </summary>
	public static IList<string> AppAnnouncementRequiredData = new List<string>() { Title, Text };
	public static IList<string> LeaderboardAnnouncementRequiredData = new List<string>() { LeaderboardName, RewardsName, Promotion };
	public static IList<string> LeaderboardRewardRequiredData = new List<string>() { RewardId, RewardContent, RewardRank, RewardScore };
	public static IList<string> CustomerSupportRequiredData = new List<string>() { CustomAction , ParamInt };
	public static IList<string> SaleAnnouncementRequiredData = new List<string>(){ MessageNameKey, PriorityKey, ProductIdentifiersKey, PayloadKey };
	public static IList<string> MapSeedAnnouncementRequiredData = new List<string>() { MapSeed };
	public static IList<string> AdCampaignRequiredData = new List<string>() { AdCampaignVersion };
	public static IList<string> SkinEventRequiredData = new List<string>() { SkinName };
	public static IList<string> PermanentSkinUpdateRequiredData = new List<string>() { PermanentSkinUpdate };

}
