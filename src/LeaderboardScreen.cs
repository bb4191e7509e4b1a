/*
 * Leaderboard screen that shows either the left or the right navigation button, depending on
 * whether it was opened from the results screen. It shows the expired-leaderboard popup when the
 * leaderboard manager asks for it and decides where to go when the player backs out. It listens
 * for leaderboard expiry only while enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using MelriLor.Core;

public class LeaderboardScreen : UIScreen
{
    /// <summary>
    /// Copy of IsComingFromResults taken in OnEnable, so TransitionBack can still use it after the
    /// public flag has been cleared.
    /// </summary>
    bool m_cameFromResultsScreen = false;
    public Button LeftButton = null;
    public Button RightButton = null;

    public bool IsComingFromResults = false;

    protected override void Awake()
    {
        base.Awake();

        InitialiseButtonSFX();
    }

    protected override void OnEnable( )
    {
        // The buttons are swapped only when both are assigned.
        if (IsComingFromResults)
        {
            m_cameFromResultsScreen = true;
            if (LeftButton != null && RightButton != null)
            {
                LeftButton.gameObject.SetActive(false);
                RightButton.gameObject.SetActive(true);
            }
        }
        else
        {
            m_cameFromResultsScreen = false;
            if (LeftButton != null && RightButton != null)
            {
                LeftButton.gameObject.SetActive(true);
                RightButton.gameObject.SetActive(false);
            }
        }

        base.OnEnable();

        // Unsubscribed in OnDisable, so each enable adds exactly one handler.
        LeaderboardManager.LeaderboardExpiredEvent += OnLeaderboardExpired;
    }

    public override void OnTransitionInFinished( )
    {
        base.OnTransitionInFinished( );

        // The popup is checked both when the screen finishes appearing and on each expiry event,
        // so an expiry that happened while the player was elsewhere is shown on arrival.
        if (Singleton<LeaderboardManager>.Instance.ShouldShowLeaderboardExpiredPopup)
        {
            Singleton<LeaderboardManager>.Instance.ShowLeaderboardExpiredPopup();
        }
    }

    public override void OnTransitionOutFinished()
    {
        base.OnTransitionOutFinished();

        LeaderboardPopulator populator = GetComponent<LeaderboardPopulator>();
        if (populator != null)
        {
            // Resources held by the populator are released only after the screen has fully
            // transitioned out.
            populator.UnloadResources();
        }
    }

    public void OnDisable()
    {
        LeaderboardManager.LeaderboardExpiredEvent -= OnLeaderboardExpired;
    }

    public void OnLeaderboardExpired()
    {
        if (Singleton<LeaderboardManager>.Instance.ShouldShowLeaderboardExpiredPopup)
        {
            Singleton<LeaderboardManager>.Instance.ShowLeaderboardExpiredPopup();
        }
    }

    public void TransitionBack()
    {
        AdvertisingManager advert = Singleton<AdvertisingManager>.Instance;
        bool adReady = advert.IsAdReady;

        UIController.Instance.SetPreviousSelection(null);

        // Only a return to results with an ad ready goes forward to the interstitial ad screen;
        // every other back goes to the garage.
        if (adReady && m_cameFromResultsScreen)
        {
            UIController.Transitioner.Transition(UITransitioner.TransitionType.Forward,
                                                   this,
                                                   UIController.InterstitialAdScreen);
           
        }
        else
        {
            UIController.Transitioner.Transition(UITransitioner.TransitionType.Backward,
                                                 this,
                                                 UIController.GarageScreen);
        }
        // The hangar is entered on both paths.
        HangarController.Instance.EnterHangar();
        // Cleared so the next opening uses the non-results layout unless the flag is set again.
        IsComingFromResults = false;
    }

    public void TransitionToLeaderboardTiers()
    {
        // Checked before leaving, so offline players get the online-required error and stay on
        // this screen.
        if(NetworkState.IsOnline == false)
        {
            Singleton<PopupManager>.Instance.ShowError(PCubedErrorType.OnlineRequired);
        }
        else
        {
            UIController.Instance.SetPreviousSelection(null);

            UIController.Transitioner.Transition(UITransitioner.TransitionType.Forward,
                                                 this,
                                                 UIController.PrizeTierScreen);
        }
    }


}
