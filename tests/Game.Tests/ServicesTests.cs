using System;
using System.Collections.Generic;
using System.IO;
using Data;
using MelriLor.Core;
using MelriLor.Core.Storage;
using Profile;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ServicesTests : IDisposable
{
	private readonly string m_dataPath = Path.Combine(Path.GetTempPath(), "ServicesTests-" + Guid.NewGuid().ToString("N"));

	public ServicesTests()
	{
		PlayerLoop.Reset();
		Application.persistentDataPath = m_dataPath;
	}

	public void Dispose()
	{
		StringTableData.SetOverrideLanguage("english");
		PlayerLoop.Reset();
		if (Directory.Exists(m_dataPath))
		{
			Directory.Delete(m_dataPath, true);
		}
	}

	[Fact]
	public void TextComesFromTheStringTableOfThePlayersLanguage()
	{
		Application.systemLanguage = SystemLanguage.French;
		ProfileGameSettings settings = new ProfileGameSettings();
		Assert.Equal("french", settings.Language);
		settings.Save();

		new ProfileGameSettings().Load();
		Assert.Equal("NIVEAU 7", UILocalise.GetLocalizedString("ID_LEVEL", 7));

		StringTableData.SetOverrideLanguage_Next();
		Assert.Equal("english", StringTableData.language_data[StringTableData.m_overrideLanguageIndex].language_name);
		Assert.Equal("LEVEL 7", UILocalise.GetLocalizedString("ID_LEVEL", 7));
	}

	[Fact]
	public void AKeyWithNoTextIsShownAsItIs()
	{
		Assert.Equal("ID_NOT_IN_THE_TABLE", UILocalise.GetLocalizedString("ID_NOT_IN_THE_TABLE"));
	}

	[Fact]
	public void AnAchievementIsCompletedByItsStatisticAndUnlocksTheNextTier()
	{
		AchievementsManager achievements = StartAchievements();
		AchievementState coins = achievements.GetAchievementState("coins_1");
		AchievementState moreCoins = achievements.GetAchievementState("coins_2");
		Assert.True(coins.IsUnlocked());
		Assert.False(moreCoins.IsUnlocked());

		PlayerProfile.GameStatistics.AddCoins(coins.achievement_data.integer_data - 1);
		achievements.OnGameEnd();
		Assert.False(coins.IsComplete());

		PlayerProfile.GameStatistics.AddCoins(1);
		achievements.OnGameEnd();
		Assert.True(coins.ShouldShowNewlyCompleteNotification());
		Assert.True(moreCoins.IsNewlyUnlocked());
		Assert.Equal(1, Game.Instance.RunStatTracker.AchievementsCompleted);
	}

	[Fact]
	public void ShardsConvertToCoinsAtTheConfiguredRate()
	{
		RemoteConfigManager config = Singleton<RemoteConfigManager>.Instance;
		JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("Scene/RemoteConfigManager").text, config);
		config.Settings.SoftValueComparedToHard = 40;
		ModelScene.Build();
		PlayerProfile.HardCurrency.Increase(12, ProfileCurrency.ChangeType.Bought);
		PlayerProfile.SoftCurrency.Increase(50, ProfileCurrency.ChangeType.Awarded);

		// 5 shards buy 5 x 40 coins.
		Assert.True(PurchaseManager.Instance.CanAffordHardToSoftConversion(5));
		PurchaseManager.Instance.ConvertHardToSoft(5);
		Assert.Equal(7, PlayerProfile.HardCurrency.Current);
		Assert.Equal(250, PlayerProfile.SoftCurrency.Current);

		// Buying for 330 coins with 250: the missing 80 coins cost 2 shards, and every coin is spent.
		Assert.Equal(2, PurchaseManager.Instance.PremiumCostWithConversion(330));
		PurchaseManager.Instance.PurchaseWithConversion(330);
		Assert.Equal(5, PlayerProfile.HardCurrency.Current);
		Assert.Equal(0, PlayerProfile.SoftCurrency.Current);

		Assert.False(PurchaseManager.Instance.CanAffordHardToSoftConversion(6));
	}

	[Fact]
	public void ASteamCloudSaveThatGotFurtherIsAConflictResolvedByRestoringIt()
	{
		ModelScene.Build();
		PlayerProfile.Experience.CurrentLevel = 6;
		PlayerProfile.Save();
		KeyValueStorage.SaveToSteamCloud();

		// This install falls behind the save in the cloud.
		PlayerProfile.Experience.CurrentLevel = 2;
		PlayerProfile.Save();
		CloudSaveManager cloudSave = Singleton<CloudSaveManager>.Instance;
		cloudSave.Initialise();
		Assert.True(cloudSave.HasConflict);
		KeyValueStorage.SaveToSteamCloud(); // the garage, entered before the player chooses, uploads nothing

		cloudSave.ResolveConflictWith(CloudSaveDataSource.Cloud);
		Assert.False(cloudSave.HasConflict);
		Assert.Equal(6, PlayerProfile.Experience.CurrentLevel);
	}

	[Fact]
	public void APCubedCloudSaveThatGotFurtherIsAConflictResolvedByRestoringIt()
	{
		StartOnline();
		PlayerProfile.Experience.CurrentLevel = 6;
		PlayerProfile.Save();
		Singleton<CloudSaveManager>.Instance.Save(true);

		// This install falls behind the save on the server; the next start logs in and reads it.
		PlayerProfile.Experience.CurrentLevel = 2;
		PlayerProfile.Save();
		PlayerLoop.Reset();
		StartOnline();
		CloudSaveManager cloudSave = Singleton<CloudSaveManager>.Instance;
		Assert.True(cloudSave.HasConflict);

		cloudSave.ResolveConflictWith(CloudSaveDataSource.PCubed);
		Assert.False(cloudSave.HasConflict);
		Assert.Equal(6, PlayerProfile.Experience.CurrentLevel);
	}

	[Fact]
	public void AKiipMomentsRewardReachesThePlayerWhenItsNoticeIsShown()
	{
		Application.platform = RuntimePlatform.Android;
		ModelScene.Build();
		PlayerProfile.NUF.State = NUFManager.NUFState.Complete;
		int shards = PlayerProfile.HardCurrency.Current;
		AdvertisingManager adverts = Singleton<AdvertisingManager>.Instance;

		adverts.SaveKiipMoment("completed_runs", 5);
		PlayerLoop.Step();
		Assert.True(adverts.ShouldShowKiipReward());
		Assert.Equal(shards, PlayerProfile.HardCurrency.Current);

		adverts.ShowKiipReward();
		Assert.Equal(shards + 5, PlayerProfile.HardCurrency.Current);
		Assert.False(adverts.ShouldShowKiipReward());
	}

	[Fact]
	public void TheNewMissionReminderIsSetForTenMinutesAfterTheNextDailyReset()
	{
		Application.platform = RuntimePlatform.Android;
		ModelScene.Build();
		DailyMissionManager.Instance.HasCompletedDailyMissions = true;
		GameObject timers = new GameObject("Timers");
		timers.SetActive(false);
		timers.AddComponent<DailyResetTimer>();
		timers.AddComponent<DailyMissionPushManager>();

		string shown = Printed(() => { timers.SetActive(true); PlayerLoop.Step(); });

		DateTime expected = DateTime.Now + (DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow) + TimeSpan.FromMinutes(10);
		string at = System.Text.RegularExpressions.Regex.Match(shown, "NewDailyMission at (.*?Z)").Groups[1].Value;
		Assert.InRange(DateTime.ParseExact(at, "u", System.Globalization.CultureInfo.InvariantCulture), expected.AddSeconds(-5), expected.AddSeconds(5));
	}

	// What the game prints while it does something.
	private static string Printed(Action action)
	{
		StringWriter shown = new StringWriter();
		TextWriter output = Console.Out;
		Console.SetOut(shown);
		action();
		Console.SetOut(output);
		return shown.ToString();
	}

	// The model and the PCubed managers with their scene values; the player logs in.
	private static void StartOnline(params Type[] more)
	{
		ModelScene.Build();
		GameObject online = new GameObject("Online");
		online.SetActive(false);
		JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("Scene/RemoteConfigManager").text, online.AddComponent<RemoteConfigManager>());
		online.AddComponent<MelriLor.PCubed.PCubedManager>();
		online.AddComponent<FRPCubedManager>();
		foreach (Type type in more)
			online.AddComponent(type);
		online.SetActive(true);
		PlayerLoop.Run(0.5f);
		Assert.True(FRPCubedManager.Instance.LoggedIn);
	}

	// The achievements as the game starts them: the run scene the run achievements read, the model with the profile.
	private static AchievementsManager StartAchievements()
	{
		GameObject ui = new GameObject("UIRoot");
		ui.SetActive(false);
		RunScene.Build(ui.AddComponent<UIController>(), ui.AddComponent<RetryScreen>());
		ModelScene.Build();
		AchievementsManager achievements = Singleton<AchievementsManager>.Instance;
		achievements.Initialise();
		return achievements;
	}

	[Fact]
	public void TheAchievementsButtonShowsTheProgressReportedAtTheEndOfARun()
	{
		AchievementsManager achievements = StartAchievements();
		PlayerProfile.GameStatistics.AddCoins(250);
		achievements.OnGameEnd();

		Assert.Contains("coins_1: 25%", Printed(achievements.ShowAchievementsUI));
	}

	[Fact]
	public void ACompletedAchievementStaysCompleteAtTheNextStartWithoutBeingCompletedAgain()
	{
		AchievementsManager achievements = StartAchievements();
		PlayerProfile.GameStatistics.AddCoins(1000);
		achievements.OnGameEnd();
		PlayerProfile.Save();
		PlayerLoop.Reset();

		Assert.True(StartAchievements().GetAchievementState("coins_1").IsComplete());
		Assert.Equal(0, Game.Instance.RunStatTracker.AchievementsCompleted);
	}

	[Fact]
	public void SteamKeepsTheCountOfTheTierInProgressNotTheNoneOfALockedOne()
	{
		AchievementsManager achievements = StartAchievements();
		PlayerLoop.Run(0.2f);
		PlayerProfile.GameStatistics.AddCoins(159);
		achievements.OnGameEnd();
		PlayerLoop.Run(0.2f);

		Assert.Contains("stat\tCollectCoins\t159", File.ReadAllLines(Path.Combine(m_dataPath, "Steam", "UserStats.txt")));
	}

	[Fact]
	public void ATournamentPrizeAtTierTwoIsShownWholeAndProgressesThePrizeTierAchievements()
	{
		// The player comes second in this week's tournament, and a week later it is over.
		Type[] inbox = { typeof(OnlineState), typeof(PCubedMessageReceiver), typeof(InboxManager), typeof(LeaderboardManager) };
		StartOnline(inbox);
		LeaderboardManager.Instance.PostScore(4000, "0,12,4400");
		PlayerLoop.Run(0.2f);
		PlayerLoop.Reset();
		string server = Path.Combine(m_dataPath, "PCubedServer.json");
		IDictionary<string, object> state = (IDictionary<string, object>)JSON.Deserialise(File.ReadAllText(server));
		foreach (IDictionary<string, object> board in ((IDictionary<string, object>)state["Boards"]).Values)
			board["Expiry"] = 0L;
		File.WriteAllText(server, JSON.Serialise(state));

		// At the next start the prize is claimed from the inbox.
		UIController ui = UIScene.Build();
		RunScene.Build(ui, ui.GetComponentInChildren<RetryScreen>(true));
		StartOnline(inbox);
		Singleton<AchievementsManager>.Instance.Initialise();
		InboxManager.Instance.ApplyMessageEffect(InboxManager.Instance.CurrentGameMessages.Find(message => message.Type == Inbox.GameMessageType.LeaderboardReward));
		PlayerLoop.Run(0.2f);
		Assert.Equal("2,500", Array.Find(ui.HUD.GetComponentsInChildren<UnityEngine.UI.Text>(true), text => text.name == "coinText").text);  // shown with the prize
		Assert.Equal("2,500 coins   50 shards", ui.GetComponentInChildren<UILeaderboardRewardPopup>(true).PrizesText.text);
		Singleton<AchievementsManager>.Instance.OnGameEnd();
		Assert.True(Singleton<AchievementsManager>.Instance.GetAchievementState("prize_tier_2").IsComplete());
	}
}
