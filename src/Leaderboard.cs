/*
 * Tracks one named leaderboard's state and cached scores, using a game message for its name and
 * remaining time. RequestScores sends two reads, a top list and a wider list, and marks the board
 * Requesting. Each read callback stores its list, and once both have succeeded the board returns
 * to Idle and the static LeaderboardUpdatedEvent fires. PostScore sends one submission, and its
 * callback fires ScorePostedEvent. Once the message's time runs out or Expire is called, writes
 * through CurrentState are ignored until UpdateAnnouncementMsg supplies a message with time left.
 */
using System;
using System.Collections.Generic;
using MelriLor.Core;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;

public class Leaderboard
{
    public enum LeaderboardState
    {
        Invalid = 0,

        Idle,
        Requesting,
        Posting,
        Expired,

        NumStates,
    }

    public const int InvalidValue = -1;
    public const int DefaultEntriesToRequest = 5;
    public const int ScoreMetaVersion = 1;

    public IList<LeaderboardScore> TopScores;
    public IList<LeaderboardScore> AllScores;

    private bool m_topScoresReturned;
    private bool m_allScoresReturned;
    private LeaderboardScore m_playersScore;

    private LeaderboardService m_leaderboardService;
    private LeaderboardState m_state;

    public static event Action ScorePostedEvent;
    public static event Action LeaderboardUpdatedEvent;

    public Leaderboard(string name, GameMessage message)
    {
        Name = name;
        AnnouncementMsg = message;
        // This goes through the guarded setter: if the message is null or already out of time,
        // HasExpired is true here, so m_state keeps its default Invalid and IsAvailable stays
        // false.
        CurrentState = LeaderboardState.Idle;

        NumOfTopEntriesToRequest = DefaultEntriesToRequest;
        NumOfAllEntriesToRequest = DefaultEntriesToRequest;

        m_leaderboardService = CoreObjectManager.ServiceManager.GetService<LeaderboardService>();
    }

    public string Name
    {
        get; 
        private set;
    }
  
    public GameMessage AnnouncementMsg { 
        get;
        private set;
    }

    public LeaderboardState CurrentState
    {
        get { return m_state; }
        // Writes are dropped while HasExpired, so a late callback setting Idle or Requesting
        // cannot undo expiry; only Expire and UpdateAnnouncementMsg write m_state directly.
        private set { m_state = HasExpired ? m_state : value; }
    }

    public int NumOfTopEntriesToRequest
    {
        get;
        set;
    }
    
    public int NumOfAllEntriesToRequest
    {
        get;
        set;
    }
    
    public LeaderboardScore PlayersScore
    {
        get { return m_playersScore; }
    }
    
    public bool IsAvailable
    {
        get { return !string.IsNullOrEmpty(Name) && CurrentState == LeaderboardState.Idle; }
    }

    public bool HasExpired
    {
        // A remaining time of zero or less counts as expired even if the state was never set to
        // Expired, and with no message GetTimeRemaining returns 0.
        get { return CurrentState == LeaderboardState.Expired || !(GetTimeRemaining() > 0); }
    }

    public void UpdateAnnouncementMsg( string name, GameMessage newAnnouncementMsg )
    {
        Name = name;
        AnnouncementMsg = newAnnouncementMsg;

        // An expired board is revived only when the new message still has time; for example, a
        // reported 3600 puts it back to Idle, while 0 leaves it expired. The direct m_state write
        // bypasses the setter's expiry guard.
        if (HasExpired && newAnnouncementMsg.GetTimeRemaining() > 0)
        {
            m_state = LeaderboardState.Idle;
        }
    }

    public void Expire()
    {
        m_state = LeaderboardState.Expired;
    }

    public void ClearAllScores()
    {
        m_playersScore = null;
        
        if(TopScores != null )
        {
            TopScores.Clear();
        }

        if (AllScores != null)
        {
            AllScores.Clear();
        }
    }

    public int GetTimeRemaining()
    {
        return AnnouncementMsg != null ? AnnouncementMsg.GetTimeRemaining() : 0;
    }

    public void RequestScores(bool force = false)
    {
        // force skips only the availability check, so an expired board can still be read; the
        // Requesting change at the end is then ignored by the setter.
        if (!IsAvailable && !force)
        {
            Log.Warning("Leaderboard not available! Cannot request scores.");
            return;
        }

        // Request top scores
        m_topScoresReturned = false;
        m_leaderboardService.RequestLeaderboard(LeaderboardService.ScoreRequestType.TopScores, Name, NumOfTopEntriesToRequest, OnTopScoresReturned);

        // Request "all" scores
        m_allScoresReturned = false;
        m_leaderboardService.RequestLeaderboard(LeaderboardService.ScoreRequestType.All, Name, NumOfAllEntriesToRequest, OnAllScoresReturned);

        CurrentState = LeaderboardState.Requesting;
    }

    public void PostScore(int score, string metaData, bool force = false)
    {
        if (!IsAvailable && !force)
        {
            Log.Warning("Leaderboard not available! Not posting score.");
            return;
        }

        // Zero and negative scores are rejected, and the expiry check below still applies when
        // force is set.
        if (score <= 0)
        {
            Log.Warning("Trying to post an invalid score to leaderboard.");
            return;
        }

        if (HasExpired)
        {
            Log.Warning("Trying to post a score to an expired leaderboard.");
            return;
        }

        m_leaderboardService.PostScore(score, Name, metaData, OnScorePosted);
        
        CurrentState = LeaderboardState.Posting;
    }

    private void NotifyLeaderboardUpdated()
    {
        // If both requests returned, then we can populate the page
        if (m_allScoresReturned && m_topScoresReturned)
        {
           CurrentState = LeaderboardState.Idle;

           m_allScoresReturned = false;
           m_topScoresReturned = false;
           
           if( LeaderboardUpdatedEvent != null )
           {
               LeaderboardUpdatedEvent();
           }
           
        }
    }
    
    private void OnTopScoresReturned(LeaderboardReadResult readResult)
    {
        // On failure the flag stays false, so NotifyLeaderboardUpdated will not fire for this
        // round even if the other read succeeds.
        if (readResult.Error.PCubedError != Error.NoError)
        {
            Log.Error(readResult.Error.PCubedError + " Leaderboard::OnTopScoresReturned - PCubed Error. No leaderboard populated");
            CurrentState = LeaderboardState.Idle;
            return;
        }

        m_topScoresReturned = true;

        // The old list is emptied before being replaced, so any caller still holding it sees it
        // empty rather than stale.
        if (TopScores != null)
        {
            TopScores.Clear();
        }

        TopScores = readResult.Scores;

        NotifyLeaderboardUpdated();
    }

    private void OnAllScoresReturned(LeaderboardReadResult readResult)
    {
        if (readResult.Error.PCubedError != Error.NoError)
        {
            Log.Error(readResult.Error.PCubedError + " Leaderboard::OnAllScoresReturned - PCubed Error. No leaderboard populated");
            CurrentState = LeaderboardState.Idle;
            return;
        }

        m_allScoresReturned = true;

        if (AllScores != null)
        {
            AllScores.Clear();
        }

        AllScores = readResult.Scores;
    
        // Grab the player's score
        m_playersScore = null;
        User user = CoreObjectManager.ServiceManager.GetService<UserService>().CurrentUser;
        // The loop does not break, so if the current user appears more than once the last match is
        // kept; if the user is absent, PlayersScore stays null.
        foreach (LeaderboardScore score in AllScores)
        {
            if (score.UserID == user.PCubedID)
            {
                m_playersScore = score;
            }
        }

        NotifyLeaderboardUpdated();
    }

    private void OnScorePosted(LeaderboardSubmitResult postResult)
    {
        // A null Error counts as success. Both paths return the board to Idle, but
        // ScorePostedEvent is raised only on success.
        if (postResult.Error != null && postResult.Error.PCubedError != Error.NoError)
        {
            Log.Error(postResult.Error.PCubedError + " LeaderboardsScreen::OnScorePosted - PCubed Error.");
            CurrentState = LeaderboardState.Idle;
            return;
        }

       CurrentState = LeaderboardState.Idle;

       if (ScorePostedEvent != null)
       {
           ScorePostedEvent();
       }

    
    }
}
