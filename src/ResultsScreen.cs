using System.Collections.Generic;
using MelriLor.Core;
using Profile;
using UnityEngine;

// After the run: the run is paid out, then its phases play one after the other on the screen's own Animator
// (each state's ResultPhaseStateBehaviour plays its phase and, when done, moves the "Phase" parameter on).
public class ResultsScreen : UIScreen
{
    public enum Phase
    {
        Distance,
        Coins,
        Shards,
        Experience,
        NextUnlock,
        Summary,
    }

    public const string PhaseParameter = "Phase";

    [SerializeField]
    private ResultsDistancePhase m_distancePhase;
    [SerializeField]
    private ResultsCurrencyPhase m_coinsPhase;
    [SerializeField]
    private ResultsCurrencyShardPhase m_shardsPhase;
    [SerializeField]
    private ExperienceBar m_experienceBar;
    [SerializeField]
    private ResultsNextUnlockPhase m_nextUnlockPhase;
    [SerializeField]
    private GameObject m_summaryButtons;
    [SerializeField]
    private float m_countUpDuration = 1.5f;

    private int m_levelsGained;

    private Phase m_currentPhase;

    protected override void Awake()
    {
        base.Awake();
        InitialiseButtonSFX();
    }

    public override void OnBeginTransitionIn()
    {
        PayOutRun();
        base.OnBeginTransitionIn();
        GetComponent<Animator>().SetInteger(PhaseParameter, (int)Phase.Distance);
    }

    public void PlayPhase(Phase phase)
    {
        m_currentPhase = phase;

        switch (phase)
        {
            case Phase.Distance:
                m_distancePhase.Group.alpha = 1f;
                m_distancePhase.Play();
                break;
            case Phase.Coins:
                m_coinsPhase.Group.alpha = 1f;
                if (m_coinsPhase.EarnedMoreThanZero)
                {
                    m_coinsPhase.Play();
                }
                break;
            case Phase.Shards:
                m_shardsPhase.Group.alpha = 1f;
                if (m_shardsPhase.EarnedMoreThanZero)
                {
                    m_shardsPhase.Play();
                }
                break;
            case Phase.Experience:
                m_experienceBar.Play();
                if (m_levelsGained > 0)
                {
                    Singleton<AudioManager>.Instance.PlayManagedSFX(Singleton<FRAudioLibrary>.Instance.LevelUp);
                }
                break;
            case Phase.NextUnlock:
                m_nextUnlockPhase.Play();
                break;
            case Phase.Summary:
                m_summaryButtons.SetActive(true);
                break;
        }
    }

    public void IncrementPhase(Phase phase)
    {
        if (phase < Phase.Summary)
        {
            GetComponent<Animator>().SetInteger(PhaseParameter, (int)phase + 1);
        }
    }

    // Shows every result at once.
    public void _Skip()
    {
        if (m_currentPhase == Phase.Summary)
        {
            return;
        }

        m_distancePhase.Stop();
        m_distancePhase.ShowSummary();
        m_distancePhase.Group.alpha = 1f;
        if (m_coinsPhase.EarnedMoreThanZero)
        {
            m_coinsPhase.Stop();
            m_coinsPhase.ShowSummary();
        }
        m_coinsPhase.Group.alpha = 1f;
        if (m_shardsPhase.EarnedMoreThanZero)
        {
            m_shardsPhase.Stop();
            m_shardsPhase.ShowSummary();  // none earned: the player's total PayOutRun showed stays, as the phase leaves it
        }
        m_shardsPhase.Group.alpha = 1f;
        Singleton<AudioManager>.Instance.StopManagedSFX(Singleton<FRAudioLibrary>.Instance.CoinCounting, false);  // the counts stopped before reaching 0
        m_experienceBar.Play(false);
        m_nextUnlockPhase.Play();

        GetComponent<Animator>().SetInteger(PhaseParameter, (int)Phase.Summary);
    }

    public void _Continue()
    {
        Singleton<AudioManager>.Instance.PlayManagedSFX(Singleton<FRAudioLibrary>.Instance.Continue);
        UIController.Instance.SetPreviousSelection(null);
        UIController.Instance.ReturnToHangar();

        UIScreen next = Singleton<AdvertisingManager>.Instance.IsAdReady ? (UIScreen)UIController.InterstitialAdScreen : UIController.GarageScreen;
        UIController.Transitioner.Transition(UITransitioner.TransitionType.Forward, this, next);
    }

    public void _ShowLeaderboard()
    {
        if (!NetworkState.IsOnline)
        {
            Singleton<PopupManager>.Instance.ShowError(PCubedErrorType.OnlineRequired);
            return;
        }

        UIController.Instance.SetPreviousSelection(null);
        UIController.Instance.ReturnToHangar();
        HangarController.Instance.EnterLeaderboard();

        UIController.LeaderBoardScreen.IsComingFromResults = true;
        UIController.Transitioner.Transition(UITransitioner.TransitionType.Forward, this, UIController.LeaderBoardScreen);
    }

    // Credits the run's coins, shards and experience to the profile and sets up the phases to show them.
    private void PayOutRun()
    {
        RunStatTracker tracker = Game.Instance.RunStatTracker;
        LevelUpManager levels = Singleton<LevelUpManager>.Instance;

        int distance = tracker.BestDistanceThisPlayThrough;
        int coins = (int)tracker.SoftCurrencyAccumulated;
        int shards = (int)tracker.HardCurrencyAccumulated;
        int startLevel = PlayerProfile.Experience.CurrentLevel;
        int startExperience = PlayerProfile.Experience.Experience;
        int experience = LevelUpManager.ConvertDistanceToExperience((int)tracker.TotalDistanceTravelled);

        m_distancePhase.Reset();
        m_coinsPhase.Reset();
        m_shardsPhase.Reset();
        m_nextUnlockPhase.Reset();
        m_summaryButtons.SetActive(false);

        m_distancePhase.Initialise(distance, tracker.GreatestDistance, m_countUpDuration);

        levels.AddExperience(experience);
        m_levelsGained = PlayerProfile.Experience.CurrentLevel - startLevel;
        m_experienceBar.InitialiseAnimation(startLevel, startExperience, experience, m_levelsGained, m_countUpDuration);

        for (int level = startLevel + 1; level <= PlayerProfile.Experience.CurrentLevel; ++level)
        {
            Singleton<RewardHandler>.Instance.ActivateRewards(levels.GetRewardsFromLevel(level), false, false, false, true, "levelup");
        }

        m_coinsPhase.CurrencyHUD.text = PlayerProfile.SoftCurrency.Current.ToString();
        m_coinsPhase.PremiumHUD.text = PlayerProfile.HardCurrency.Current.ToString();
        m_coinsPhase.Initialise(coins, m_countUpDuration, Singleton<PremiumManager>.Instance.CoinDoublerActive);
        m_shardsPhase.ShardHUD.text = PlayerProfile.HardCurrency.Current.ToString();
        m_shardsPhase.Initialise(shards, m_countUpDuration);

        PlayerProfile.SoftCurrency.Increase(coins, ProfileCurrency.ChangeType.Awarded);
        PlayerProfile.HardCurrency.Increase(shards, ProfileCurrency.ChangeType.Awarded);

        bool newBest = distance > PlayerProfile.GameStatistics.GreatestDistance;
        if (newBest)
        {
            PlayerProfile.GameStatistics.SetGreatestDistance(distance);
        }
        PlayerProfile.GameStatistics.HighScoreSet(newBest);

        int nextLevel = PlayerProfile.Experience.CurrentLevel + 1;
        if (levels.PlayerAtMaxLevel)
        {
            m_nextUnlockPhase.InitialiseMaxLevel();
        }
        else
        {
            m_nextUnlockPhase.Initialise(levels.GetRewardsFromLevel(nextLevel), nextLevel);
        }

        PlayerProfile.Save();
        tracker.UpdateCompletedRuns();

        if (GameEventManager.Instance.EnteredResultsScreen != null)
        {
            GameEventManager.Instance.EnteredResultsScreen();
        }
    }
}
