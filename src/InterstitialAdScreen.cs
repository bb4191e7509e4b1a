using MelriLor.Core;

// Between the results and the garage: shows the advert or upsell that is due, then goes on to the garage.
public class InterstitialAdScreen : UIScreen
{
    private bool m_shown;

    public override void OnBeginTransitionIn()
    {
        base.OnBeginTransitionIn();
        m_shown = false;
    }

    public override void OnTransitionInFinished()
    {
        base.OnTransitionInFinished();

        // Back here when an upsell popup closes: on to the garage.
        if (m_shown)
        {
            _Continue();
            return;
        }
        m_shown = true;

        if (!ShowAd())
        {
            _Continue();
        }
    }

    public void _Continue()
    {
        AdvertisingManager.InterstitialAdvertFinishedEvent -= _Continue;
        if (UIController.Transitioner.CurrentScreen == this && !UIController.Transitioner.IsTransitioning)
        {
            UIController.Transitioner.Transition(UITransitioner.TransitionType.Forward, this, UIController.GarageScreen);
        }
    }

    private bool ShowAd()
    {
        AdvertisingManager adverts = Singleton<AdvertisingManager>.Instance;
        Profile.ProfileGameSettings settings = Profile.PlayerProfile.GameSettings;
        float playTime = Profile.PlayerProfile.GameStatistics.TotalPlayTime;
        PopupManager popups = Singleton<PopupManager>.Instance;

        UIScreen upsell = null;
        switch (adverts.GetAdType())
        {
            case AdvertisingManager.AdType.InterstitialAd:
                AdvertisingManager.InterstitialAdvertFinishedEvent += _Continue;
                if (adverts.ShowInterstitial())
                {
                    return true;
                }
                AdvertisingManager.InterstitialAdvertFinishedEvent -= _Continue;
                return false;

            case AdvertisingManager.AdType.OneTimeOfferUpsell:
                settings.LastTimeFirstTimeOfferUpsellWasSeen = playTime;
                upsell = popups.OpenPopup<OneTimeOfferUpsellPopup>();
                break;

            case AdvertisingManager.AdType.AcceleratorUpsell:
                settings.LastTimeDoublerUpsellWasSeen = playTime;
                upsell = popups.OpenPopup<AcceleratorPackUpsellPopup>();
                break;

            case AdvertisingManager.AdType.SaleUpsell:
                settings.LastTimeSaleUpsellWasSeen = playTime;
                upsell = popups.OpenPopup<StoreUpsellPopUp>();
                break;

            case AdvertisingManager.AdType.SaleGiftUpsell:
                settings.LastTimeSaleGiftUpsellWasSeen = playTime;
                upsell = popups.OpenPopup<StoreUpsellPopUp>();
                break;

            case AdvertisingManager.AdType.ReplayKitUpsell:
                settings.ReplayKitUpsellSeenCount++;
                settings.ReplayKitUpsellShownAtGame = Profile.PlayerProfile.GameStatistics.GameCount;
                upsell = popups.OpenPopup<ReplayKitUpsellPopup>();
                break;
        }

        settings.Save();
        return upsell != null;
    }
}
