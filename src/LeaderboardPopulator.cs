/*
 * Drives a leaderboard panel from LeaderboardManager's state. On enable it subscribes to the
 * manager's update and expiry events, asks for a refresh when the manager allows one, and redraws.
 * Each redraw chooses an offline, loading or populated view, and rebuilds entries through
 * LeaderboardUIHelper only when the manager's update counter has moved or the alias changed. Each
 * redraw also restarts a ten-second timer, which lets Update stop the loading wheel and show a
 * failure text if no data has arrived.
 */
using MelriLor.Core;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardPopulator : MonoBehaviour
{
    public GameObject LoadingWheel;
    public GameObject LeaderboardContent;
    public GameObject DefaultEntryUITemplate;
    public GameObject PlayerEntryUITemplate;
    public GameObject NextTierInfo;
    public UIRankIcon NextRankIcon;
    public UITopLeaderBoardEntry TopPlayer;

    private const int MaxDisplayEntries = 4;
    private const float LeaderboardRefreshTimeout = 10.0f;

    private Timeout m_refreshTimeout;
    /// <summary>
    /// This starts at -1 while the manager's counter starts at 0, so the first redraw always
    /// rebuilds the entries.
    /// </summary>
    private int m_lastLeaderboardUpdateId = -1;

    public void Awake()
    {
        m_refreshTimeout = new Timeout(0.0f);
        UserAlias.UserAliasChangedEvent += OnAliasChanged;
    }

    public void OnEnable()
    {
        LeaderboardManager.LeaderboardUpdatedEvent += OnLeaderboardUpdated;
        // Expiry routes to the same redraw, so the panel can switch to its expired text without
        // new data.
        LeaderboardManager.LeaderboardExpiredEvent += OnLeaderboardUpdated;

        if (Singleton<LeaderboardManager>.Instance.ShouldRefreshLeaderboard())
        {
            Singleton<LeaderboardManager>.Instance.RefreshLeaderboard(false);
        }

        UpdateUIState();
    }

    public void OnDisable()
    {
        LeaderboardManager.LeaderboardUpdatedEvent -= OnLeaderboardUpdated;
        LeaderboardManager.LeaderboardExpiredEvent -= OnLeaderboardUpdated;
    }

    public void Update()
    {
        // This fires once ten seconds have passed since the last UpdateUIState with the wheel
        // still showing; the wheel is then hidden whatever the manager's state.
        if (LoadingWheel != null && LoadingWheel.activeInHierarchy && m_refreshTimeout.HasExpired())
        {
            LeaderboardUIHelper.ShowLeaderboardLoadingWheel(LoadingWheel, false);

            if (!Singleton<LeaderboardManager>.Instance.HasLeaderboardData)
            {
                LeaderboardUIHelper.ChangeNextTierInfoText(NextTierInfo, UILocalise.GetLocalizedString("ID_LB_REFRESH_FAILED"));

                if (NextTierInfo != null)
                {
                    NextTierInfo.gameObject.SetActive(true);
                }
            }
        }
    }

    private void OnLeaderboardUpdated()
    {
        UpdateUIState();
    }

    private void OnAliasChanged()
    {
        UpdateUIState( true );
    }

    public void UnloadResources()
    {
        TopPlayer.UnloadResources();        
    }

    public void UpdateUIState(bool userNameRefresh = false)
    {
        if (!NetworkState.IsOnline)
        {
            ToggleOfflineState();
            return;
        }

        LeaderboardManager leaderboardManager = Singleton<LeaderboardManager>.Instance;

        bool hasLeaderboard = leaderboardManager.HasValidLeaderboard;
        bool isLeaderboardRefreshing = leaderboardManager.IsLeaderboardRefreshing;
        // Data counts as present only once reward tiers are also ready, since the next-tier text
        // reads them.
        bool hasLeaderboardData = leaderboardManager.HasLeaderboardData && Singleton<RewardTierManager>.Instance.RewardTiersReady;
        bool forceUIRefesh = m_lastLeaderboardUpdateId != leaderboardManager.LastLeaderboardUpdateId;

        m_lastLeaderboardUpdateId = leaderboardManager.LastLeaderboardUpdateId;

        m_refreshTimeout.SaveTime();
        m_refreshTimeout.SetTimeout(LeaderboardRefreshTimeout);

        // For example, a valid board with data that is mid-request still shows the wheel, while
        // its existing entries stay visible.
        bool showLeaderboardLoadingWheel = !hasLeaderboard || !hasLeaderboardData || isLeaderboardRefreshing;
        LeaderboardUIHelper.ShowLeaderboardLoadingWheel(LoadingWheel, showLeaderboardLoadingWheel);

        this.ShowLeaderboardInfo(hasLeaderboardData, forceUIRefesh || userNameRefresh);
        this.ShowTopPlayerInfo(hasLeaderboardData, forceUIRefesh || userNameRefresh);
    }

    private void ToggleOfflineState()
    {
        LeaderboardUIHelper.ShowLeaderboardLoadingWheel(LoadingWheel, false);
        ShowTopPlayerInfo(false, false);
        ShowLeaderboardInfo(false, false);

        LeaderboardUIHelper.UpdateNextTierInfo(NextTierInfo, NextRankIcon);
        // NextTierInfo is re-activated after ShowLeaderboardInfo(false) hid it, so the offline
        // text set just above stays on screen.
        NextTierInfo.gameObject.SetActive( true );
        
        ShowMoreInfoButton(false);
    }

    private void ShowTopPlayerInfo(bool show, bool update)
    {
        if (update)
        {
            LeaderboardUIHelper.UpdateTopPlayerInfo(TopPlayer);
        }

        TopPlayer.Show(show);
    }

    private void ShowLeaderboardInfo(bool show, bool update)
    {
        if (update)
        {
            LeaderboardUIHelper.UpdateLeaderboardInfo(
                LeaderboardContent,
                DefaultEntryUITemplate,
                PlayerEntryUITemplate,
                MaxDisplayEntries
            );
            LeaderboardUIHelper.UpdateNextTierInfo(NextTierInfo, NextRankIcon);
        }

        // Toggle the showing/hiding of the LTE entries
        for (int count = 0; count < LeaderboardContent.transform.childCount; count++)
        {
            LeaderboardContent.transform.GetChild(count).gameObject.SetActive(show);
        }

        NextTierInfo.gameObject.SetActive(show);
        ShowMoreInfoButton(show);
    }

    private void ShowMoreInfoButton(bool show)
    {
        Button moreInfoButton = NextTierInfo.GetComponentInChildren<Button>();
        if (moreInfoButton != null)
        {
            moreInfoButton.gameObject.SetActive(show);
        }
    }
}
