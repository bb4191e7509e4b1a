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
			if (type != null && !typeof(UIScreen).IsAssignableFrom(type) && !m_managers.Exists(c => type.IsInstanceOfType(c)))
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
		m_ui.PerksScreen._StartRun();
		for (int i = 0; i < 300 && m_game.State != Game.GameState.Run; i++)
			PlayerLoop.Step();
		m_ui.RunScreen._CrashShip();
		for (int i = 0; i < 600 && m_ui.Transitioner.CurrentScreen != m_ui.ResultsScreen; i++)
			PlayerLoop.Step();
		m_ui.ResultsScreen._Continue();
		PlayerLoop.Run(1f);
		Assert.Equal(NUFManager.NUFState.NameEntry, NUFManager.Instance.State);

		UserAlias.Instance.ChangeAlias("Pilot");
		Assert.Equal(NUFManager.NUFState.Complete, NUFManager.Instance.State);
	}

	[Fact]
	public void WhenEveryMissionOfTheDayIsCollectedTheLoyaltyRewardIsPaidOnceAndTheNextDayBegins()
	{
		BuildScene();
		m_ui.GarageScreen._TransitionToNext();
		PlayerLoop.Run(1f);
		DailyMissionManager manager = DailyMissionManager.Instance;
		foreach (DailyMission mission in manager.MissionSet.Missions)
			mission.IsCollected = true;
		manager.HasCompletedDailyMissions = true;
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

		Assert.Equal(new[] { "Distance", "Coins", "Shards", "Experience", "NextUnlock", "Summary" }, RunAndCrash());
		Assert.Same(m_ui.ResultsScreen, m_ui.Transitioner.CurrentScreen);
		Assert.Equal(coins + 40, Profile.PlayerProfile.SoftCurrency.Current);

		m_ui.ResultsScreen._Continue();
		for (int i = 0; i < 300 && m_ui.Transitioner.CurrentScreen != m_ui.GarageScreen; i++)
			PlayerLoop.Step();
		Assert.Equal(new[] { "Distance", "Coins", "Shards", "Experience", "NextUnlock", "Summary" }, RunAndCrash());
		Assert.Equal(coins + 80, Profile.PlayerProfile.SoftCurrency.Current);
	}

	// Launches a run from the garage, collects 40 coins, crashes, and lists the results phases as they play.
	List<string> RunAndCrash()
	{
		m_ui.PerksScreen._StartRun();
		for (int i = 0; i < 300 && m_game.State != Game.GameState.Run; i++)
			PlayerLoop.Step();
		Assert.Equal(Game.GameState.Run, m_game.State);
		Assert.Same(m_ui.RunScreen, m_ui.Transitioner.CurrentScreen);
		m_game.RunStatTracker.UpdateCoinsCollectedCount(40);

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

	static bool Playing(string clip)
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
