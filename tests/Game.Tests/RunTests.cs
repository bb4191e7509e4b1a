using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class RunTests : IDisposable
{
	readonly string m_dataPath;
	Game m_game;

	public RunTests()
	{
		PlayerLoop.Reset();
		PowerUpDatabase.Instance.Reset();  // a power-up another test awarded stays in the loaded database and its spawn bag
		PowerUpDatabase.Instance.InitialiseShuffleBag();
		m_dataPath = Path.Combine(Path.GetTempPath(), "RunTests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(m_dataPath);
		Application.persistentDataPath = m_dataPath;
	}

	public void Dispose()
	{
		Rewired.ReInput.players.GetPlayer(0).SetButton("Boost", false);
		PlayerLoop.Reset();
		Directory.Delete(m_dataPath, true);
	}

	// ---- the scene: the managers with their scene values, the interface the run talks to, and the run scene ----

	void BuildScene()
	{
		AudioScene.Build();
		Manager(typeof(PerkManager));
		Manager(typeof(RemoteConfigManager));
		Manager(typeof(ShipManager));
		Manager(typeof(MelriLor.Store.StoreManager));
		Manager(typeof(SaleManager), typeof(SaleTimer));
		Manager(typeof(DailyMissionManager), typeof(DailyMissionTracker), typeof(DailyMissionRewardsManager), typeof(DailyMissionLocaliser));

		GameObject root = new GameObject("UIRoot");
		root.SetActive(false);
		UIController ui = Add<UIController>(root);
		Set(ui, "m_animator", root.AddComponent<Animator>());
		Set(ui, "m_transitioner", Add<UITransitioner>(root));
		Set(ui, "m_hud", Add<GarageHud>(Child(root, "HUD")));
		CanvasOverlay overlay = Add<CanvasOverlay>(Child(root, "Overlay"));
		overlay.CoinCounter = Add<RunCoinCounter>(Child(overlay.gameObject, "Coins"));
		overlay.ShardCounter = Add<RunShardCounter>(Child(overlay.gameObject, "Shards"));
		overlay.BetweenZoneDisplay = Add<UIBetweenZoneDisplay>(Child(overlay.gameObject, "BetweenZones"));
		Set(ui, "m_overlay", overlay);
		RunScreen run = Add<RunScreen>(Child(root, "RunScreen"));
		Set(run, "m_perkShelf", Add<PerkShelf>(Child(run.gameObject, "Perks")));
		run.Perks.gameObject.AddComponent<Canvas>();
		GameObject hudObject = Child(run.gameObject, "PursuerHUD");
		hudObject.AddComponent<CanvasGroup>();
		PursuerHUD hud = Add<PursuerHUD>(hudObject);
		Slider slider = Child(hud.gameObject, "Slider").AddComponent<Slider>();
		slider.fillRect = Child(slider.gameObject, "Fill").AddComponent<RectTransform>();
		slider.fillRect.gameObject.AddComponent<Image>();
		Set(hud, "m_pursuerSlider", new[] { slider });
		Set(hud, "m_handleContainers", new[] { Child(hud.gameObject, "Handle").AddComponent<RectTransform>() });
		Set(hud, "m_handleFills", new[] { Child(hud.gameObject, "HandleFill").AddComponent<Image>() });
		Set(run, "m_pursuerHUD", hud);
		Set(ui, "m_runScreen", run);
		Set(ui, "m_resultsScreen", Add<ResultsScreen>(Child(root, "ResultsScreen")));
		RetryScreen retry = Add<RetryScreen>(Child(Add<PopupManager>(Child(root, "Popups")).gameObject, "RetryScreen"));
		run.gameObject.SetActive(false);
		ui.ResultsScreen.gameObject.SetActive(false);
		retry.gameObject.SetActive(false);

		m_game = RunScene.Build(ui, retry);
		PlayerLoop.Step();
	}

	// From the hangar into a fresh run, as the UI flow does.
	void BeginRun()
	{
		m_game.SetState(Game.GameState.FreshRun);
		m_game.SetState(Game.GameState.InitialisingRun);
		for (int frame = 0; frame < 10 && m_game.State != Game.GameState.Run; ++frame)
		{
			PlayerLoop.Step();
		}
		Assert.Equal(Game.GameState.Run, m_game.State);
	}

	// A manager of the scene with its scene values (the parts of one on the same object).
	static void Manager(params Type[] parts)
	{
		GameObject go = new GameObject(parts[0].Name);
		go.SetActive(false);
		foreach (Type part in parts)
		{
			TextAsset values = Resources.Load<TextAsset>("Scene/" + part.Name);
			Component component = go.AddComponent(part);
			if (values != null)
				JsonUtility.FromJsonOverwrite(values.text, component);
		}
		go.SetActive(true);
	}

	// Seconds of play until the ship crashes (or the limit passes).
	float RunUntilCrash(float limit)
	{
		float start = Time.time;
		while (m_game.State != Game.GameState.Crash && Time.time - start < limit)
		{
			PlayerLoop.Step();
		}
		return Time.time - start;
	}

	static void HoldBoost()
	{
		Rewired.ReInput.players.GetPlayer(0).SetButton("Boost", true);
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	static void Set(object target, string field, object value)
	{
		FieldInfo f = null;
		for (Type t = target.GetType(); f == null && t != null; t = t.BaseType)
			f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
		f.SetValue(target, value);
	}

	// A component as a scene holds it: empty lists, and a blank engine object in each reference the scene fills with art.
	static T Add<T>(GameObject go) where T : Component
	{
		T component = go.AddComponent<T>();
		for (Type t = typeof(T); t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.GetValue(component) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
					continue;
				if (typeof(IList).IsAssignableFrom(f.FieldType))
					f.SetValue(component, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
				else if (f.FieldType == typeof(GameObject))
					f.SetValue(component, Child(go, f.Name));
				else if (typeof(Component).IsAssignableFrom(f.FieldType) && f.FieldType.Namespace != null && f.FieldType.Namespace.StartsWith("UnityEngine"))
					f.SetValue(component, Child(go, f.Name).AddComponent(f.FieldType));
			}
		return component;
	}

	void StartRun()
	{
		BuildScene();
		BeginRun();
	}

	// ---- the jobs ----

	[Fact]
	public void AnAchievementCompletedInARunIsStoredOnSteamWhenTheShipCrashes()
	{
		BuildScene();
		BeginRun();
		Profile.PlayerProfile.GameStatistics.AddCoins(1000);

		m_game.SetState(Game.GameState.Crash);
		PlayerLoop.Run(0.5f);

		bool achieved;
		Assert.True(Steamworks.SteamUserStats.GetAchievement("coins_1", out achieved) && achieved);
	}

	[Fact]
	public void ARunOnTheThirdDayInARowCompletesTheThreeDaysAchievement()
	{
		// The player's last run was yesterday, the second day in a row.
		DateTime yesterday = DateTime.Now.AddDays(-1);
		MelriLor.Core.Storage.KeyValueStorage.SetValue("s:last_measured_year", yesterday.Year);
		MelriLor.Core.Storage.KeyValueStorage.SetValue("s:last_measured_day", yesterday.DayOfYear);
		MelriLor.Core.Storage.KeyValueStorage.SetValue("s:consecutive_days_played", 2);
		Profile.PlayerProfile.GameStatistics.Load();
		StartRun();

		m_game.SetState(Game.GameState.Crash);
		PlayerLoop.Run(0.5f);

		bool achieved;
		Assert.True(Steamworks.SteamUserStats.GetAchievement("days_3", out achieved) && achieved);
	}

	[Fact]
	public void AShipSlowerThanThePursuersBaseGearIsCaughtWhileOneThatBoostsStaysAheadLonger()
	{
		StartRun();
		Assert.True(m_game.Ship.Velocity.z < m_game.Ship.Transmission.Gears[2].MaxVelocityZ);
		float cruising = RunUntilCrash(120f);

		Assert.Equal(Game.GameState.Crash, m_game.State);
		Assert.True(m_game.RunStatTracker.DeathByPursuer);
		Assert.True(m_game.Ship.IsDead);

		PlayerLoop.Reset();
		StartRun();
		m_game.Ship.Booster.Energy = 100f;
		HoldBoost();
		float boosting = RunUntilCrash(120f);

		Assert.True(m_game.RunStatTracker.DeathByPursuer);
		Assert.True(boosting > cruising + 3f, string.Format("boosting {0}s, cruising {1}s", boosting, cruising));
	}

	// The HUD tints green with how fast the Pursuer falls behind, measured against its time multiplier curves.
	[Fact]
	public void ThePursuerHUDIsOnlyPartlyGreenWhileTheShipPullsAwayAtHalfItsTopRate()
	{
		StartRun();
		PlayerLoop.Run(4f);
		m_game.Ship.Booster.Energy = 100f;
		HoldBoost();
		for (int frame = 0; frame < 300 && m_game.Pursuer.TimeMultiplier > -0.75f; ++frame)
			PlayerLoop.Step();
		PlayerLoop.Step();

		Image fill = m_game.UIController.RunScreen.GetComponentInChildren<PursuerHUD>().GetComponentInChildren<Slider>().fillRect.GetComponent<Image>();
		Assert.InRange(m_game.Pursuer.TimeMultiplier, -0.9f, -0.6f);
		Assert.InRange(fill.color.r, 0.2f, 0.8f);
	}

	[Fact]
	public void CoinsCollectedAddToTheRunsTotalAndFastMoneyAddsItsBonusWhileGoingFast()
	{
		BuildScene();
		PerkManager.Instance.PerkSlots[0].SetPerk(PerkDatabase.Instance.GetPerkByEnum(PerkType.FastMoney));
		var pickUps = new List<KeyValuePair<int, bool>>();
		GameEventManager.Instance.CoinPickedUp += coins => pickUps.Add(new KeyValuePair<int, bool>(coins, m_game.Ship.Booster.IsBoosting || m_game.Ship.Velocity.z > m_game.Ship.Transmission.CruisingGear.MaxVelocityZ));
		BeginRun();
		m_game.Ship.Booster.Energy = 100f;
		HoldBoost();
		PlayerLoop.Run(12f);

		Assert.Equal(Game.GameState.Run, m_game.State);
		int fast = pickUps.FindAll(p => p.Value).Count, slow = pickUps.Count - fast;
		Assert.True(fast > 3 && slow > 3, string.Format("{0} coins while boosting or fast, {1} at cruising speed", fast, slow));
		Assert.All(pickUps, p => Assert.Equal(p.Value ? 2 : 1, p.Key));
		int total = 0;
		pickUps.ForEach(p => total += p.Key);
		Assert.Equal(total, (int)m_game.RunStatTracker.SoftCurrencyAccumulated);
	}

	[Fact]
	public void TheDistanceReachesTheRunStatTrackerAndTheMarkers()
	{
		BuildScene();
		Profile.PlayerProfile.GameStatistics.GreatestDistance = 3000;
		string events = "";
		GameEventManager.Instance.ApproachingBestDistanceMarker += (marker, distance) => events += "approaching " + distance + " at " + m_game.RunStatTracker.DistanceTravelled + "; ";
		GameEventManager.Instance.PassedBestDistanceMarker += () => events += "passed at " + m_game.RunStatTracker.DistanceTravelled + "; ";
		BeginRun();
		PlayerLoop.Run(8f);

		Assert.Equal(Mathf.RoundToInt(m_game.Ship.BodyTransform.position.z), m_game.RunStatTracker.DistanceTravelled);
		Assert.Matches("^approaching 3000 at 2[0-9]{3}; passed at 3[0-9]{3}; $", events);

		RunUntilCrash(60f);
		Assert.Equal(m_game.RunStatTracker.DistanceTravelled, Profile.PlayerProfile.GameStatistics.PreviousDistance);
	}

	[Fact]
	public void TheLevelBuildsTheNextSectionAsTheShipAdvances()
	{
		StartRun();
		m_game.Pursuer.DisableFollowing();
		LevelGenerator level = m_game.LevelGenerator;
		SetMetaData next = level.NextSetMetaData;
		GameObject firstSection = level.m_tiles.Root;
		Assert.Equal(1, level.CurrentSection);
		Assert.NotNull(next);

		float sectionLength = level.m_tiles.Length;
		while (m_game.RunStatTracker.DistanceTravelled < sectionLength + 500f)
		{
			PlayerLoop.Step();
		}

		Assert.Equal(2, level.CurrentSection);
		Assert.Equal(2, m_game.RunStatTracker.ZoneReached);
		Assert.Same(next, level.ActiveSetMetaData);
		Assert.NotNull(level.NextSetMetaData);
		Assert.True(firstSection == null);
		Assert.True(m_game.Ship.BodyTransform.position.z < 1000f);
		Vector3 offset;
		Tile tile = level.m_tiles.GetCurrentTile(out offset);
		Assert.Contains(tile, level.m_tiles.Tiles);
		Assert.Equal(m_game.Ship.BodyTransform.position, ((GameObject)tile.GetRoot()).transform.position + offset);
	}

	// A Tight run (RepeatControl 1) may not follow another, also when an Open run (RepeatControl 0) came before them.
	[Fact]
	public void TheLevelLaysNoTightRunRightAfterATightRunThatFollowedAnOpenOne()
	{
		StartRun();
		SetMetaData desert = Resources.Load<SetMetaData>("Level/Sets/Desert");
		SubsetMetaData open = desert.Subsets.Find(s => s.Name == "Open"), tight = desert.Subsets.Find(s => s.Name == "Tight");
		var previous = new List<SubsetMetaData> { open, tight };

		for (int i = 0; i < 10; ++i)
			Assert.Same(open, desert.GetRandomWeightedValidSubset(previous));
	}

	// The level of a map seed is the same for every run (and every player) of that seed.
	string FirstSectionOfSeed(int seed)
	{
		PlayerLoop.Reset();
		BuildScene();
		Profile.PlayerProfile.GameStatistics.LastMapSeed = seed;
		BeginRun();
		LevelGenerator level = m_game.LevelGenerator;
		return string.Join(",", level.m_tiles.Tiles.ConvertAll(t => t.GetTileData().name)) + " then " + level.NextSetMetaData.Name;
	}

	[Fact]
	public void AMapSeedBuildsTheSameSections()
	{
		string first = FirstSectionOfSeed(42);
		Assert.Equal(first, FirstSectionOfSeed(42));
		Assert.StartsWith("Start,", first);
		Assert.EndsWith(",End then Canyon", first);
	}

	[Fact]
	public void TheBestRunComesBackAsAGhostAlongItsPathInTheNextRun()
	{
		StartRun();
		RunUntilCrash(120f);
		PlayerLoop.Run(4f);
		Assert.True(File.Exists(Path.Combine(m_dataPath, "ghost_best.txt")));

		BeginRun();
		PlayerLoop.Run(3f);
		Ghost ghost = Array.Find(UnityEngine.Object.FindObjectsOfType<Ghost>(), g => g.enabled);

		Assert.NotNull(ghost);
		Assert.NotSame(m_game.Ship.gameObject, ghost.gameObject);
		Assert.InRange(ghost.transform.position.z, m_game.Ship.BodyTransform.position.z - 200f, m_game.Ship.BodyTransform.position.z + 200f);
		Assert.True(ghost.transform.position.z > 100f);
	}

	// The level moves everything back a section length as the ship enters a section: a faster best run's ghost stays
	// ahead of a cruising run while only the ghost has entered the next section, and after the ship enters it too.
	[Fact]
	public void TheGhostOfAFasterBestRunStaysAheadByTheSameDistanceThroughSectionChanges()
	{
		StartRun();
		m_game.Pursuer.DisableFollowing();
		float sectionLength = m_game.LevelGenerator.m_tiles.Length;
		m_game.Ship.Booster.Energy = 100f;
		HoldBoost();
		while (m_game.RunStatTracker.DistanceTravelled < sectionLength + 4000f)
			PlayerLoop.Step();
		Rewired.ReInput.players.GetPlayer(0).SetButton("Boost", false);
		m_game.SetState(Game.GameState.Crash);
		PlayerLoop.Run(4f);

		BeginRun();
		m_game.Pursuer.DisableFollowing();
		Ghost ghost = Array.Find(UnityEngine.Object.FindObjectsOfType<Ghost>(), g => g.enabled);
		while (m_game.RunStatTracker.DistanceTravelled < sectionLength - 100f)
			PlayerLoop.Step();
		float ahead = ghost.transform.position.z - m_game.Ship.BodyTransform.position.z;
		while (m_game.RunStatTracker.DistanceTravelled < sectionLength + 100f)
			PlayerLoop.Step();

		Assert.Equal(2, m_game.LevelGenerator.CurrentSection);
		Assert.InRange(ahead, 500f, 4000f);
		Assert.InRange(ghost.transform.position.z - m_game.Ship.BodyTransform.position.z, ahead - 10f, ahead + 10f);
	}

	[Fact]
	public void APowerUpTheLevelPlacesOnTheShipsPathIsPickedUpAndActivated()
	{
		BuildScene();
		var activated = new List<PowerUpType>();
		GameEventManager.Instance.PowerUpActivated += p => activated.Add(p.Type);
		BeginRun();
		RunUntilCrash(120f);

		Assert.Equal(new[] { PowerUpType.Magnet }, activated);
		Assert.Equal(1, m_game.RunStatTracker.PowerUpsPickedUpCount);
	}

	[Fact]
	public void TheShipSteersToTheSideTheStickIsHeld()
	{
		StartRun();
		Rewired.Player player = Rewired.ReInput.players.GetPlayer(0);
		float x = m_game.Ship.BodyTransform.position.x;
		player.SetAxis("Move Horizontal", 1f);
		PlayerLoop.Run(1f);
		float right = m_game.Ship.BodyTransform.position.x;
		player.SetAxis("Move Horizontal", -1f);
		PlayerLoop.Run(2f);
		player.SetAxis("Move Horizontal", 0f);

		Assert.True(right > x + 10f);
		Assert.True(m_game.Ship.BodyTransform.position.x < right - 10f);
	}

	// Let go after steering right, the ship's drift dies down to a stop without swinging back to the left.
	[Fact]
	public void AShipLetGoAfterSteeringDriftsToAStopWithoutSwingingBack()
	{
		StartRun();
		m_game.Pursuer.DisableFollowing();
		Steer(1f, 0.1f);
		for (int frame = 0; frame < 30; ++frame)
		{
			PlayerLoop.Step();
			Assert.True(m_game.Ship.Velocity.x >= 0f, "velocity x " + m_game.Ship.Velocity.x + " at frame " + frame);
		}
	}


	// Holds the stick to one side for a while, then lets go.
	static void Steer(float axis, float seconds)
	{
		Rewired.Player player = Rewired.ReInput.players.GetPlayer(0);
		player.SetAxis("Move Horizontal", axis);
		PlayerLoop.Run(seconds);
		player.SetAxis("Move Horizontal", 0f);
	}

	// The first section's canyon walls stand at x -160..-140 and 140..160 from z 2000 to 6000.
	[Fact]
	public void BesideACanyonWallTheBoostChargesAShipSteeredIntoItScrapesOutsideItAndOneMeetingItsEndHeadOnCrashes()
	{
		StartRun();
		m_game.Pursuer.DisableFollowing();
		Steer(-1f, 0.47f);
		PlayerLoop.Run(4f);
		Assert.InRange(m_game.Ship.BodyTransform.position.x, -137f, -115f);
		Assert.True(m_game.Ship.Booster.IsCharging);

		Steer(-1f, 0.2f);
		PlayerLoop.Run(0.5f);
		Assert.Equal(Game.GameState.Run, m_game.State);
		Assert.Equal(1, m_game.RunStatTracker.ObstaclesHitInSection);
		Assert.False(m_game.Ship.Booster.IsCharging);

		// Held into the wall it stays outside, scraping along its side and slowing, the boost cooling down; steered off
		// it, the boost fires again after the cool-down.
		Steer(-1f, 1.5f);
		Assert.InRange(m_game.Ship.BodyTransform.position.x, -137.1f, -136.9f);
		Assert.InRange(m_game.Ship.Velocity.z, 50f, 300f);
		Assert.True(m_game.Ship.Booster.IsCoolingDownAfterImpact);

		Steer(1f, 0.2f);
		PlayerLoop.Run(1.2f);
		m_game.Ship.Booster.Energy = 100f;
		HoldBoost();
		PlayerLoop.Run(0.5f);
		Assert.True(m_game.Ship.Booster.IsBoosting);

		// Boosting at full speed beside it, nudged into it, it scrapes along its side too (not its start, head-on).
		PlayerLoop.Reset();
		StartRun();
		m_game.Pursuer.DisableFollowing();
		Steer(-1f, 0.53f);
		PlayerLoop.Run(4f);
		HoldBoost();
		PlayerLoop.Run(1.6f);
		Assert.True(m_game.Ship.Velocity.z > 950f);
		float z = m_game.Ship.BodyTransform.position.z;
		Steer(-1f, 0.3f);
		Assert.Equal(Game.GameState.Run, m_game.State);
		Assert.InRange(m_game.Ship.BodyTransform.position.x, -137.1f, -136.9f);
		Assert.True(m_game.Ship.BodyTransform.position.z > z);

		PlayerLoop.Reset();
		StartRun();
		Steer(-1f, 0.6f);
		RunUntilCrash(10f);
		Assert.Equal(Game.GameState.Crash, m_game.State);
		Assert.False(m_game.RunStatTracker.DeathByPursuer);
		Assert.InRange(m_game.Ship.BodyTransform.position.z, 1900f, 2000f);
	}

	[Fact]
	public void AShipThePursuerCatchesWhileItScrapesAWallLeavesNoScrapingSound()
	{
		StartRun();
		Steer(-1f, 0.47f);
		PlayerLoop.Run(4f);
		Rewired.ReInput.players.GetPlayer(0).SetAxis("Move Horizontal", -1f);
		PlayerLoop.Run(1f);
		Assert.True(UITests.Playing("Scrape"));

		RunUntilCrash(60f);
		Assert.True(m_game.RunStatTracker.DeathByPursuer);
		Assert.False(UITests.Playing("Scrape"));
	}

	[Fact]
	public void TheGemsPowerUpsShardsCountInTheRunsShards()
	{
		StartRun();
		PowerUpManager.Instance.AwardPowerUp(PowerUpType.Gems, 2);
		PowerUpManager.Instance.ApplyPowerup(PowerUpType.Gems);

		Assert.Equal(2, (int)m_game.RunStatTracker.HardCurrencyAccumulated);
	}

	[Fact]
	public void SlowMotionSlowsTimeForItsWholeDuration()
	{
		StartRun();
		PowerUpManager.Instance.AwardPowerUp(PowerUpType.SlowMotion, 1);
		PowerUpManager.Instance.ApplyPowerup(PowerUpType.SlowMotion);

		PlayerLoop.Run(2.5f);  // level 1 lasts 3s at time speed 0.4

		Assert.True(PowerUpDatabase.Instance.GetPowerUpByEnum(PowerUpType.SlowMotion).TimeRemainingFraction > 0f);
		Assert.Equal(0.4f, Time.timeScale, 3);
	}

	[Fact]
	public void AMaxLevelComboBoostsExtraChargeEndsWithIt()
	{
		StartRun();
		m_game.Pursuer.DisableFollowing();
		PowerUpManager.Instance.AwardPowerUp(PowerUpType.ComboBoost, PowerUpData.MaxPowerUpUpgrades);
		PowerUpManager.Instance.ApplyPowerup(PowerUpType.ComboBoost);
		PlayerLoop.Run(1f);
		Assert.True(m_game.Ship.Booster.AdditionalEnergyChargePerSecond > 0f);

		PlayerLoop.Run(8f);  // it lasts 8.5s

		Assert.Equal(1f, m_game.Ship.Movement.ComboBoostMultipler);
		Assert.Equal(0f, m_game.Ship.Booster.AdditionalEnergyChargePerSecond);
	}

	// ---- the run's cameras, lighting and effects ----

	[Fact]
	public void ACrashFlashesTheRunCameraAndTheFlashFades()
	{
		StartRun();
		FRPostEffectsOverlays overlays = m_game.RunCamera.Camera.GetComponent<FRPostEffectsOverlays>();
		m_game.SetState(Game.GameState.Crash);
		PlayerLoop.Step();
		Assert.InRange(overlays.m_screenOverlay.intensity, 1f, 2f);
		Assert.Equal(FRScreenOverlaySettings.OverlayBlendMode.Additive, overlays.m_screenOverlay.blendMode);
		PlayerLoop.Run(0.5f);
		Assert.Equal(0f, overlays.m_screenOverlay.intensity);
	}

	[Fact]
	public void ARunStartsWhenTheRelativeOriginHasNoSkyDome()
	{
		BuildScene();
		UnityEngine.Object.Destroy(m_game.RelativeOrigin.transform.Find("Sky Dome").gameObject);
		PlayerLoop.Step();
		BeginRun();
	}

	[Fact]
	public void ANoisyCameraShakeKeepsTurningTheCameraTowardItsTargets()
	{
		UnityEngine.Random.InitState(7);
		Transform shake = new GameObject("Shake").AddComponent<CameraShake>().transform;
		GameEventManager.Instance.CameraShakeNoisy(1f, 100f);
		PlayerLoop.Run(0.1f);
		Quaternion before = shake.localRotation;
		PlayerLoop.Step();
		Assert.True(Quaternion.Angle(before, shake.localRotation) > 0.1f);
	}

	[Fact]
	public void TheVRBoostCameraEffectTurnsItselfOffWithoutAShipOrAVRRunCamera()
	{
		Assert.False(new GameObject("VRBoost").AddComponent<VRBoostCameraEffects>().enabled);
		BuildScene();
		Assert.False(new GameObject("VRBoost").AddComponent<VRBoostCameraEffects>().enabled);
	}

	[Fact]
	public void ADestroyedGraphicsManagerStopsListeningToTheGame()
	{
		BuildScene();
		GraphicsManager graphics = UnityEngine.Object.FindObjectOfType<GraphicsManager>();
		UnityEngine.Object.Destroy(graphics.gameObject);
		PlayerLoop.Step();
		Assert.DoesNotContain(GameEventManager.Instance.StateChanged.GetInvocationList(), h => h.Target == (object)graphics);
	}

	[Fact]
	public void ADestroyedLargeObjectsCameraLeavesTheNextSetsObjectsOnTheirLayers()
	{
		GameObject view = new GameObject("Camera");
		view.tag = "MainCamera";
		view.AddComponent<Camera>();
		CameraLargeObjects large = view.AddComponent<CameraLargeObjects>();
		PlayerLoop.Step();
		UnityEngine.Object.Destroy(large);
		PlayerLoop.Step();
		GameObject rock = new GameObject("Rock");
		rock.AddComponent<MeshRenderer>();
		rock.AddComponent<LargeObject>();
		GameEventManager.Instance.ActivatePending += set => { };
		GameEventManager.Instance.ActivatePending(new TileSet(rock, null, 2));
		Assert.Equal(0, rock.layer);
	}

	[Fact]
	public void AtNightTheScatteringSunColourAndAttenuationAreNumbers()
	{
		TOD_Sky sky = new GameObject("Sky").AddComponent<TOD_Sky>();
		sky.Cycle.Hour = 0f;
		FRScattering scattering = new GameObject("Scattering").AddComponent<FRScattering>();
		PlayerLoop.Step();
		Assert.False(float.IsNaN(scattering.m_SunColour.r));
		Assert.False(float.IsNaN(Shader.GetGlobalVector("FRAttenuation").x));
	}

	[Fact]
	public void TheBoostChargeBoltsAreDrawnFromTheShipToTheirEndsAndRedrawnWhileShown()
	{
		BuildScene();
		BoostChargeEffect charge = m_game.Ship.Effects.BoostCharges[0];
		LineRenderer bolt = charge.GetComponentInChildren<LineRenderer>(true);
		Assert.Equal(Vector3.zero, bolt.GetPosition(0));
		Assert.Equal(new Vector3(0f, 0f, -10f), bolt.GetPosition(8));
		Vector3 middle = bolt.GetPosition(4);
		charge.Enable(false);
		PlayerLoop.Run(0.1f);
		Assert.NotEqual(middle, bolt.GetPosition(4));
	}
}
