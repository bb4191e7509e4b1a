using System.Collections.Generic;
using MelriLor.Core;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;
using UnityEngine;

public class LeaderboardUIHelper
{
    public static void ShowLeaderboardLoadingWheel(GameObject loadingWheel, bool show)
    {
        // Unity's implicit bool also treats a destroyed object as null.
        if(loadingWheel)
        {
            loadingWheel.SetActive(show);

            if (show)
            {
                loadingWheel.GetComponent<Animator>().Play("LoadingWheel");
            }
            else
            {
                loadingWheel.GetComponent<Animator>().StopPlayback();
            }
        }
    }

    public static void UpdateTopPlayerInfo(UITopLeaderBoardEntry topPlayerUI)
    {
        if (topPlayerUI == null)
        {
            Log.Warning("TopPlayer object is null. Ignoring Leaderboard PopulateTopPlayer.");
            return;
        }

        IList<LeaderboardScore> topLeaderboardScores = Singleton<LeaderboardManager>.Instance.TopLeaderboardScores;
        if (topLeaderboardScores != null && topLeaderboardScores.Count > 0)
        {
            LeaderboardScore topScore = topLeaderboardScores[0];

            UserService userService = CoreObjectManager.ServiceManager.GetService<UserService>();
            User currentUser = userService.CurrentUser;

            // Decides which alias source is used and whether the row is highlighted.
            bool playerIsOnTop = (topScore.UserID == currentUser.PCubedID);
            topPlayerUI.HighlightRow(playerIsOnTop);

            if (playerIsOnTop)
            {
                // Because the top score information comes from the user service, but the alias can be changed in the town hall, we want to 
                // display the alias from the town hall in this case.
                topPlayerUI.UpdateInfo((int)topScore.Rank, Profile.PlayerProfile.PCubed.Alias, (int)topScore.Score);
            }
            else
            {
                topPlayerUI.UpdateInfo(topLeaderboardScores[0]);
            }

            topPlayerUI.UpdatePerkInfo();
        }
    }

    public static void ClearLeaderboardEntries(GameObject content)
    {
        // Unity's Destroy is deferred to the end of the frame, so childCount does not shrink
        // during this loop. Entries built in the same frame sit beside the old ones until then.
        for (int count = 0; count < content.transform.childCount; count++)
        {
            Object.Destroy( content.transform.GetChild(count).gameObject );
        }
    }

    public static void UpdateLeaderboardInfo( GameObject content,  GameObject defaultEntryUITemplate, GameObject playerEntryUITemplate, int maxEntries)
    {
        // Old entries are cleared first, even when the early returns below leave the list empty.
        ClearLeaderboardEntries(content);

        if (defaultEntryUITemplate == null || playerEntryUITemplate == null)
        {
            Log.Warning("UITemplate is null. Ignoring Leaderboard PopulateEntries.");
            return;
        }

        IList<LeaderboardScore> allLeaderboardScores = Singleton<LeaderboardManager>.Instance.AllLeaderboardScores;

        if (allLeaderboardScores == null)
        {
            Log.Warning("No Leaderboard Data! Ignoring Leaderboard PopulateEntries.");
            return;
        }

        UserService userService = CoreObjectManager.ServiceManager.GetService<UserService>();
        User currentUser = userService.CurrentUser;

        // Stays 0 when the player is not found. The list then starts at index 1 and runs downward.
        int playerIndex = 0;
        //Find the player position
        for (int count = 0; count < allLeaderboardScores.Count; count++)
        {
            if (allLeaderboardScores[count].UserID == currentUser.PCubedID)
            {
                playerIndex = count;
                break;
            }
        }

        // Create the player's entry and all the entries above the player
        int numEntries = 0;
        // Worked example with maxEntries 4 and the player at index 6: indices 6, 5, 4 and 3 are
        // created and the loop below adds none. Index 0 is never created by this loop.
        for (int count = playerIndex; count > 0; count--)
        {
            //Only create MaxDisplayEntries, and then break
            if (numEntries == maxEntries)
            {
                break;
            }

            UILeaderBoardEntry nextEntry = CreateEntry(content, defaultEntryUITemplate, playerEntryUITemplate, currentUser, allLeaderboardScores[count]);
            // Rank 1 yields null and does not count toward maxEntries.
            if (nextEntry != null)
            {
                // Entries are created upwards from the player, so each one is moved to the top of the list
                nextEntry.transform.SetAsFirstSibling();
                numEntries++;
            }
        }

        // Create all the entries below the player
        for (int count = playerIndex + 1; count < allLeaderboardScores.Count; count++)
        {
            // Only create MaxDisplayEntries, and then break
            if (numEntries == maxEntries)
            {
                break;
            }

            UILeaderBoardEntry nextEntry = CreateEntry(content, defaultEntryUITemplate, playerEntryUITemplate, currentUser, allLeaderboardScores[count]);
            if (nextEntry != null)
            {
                // Entries below the player are appended, so the list stays in rank order.
                nextEntry.transform.SetAsLastSibling();
                numEntries++;
            }
        }
    }

    private static UILeaderBoardEntry CreateEntry(GameObject content, GameObject defaultEntryUITemplate, GameObject playerEntryUITemplate, User currentUser, LeaderboardScore score)
    {
        UILeaderBoardEntry leaderboardEntryScript = null;

        if (score.Rank == 1)
        {
            return leaderboardEntryScript; // Do not create entry for top player, since he's in the global highscore UI
        }

        //Find and set the correct template to display what we need (playerUI or default UI)
        bool isPlayersScore = (score.UserID == currentUser.PCubedID);
        GameObject uiTemplate = isPlayersScore ? playerEntryUITemplate : defaultEntryUITemplate;

        //Instantiate the given template to display in the list
        GameObject newEntry = Object.Instantiate(uiTemplate, Vector3.zero, Quaternion.identity) as GameObject;
        if (newEntry != null)
        {
            // worldPositionStays is false, so the entry keeps the template's local layout under
            // content.
            newEntry.transform.SetParent(content.transform, false);
            // Naming entries by rank makes duplicate ranks share a name.
            newEntry.transform.name = string.Format("entry_{0}", score.Rank);

            leaderboardEntryScript = newEntry.GetComponent<UILeaderBoardEntry>();
            if (isPlayersScore)
            {
                // Because the top score information comes from the user service, but the alias can be changed in the town hall, we want to 
                // display the alias from the town hall in this case.
                leaderboardEntryScript.UpdateInfo((int)score.Rank, Profile.PlayerProfile.PCubed.Alias, (int)score.Score);
            }
            else
            {
                leaderboardEntryScript.UpdateInfo(score);
            }

            return leaderboardEntryScript;
        }
        else
        {
            Log.Warning("Instantiated uiTemplate is null. Ignoring this leaderboard entry.");
            return leaderboardEntryScript;
        }
    }

    public static void UpdateNextTierInfo(GameObject nextTierInfoObj, UIRankIcon nextRankIcon)
    {
        if (nextTierInfoObj == null)
        {
            Log.Warning("NextTierInfo is null. Ignoring Leaderboard UpdateNextTierInfo.");
            return;
        }

        LeaderboardManager leaderboardManager = Singleton<LeaderboardManager>.Instance;
        RewardTierManager rewardTierManager = Singleton<RewardTierManager>.Instance;

        // Get the UILocalise script (mainly for the initial next tier info before popups loaded)
        UILocaliseNextPrizeTier localiseNextTierScript = GetLocalisationObject( nextTierInfoObj );

        // The offline, no-board and expired cases take priority over any rank-based text.
        if (NetworkState.CurrentState == NetworkState.Status.Offline)
        {
            if (nextRankIcon != null)
            {
                nextRankIcon.Show( false );
            }

            localiseNextTierScript.SetText( localiseNextTierScript.GetOfflineLeaderboardString() );
            return;
        }
        else if (!leaderboardManager.HasValidLeaderboard)
        {
            if (nextRankIcon != null)
            {
                nextRankIcon.Show( false );
            }

            localiseNextTierScript.SetText( localiseNextTierScript.GetComingSoonString() );
            return;
        }
        else if (leaderboardManager.HasLeaderboardExpired)
        {
            if (nextRankIcon != null)
            {
                nextRankIcon.Show( false );
            }

            localiseNextTierScript.SetText( localiseNextTierScript.GetExpiredLeaderboardString() );
            return;
        }

        // Tell the player how far away they are from the next tier
        if (leaderboardManager.IsPlayerOnCurrentLeaderboard)
        {
            int playersRank = leaderboardManager.PlayersRank;
            int playersScore = leaderboardManager.PlayersScore;

            RewardTier playersRewardTier = rewardTierManager.GetRewardTierFromRank(playersRank);
            // Position 1 is the best tier, so Position - 1 is the next better one. It is used only
            // when Position is not 1.
            RewardTier nextTier = rewardTierManager.GetRewardTier(playersRewardTier.Position - 1);

            if (nextRankIcon != null)
            {
                // Only update if there is another "next" tier
                if ( playersRewardTier.Position != 1 )
                {
                    nextRankIcon.UpdateIcon( nextTier );
                }

                // Show/hide the icon if there is or isn't another "next" tier
                nextRankIcon.Show( playersRewardTier.Position != 1 );
            }

            // If there is no next tier, then player is in first place
            if (playersRewardTier.Position == 1)
            {
                if (playersRank == 1)
                {
                    localiseNextTierScript.SetText( localiseNextTierScript.GetTopOfLeaderboardString() );
                }
                else
                {
                    // Example: top score 5000 and player 4200 give 800.
                    int distanceBehindFirst = (Utils.ToInt32(leaderboardManager.TopLeaderboardScores[0].Score) - playersScore);
                    string soCloseToFirstPlace = string.Format(localiseNextTierScript.GetSoCloseString(), Utilities.FormatDistance(distanceBehindFirst));
                    localiseNextTierScript.SetText( soCloseToFirstPlace );
                }
            }
            else
            {
                if (nextTier != null)
                {
                    // Shows the worst rank that still reaches the next tier. For a tier covering
                    // ranks 11-25, the text uses 25.
                    localiseNextTierScript.SetText( string.Format( localiseNextTierScript.GetNextPrizeTierString(), Utilities.FormatDistance(nextTier.MaxRank ) ) );
                }
                else
                {
                    Log.Warning("Couldn't find next tier information!");
                }
            }
        }
        else  // Player is not on the client's local leaderboard
        {
            localiseNextTierScript.SetText( localiseNextTierScript.GetNotOnLeaderboardString() );

            if (nextRankIcon != null)
            {
                nextRankIcon.Show( false );
            }
        }
    }

    public static void ChangeNextTierInfoText(GameObject nextTierInfoObj, string newText)
    {
        UILocaliseNextPrizeTier localiseNextTierScript = GetLocalisationObject( nextTierInfoObj );
        localiseNextTierScript.SetText( newText );
    }

    private static UILocaliseNextPrizeTier GetLocalisationObject( GameObject nextTierInfoObj )
    {
        // Looks on the object itself first, then in children including inactive ones, since
        // NextTierInfo may be hidden.
        UILocaliseNextPrizeTier localiseScript = nextTierInfoObj.GetComponent<UILocaliseNextPrizeTier>();
        
        if ( localiseScript == null )
        {
            localiseScript = nextTierInfoObj.GetComponentInChildrenIncludeInactive<UILocaliseNextPrizeTier>();
        }

        return localiseScript;
    }
}
