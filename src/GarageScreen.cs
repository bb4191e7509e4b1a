using UnityEngine;

public class GarageScreen : UIScreen
{
	//Leaderboard elements in the LHS of the garage.
	public GameObject PlayerEntry;
	public GameObject NextTierInfo;
	public GameObject LoadingWheel;
	public UnityEngine.UI.Button TierInfo;
	public UIRankIcon NextRankIcon;

	//If the ReplayKit exists.
	public GameObject ReplayKitButton;

	//The timeout associated with leaderboard refreshes. If the leaderboard is refreshing over a certain period of time, tell the player that we've failed to download the new board.
	Timeout m_refreshTimeout;
	const float GarageLeaderboardRefreshTimeout = 10.0f;

	protected override void Awake()
	{
		base.Awake();

		// Created here because OnEnable calls UpdateLeaderboardInfoUI, which restarts this
		// timeout, and Unity always runs Awake before OnEnable.
		m_refreshTimeout = new Timeout(0.0f);

		//Link all the buttons up to generic SFX.
		InitialiseButtonSFX();
	}

	void Start()
	{
		StorePopup store = PopupManager.Instance.GetPopup<StorePopup>();
		if(store != null)
		{
			// Called once per screen instance, since Start runs only once, unlike OnEnable.
			store.HookupEvents();
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		// sync to steam for something that happens often/only in the garage like closing the unlock popup
		MelriLor.Core.Storage.KeyValueStorage.SaveToSteamCloud();

		UpdateLeaderboardInfoUI();

		UpdateReplayKitUI();

		UpdateNativeAds();

		//Check on the last refresh time of PCubed messages.
		if (PCubedMessageReceiver.Instance.ShouldRefreshMessages())
		{
			PCubedMessageReceiver.Instance.RefreshMessages(false);
		}

		//Hook up event to alias change.
		UserAlias.UserAliasChangedEvent += OnAliasChanged;
		// Each handler added here is removed in OnDisable; without that, every re-enable would add
		// another copy and each event would fire it again.
		LeaderboardManager.LeaderboardUpdatedEvent += OnLeaderboardUpdated;
		LeaderboardManager.LeaderboardExpiredEvent += OnLeaderboardExpired;

		// because the entire Hub is de/activated with the game scene it's enabled beyond the garage
		// it's a wee bit unwieldy to track when it gets shown/hidden, so let's just use the screen's
		// enable/disable life cycle
		NativeAdManager.CampaignReady += UpdateNativeAds;
		NativeAdManager.CampaignExpired += UpdateNativeAds;
	}

	public void OnDisable()
	{
		UserAlias.UserAliasChangedEvent -= OnAliasChanged;
		LeaderboardManager.LeaderboardUpdatedEvent -= OnLeaderboardUpdated;
		LeaderboardManager.LeaderboardExpiredEvent -= OnLeaderboardExpired;

		// see comment in OnEnable
		NativeAdManager.CampaignReady -= UpdateNativeAds;
		NativeAdManager.CampaignExpired -= UpdateNativeAds;
	}

	public override void OnBeginTransitionIn()
	{
		base.OnBeginTransitionIn();

		if(PlayCustomAnimation)
			GetComponent<Animator>().Play("GarageScreen_enter", 0, 0.0f);
		else
			GetComponent<Animator>().Play("GarageScreen_idle", 0, 0.0f);

		// A false value only suppresses the enter animation for one transition, since it is reset
		// to true straight after.
		PlayCustomAnimation = true;
	}

	public override void OnTransitionInFinished()
	{
		base.OnTransitionInFinished();

		//Before the name entry screen. It was opening the login popup.
		bool isFirstTimeUser = NUFManager.Instance.State == NUFManager.NUFState.NameEntry;

		//Check for client out of date.
		if(IsClientOutOfDate())
		{
			ProcessOutOfDateClient();
		}
		//If there's a conflict, show the conflict screen.
		else if(CloudSaveManager.Instance.HasConflict && !AdvertisingManager.Instance.KiipPopupActive && !isFirstTimeUser)
		{
			CloudSaveManager.Instance.ShowConflictPopup();
		}
		//If we've come back from the Rage Quit screen and are now wanting to log in.
		else if(Profile.PlayerProfile.GameSettings.LaunchFacebookLogin)
		{
			//Can't start a Facebook login if we have a cloud save conflict.. show that instead!
			if(CloudSaveManager.Instance.HasConflict)
				CloudSaveManager.Instance.ShowConflictPopup();
			else
			{
				Profile.PlayerProfile.GameSettings.LaunchFacebookLogin = false;
				FRPCubedManager.Instance.SignInWithFacebook();
			}
		}
		//If the active leaderboard expired, emit a warning and show the scores.
		else if(LeaderboardManager.Instance.ShouldShowLeaderboardExpiredPopup && !AdvertisingManager.Instance.KiipPopupActive)
		{
			LeaderboardManager.Instance.ShowLeaderboardExpiredPopup();
		}
		//Show Kiip rewards.
		else if(AdvertisingManager.Instance.ShouldShowKiipReward())
		{
			AdvertisingManager.Instance.ShowKiipReward();
		}

		//Sync save data.
		if(CloudSaveManager.Instance.HasConflict == false)
		{
			MelriLor.PCubed.Services.CloudSaveService service = MelriLor.PCubed.CoreObjectManager.ServiceManager.GetService<MelriLor.PCubed.Services.CloudSaveService>();
			if(service != null)
			{
				service.Synchronise();
			}
		}
	}

	public bool IsClientOutOfDate()
	{
		//Check for PCubed Version Status.
		return FRPCubedManager.Instance.ClientOutOfDate && (PopupManager.Instance.HasSeenClientOutOfDateError == false);
	}

	public void ProcessOutOfDateClient()
	{
		// The flag stores whether the error was shown, so a popup that failed to open is tried
		// again on the next check.
		PopupManager.Instance.HasSeenClientOutOfDateError = PopupManager.Instance.ShowError(MelriLor.PCubed.Error.OldAppVersion, null);
	}


	private void OnLeaderboardUpdated()
	{
		UpdateLeaderboardInfoUI();
	}

	public void OnLeaderboardExpired()
	{
		if(LeaderboardManager.Instance.ShouldShowLeaderboardExpiredPopup && !AdvertisingManager.Instance.KiipPopupActive)
		{
			LeaderboardManager.Instance.ShowLeaderboardExpiredPopup();
		}
	}
	
	private void OnAliasChanged()
	{
		//We need to update the ghost text with the new alias.
		UpdateLeaderboardInfoUI(true);
	}

	protected override void Update()
	{
		base.Update();

		//Hide the loading wheel once the refresh has timed out. Only if already showing.
		if(LoadingWheel != null && LoadingWheel.activeInHierarchy && m_refreshTimeout.HasExpired())
		{
			LeaderboardUIHelper.ShowLeaderboardLoadingWheel(LoadingWheel, false);

			//Check leaderboard info.
			if(LeaderboardManager.Instance.HasLeaderboardData == false)
			{
				//We've failed to refresh the leaderboard.
				LeaderboardUIHelper.ChangeNextTierInfoText(NextTierInfo, UILocalise.GetLocalizedString("ID_LB_REFRESH_FAILED"));

				//Show the tier info.
				if(NextTierInfo != null)
				{
					NextTierInfo.gameObject.SetActive(true);
				}
			}
		}
	}

	public void UpdateLeaderboardInfoUI(bool forceNameRefresh = false)
	{
		bool isRefreshing = false;
		bool playerEntryVisible = true;
		bool nextTierVisible = true;
		bool tierInfoButtonVisible = true;

		//Work out the state of the info.
		if(MelriLor.Core.NetworkState.CurrentState == MelriLor.Core.NetworkState.Status.Offline)
		{
			playerEntryVisible = false;		//no personal ranking
			nextTierVisible = true;			//no idea where we're positioned
			tierInfoButtonVisible = false;	//offline, no leaderboard screen
		}
		else if(!LeaderboardManager.Instance.HasValidLeaderboard)
		{
			//This is a failure case.
			playerEntryVisible = false;
			nextTierVisible = true;
			tierInfoButtonVisible = false;
		}
		else if(LeaderboardManager.Instance.HasLeaderboardExpired)
		{
			//Just show the results screen.
			playerEntryVisible = false;
			nextTierVisible = true;
			tierInfoButtonVisible = false;
		}
		else if(LeaderboardManager.Instance.IsLeaderboardRefreshing)
		{
			// Refreshing is the only state that shows the loading wheel and hides the next tier
			// info.
			isRefreshing = true;
			playerEntryVisible = false;
			nextTierVisible = false;
			tierInfoButtonVisible = false;
		}
		//Player has a score recorded on this board.
		else if(LeaderboardManager.Instance.IsPlayerOnCurrentLeaderboard)
		{
			playerEntryVisible = true;
			nextTierVisible = true;
			tierInfoButtonVisible = true;
		}
		//Player has no score recorded on this board, show the next prize tier.
		else
		{
			playerEntryVisible = false;
			nextTierVisible = true;
			tierInfoButtonVisible = true;
		}

		//The loading wheel.
		LeaderboardUIHelper.ShowLeaderboardLoadingWheel(LoadingWheel, isRefreshing);

		//Show the player's current entry.
		LeaderboardManager mgr = LeaderboardManager.Instance;
		UILeaderBoardEntry entry = PlayerEntry.GetComponent<UILeaderBoardEntry>();
		entry.Show(playerEntryVisible);

		if(playerEntryVisible)
		{
			entry.UpdateInfo(mgr.PlayersRank , Profile.PlayerProfile.PCubed.Alias, mgr.PlayersScore);
		}

		//Show the tier that we're going to get next.
		if(nextTierVisible)
		{
			LeaderboardUIHelper.UpdateNextTierInfo(NextTierInfo, NextRankIcon);
		}

		//Set active states.
		if(NextTierInfo != null)
		{
			NextTierInfo.gameObject.SetActive(nextTierVisible);
		}

		if(TierInfo != null)
		{
			TierInfo.gameObject.SetActive(tierInfoButtonVisible);
		}

		//Update refresh times.
		m_refreshTimeout.SaveTime();
		m_refreshTimeout.SetTimeout(GarageLeaderboardRefreshTimeout);
	}

	void UpdateReplayKitUI()
	{
		if(ReplayKitButton != null)
		{
			bool replaykitAvailable = ScreenRecorder.Instance.ReplayKitAvailable();
			ReplayKitButton.SetActive(replaykitAvailable);

			if(replaykitAvailable)
			{
				ReplayKitButton.GetComponent<UnityEngine.UI.Toggle>().isOn = ScreenRecorder.Instance.ReplayKitEnabled();
			}
		}
	}

	void UpdateNativeAds()
	{
		UINativeAdPopulator populator = GetComponent<UINativeAdPopulator>();
		if(populator != null)
		{
			populator.Populate(NativeAdLocation.Garage);
		}
	}

	public void _TransitionToNext()
	{
		TransitionToMissions();
	}

	void TransitionToMissions()
	{
		UIController.Instance.SetPreviousSelection(null);
        HangarController.Instance.EnterPowerUps();
        // The input shield goes up before the transition starts so no second button press lands
        // during it.
        InputShield.Instance.Enable();

        UIController.Transitioner.Transition(
            UITransitioner.TransitionType.Forward, this, UIController.MissionScreen);
	}

	public void _TransitionToSettings()
	{
		UIController.Instance.SetPreviousSelection(null);
        HangarController.Instance.EnterSettings();
        InputShield.Instance.Enable();

        UIController.Transitioner.Transition(
            UITransitioner.TransitionType.Forward, this, UIController.SettingsScreen);
	}

	public void _TransitionToInbox()
	{
		UIController.Instance.SetPreviousSelection(null);
        HangarController.Instance.EnterInbox();
        InputShield.Instance.Enable();

        UIController.Transitioner.Transition(
            UITransitioner.TransitionType.Forward, this, UIController.InboxScreen);
	}

    public void _TransitionToAchievements()
    {
		UIController.Instance.SetPreviousSelection(null);
        AchievementsManager.Instance.ShowAchievementsUI();
    }

    public void _TransitionToSkins()
    {
        UIController.Instance.SetPreviousSelection(null);
        HangarController.Instance.EnterSkins();
        InputShield.Instance.Enable();

        UIController.Transitioner.Transition(
            UITransitioner.TransitionType.Forward, this, UIController.SkinsScreen);
    }

	public void _TransitionToLeaderboard()
	{
		UIController.Instance.SetPreviousSelection(null);

		//Check that we're online.
		if(!MelriLor.Core.NetworkState.IsOnline)
		{
			PopupManager.Instance.ShowError(PCubedErrorType.OnlineRequired, null);
			return;
		}

		//Check to see if the leaderboard is still valid. 
		if(LeaderboardManager.Instance.HasLeaderboardExpired)
		{
			PopupManager.Instance.OpenPopup<UILeaderboardExpiredPopup>(false);
			return;
		}

		//Otherwise show.
		HangarController.Instance.EnterLeaderboard();
		InputShield.Instance.Enable();

		UIController.Transitioner.Transition(
					UITransitioner.TransitionType.Forward, this, UIController.LeaderBoardScreen);
	}

	public void _TransitionToLeaderboardTiers()
	{
		UIController.Instance.SetPreviousSelection(null);

		//Check that we're online.
		if(!MelriLor.Core.NetworkState.IsOnline)
		{
			PopupManager.Instance.ShowError(PCubedErrorType.OnlineRequired, null);
			return;
		}

		//Can still show this without recent leaderboard data.
		HangarController.Instance.EnterLeaderboard();
		InputShield.Instance.Enable();

		UIController.Transitioner.Transition(
					UITransitioner.TransitionType.Forward, this, UIController.PrizeTierScreen);
	}

	public void _OnToggle_ToggleReplayRecordingEnabled(bool enabled)
	{
		if(Profile.PlayerProfile.GameSettings.ReplayKitUpsellAccepted)
		{
			ScreenRecorder.Instance.ToggleRecordingEnabled(enabled);
		}
		else
		{
			// Without an accepted upsell, turning recording on opens the upsell instead, and
			// turning it off does nothing.
			if(enabled)
			{
				PopupManager.Instance.OpenPopup<ReplayKitUpsellPopup>(false);
				// Resets the toggle to the recorder's real state, since recording was not turned
				// on.
				UpdateReplayKitUI();
			}
		}
	}

	public void _OnAdPressed()
	{
		UIController.Instance.SetPreviousSelection(null);
	}

	public void _Quit()
	{
		PopupManager.Instance.OpenPopup<QuitConfirmationPopup>(true);
	}
}
