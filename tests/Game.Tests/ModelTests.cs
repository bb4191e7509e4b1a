using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Profile;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ModelTests : IDisposable
{
	private readonly string m_dataPath = Path.Combine(Path.GetTempPath(), "ModelTests-" + Guid.NewGuid().ToString("N"));

	public ModelTests()
	{
		PlayerLoop.Reset();
		Application.persistentDataPath = m_dataPath;

		// The perk and power-up assets outlive a test.
		PerkDatabase.Instance.Reset();
		PowerUpDatabase.Instance.Reset();

		ModelScene.Build();
		PlayerLoop.Step();
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
		if (Directory.Exists(m_dataPath))
		{
			Directory.Delete(m_dataPath, true);
		}
	}

	// The garage's currency display, which collected rewards update.
	private static void BuildCurrencyDisplay()
	{
		GameObject root = new GameObject("UIRoot");
		root.SetActive(false);
		UIController ui = root.AddComponent<UIController>();
		GarageHud hud = root.AddComponent<GarageHud>();
		Set(ui, "m_hud", hud);
		Set(hud, "m_currencyDisplay", root.AddComponent<GarageCurrencyDisplay>());
		root.SetActive(true);
	}

	private static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}

	[Fact]
	public void TheProfileIsSavedAndLoadedBack()
	{
		PlayerProfile.SoftCurrency.Increase(1200, ProfileCurrency.ChangeType.Awarded);
		PlayerProfile.HardCurrency.Increase(30, ProfileCurrency.ChangeType.Bought);
		PlayerProfile.Tokens.Increase(2, ProfileCurrency.ChangeType.Awarded);
		PlayerProfile.Experience.CurrentLevel = 4;
		PlayerProfile.Experience.Experience = 7;
		PlayerProfile.GameSettings.MusicDisabled = true;
		PerkManager.Instance.AwardPerk(PerkType.FastMoney, 3);
		PerkManager.Instance.AwardPerkSlot(2);
		PowerUpManager.Instance.AwardPowerUp(PowerUpType.Magnet, 2);
		ShipModel ship = ShipManager.Instance.CurrentShip;
		Skin skin = ship.GetSkinByEnum(ShipSkinType.QO2);
		ship.UnlockSkin(skin, "test", true);
		ShipManager.Instance.EquipSkin(skin);
		PlayerProfile.Save();

		PerkManager.Instance.Reset();
		PowerUpManager.Instance.Reset();
		ShipManager.Instance.Reset();
		PlayerProfile.Load();

		Assert.Equal(1200, PlayerProfile.SoftCurrency.Current);
		Assert.Equal(30, PlayerProfile.HardCurrency.Current);
		Assert.Equal(2, PlayerProfile.Tokens.Current);
		Assert.Equal(4, PlayerProfile.Experience.CurrentLevel);
		Assert.Equal(7, PlayerProfile.Experience.Experience);
		Assert.True(PlayerProfile.GameSettings.MusicDisabled);
		Assert.Equal(3, PerkDatabase.Instance.GetPerkByEnum(PerkType.FastMoney).Quantity);
		Assert.True(PerkDatabase.Instance.GetPerkByEnum(PerkType.FastMoney).IsUnlocked);
		Assert.True(PerkManager.Instance.IsPerkSlotUnlocked(2));
		Assert.Equal(2, PowerUpDatabase.Instance.GetPowerUpByEnum(PowerUpType.Magnet).CurrentLevel);
		Assert.True(ShipManager.Instance.CurrentShip.GetSkinByEnum(ShipSkinType.QO2).Unlocked);
		Assert.Equal(ShipSkinType.QO2, ShipManager.Instance.CurrentShip.CurrentSkin.Type);
	}

	[Fact]
	public void AFreshProfileHasSeenNoLeaderboardMessage()
	{
		Assert.Equal(string.Empty, PlayerProfile.GameStatistics.CurrentLeaderboardMessageGUID);
	}

	[Fact]
	public void ACurrencyIsNotSpentBeyondWhatThePlayerHas()
	{
		PlayerProfile.HardCurrency.Increase(10, ProfileCurrency.ChangeType.Awarded);

		Assert.False(PlayerProfile.HardCurrency.CanAfford(11));
		PlayerProfile.HardCurrency.Spend(11, ProfileCurrency.ChangeType.Spent);
		Assert.Equal(10, PlayerProfile.HardCurrency.Current);

		PlayerProfile.HardCurrency.Spend(10, ProfileCurrency.ChangeType.Spent);
		Assert.Equal(0, PlayerProfile.HardCurrency.Current);
	}

	[Fact]
	public void DistanceGivesExperienceThatLevelsUpAndGrantsTheLevelsRewards()
	{
		int startLevel = PlayerProfile.Experience.CurrentLevel;

		// 3000m is 30 XP; level 2 takes 5 of it and level 3 takes 13 (Data/LevelingData).
		LevelUpManager.Instance.AddExperience(LevelUpManager.ConvertDistanceToExperience(3000));
		Assert.Equal(3, PlayerProfile.Experience.CurrentLevel);
		Assert.Equal(12, PlayerProfile.Experience.Experience);

		IList<LevelUpManager.LevelUpReward> levelRewards = new List<LevelUpManager.LevelUpReward>();
		for (int level = startLevel + 1; level <= PlayerProfile.Experience.CurrentLevel; level++)
		{
			LevelUpManager.Instance.GetRewardsFromLevel(level, ref levelRewards);
		}
		foreach (LevelUpManager.LevelUpReward reward in levelRewards)
		{
			RewardHandler.Instance.ActivateRewards(reward.Rewards, false, true);
		}

		Assert.Equal(2, levelRewards.Count);
		Assert.True(PowerUpDatabase.Instance.GetPowerUpByEnum(PowerUpType.Magnet).Unlocked);
		Assert.Contains(PowerUpDatabase.Instance.ShuffledPowerUps, p => p.PowerUpData.Type == PowerUpType.Magnet);  // the run's spawns draw it
		Assert.True(PerkDatabase.Instance.GetPerkByEnum(PerkType.FastMoney).IsUnlocked);
	}

	[Fact]
	public void APerkIsAwardedEquippedInASlotAndASlotUnlockIsPaidFor()
	{
		PerkManager perks = PerkManager.Instance;
		perks.AwardPerks(new List<GameReward> { new GameReward(RewardType.Perk, "FastMoney", 2) });
		PerkData fastMoney = PerkDatabase.Instance.GetPerkByEnum(PerkType.FastMoney);
		Assert.Equal(2, fastMoney.Quantity);

		perks.GetFirstEmptySlot().SetPerk(fastMoney);
		Assert.True(perks.IsPerkEquipped(PerkType.FastMoney));

		// The next slot is locked; unlocking it costs coins.
		PerkSlot locked = perks.GetFirstLockedSlot();
		PurchaseManager.Currency currency = PurchaseManager.CostTypeToCurrency(locked.UnlockCost.Type);
		Assert.Equal(PurchaseManager.Currency.Soft, currency);
		Assert.False(PurchaseManager.Instance.CanAffordItem(locked.UnlockCost.CostAmount, currency));

		PlayerProfile.SoftCurrency.Increase(locked.UnlockCost.CostAmount + 100, ProfileCurrency.ChangeType.Awarded);
		bool paid = PurchaseManager.Instance.PurchaseItem(locked.UnlockCost.CostAmount, currency, result => perks.AwardPerkSlot(locked.Number));

		Assert.True(paid);
		Assert.True(perks.IsPerkSlotUnlocked(locked.Number));
		Assert.Equal(100, PlayerProfile.SoftCurrency.Current);
	}

	[Fact]
	public void APowerUpIsUpgradedWithCoinsOnlyWhenAffordable()
	{
		PowerUpManager.Instance.AwardPowerUp(PowerUpType.Magnet, 1);
		PowerUpData magnet = PowerUpDatabase.Instance.GetPowerUpByEnum(PowerUpType.Magnet);
		Assert.Equal(CostType.Coin, magnet.GetUpgradeCostType());
		int cost = magnet.GetUpgradeCost();

		PlayerProfile.SoftCurrency.Increase(cost - 1, ProfileCurrency.ChangeType.Awarded);
		Assert.False(PowerUpUtilities.CanAffordItem(magnet));

		PlayerProfile.SoftCurrency.Increase(1, ProfileCurrency.ChangeType.Awarded);
		Assert.True(PowerUpUtilities.CanAffordItem(magnet));
		PowerUpUtilities.PurchaseItem(magnet, result => magnet.LevelUp());

		Assert.Equal(2, magnet.CurrentLevel);
		Assert.Equal(0, PlayerProfile.SoftCurrency.Current);
	}

	[Fact]
	public void TheComboBoostsUpgradeTextShowsTheNextDurationWithItsOwnText()
	{
		PowerUpManager.Instance.AwardPowerUp(PowerUpType.ComboBoost, 1);
		PowerUpData combo = PowerUpDatabase.Instance.GetPowerUpByEnum(PowerUpType.ComboBoost);

		Assert.Equal("Next level lasts 5.5s", combo.GetUpgradeDescription());
	}

	[Fact]
	public void ASkinIsBoughtWithShardsAndEquipped()
	{
		ShipModel ship = ShipManager.Instance.CurrentShip;
		Skin skin = ship.GetSkinsFromPool(SkinPool.Mission).Find(x => !x.Unlocked);
		PlayerProfile.HardCurrency.Increase(skin.Price, ProfileCurrency.ChangeType.Bought);

		PurchaseManager.Instance.PurchaseItem(skin.Price, PurchaseManager.Currency.Hard, result =>
		{
			ship.UnlockSkin(skin, "purchase", false);
			ShipManager.Instance.EquipSkin(skin);
		});

		Assert.Equal(0, PlayerProfile.HardCurrency.Current);
		Assert.True(skin.Unlocked);
		Assert.True(ShipManager.Instance.IsEquipped(skin));
		Assert.True(ShipManager.Instance.IsNewlyUnlocked(skin));
	}

	[Fact]
	public void ASkinsFreePerkCountsWhileTheSkinIsEquipped()
	{
		ShipModel ship = ShipManager.Instance.CurrentShip;
		Skin skin = ship.GetSkinByEnum(ShipSkinType.QO3);
		ship.UnlockSkin(skin, "test", true);

		ShipManager.Instance.EquipSkin(skin);
		Assert.Equal(skin.Data.Modifier.PerkType, ShipManager.Instance.ModManager.GetPerkModifiers()[0].PerkType);

		ShipManager.Instance.EquipSkin(ship.GetSkinByEnum(ShipSkinType.QO1));
		Assert.Empty(ShipManager.Instance.ModManager.GetPerkModifiers());
	}

	[Fact]
	public void DailyMissionProgressCompletesAMissionWhoseRewardIsCollectedOnce()
	{
		BuildCurrencyDisplay();
		DailyMissionManager missions = DailyMissionManager.Instance;
		missions.RolloverToNextDay();
		DailyMission mission = missions.MissionSet.Missions[0];

		mission.AddProgress(mission.DistanceOrCount - 1);
		Assert.False(mission.IsComplete);
		mission.AddProgress(5);
		Assert.True(mission.IsComplete);

		GameReward reward = missions.Rewards.GetGameReward(mission);
		Assert.Equal(RewardType.HardCurrency, reward.Type);
		// What DailyMissionRewardsManager.CollectReward does before it opens its popup.
		missions.Rewards.CollectRewards(mission, missions.Rewards.PopulateRewards(reward), true);
		PlayerProfile.DailyMissionProgress.Save();
		Assert.True(mission.IsCollected);
		Assert.Equal(reward.DataInt, PlayerProfile.HardCurrency.Current);

		// Collected stays collected through a restart, so the reward is not offered again.
		missions.MissionSet.Reset();
		PlayerProfile.Load();
		Assert.True(missions.MissionSet.Missions[0].IsCollected);
		Assert.False(missions.MissionSet.Missions[1].IsCollected);
	}

	[Fact]
	public void APerkPacksHighValuePerksAreDrawnWithTheHighWeights()
	{
		// The third draw's high weight is 0 (there are two high-value perks); a high-value perk comes one at a time.
		for (int i = 0; i < 50; i++)
		{
			Assert.NotEqual(1, DailyMissionRewardsManager.Instance.CreatePerkPack(3)[2].DataInt);
		}
	}
}
