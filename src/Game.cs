/*
 * Drives the top-level flow of a session through a small state machine of Intro/Hangar, FreshRun,
 * InitialisingRun, Run and Crash. Scene references set in the inspector are exposed through
 * read-only properties and a lazily found static Instance, so other code reaches the ship, level
 * generator, UI and managers through it. SetState is the single entry point: it runs a per-state
 * setup method, records the new state and then raises GameEventManager.StateChanged. Update drives
 * the two timed transitions: InitialisingRun becomes Run once the first section has loaded, and
 * Crash waits out a delay before the results screen or retry popup opens.
 */
using UnityEngine;

public class Game : MonoBehaviour
{
    protected static Game s_instance;

	[SerializeField]
	private Ship m_ship = null;

	[SerializeField]
	private GameObject m_level = null;

    [SerializeField]
    private RunStatTracker m_runStatTracker = null;

    [SerializeField]
    private LevelGenerator m_levelGenerator = null;

	[SerializeField]
	private Pursuer m_pursuer = null;

    [SerializeField]
    private RelativeOrigin m_relativeOrigin = null;
    [SerializeField]
    private RunCameraModeController m_runCameraController = null;

    [SerializeField]
    private LightingSelector m_lightingSelector = null;

    [SerializeField]
    private WorldLighting m_worldLighting = null;

	[SerializeField]
	private HangarController m_hangar = null;

	[SerializeField]
	private UIController m_interfaceController = null;

	[SerializeField]
	private GraphicsManager m_graphicsManager = null;

	[SerializeField]
	private ProFlareBatch m_proflareBatch = null;

	[SerializeField]
	private MarkerManager m_markerManager = null;

    [SerializeField]
    private GhostManager m_ghostManager = null;

	[SerializeField]
	private VRManager m_vrManager = null;

    /// <summary>
    /// Index 0 is the hangar camera used without VR and index 1 the one used with VR, so
    /// OnVRSettingsChangedInHangar needs both entries.
    /// </summary>
    [SerializeField]
    private GameObject[] m_HangarCameras = null;

	[SerializeField]
	private RetryScreen m_retryScreen = null;

	/// <summary>
	/// Seconds to wait after a crash before leaving for the next screen; screen or module input
	/// ends the wait early.
	/// </summary>
	[SerializeField]
	private float m_crashDelay = 3.5f;
    
	public enum GameState
	{
		None,

        Intro,

		Hangar,

		FreshRun,
		InitialisingRun,

		Run,

		Crash,
	};
	private GameState m_state;
	/// <summary>
	/// Set on entering Crash when a UI controller exists, and cleared once the post-crash screen
	/// opens, so UpdateCrashDelay acts once per crash.
	/// </summary>
	private bool m_updateCrashDelay;
	/// <summary>
	/// Seconds since the crash, reset to zero in SetShipCrashedState.
	/// </summary>
	private float m_timeAccum;
    /// <summary>
    /// While a state's setup method runs, any nested SetState call is ignored.
    /// </summary>
    private bool m_changingStates;

    /// <summary>
    /// Finds the Game in the scene on first access and caches it; if there is none it logs an error
    /// and returns null, and the search runs again on the next access.
    /// </summary>
    public static Game Instance
    {
        get {
            if( s_instance == null ) {
                s_instance = FindObjectOfType( typeof( Game ) ) as Game;
                if( s_instance == null ) {
                    MelriLor.Core.Log.Error( "An instance of " + typeof( Game ) +
                          " is needed in the scene, but there is none." );
                }
            }
            return s_instance;
        }
    }

    public Ship Ship
	{
		get { return m_ship; }
	}
	public GameObject Level
	{
		get { return m_level; }
	}
	public RunStatTracker RunStatTracker
	{
		get { return m_runStatTracker; }
	}
	public LevelGenerator LevelGenerator
	{
		get { return m_levelGenerator; }
	}
	public Pursuer Pursuer
	{
		get { return m_pursuer; }
	}
    public RelativeOrigin RelativeOrigin
    {
        get { return m_relativeOrigin; }
    }
    /// <summary>
    /// Reads through the mode controller, so m_runCameraController must be assigned.
    /// </summary>
    public RunCamera RunCamera
    {
        get { return m_runCameraController.runCamera; }
    }

	public LightingSelector LightingSelector
    {
        get { return m_lightingSelector; }
    }
	public WorldLighting WorldLighting
	{
		get { return m_worldLighting; }
	}
	public HangarController HangarController
	{
		get { return m_hangar; }
	}
	public UIController UIController
	{
		get { return m_interfaceController; }
	}
    public GameState State
	{
		get { return m_state; }
	}

    public ProFlareBatch ProFlareBatch
    {
        get { return m_proflareBatch; }
    }

    public MarkerManager MarkerManager
    {
        get { return m_markerManager; }
    }

    public GhostManager GhostManager
    {
        get { return m_ghostManager; }
    }

	public VRManager VRManager
	{
		get { return m_vrManager; }
	}

	public RunCameraModeController RunCameraController
	{
		get { return m_runCameraController; }
	}

	/// <summary>
	/// Reparenting in Awake puts the run objects under the level object before Start chooses the
	/// first state.
	/// </summary>
	private void Awake()
    {
        ReOrganiseHierarchy();

        MelriLor.Core.Singleton<SaleManager>.Instance.Touch();
    }

    /// <summary>
    /// Chooses the starting state from the UI animator's current layer-0 state: "Garage" enters
    /// Hangar and shows the garage screen, "RunEnter" goes straight to InitialisingRun, and
    /// anything else enters Intro. Without a UI controller no state is set and it stays None.
    /// </summary>
    private void Start()
    {
		MelriLor.Core.Singleton<AudioManager>.Instance.MusicGroup.SetDefaultTrack();
        
        if (m_interfaceController != null)
        {
            if (m_interfaceController.Animator.GetCurrentAnimatorStateInfo(0).IsName("Garage"))
            {
                SetState(GameState.Hangar);

                m_hangar.Animator.Play("Hangar");

                UIController.Instance.Transitioner.Transition(UITransitioner.TransitionType.Forward, null, UIController.Instance.GarageScreen);
            }
            else if (m_interfaceController.Animator.GetCurrentAnimatorStateInfo(0).IsName("RunEnter"))
            {
                SetState(GameState.InitialisingRun);
            }
            else
            {
                SetState(GameState.Intro);
            }
		}

		m_lightingSelector.SetHangarLighting();

		MelriLor.Core.Singleton<AchievementsManager>.Instance.Initialise();

		// Later VR toggles switch the hangar cameras; the handler ignores changes outside the
		// Hangar state.
		VRManager.RegisterForVRSettingsChanges(OnVRSettingsChangedInHangar);
	}

    

    /// <summary>
    /// Moves the run camera rig (the controller's parent), pursuer, world lighting, ship, relative
    /// origin and, when present, the level generator under m_level, then makes the relative origin
    /// follow the ship's model. A null level is logged, but the moves still run.
    /// </summary>
    private void ReOrganiseHierarchy()
    {
        if (m_level == null)
        {
            MelriLor.Core.Log.Error("Warning! Level Object is null.");
        }

        Utils.AddChild(m_level, m_runCameraController.transform.parent.gameObject);
        Utils.AddChild(m_level, m_pursuer.gameObject);
        Utils.AddChild(m_level, m_worldLighting.gameObject);
        Utils.AddChild(m_level, m_ship.gameObject);
        Utils.AddChild(m_level, m_relativeOrigin.gameObject);
        m_relativeOrigin.FollowTarget.Target = m_ship.ModelTransform;

        if (m_levelGenerator != null)
        {
            Utils.AddChild(m_level, m_levelGenerator.gameObject);
        }
    }

    /// <summary>
    /// Calls that repeat the current state are ignored. Intro and Hangar share one setup method.
    /// The new state is written only after setup returns, so it overrides what a setup method
    /// stored; Intro ends recorded as Intro although SetHangarState stores Hangar. StateChanged
    /// listeners see the final state.
    /// </summary>
    public void SetState( GameState state )
	{
        if( m_changingStates ||
            m_state == state ) {
            return;
        }
        m_changingStates = true;
        switch( state )
        {
			case GameState.Intro:
			case GameState.Hangar:
				{
					SetHangarState();
				}
				break;

			case GameState.FreshRun:
				{
					SetFreshRunState();
				}
				break;

			case GameState.InitialisingRun:
				{
					SetInitialisingRunState();
				}
				break;

			case GameState.Run:
				{
					SetRunState();
				}
				break;

			case GameState.Crash:
				{
					SetShipCrashedState();
				}
				break;

			default:
				break;
		}
		
		m_state = state;
        m_changingStates = false;
        if( GameEventManager.Instance.StateChanged != null ) {
            GameEventManager.Instance.StateChanged( m_state );
        }
	}

	/// <summary>
	/// Returns run systems to their idle form: menu music and looping machine sounds, ship in
	/// hangar mode, origin, pursuer and level generator reset and deactivated, level-up multipliers
	/// cleared, and lens flares pointed at the hangar camera.
	/// </summary>
	private void SetHangarState()
    {
        MelriLor.Core.Singleton<AudioManager>.Instance.MusicGroup.SetMenuMusicSubTrack();
        MelriLor.Core.Singleton<AudioManager>.Instance.PlayManagedSFX("SFX/UI/HarddriveLoop", true);
        MelriLor.Core.Singleton<AudioManager>.Instance.PlayManagedSFX("SFX/UI/IndustrialMachineLoop", true);

        m_ship.SetHangarState();

        m_relativeOrigin.Reset();

        m_lightingSelector.SetHangarLighting();

        m_pursuer.Reset();
        m_runCameraController.gameObject.SetActive(false);

        // Clears any skip a retry left behind, so the next build is not offset.
        m_levelGenerator.SectionsToSkip = 0;
        m_levelGenerator.Reset();
        m_levelGenerator.gameObject.SetActive(false);

        m_pursuer.gameObject.SetActive(false);
        m_markerManager.gameObject.SetActive(false);
        if (m_ghostManager)
        {
            m_ghostManager.Reset();
            m_ghostManager.gameObject.SetActive(false);
        }

        MelriLor.Core.Singleton<LevelUpManager>.Instance.ResetMultipliers();

        m_proflareBatch.GameCamera = m_hangar.Camera;
        m_proflareBatch.GameCameraTrans = null;

        UIController.Instance.Overlay.ResetCoinCounter();
        ToggleDebugObject( false );

        // Stored early so the Hangar guard in OnVRSettingsChangedInHangar passes and the matching
        // hangar camera is enabled at once.
        m_state = GameState.Hangar;
        OnVRSettingsChangedInHangar(VRManager.IsVREnabled);

        // Frees assets left unreferenced after the run objects were reset.
        Resources.UnloadUnusedAssets();
    }
    private void OnContinueHangarAfterAskingAboutVR()
    {
    }

    /// <summary>
    /// Only the stat tracker is reset here; level setup happens in SetInitialisingRunState.
    /// </summary>
    private void SetFreshRunState()
    {
        m_runStatTracker.ResetForFreshRun();
    }

    /// <summary>
    /// Serves both a new run and a retry, branching on RunStatTracker.IsRetry: a retry resets the
    /// tracker and pursuer and skips the level load, while a new run starts a LevelLoadController
    /// load. It then enables the generator, pursuer, markers and ghosts, rebuilds the level and
    /// sends the UI to the run screen with the pause button hidden until Run begins.
    /// </summary>
    private void SetInitialisingRunState()
    {
		MelriLor.Core.Singleton<AudioManager>.Instance.MusicGroup.SetRunSubTrack();
        MelriLor.Core.Singleton<AudioManager>.Instance.StopManagedSFX("SFX/UI/HarddriveLoop", false);
        MelriLor.Core.Singleton<AudioManager>.Instance.StopManagedSFX("SFX/UI/IndustrialMachineLoop", false);

        if ( m_runStatTracker.IsRetry )
        {
            m_runStatTracker.ResetForRetry();
            m_pursuer.ResetForRetry();
        }

        if ( !m_runStatTracker.IsRetry )
        {
            MelriLor.Core.Singleton<LevelLoadController>.Instance.StartLoad(false);
        }

        UIController.Instance.Transitioner.Transition(UITransitioner.TransitionType.Immediate, null, UIController.Instance.RunScreen);

        m_ship.SetPreRunState();
        m_lightingSelector.SetRunLighting();

        MelriLor.Core.Singleton<AdvertisingManager>.Instance.OnStartLevel();

        MelriLor.Core.Singleton<PerkManager>.Instance.ApplyPerkEffects();

        m_levelGenerator.gameObject.SetActive(true);

        // The pursuer stays inactive while the ghost manager is in its debug review mode.
        if( !m_ghostManager ||
          !m_ghostManager.DebugGhostReviewMode ) {
            m_pursuer.gameObject.SetActive(true);
        }

        m_markerManager.gameObject.SetActive(true);
        if (m_ghostManager)
        {
            m_ghostManager.gameObject.SetActive(true);
        }

        m_relativeOrigin.Reset();

        m_markerManager.Reset( m_runStatTracker.IsRetry );

        // A retry resets and then resumes the existing ghost run; a new run starts a fresh one.
        if (m_ghostManager)
        {
            if( m_runStatTracker.IsRetry )
            {
                m_ghostManager.ResetForRetry();
                m_ghostManager.ResumeRun();
            }
            else
            {
                m_ghostManager.StartRun();
            }
        }

        // The rebuild starts one section before the one reached: a crash in section 5 sets
        // SectionsToSkip to 4. It is set before Reset and BuildLevel.
        if ( m_runStatTracker.IsRetry )
        {
            m_levelGenerator.SectionsToSkip = m_levelGenerator.CurrentSection - 1;
        }

        m_levelGenerator.Reset();
        m_levelGenerator.BuildLevel();

        // Flares follow the main camera; on a retry the previous camera transform is kept.
        m_proflareBatch.GameCamera = Camera.main;
        if( !m_runStatTracker.IsRetry )
        {
            m_proflareBatch.GameCameraTrans = null;
        }

        // RunRetry fires only after the level has been rebuilt.
        if (m_runStatTracker.IsRetry && GameEventManager.Instance.RunRetry != null)
        {
            GameEventManager.Instance.RunRetry();
        }

        ToggleDebugObject( true );

        m_interfaceController.Overlay.ShowAllOverlay();
        m_interfaceController.RunScreen.SetRunState();

        UIController.RunScreen.HidePauseButton();
    }

    /// <summary>
    /// Reached from Update once the first section has loaded. It activates the run camera and puts
    /// the hangar, UI and ship into run mode, showing the pause button.
    /// </summary>
    private void SetRunState()
    {
        m_hangar.SetRunState();
        m_interfaceController.RunScreen.SetRunState();
        m_interfaceController.Overlay.ShowAllOverlay();
        UIController.RunScreen.ShowPauseButton();
        
        bool vrEnabled = VRManager.IsVREnabled;
		m_runCameraController.OnGameStart();
		m_runCameraController.gameObject.SetActive(true);

        m_ship.SetRunState();

        // With VR off, VRManager.PromptToUseVRSet runs as a coroutine; its callback only sets the
        // state to Run again.
        if ( !vrEnabled )
        {
            StartCoroutine(VRManager.PromptToUseVRSet(OnContinueRunAfterAskingAboutVR));
        }
    }

    private void OnContinueRunAfterAskingAboutVR()
    {
        m_state = GameState.Run;
    }

    /// <summary>
    /// Ends the run: finale music plays, stats record the crash, the pursuer is stopped and hidden,
    /// perk effects are removed, ship and camera switch to crash mode and overlays are hidden. The
    /// crash timer starts only when a UI controller exists.
    /// </summary>
    private void SetShipCrashedState()
    {
		MelriLor.Core.Singleton<AudioManager>.Instance.MusicGroup.SetFinaleSubTrack();

        Instance.RunStatTracker.OnShipCrashed();

		if (m_interfaceController != null)
		{
			m_interfaceController.RunScreen.SetCrashState();

			// Distance is added up at the moment of the crash, before any post-crash screen is
			// chosen.
			m_runStatTracker.AccumulateDistance();
			m_timeAccum = 0.0f;
			m_updateCrashDelay = true;
		}
	
		if (m_pursuer)
		{
			m_pursuer.StopFiring();
			m_pursuer.gameObject.SetActive(false);
		}

        MelriLor.Core.Singleton<PerkManager>.Instance.RemovePerkEffects();
		
		m_ship.SetCrashState();
        RunCamera.PlayDeathCamera();

        m_interfaceController.Overlay.HideAllOverlay();
        m_interfaceController.Overlay.BetweenZoneDisplay.Stop();

		if (m_ghostManager)
		{
            m_ghostManager.OnCrash();
		}

		m_state = GameState.Crash;
	}

	/// <summary>
	/// Polled each frame; only InitialisingRun and Crash have per-frame work.
	/// </summary>
	private void Update()
	{
		if (m_state == GameState.InitialisingRun)
		{
            if (m_levelGenerator.HasLoadedFirstSection)
            {
                SetState(GameState.Run);
            }
		}
		else if (m_state == GameState.Crash)
		{
			UpdateCrashDelay();
		}
	}

	/// <summary>
	/// Once the delay passes or screen or module input arrives, it saves ghost replays, stops
	/// screen recording and picks the next screen. Results are shown when the player has fewer than
	/// two games, cannot afford the retry price, or this run already was a retry; otherwise the
	/// retry popup opens. Example: 5 games, 30 hard currency, price 20 and no retry opens the
	/// popup; with only 10 currency it goes to results.
	/// </summary>
	private void UpdateCrashDelay()
	{
		if (m_updateCrashDelay)
		{
			m_timeAccum += Time.deltaTime;

			if (m_timeAccum >= m_crashDelay || Ship.Input.IsScreenDown || Ship.Input.IsModuleDown )
			{
				// Save best replay
				if ( m_ghostManager )
				{
                    // Counts as a new high score only when online and this play-through's best
                    // distance beats the stored greatest distance.
                    bool newHighscore = MelriLor.Core.NetworkState.CurrentState == MelriLor.Core.NetworkState.Status.Online && m_runStatTracker.BestDistanceThisPlayThrough > m_runStatTracker.GreatestDistance;
					m_ghostManager.SaveReplays(newHighscore);
				}

                MelriLor.Core.Singleton< ScreenRecorder >.Instance.StopRecording();

                int totalGames = Profile.PlayerProfile.GameStatistics.GameCount;
                int retryPrice = m_retryScreen.GetRetryPrice().CostAmount;
                bool showProgressScreen = totalGames < 2 || Profile.PlayerProfile.HardCurrency.Current < retryPrice;
                if (showProgressScreen || m_runStatTracker.IsRetry)
                {
                    UIController.Transitioner
                        .Transition(UITransitioner.TransitionType.Immediate,
                        UIController.RunScreen,
                        UIController.ResultsScreen);
                }
                else
                {
                    MelriLor.Core.Singleton<PopupManager>.Instance.OpenPopup<RetryScreen>(false);
                }

				// Cleared so the save and screen change happen once per crash.
				m_updateCrashDelay = false;
			}
		}
	}

    private void ToggleDebugObject( bool enable )
    {
    }

	/// <summary>
	/// Switches to the hangar camera at index 1 when VR is on and index 0 when it is off; changes
	/// that arrive outside the Hangar state are ignored.
	/// </summary>
	private void OnVRSettingsChangedInHangar( bool vrEnabled )
	{
		if( m_state != GameState.Hangar ) {
			return;
		}

		if (vrEnabled)
		{
			m_HangarCameras[0].SetActive(false);
			m_HangarCameras[1].SetActive(true);
		}
		else
		{
			m_HangarCameras[0].SetActive(true);
			m_HangarCameras[1].SetActive(false);
		}
	}
}
