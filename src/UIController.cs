using UnityEngine;

public class UIController : MonoBehaviour
{
    protected static UIController s_instance;

    [SerializeField]
    private Animator m_animator;
    [SerializeField]
    private UITransitioner m_transitioner;
    [SerializeField]
    private GarageHud m_hud;
    [SerializeField]
    private CanvasOverlay m_overlay;

    [SerializeField]
    private GarageScreen m_garageScreen;
    [SerializeField]
    private MissionScreen m_missionScreen;
    [SerializeField]
    private SkinsScreen m_skinsScreen;
    [SerializeField]
    private PowerUpsScreen m_powerUpsScreen;
    [SerializeField]
    private PerksScreen m_perksScreen;
    [SerializeField]
    private RunScreen m_runScreen;
    [SerializeField]
    private ResultsScreen m_resultsScreen;
    [SerializeField]
    private InterstitialAdScreen m_interstitialAdScreen;
    [SerializeField]
    private SettingsScreen m_settingsScreen;
    [SerializeField]
    private CreditsScreen m_creditsScreen;
    [SerializeField]
    private InboxScreen m_inboxScreen;
    [SerializeField]
    private LeaderboardScreen m_leaderboardScreen;
    [SerializeField]
    private PrizeTierScreen m_prizeTierScreen;

    public static UIController Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = FindObjectOfType(typeof(UIController)) as UIController;
            }
            return s_instance;
        }
    }

    public Animator Animator { get { return m_animator; } }
    public UITransitioner Transitioner { get { return m_transitioner; } }
    public GarageHud HUD { get { return m_hud; } }
    public CanvasOverlay Overlay { get { return m_overlay; } }

    public GarageScreen GarageScreen { get { return m_garageScreen; } }
    public MissionScreen MissionScreen { get { return m_missionScreen; } }
    public SkinsScreen SkinsScreen { get { return m_skinsScreen; } }
    public PowerUpsScreen PowerUpsScreen { get { return m_powerUpsScreen; } }
    public PerksScreen PerksScreen { get { return m_perksScreen; } }
    public RunScreen RunScreen { get { return m_runScreen; } }
    public ResultsScreen ResultsScreen { get { return m_resultsScreen; } }
    public InterstitialAdScreen InterstitialAdScreen { get { return m_interstitialAdScreen; } }
    public SettingsScreen SettingsScreen { get { return m_settingsScreen; } }
    public CreditsScreen CreditsScreen { get { return m_creditsScreen; } }
    public InboxScreen InboxScreen { get { return m_inboxScreen; } }
    public LeaderboardScreen LeaderBoardScreen { get { return m_leaderboardScreen; } }
    public PrizeTierScreen PrizeTierScreen { get { return m_prizeTierScreen; } }

    void Awake()
    {
        if (s_instance == null)
        {
            s_instance = this;
        }

        if (m_animator == null)
        {
            m_animator = GetComponent<Animator>();
        }
    }

    void OnDestroy()
    {
        if (s_instance == this)
        {
            s_instance = null;
        }
    }

    public void SetTrigger(string trigger)
    {
        m_animator.SetTrigger(trigger);
    }

    // The screen being left forgets (or remembers) what was selected on it.
    public void SetPreviousSelection(GameObject selection)
    {
        if (m_transitioner.CurrentScreen != null)
        {
            m_transitioner.CurrentScreen.PreviousSelection = selection;
        }
    }

    public void ShowGarageHud()
    {
        m_hud.gameObject.SetActive(true);
    }

    public void HideGarageHud()
    {
        m_hud.gameObject.SetActive(false);
    }

    // Leaves the run for the hangar: the game, the hangar camera and the UI flow go back to the garage.
    public void ReturnToHangar()
    {
        Game.Instance.SetState(Game.GameState.Hangar);
        HangarController.Instance.EnterHangar();
        SetTrigger("Garage");
    }
}
