/*
 * Holds the single current Leaderboard and exposes its state and scores, returning null or -1 when
 * there is no named board. Announcement messages create or update that board, then pass its
 * expiry, reward tiers and notification onward. An expiry call marks the board Expired and flags
 * the expired popup. Awake subscribes to the Leaderboard static events; each completed update
 * restarts a refresh throttle from remote config and bumps LastLeaderboardUpdateId before relaying
 * its own event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MelriLor.Core;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;
using UnityEngine;

/// <summary>
/// Manages and wraps the access to Leaderboard.cs and TournamentTimer.cs objects
/// </summary>
public class LeaderboardManager : Singleton<LeaderboardManager>
{
    private Leaderboard m_currentLeaderboard;
    private Timeout m_refreshTimeout;

    public static event Action ScorePostedEvent;
    public static event Action LeaderboardUpdatedEvent;
    public static event Action LeaderboardExpiredEvent;
    
    public bool HasValidLeaderboard
    {
        get { return m_currentLeaderboard != null && !string.IsNullOrEmpty(m_currentLeaderboard.Name); }
    }
    public bool IsLeaderboardActive
    {
        get { return HasValidLeaderboard && !m_currentLeaderboard.HasExpired; }
    }
    public bool HasLeaderboardExpired
    {
        get { return HasValidLeaderboard && m_currentLeaderboard.HasExpired; }
    }
    public bool HasLeaderboardData
    {
        // This is true only when both lists are non-null and non-empty; an empty top list alone
        // makes it false.
        get { return AllLeaderboardScores != null && AllLeaderboardScores.Count > 0 && TopLeaderboardScores != null && TopLeaderboardScores.Count > 0; }
    }
    public bool IsPlayerOnCurrentLeaderboard
    {
        get { return HasValidLeaderboard && m_currentLeaderboard.PlayersScore != null; }
    }
    public bool IsLeaderboardRefreshing
    {
        get { return HasValidLeaderboard && m_currentLeaderboard.CurrentState == Leaderboard.LeaderboardState.Requesting; }
    }
    public int LastLeaderboardUpdateId
    {
        get;
        private set;
    }
    
    public bool ShouldShowLeaderboardExpiredPopup
    {
        get;
        private set;
    }
    
    public GameMessage AnnouncementMessage
    {
        get { return HasValidLeaderboard ? m_currentLeaderboard.AnnouncementMsg : null; }
    }
    public IList<LeaderboardScore> TopLeaderboardScores
    {
        get { return HasValidLeaderboard ? m_currentLeaderboard.TopScores : null; }
    }
    public IList<LeaderboardScore> AllLeaderboardScores
    {
        get { return HasValidLeaderboard ? m_currentLeaderboard.AllScores : null; }
    }
    public int PlayersScore
    {
        // Returns Leaderboard.InvalidValue (-1) when the current user was not found in the wider
        // score list.
        get { return IsPlayerOnCurrentLeaderboard ? Utils.ToInt32(m_currentLeaderboard.PlayersScore.Score) : Leaderboard.InvalidValue; }
    }
    public int PlayersRank
    {
        get { return IsPlayerOnCurrentLeaderboard ? Utils.ToInt32(m_currentLeaderboard.PlayersScore.Rank) : Leaderboard.InvalidValue; }
    }

    public void Awake()
    {
        m_refreshTimeout = new Timeout(0.0f);
        Leaderboard.ScorePostedEvent += OnScorePosted;
        Leaderboard.LeaderboardUpdatedEvent += OnLeaderboardUpdated;
        LastLeaderboardUpdateId = 0;
    }

    public bool ShouldRefreshLeaderboard()
    {
        // Refreshes are allowed only once the throttle set in OnLeaderboardUpdated has expired,
        // and never for a banned user.
        return HasValidLeaderboard && m_refreshTimeout.HasExpired() && !Singleton<FRPCubedManager>.Instance.UserBanned;
    }

    public void RefreshLeaderboard(bool force = false)
    {
        // An expired board is never Idle, so RequestScores would refuse it unless forced; forcing
        // lets final standings still be read.
        force = HasLeaderboardExpired ? true : force;

        if ( HasValidLeaderboard )
        {
            m_currentLeaderboard.RequestScores(force);
        }
    }

    public void PostScore( int score, string metaData, bool force = false )
    {
        if (!HasValidLeaderboard)
        {
            Log.Warning("There is no current leaderboard object! Unable to post score to leaderboard.");
            return;
        }

        // Banned users are skipped silently, without the warning logged for a missing board.
        if (!Singleton<FRPCubedManager>.Instance.UserBanned)
        {
            m_currentLeaderboard.PostScore(score, metaData, force);
        }
    }

    public void ReceivedLeaderboardAnnouncement(GameMessage announcementMsg)
    {
        string name = string.Empty;

        if (Helpers.TryGetTypedValue(announcementMsg.Data, GameMessageConstants.LeaderboardName, out name) && !string.IsNullOrEmpty(name))
        {
            if (HasValidLeaderboard)
            {
                // Received a new and different message in place of the old expired LTE.
                if (m_currentLeaderboard.HasExpired && m_currentLeaderboard.AnnouncementMsg.GUID != announcementMsg.GUID)
                {
                    Log.Warning("New LTE received to replace the currently expired LTE.");
                    // A replacement event cancels any pending expired popup and drops the old
                    // event's scores before the new name and message are applied.
                    ShouldShowLeaderboardExpiredPopup = false;
                    m_currentLeaderboard.ClearAllScores();
                }

                // This also revives an expired board to Idle when the new message has time left.
                // An expired board with the same GUID skips the clearing above.
                m_currentLeaderboard.UpdateAnnouncementMsg( name, announcementMsg );
            }
            else
            {
                m_currentLeaderboard = new Leaderboard(name, announcementMsg);
                // A new board asks for 1 top entry and 9 wider entries instead of the default 5
                // each, and requests scores at once.
                m_currentLeaderboard.NumOfTopEntriesToRequest = 1;
                m_currentLeaderboard.NumOfAllEntriesToRequest = 9;
                m_currentLeaderboard.RequestScores();
            }
        }
        else
        {
            // A missing or empty name returns here, so the timer, reward tiers and push
            // notification are left unchanged.
            ErrorTypes.LogError(PCubedErrorType.InvalidLeaderboardName);
            return;
        }

        Singleton<TournamentTimer>.Instance.SetTournamentExpiry(announcementMsg.ExpiryTime);

        IList<object> rewards;
        if (Helpers.TryGetTypedValue(announcementMsg.Data, GameMessageConstants.RewardsName, out rewards))
        {
            Singleton<RewardTierManager>.Instance.SetRewardTiers(rewards);
        }
        else
        {
            // Missing reward data also returns early: the tournament expiry is already set, but
            // the push notification handler is skipped.
            ErrorTypes.LogError(PCubedErrorType.RewardTiersInvalid);
            return;
        }

        Singleton<FRPushNotificationManager>.Instance.OnLeaderboardAnnouncement(announcementMsg);
    }

    public void LeaderboardAnnouncementExpired()
    {
        ShouldShowLeaderboardExpiredPopup = true;
        // m_currentLeaderboard is used without a null check, so this call must follow a received
        // announcement.
        m_currentLeaderboard.Expire();

        m_refreshTimeout.SetTimeout(0.0f);
        m_refreshTimeout.SaveTime();

        Singleton<PCubedMessageReceiver>.Instance.ResetRefreshTimeout();
        
        if(LeaderboardExpiredEvent != null )
        {
           LeaderboardExpiredEvent();
        }
    }
    
    public void ShowLeaderboardExpiredPopup()
    {
        ShouldShowLeaderboardExpiredPopup = false;
        // The flag is cleared at once, and the coroutine opens the popup one second later.
        StartCoroutine(LaunchLeaderboardExpiredPopup());
    }

    IEnumerator LaunchLeaderboardExpiredPopup()
    {
        yield return new WaitForSeconds(1f);
        Singleton<PopupManager>.Instance.OpenPopup<UILeaderboardExpiredPopup>(false);
    }

    private void OnLeaderboardUpdated()
    {
        m_refreshTimeout.SaveTime();
        m_refreshTimeout.SetTimeout(Singleton<RemoteConfigManager>.Instance.Settings.MinTimeBetweenLeaderboardRefreshes);

        // Views compare this counter with the last value they saw to decide whether to rebuild
        // their entries.
        LastLeaderboardUpdateId++;

        if (LeaderboardUpdatedEvent != null)
        {
            LeaderboardUpdatedEvent();
        }
    }

    private void OnScorePosted()
    {
        // Each successful post is followed by a forced refresh so the new score shows. Subscribers
        // to ScorePostedEvent hear of the post only after that request is sent.
        RefreshLeaderboard(true);

        if (ScorePostedEvent != null)
        {
            ScorePostedEvent();
        }
    }
}
