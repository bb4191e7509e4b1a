using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class UITests : IDisposable
{
	UIController m_ui;
	Game m_game;
	readonly List<Component> m_managers = new List<Component>();

	public UITests()
	{
		PlayerLoop.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "UITests-" + Guid.NewGuid().ToString("N"));
	}

	public void Dispose()
	{
		string dataPath = Application.persistentDataPath;
		PlayerLoop.Reset();
		if (Directory.Exists(dataPath))
			Directory.Delete(dataPath, true);
	}

	// The game's scene as the start builds it: the managers with their scene values, the interface, the run half; a
	// returning player (past the intro), or a new one once the intro has played, at the garage.
	void BuildScene(bool returning = true)
	{
		GameObject missions = Manager<DailyMissionManager>(null).gameObject;
		Manager<DailyMissionLocaliser>(missions);
		Manager<DailyMissionRewardsManager>(missions);
		Manager<DailyMissionTracker>(missions);
		Manager<SaleTimer>(Manager<SaleManager>(null).gameObject);
		Manager<NUFManager>(null);
		foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", "Scene"), "*.json"))
		{
			string name = Path.GetFileNameWithoutExtension(file);
			Type type = Array.Find(typeof(Game).Assembly.GetTypes(), t => t.Name == name && typeof(Component).IsAssignableFrom(t));
			if (type != null && type.BaseType.IsGenericType && !m_managers.Exists(c => type.IsInstanceOfType(c)))  // the singletons: the interface's parts are UIScene's
				Manager(type, null);
		}
		AudioScene.Build();
		foreach (Component manager in m_managers)
			manager.transform.root.gameObject.SetActive(true);
		Profile.PlayerProfile.Load();
		if (returning)
			Profile.PlayerProfile.NUF.State = NUFManager.NUFState.Complete;

		m_ui = UIScene.Build();
		m_game = RunScene.Build(m_ui, m_ui.GetComponentInChildren<RetryScreen>(true));
		m_ui.gameObject.SetActive(true);
		PlayerLoop.Run(returning ? 1.5f : 3.5f);

		m_ui.Transitioner.CurrentScreen.GetComponent<UISplashScreen>()._OnButtonClick_TransitionToGarage();
		PlayerLoop.Run(0.5f);
	}

	// A manager of the scene, with its scene values, on its own object (inactive until the scene is built) or beside another.
	T Manager<T>(GameObject beside) where T : Component
	{
		return (T)Manager(typeof(T), beside);
	}

	Component Manager(Type type, GameObject beside)
	{
		GameObject go = beside;
		if (go == null)
		{
			go = new GameObject(type.Name);
			go.SetActive(false);
		}
		Component manager = go.AddComponent(type);
		TextAsset values = Resources.Load<TextAsset>("Scene/" + type.Name);
		if (values != null)
			JsonUtility.FromJsonOverwrite(values.text, manager);
		m_managers.Add(manager);
		return manager;
	}

	[Fact]
	public void TheSplashLeadsToTheGarage()
	{
		BuildScene();

		Assert.Same(m_ui.GarageScreen, m_ui.Transitioner.CurrentScreen);
		Assert.True(m_ui.Animator.GetCurrentAnimatorStateInfo(0).IsName("Garage"));
		Assert.Equal(Game.GameState.Hangar, m_game.State);
		Assert.True(m_ui.HUD.gameObject.activeSelf);
	}

	[Fact]
	public void ANewPlayerIsLedFromTheIntroThroughTheSplashToTheGarageAndDoneOnceNamed()
	{
		BuildScene(false);

		Assert.Same(m_ui.GarageScreen, m_ui.Transitioner.CurrentScreen);
		Assert.True(HangarController.Instance.Animator.GetCurrentAnimatorStateInfo(0).IsName("Hangar"));
		Assert.Equal(NUFManager.NUFState.Nuw_TransitionToWorld, NUFManager.Instance.State);

		// Back in the hangar after the first run, the player picks a name.
		StartRun();
		m_ui.RunScreen._CrashShip();
		for (int i = 0; i < 600 && m_ui.Transitioner.CurrentScreen != m_ui.ResultsScreen; i++)
			PlayerLoop.Step();
		m_ui.ResultsScreen._Continue();
		PlayerLoop.Run(1f);
		Assert.Equal(NUFManager.NUFState.NameEntry, NUFManager.Instance.State);

		UserAlias.Instance.ChangeAlias("Pilot");
		Assert.Equal(NUFManager.NUFState.Complete, NUFManager.Instance.State);
	}

	// On the mission screen, every mission of the day collected.
	DailyMissionManager CollectTheDaysMissions()
	{
		BuildScene();
		m_ui.GarageScreen._TransitionToNext();
		PlayerLoop.Run(1f);
		DailyMissionManager manager = DailyMissionManager.Instance;
		foreach (DailyMission mission in manager.MissionSet.Missions)
			mission.IsCollected = true;
		manager.HasCompletedDailyMissions = true;
		return manager;
	}

	[Fact]
	public void WhenEveryMissionOfTheDayIsCollectedTheLoyaltyRewardIsPaidOnceAndTheNextDayBegins()
	{
		DailyMissionManager manager = CollectTheDaysMissions();
		manager.QueueReset();
		int coins = Profile.PlayerProfile.SoftCurrency.Current;
		int index = manager.RewardIndex;

		m_ui.MissionScreen.gameObject.SetActive(false);
		m_ui.MissionScreen.gameObject.SetActive(true);
		PlayerLoop.Run(0.5f);

		Assert.True(Profile.PlayerProfile.SoftCurrency.Current + Profile.PlayerProfile.HardCurrency.Current > coins);
		Assert.IsType<UIDailyMissionRewardPopUp>(PopupManager.Instance.TopPopUp);
		Assert.Equal(index + 1, manager.RewardIndex);
		Assert.False(manager.IsAllMissionsCollected);
	}

	[Fact]
	public void AForwardTransitionMakesTheTargetCurrentAndCallsItsHooks()
	{
		BuildScene();
		GarageScreen garage = m_ui.GarageScreen;
		MissionScreen missions = m_ui.MissionScreen;
		int completed = 0;
		m_ui.Transitioner.ScreenTransitionComplete += () => completed++;

		garage._TransitionToNext();

		Assert.True(m_ui.Transitioner.IsTransitioning);
		Assert.True(missions.gameObject.activeSelf);
		Assert.Same(garage, m_ui.Transitioner.CurrentScreen);
		Assert.True(HangarController.Instance.Animator.GetBool("PowerUps"));

		PlayerLoop.Run(1f);

		Assert.False(m_ui.Transitioner.IsTransitioning);
		Assert.Same(missions, m_ui.Transitioner.CurrentScreen);
		Assert.False(garage.gameObject.activeSelf);
		Assert.Equal(1, completed);
		Assert.Equal(3, missions.GetComponentsInChildren<UIDailyMission>().Length);
	}

	[Fact]
	public void APopupOpenedOverAScreenAndClosedReturnsToIt()
	{
		BuildScene();
		PopupManager popups = PopupManager.Instance;
		ErrorPopup error = popups.GetPopup<ErrorPopup>();
		TokenInfoPopUp tokenInfo = popups.GetPopup<TokenInfoPopUp>();

		OnlineState.Instance.ShowOfflineErrorMessage();
		PlayerLoop.Run(0.5f);
		bool bought = PurchaseManager.Instance.PurchaseItem(1, PurchaseManager.Currency.Token, null);
		PlayerLoop.Run(0.5f);

		Assert.False(bought);
		Assert.Same(tokenInfo, popups.TopPopUp);
		Assert.True(tokenInfo.gameObject.activeSelf);
		Assert.False(error.gameObject.activeSelf);

		tokenInfo._Close();
		PlayerLoop.Run(0.5f);
		Assert.Same(error, popups.TopPopUp);
		Assert.True(error.gameObject.activeSelf);
		Assert.False(tokenInfo.gameObject.activeSelf);

		error._Close();
		PlayerLoop.Run(0.5f);
		Assert.Null(popups.TopPopUp);
		Assert.False(popups.IsTransitioning);
		Assert.False(error.gameObject.activeSelf);
		Assert.Same(m_ui.GarageScreen, popups.CurrentUIScreen);
		Assert.True(m_ui.GarageScreen.gameObject.activeSelf);
	}

	[Fact]
	public void TheResultsPhasesPlayInOrderAfterACrashEveryRun()
	{
		BuildScene();
		int coins = Profile.PlayerProfile.SoftCurrency.Current;

		Assert.Equal(new[] { "Distance", "Coins", "Shards", "Experience", "NextUnlock", "Summary" }, RunAndCrash(2));
		Assert.Same(m_ui.ResultsScreen, m_ui.Transitioner.CurrentScreen);
		Assert.Equal(coins + 40, Profile.PlayerProfile.SoftCurrency.Current);

		m_ui.ResultsScreen._Continue();
		for (int i = 0; i < 300 && m_ui.Transitioner.CurrentScreen != m_ui.GarageScreen; i++)
			PlayerLoop.Step();
		Profile.PlayerProfile.HardCurrency.Increase(1, Profile.ProfileCurrency.ChangeType.Awarded);  // a reward between the runs (too few for a retry)
		Assert.Equal(new[] { "Distance", "Coins", "Shards", "Experience", "NextUnlock", "Summary" }, RunAndCrash());
		Assert.Equal(coins + 80, Profile.PlayerProfile.SoftCurrency.Current);
		// No shards this run: the player's total stays shown, not the last run's count.
		Assert.Equal(Profile.PlayerProfile.HardCurrency.Current.ToString(), m_ui.ResultsScreen.GetComponentInChildren<ResultsCurrencyShardPhase>().ShardHUD.text);
	}

	[Fact]
	public void TheResultsCountFromTotalsThatHoldTheLevelUpsShards()
	{
		BuildScene();
		Profile.PlayerProfile.Experience.CurrentLevel = 3;
		Profile.PlayerProfile.Experience.Experience = 23;  // level 4 takes 23 and pays 10 shards (Data/LevelingData)
		int shards = Profile.PlayerProfile.HardCurrency.Current;

		RunAndCrash();

		Assert.Equal(4, Profile.PlayerProfile.Experience.CurrentLevel);
		Assert.Equal((shards + 10).ToString(), m_ui.ResultsScreen.GetComponentInChildren<ResultsCurrencyShardPhase>().ShardHUD.text);
		Assert.Equal((shards + 10).ToString(), m_ui.ResultsScreen.GetComponentInChildren<ResultsCurrencyPhase>().PremiumHUD.text);
	}

	[Fact]
	public void ARunThatEarnsNoExperienceLeavesTheBarWhereItWasAndDoneWithIt()
	{
		BuildScene();
		RunAndCrash();  // crashed as it starts: no distance, no experience
		PlayerLoop.Run(3f);
		ExperienceBar bar = m_ui.ResultsScreen.GetComponentInChildren<ExperienceBar>();
		Assert.Equal(0f, bar.SliderValue);

		Profile.PlayerProfile.Experience.Experience = 1;
		bar.Reset();  // as a finished cloud save does
		Assert.True(bar.SliderValue > 0f);
	}

	// Launches a run from the garage, collects 40 coins (and the shards given), crashes, and lists the results phases as they play.
	List<string> RunAndCrash(int shards = 0)
	{
		StartRun();
		Assert.Same(m_ui.RunScreen, m_ui.Transitioner.CurrentScreen);
		m_game.RunStatTracker.UpdateCoinsCollectedCount(40);
		m_game.RunStatTracker.UpdateShardCollectedCount(shards);

		m_ui.RunScreen._CrashShip();

		Animator phases = m_ui.ResultsScreen.GetComponent<Animator>();
		var played = new List<string>();
		for (int i = 0; i < 600 && !played.Contains("Summary"); i++)
		{
			PlayerLoop.Step();
			foreach (string phase in Enum.GetNames(typeof(ResultsScreen.Phase)))
				if (phases.isActiveAndEnabled && phases.GetCurrentAnimatorStateInfo(0).IsName(phase) && (played.Count == 0 || played[played.Count - 1] != phase))
					played.Add(phase);
		}
		return played;
	}

	[Fact]
	public void SkippingTheResultsWhileTheCoinsCountStopsTheCountingSound()
	{
		BuildScene();
		StartRun();
		m_game.RunStatTracker.UpdateCoinsCollectedCount(40);
		m_ui.RunScreen._CrashShip();
		for (int i = 0; i < 600 && !Playing("CoinCountLoop"); i++)
			PlayerLoop.Step();
		Assert.True(Playing("CoinCountLoop"));

		m_ui.ResultsScreen._Skip();
		PlayerLoop.Run(1f);

		Assert.False(Playing("CoinCountLoop"));
	}

	void StartRun()
	{
		m_ui.PerksScreen._StartRun();
		for (int i = 0; i < 300 && m_game.State != Game.GameState.Run; i++)
			PlayerLoop.Step();
		Assert.Equal(Game.GameState.Run, m_game.State);
	}

	[Fact]
	public void APausedRunStandsStillAndGoesOnAfterTheResumeCountdown()
	{
		BuildScene();
		StartRun();
		Rewired.ReInput.players.GetPlayer(0).PressButton("Pause");
		PlayerLoop.Run(1f);
		PausePopUp pause = PopupManager.Instance.GetPopup<PausePopUp>();
		Assert.Same(pause, PopupManager.Instance.TopPopUp);
		float z = m_game.Ship.BodyTransform.position.z;
		PlayerLoop.Run(2f);
		Assert.Equal(z, m_game.Ship.BodyTransform.position.z);

		pause._Resume();
		PlayerLoop.Run(1f);
		Assert.True(PauseManager.IsPaused);
		PlayerLoop.Run(3f);

		Assert.False(PauseManager.IsPaused);
		Assert.Null(PopupManager.Instance.TopPopUp);
		Assert.True(m_game.Ship.BodyTransform.position.z > z + 100f);
	}

	[Fact]
	public void AfterACrashARetryPaidInShardsGoesOnWithTheRun()
	{
		BuildScene();
		Profile.PlayerProfile.GameStatistics.GameCount = 2;
		Profile.PlayerProfile.HardCurrency.Increase(7, Profile.ProfileCurrency.ChangeType.Awarded);
		StartRun();
		PlayerLoop.Run(3f);
		m_ui.RunScreen._CrashShip();
		RetryScreen retry = PopupManager.Instance.GetPopup<RetryScreen>();
		for (int i = 0; i < 300 && PopupManager.Instance.TopPopUp != retry; i++)
			PlayerLoop.Step();
		Assert.Same(retry, PopupManager.Instance.TopPopUp);

		retry._Retry();
		for (int i = 0; i < 300 && m_game.State != Game.GameState.Run; i++)
			PlayerLoop.Step();

		Assert.Equal(Game.GameState.Run, m_game.State);
		Assert.True(m_game.RunStatTracker.IsRetry);
		Assert.Equal(2, Profile.PlayerProfile.HardCurrency.Current);
		Assert.Same(m_ui.RunScreen, m_ui.Transitioner.CurrentScreen);
	}

	// A tap, as the start gives it: the button acts only while it is shown and interactable.
	static void Tap(UnityEngine.UI.Button button)
	{
		button.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
		PlayerLoop.Run(1f);
	}

	[Fact]
	public void TheRunsOwnPauseButtonPausesTheRunAndIsGoneOnceItEnds()
	{
		BuildScene();
		StartRun();
		PausePopUp pause = PopupManager.Instance.GetPopup<PausePopUp>();

		Tap(m_ui.RunScreen.m_pauseButton);
		Assert.Same(pause, PopupManager.Instance.TopPopUp);

		pause._EndRun();
		PlayerLoop.Run(1f);
		Tap(m_ui.RunScreen.m_pauseButton);
		Assert.NotSame(pause, PopupManager.Instance.TopPopUp);
	}

	[Fact]
	public void EveryInboxMessageIsListedAndItsButtonOpensIt()
	{
		BuildScene();
		m_ui.GarageScreen._TransitionToInbox();
		PlayerLoop.Run(3f);
		List<UIInboxEntry> entries = m_ui.GetComponentInChildren<InboxPopulator>().Entries;

		Assert.Equal(3, entries.Count);  // the server's welcome gift, the offline welcome coins and shards, the skin gift
		Assert.True(entries.TrueForAll(e => e.gameObject.activeInHierarchy));
		Tap(entries[1].CollectButton);  // the welcome gift's popup shows each of its rewards
		Assert.Equal("1,000 coins   10 shards", PopupManager.Instance.GetPopup<FreeGiftPopup>().PrizesText.text);
		Tap(entries[0].CollectButton);
		Assert.Equal(50, Profile.PlayerProfile.HardCurrency.Current);
	}

	internal static bool Playing(string clip)
	{
		return Array.Exists(AudioManager.Instance.GetComponentsInChildren<AudioSource>(), s => s.isPlaying && s.clip != null && s.clip.name == clip);
	}

	[Fact]
	public void TheMenuMusicAndTheHangarsLoopsGiveWayToTheRunMusicWhenARunStarts()
	{
		BuildScene();
		PlayerLoop.Run(3f);
		Assert.True(Playing("Menu"));
		Assert.True(Playing("HarddriveLoop"));
		Assert.True(Playing("IndustrialMachineLoop"));

		StartRun();
		PlayerLoop.Run(3f);

		Assert.True(Playing("Run"));
		Assert.False(Playing("Menu"));
		Assert.False(Playing("HarddriveLoop"));
		Assert.False(Playing("IndustrialMachineLoop"));
	}

	[Fact]
	public void AKitEventThatEndsLeavesTheSpecialKitsOfTheOpenSkinsScreen()
	{
		BuildScene();
		m_ui.GarageScreen._TransitionToSkins();
		PlayerLoop.Run(1f);
		List<UISkinItem> items = m_ui.SkinsScreen.SkinsTab.ListPopulator.UISkinItems;
		Skin kit = SkinEventManager.Instance.SpecialSkin;
		Assert.Same(kit, items[0].Skin);  // the event's kit heads the special kits

		SkinEventManager.Instance.StopEvent();

		Assert.Equal(SkinPool.Special, items[0].Skin.Pool);  // only the store's kits are left under the special kits
		Assert.Contains(items, item => item.Skin == kit && item.gameObject.activeSelf);
	}

	[Fact]
	public void AKitBoughtThroughTheStoreIsListedAsOwnedWithoutItsPurchaseButton()
	{
		Application.platform = RuntimePlatform.Android;
		Manager<Store>(null);
		BuildScene();
		m_ui.GarageScreen._TransitionToSkins();
		PlayerLoop.Run(1f);
		UISkinSelector selector = m_ui.SkinsScreen.SkinsTab;
		Tap(selector.ListPopulator.UISkinItems.Find(item => item.Skin.Type == ShipSkinType.QO8).SelectButton);

		Tap(selector.IAPButton.GetComponent<UnityEngine.UI.Button>());

		Assert.False(selector.IAPButton.activeInHierarchy);
	}

	[Fact]
	public void TheCloudConflictIsConfirmedOnlyOnceASaveIsChosen()
	{
		BuildScene();
		UICloudConflictPopup conflict = PopupManager.Instance.OpenPopup<UICloudConflictPopup>();
		conflict.UpdateInfo(null, CloudSaveHelper.GenerateClientConflictInfo());
		PlayerLoop.Run(1f);
		Assert.False(conflict.ConfirmationButton.activeInHierarchy);

		Tap(conflict.CloudInfo.GetComponentInChildren<UnityEngine.UI.Button>());

		Assert.True(conflict.ConfirmationButton.activeInHierarchy);
		Assert.False(conflict.CloudInfo.activeInHierarchy);
	}

	[Fact]
	public void TheStoresVideoButtonIsBackOnceTheNextVideoIsCached()
	{
		Application.platform = RuntimePlatform.Android;
		BuildScene();
		StorePopup store = PopupManager.Instance.OpenPopup<StorePopup>();
		PlayerLoop.Run(1f);
		UnityEngine.UI.Button video = store.transform.Find("_OnButtonClick_WatchVideo").GetComponent<UnityEngine.UI.Button>();

		Tap(video);

		Assert.Equal(RemoteConfigManager.Instance.Settings.VideoAdRewardValue, Profile.PlayerProfile.HardCurrency.Current);
		Assert.True(video.interactable);
	}

	// The texts shown on and under a component, one string.
	static string Texts(Component component)
	{
		return string.Join("|", Array.ConvertAll(component.GetComponentsInChildren<UnityEngine.UI.Text>(), text => text.text));
	}

	[Fact]
	public void TheScreensShowTheGamesTextsPricesPrizesCreditsAndUnlocks()
	{
		BuildScene();
		PopupManager popups = PopupManager.Instance;
		OnlineState.Instance.ShowOfflineErrorMessage();
		PlayerLoop.Run(0.5f);
		Assert.Contains("You need to be online to do this.", Texts(popups.TopPopUp));
		popups.ClosePopup();

		// No bonus-gift sale: the packs show what they grant (the Starter Pack both); the doubler grants no amount.
		StorePopup store = popups.OpenPopup<StorePopup>();
		PlayerLoop.Run(1f);
		Assert.Equal("Crate of Shards|550|", Texts(store.transform.Find("ShardsMedium")));
		Assert.Equal("Coin Doubler||", Texts(store.transform.Find("Doubler")));
		popups.ClosePopup();
		OneTimeOfferUpsellPopup offer = popups.OpenPopup<OneTimeOfferUpsellPopup>();
		offer.Populate();
		Assert.Equal("Starter Pack|20,000 coins   200 shards|", Texts(offer.Product));
		popups.ClosePopup();

		m_ui.GarageScreen._TransitionToLeaderboardTiers();
		PlayerLoop.Run(1f);
		Assert.Contains("#1   5,000 coins   100 shards   Ember kit", Texts(m_ui.PrizeTierScreen));

		m_ui.CreditsScreen.gameObject.SetActive(true);
		Assert.Contains("All rights reserved.\nVersion " + Application.version + "\n", Texts(m_ui.CreditsScreen));

		ResultsNextUnlockPhase nextUnlock = m_ui.ResultsScreen.GetComponentInChildren<ResultsNextUnlockPhase>(true);
		nextUnlock.Initialise(LevelUpManager.Instance.GetRewardsFromLevel(6), 6);
		Assert.Equal("UNLOCKS", nextUnlock.UnlockText.text);
		nextUnlock.Initialise(LevelUpManager.Instance.GetRewardsFromLevel(10), 10);
		Assert.Equal("REWARDS", nextUnlock.UnlockText.text);  // level 10's shards, in its last column
		nextUnlock.Initialise(LevelUpManager.Instance.GetRewardsFromLevel(5), 5);
		PlayerLoop.Step();
		Assert.DoesNotContain(nextUnlock.RewardGroup.GetComponentsInChildren<UIRewardIcon>(true), icon => icon.Description.text == "10");  // a perk slot isn't drawn: level 10's icon is gone
	}

	[Fact]
	public void ANewPlayerNamedEarlyIsDoneAfterTheFirstRunAndNotOnAnEarlierReturnToTheHangar()
	{
		BuildScene(false);
		UserAlias.Instance.ChangeAlias("Pilot");
		m_ui.GarageScreen._TransitionToSettings();
		PlayerLoop.Run(1f);
		m_ui.SettingsScreen._OnButtonClick_TransitionBack();
		PlayerLoop.Run(1f);
		Assert.Equal(NUFManager.NUFState.Nuw_TransitionToWorld, NUFManager.Instance.State);

		RunAndCrash();
		m_ui.ResultsScreen._Continue();
		PlayerLoop.Run(1f);
		Assert.Equal(NUFManager.NUFState.Complete, NUFManager.Instance.State);
	}

	[Fact]
	public void BackWhileTheResolutionsFadeInFadesThemOutAndTheSettingsBackIn()
	{
		BuildScene();
		m_ui.GarageScreen._TransitionToSettings();
		PlayerLoop.Run(1f);
		SettingsScreen settings = m_ui.SettingsScreen;
		settings.OnResolutionsOptionsClicked();
		PlayerLoop.Step();

		settings._OnButtonClick_TransitionBack();
		PlayerLoop.Run(2f);

		Assert.True(settings.settingsOpts.interactable);
		Assert.Equal(1f, settings.settingsOpts.alpha);
		Assert.Equal(0f, settings.resoOpts.alpha);
	}

	[Fact]
	public void WithBonusMissionsOffTheNextStageBeginsOnceTheLadderRewardIsCollected()
	{
		DailyMissionManager manager = CollectTheDaysMissions();

		m_ui.MissionScreen.gameObject.SetActive(false);
		m_ui.MissionScreen.gameObject.SetActive(true);

		Assert.Equal(1, manager.RewardIndex);
		Assert.False(manager.IsDoingBonusMissions);
		Assert.False(manager.IsAllMissionsCollected);
	}

	[Fact]
	public void TheBonusMissionsShowAnAmountOnlyForACurrencyReward()
	{
		Application.platform = RuntimePlatform.Android;
		DailyMissionManager manager = CollectTheDaysMissions();

		m_ui.MissionScreen.gameObject.SetActive(false);
		m_ui.MissionScreen.gameObject.SetActive(true);

		Assert.True(manager.IsDoingBonusMissions);
		UIDailyMission[] entries = m_ui.MissionScreen.GetComponentsInChildren<UIDailyMission>();
		for (int i = 0; i < entries.Length; i++)
		{
			RewardType type = manager.Rewards.GetGameReward(manager.MissionSet.Missions[i]).Type;
			Assert.Equal(type != RewardType.PerkPack && type != RewardType.PerkPackLarge, entries[i].RewardIcon.CurrencyIconParent.activeSelf);
		}
	}

	[Fact]
	public void ASecondPausePressClosesThePauseAndTheRunGoesOnAfterTheCountdown()
	{
		BuildScene();
		StartRun();
		Rewired.ReInput.players.GetPlayer(0).PressButton("Pause");
		PlayerLoop.Run(1f);
		Rewired.ReInput.players.GetPlayer(0).PressButton("Pause");
		PlayerLoop.Run(4f);

		Assert.False(PauseManager.IsPaused);
		Assert.Null(PopupManager.Instance.TopPopUp);
	}

	[Fact]
	public void AnUpsellWhoseProductIsBoughtClosesUnderTheThankYou()
	{
		Application.platform = RuntimePlatform.Android;
		BuildScene();
		PlayerLoop.Run(1f);
		AcceleratorPackUpsellPopup upsell = PopupManager.Instance.OpenPopup<AcceleratorPackUpsellPopup>();
		Assert.True(upsell.Populate());
		PlayerLoop.Run(0.5f);

		upsell.Product._Purchase();
		PlayerLoop.Run(1f);
		Assert.IsType<UIThankYouPopUp>(PopupManager.Instance.TopPopUp);
		PopupManager.Instance.GetPopup<UIThankYouPopUp>()._Close();
		PlayerLoop.Run(1f);

		Assert.Null(PopupManager.Instance.TopPopUp);
	}

	// The run screen's intro animation keeps the letterbox on for its length, then its event FadeInHUD lifts it.
	[Fact]
	public void AChargedBoostFiresOnceTheRunScreensIntroHasPlayed()
	{
		BuildScene();
		StartRun();
		m_game.Ship.Booster.Energy = 100f;
		Rewired.ReInput.players.GetPlayer(0).SetButton("Boost", true);
		PlayerLoop.Run(0.5f);
		bool inIntro = m_game.Ship.Booster.IsBoosting;
		PlayerLoop.Run(2f);
		bool afterIntro = m_game.Ship.Booster.IsBoosting;
		Rewired.ReInput.players.GetPlayer(0).SetButton("Boost", false);

		Assert.False(inIntro);
		Assert.True(afterIntro);
	}
}
