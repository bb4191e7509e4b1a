using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Inbox;
using MelriLor.Core;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;
using MelriLor.Store;
using Profile;
using UnityEngine;
using Xunit;

// The game's online jobs against the PCubed stand-in's server, seeded from stubs/PCubed/server.json.
[Collection("Engine")]
public class OnlineTests : IDisposable
{
	readonly string m_dataPath = Path.Combine(Path.GetTempPath(), "OnlineTests-" + Guid.NewGuid().ToString("N"));

	public OnlineTests()
	{
		PlayerLoop.Reset();
		Directory.CreateDirectory(m_dataPath);
		UnityEngine.Application.persistentDataPath = m_dataPath;
		NetworkState.SetState(NetworkState.Status.Online);
	}

	public void Dispose()
	{
		NetworkState.SetState(NetworkState.Status.Online);
		PlayerLoop.Reset();
		Directory.Delete(m_dataPath, true);
	}

	// The online managers with their scene values, on one object as the scene holds them, and the saved profile;
	// the player logs in (while online), then messages and configs arrive.
	static void StartGame()
	{
		GameObject go = new GameObject("Online");
		go.SetActive(false);
		Add<PCubedManager>(go);
		Add<FRPCubedManager>(go);
		Add<OnlineState>(go);
		Add<StoreManager>(go);
		Add<StoreMessaging>(go);
		Add<ProductCatalogueConfig>(go);
		Add<RemoteConfigManager>(go);
		Add<PCubedMessageReceiver>(go);
		Add<InboxManager>(go);
		Add<LeaderboardManager>(go);
		Add<PerkManager>(go);
		Add<ShipManager>(go);
		Add<SaleManager>(go);
		Add<SaleTimer>(go);
		go.SetActive(true);
		PlayerProfile.Load();
		Frames(5);
	}

	static T Add<T>(GameObject go) where T : Component
	{
		T component = go.AddComponent<T>();
		TextAsset values = Resources.Load<TextAsset>("Scene/" + typeof(T).Name);
		if (values != null)
		{
			JsonUtility.FromJsonOverwrite(values.text, component);
		}
		return component;
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count; ++i)
		{
			PlayerLoop.Step();
		}
	}

	static LeaderboardScore OwnScore()
	{
		long id = PlayerProfile.PCubed.PCubedID;
		return LeaderboardManager.Instance.AllLeaderboardScores.First(score => score.UserID == id);
	}

	[Fact]
	public void AScoreTheLeaderboardPostsComesBackRankedAmongThePlayersOnIt()
	{
		StartGame();
		Assert.True(FRPCubedManager.Instance.LoggedIn);
		Assert.True(LeaderboardManager.Instance.IsLeaderboardActive);
		Assert.False(LeaderboardManager.Instance.IsPlayerOnCurrentLeaderboard);

		LeaderboardManager.Instance.PostScore(2000, "0,12,2400");
		Frames(3);
		Assert.Equal(3, LeaderboardManager.Instance.PlayersRank);
		Assert.Equal(2000, LeaderboardManager.Instance.PlayersScore);
		Assert.Equal("Kestrel", LeaderboardManager.Instance.TopLeaderboardScores[0].Alias);

		LeaderboardManager.Instance.PostScore(1500, "0,9,2400");
		Frames(3);
		Assert.Equal(2000, LeaderboardManager.Instance.PlayersScore);

		LeaderboardManager.Instance.PostScore(6000, "0,40,6100");
		Frames(3);
		Assert.Equal(1, LeaderboardManager.Instance.PlayersRank);
		Assert.Equal(PlayerProfile.PCubed.PCubedID, LeaderboardManager.Instance.TopLeaderboardScores[0].UserID);
	}

	[Fact]
	public void AScoreRequestOrPostThatFailedLeavesTheLeaderboardOpenToTheNextPost()
	{
		StartGame();
		NetworkState.SetState(NetworkState.Status.Offline);
		LeaderboardManager.Instance.RefreshLeaderboard();
		Frames(2);
		NetworkState.SetState(NetworkState.Status.Online);
		Frames(4);
		LeaderboardManager.Instance.PostScore(2000, "0,12,2400");
		Frames(3);
		Assert.Equal(2000, LeaderboardManager.Instance.PlayersScore);

		NetworkState.SetState(NetworkState.Status.Offline);
		LeaderboardManager.Instance.PostScore(2200, "0,13,2400");
		Frames(2);
		NetworkState.SetState(NetworkState.Status.Online);
		Frames(4);
		LeaderboardManager.Instance.PostScore(2500, "0,14,2600");
		Frames(3);
		Assert.Equal(2500, LeaderboardManager.Instance.PlayersScore);
	}

	[Fact]
	public void ARefreshBeforeAnyTournamentIsAnnouncedDoesNothing()
	{
		NetworkState.SetState(NetworkState.Status.Offline);
		StartGame();
		LeaderboardManager.Instance.RefreshLeaderboard();
		Assert.False(LeaderboardManager.Instance.HasValidLeaderboard);
	}

	[Fact]
	public void RemoteConfigManagerAppliesTheSettingsTheServerHolds()
	{
		RemoteConfig.FRRemoteConfigSettings defaults = Resources.Load<RemoteConfig.FRRemoteConfigSettings>("RemoteConfig/FRRemoteConfigSettings");
		Assert.Equal(10, defaults.VideoAdRewardValue);
		Assert.False(defaults.IsKadingtonReleased);

		StartGame();
		RemoteConfig.FRRemoteConfigSettings settings = RemoteConfigManager.Instance.Settings;
		Assert.Equal(15, settings.VideoAdRewardValue);
		Assert.Equal(300f, settings.MinPlayTimeBetweenInterstitialAds);
		Assert.Equal(4, settings.NumOfCompletedRunsForKiipReward);
		Assert.True(settings.IsKadingtonReleased);
	}

	[Fact]
	public void OfflineNobodyLogsInAndTheDefaultSettingsStay()
	{
		NetworkState.SetState(NetworkState.Status.Offline);
		StartGame();
		Assert.False(FRPCubedManager.Instance.LoggedIn);
		Assert.Equal(10, RemoteConfigManager.Instance.Settings.VideoAdRewardValue);

		NetworkState.SetState(NetworkState.Status.Online);
		Frames(4);
		Assert.True(FRPCubedManager.Instance.LoggedIn);
		Assert.Equal(15, RemoteConfigManager.Instance.Settings.VideoAdRewardValue);
	}

	[Fact]
	public void ARequestFailingWithABadSessionLogsThePlayerInAgain()
	{
		StartGame();
		int logins = 0;
		Action loggedIn = () => logins++;
		FRPCubedManager.PCubedLoggedInEvent += loggedIn;
		CoreObjectManager.ServiceManager.GetService<LeaderboardService>().RequestLeaderboard(LeaderboardService.ScoreRequestType.TopScores, "no-such-board", 1, result => { });
		Frames(4);
		FRPCubedManager.PCubedLoggedInEvent -= loggedIn;

		Assert.Equal(1, logins);
		Assert.True(FRPCubedManager.Instance.LoggedIn);
	}

	[Fact]
	public void TheInboxTurnsServerMessagesIntoGameMessagesAndAppliesTheirRewardOnce()
	{
		StartGame();
		GameMessage welcome = InboxManager.Instance.CurrentGameMessages.Single(message => message.GUID == "welcome-gift");
		Assert.Equal(GameMessageType.CustomerSupport, welcome.Type);
		Assert.Equal(GameMessageAction.AwardHardCurrency, welcome.Action);
		Assert.Equal("Welcome, pilot!", welcome.Title);
		Assert.Contains(InboxManager.Instance.CurrentGameMessages, message => message.Type == GameMessageType.LeaderboardAnnouncement);
		Assert.Contains(InboxManager.Instance.CurrentGameMessages, message => message.Type == GameMessageType.Sale);
		int shards = PlayerProfile.HardCurrency.Current;

		InboxManager.Instance.ApplyMessageEffect(welcome);
		InboxManager.Instance.ApplyMessageEffect(welcome);
		Frames(2);
		Assert.Equal(shards + 50, PlayerProfile.HardCurrency.Current);

		PCubedMessageReceiver.Instance.RefreshMessages(true);
		Frames(2);
		Assert.DoesNotContain(InboxManager.Instance.CurrentGameMessages, message => message.GUID == "welcome-gift");
		Assert.Equal(shards + 50, PlayerProfile.HardCurrency.Current);
	}

	[Fact]
	public void UserAliasChangesTheAliasOnTheServerAndInTheProfile()
	{
		StartGame();
		LeaderboardManager.Instance.PostScore(2000, "0,12,2400");
		Frames(3);
		Assert.Equal(string.Empty, OwnScore().Alias);

		UserAlias.Instance.ChangeAlias("Nova");
		Frames(2);
		Assert.Equal("Nova", PlayerProfile.PCubed.Alias);
		Assert.False(PlayerProfile.PCubed.AliasDirty);

		LeaderboardManager.Instance.RefreshLeaderboard(true);
		Frames(2);
		Assert.Equal("Nova", OwnScore().Alias);
	}

	[Fact]
	public void AnAliasChosenOfflineReachesTheServerAtTheNextLogin()
	{
		NetworkState.SetState(NetworkState.Status.Offline);
		StartGame();
		UserAlias.Instance.ChangeAlias("Nova");
		Assert.True(PlayerProfile.PCubed.AliasDirty);

		NetworkState.SetState(NetworkState.Status.Online);
		Frames(4);
		Assert.False(PlayerProfile.PCubed.AliasDirty);
		LeaderboardManager.Instance.PostScore(2000, "0,12,2400");
		Frames(3);
		Assert.Equal("Nova", OwnScore().Alias);
	}

	[Fact]
	public void TheServersSaleSwitchesItsProductsToTheirSalePurchasing()
	{
		StartGame();
		FRStoreProduct crate, pouch;
		Assert.True(Store.Instance.TryGetProduct("shards_medium", out crate));
		Assert.True(crate.IsOnSale);
		Assert.Equal("shards_medium_sale", crate.Product.PurchaseInformation.GooglePlay);
		Assert.True(Store.Instance.TryGetProduct("shards_small", out pouch));
		Assert.False(pouch.IsOnSale);
		Assert.Equal("shards_small", pouch.Product.PurchaseInformation.GooglePlay);
	}

	[Fact]
	public void TheSaleEndsOnceNoProductIsOnSaleAnyMore()
	{
		StartGame();
		FRStoreProduct crate;
		Store.Instance.TryGetProduct("shards_medium", out crate);
		Assert.True(SaleManager.Instance.IsOnSale);
		typeof(SaleManager).GetField("SaleEnded", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);  // the stores of earlier tests
		int ended = 0;
		SaleManager.SaleEnded += () => ended++;

		StoreManager.Instance.DisableSale(crate.Product.Sale);  // as its expiry does
		Frames(2);

		Assert.False(SaleManager.Instance.IsOnSale);
		Assert.Equal(1, ended);
	}

	[Fact]
	public void TheAliasFieldIgnoresAnEmptyNameAndSendsASanitisedOne()
	{
		StartGame();
		GameObject go = new GameObject("Alias");
		go.SetActive(false);
		go.AddComponent<UnityEngine.UI.InputField>().textComponent = new GameObject("Text").AddComponent<UnityEngine.UI.Text>();
		InputToAlias input = go.AddComponent<InputToAlias>();
		go.SetActive(true);

		go.GetComponent<UnityEngine.UI.InputField>().text = "";
		input.EndInput();
		Frames(2);
		Assert.False(input.IsNameValid);
		Assert.Equal(string.Empty, PlayerProfile.PCubed.Alias);

		go.GetComponent<UnityEngine.UI.InputField>().text = "Nova!";
		input.OnInputChanged();
		input.EndInput();
		Frames(2);
		Assert.Equal("Nova", PlayerProfile.PCubed.Alias);
		Assert.False(PlayerProfile.PCubed.AliasDirty);
	}

	[Fact]
	public void TheServersKitEventKitStaysOnThroughAnInboxRefreshAndItsMapSeedAndTournamentKitReachTheGame()
	{
		StartGame();
		Assert.Equal(1729, PlayerProfile.GameStatistics.LastMapSeed);
		Assert.True(SkinRewardUtilities.IsTournamentReward(ShipManager.Instance.CurrentShip.GetSkinByEnum(ShipSkinType.QO6)));
		Skin kit = SkinEventManager.Instance.SpecialSkin;
		Assert.True(ShipManager.Instance.EquipSkin(kit));

		PCubedMessageReceiver.Instance.RefreshMessages(true);
		Frames(2);
		Assert.True(SkinEventManager.Instance.IsSkinEventActive);
		Assert.Same(kit, ShipManager.Instance.CurrentShip.CurrentSkin);
	}

	[Fact]
	public void AKitEventReplacedByAnotherTakesItsUnownedKitOffThePlayer()
	{
		StartGame();
		GameMessage neon = InboxManager.Instance.CurrentGameMessages.Single(message => message.GUID == "neon-nights");
		Skin kit = SkinEventManager.Instance.SpecialSkin;
		Assert.True(ShipManager.Instance.EquipSkin(kit));

		// The next event, for the Nightfall kit, arrives while the Neon one runs.
		var data = new Dictionary<string, object> { { "Version", 1L }, { "SkinName", "QO8" } };
		object[] args = { "nightfall-week", 0, data, null, neon.ExpiryTime * 1000 };
		Message next = (Message)Activator.CreateInstance(typeof(Message), BindingFlags.Instance | BindingFlags.NonPublic, null, args, null);
		SkinEventManager.Instance.ReceiveSkinEventMessage(new GameMessage(next, GameMessageType.SkinEvent));

		Assert.Equal(ShipSkinType.QO8, SkinEventManager.Instance.SpecialSkin.Type);
		Assert.NotSame(kit, ShipManager.Instance.CurrentShip.CurrentSkin);
		Assert.True(ShipManager.Instance.CurrentShip.CurrentSkin.Unlocked);
	}
}
