/*
 * Decides which interstitial advert, video advert or upsell popup should be shown, and runs the
 * show-and-finish cycle for adverts and Kiip rewards. Each ShouldShow check combines feature
 * flags, profile settings and remote-config play-time thresholds, mostly through ShouldShowUpsell.
 * GetAdType ranks these checks, and IsAdReady asks whether any of them applies. ShowInterstitial
 * and ShowVideo mute audio, subscribe to the advert's Finished event and hand control to the
 * advertising layer; the finish callback restores audio and raises the static events. Kiip moments
 * saved through SaveKiipMoment come back as queued poptarts, which ShowKiipReward displays one at
 * a time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using MelriLor.Core;
using MelriLor.Advertising;
using MelriLor.Advertising.Kiip;

public class AdvertisingManager : Singleton<AdvertisingManager>
{
	/// <summary>
	/// Raised by OnInterstitialFinished after audio has been restored and the advert destroyed.
	/// Listeners subscribe on the type, not an instance.
	/// </summary>
	public static event Action InterstitialAdvertFinishedEvent;
	public static event Action InterstitialAdvertReadyEvent;
	/// <summary>
	/// Raised by OnVideoFinished with the advert's AwardUser flag, or with false when the callback
	/// received no advert.
	/// </summary>
	public static event Action<bool> VideoAdvertFinishedEvent;
	public static event Action VideoAdvertReadyEvent;

	public bool KiipPopupActive
	{
		get;
		set;
	}

	/// <summary>
	/// Result of GetAdType. None means nothing qualifies, which is always the case before NUF is
	/// completed.
	/// </summary>
	public enum AdType
	{
		None,
		InterstitialAd,
		RateGameUpsell,
		FacebookUpsell,
		OneTimeOfferUpsell,
		PushNotificationUpsell,
		SaleUpsell,
		SaleGiftUpsell,
		ReplayKitUpsell,
		AcceleratorUpsell,
		IOSUpsell
	}

	/// <summary>
	/// Tests the same conditions as GetAdType, in a different order, and only reports whether any
	/// of them holds. Evaluating it can populate the one-time-offer and accelerator popups as a
	/// side effect of their checks.
	/// </summary>
	public bool IsAdReady
	{
		get
		{
			if( Profile.PlayerProfile.NUF.Completed )
			{
				if( ShouldShowInterstitialAdvert() && IsInterstitialAvailable() ) { return true; }
				if( ShouldShowRateGameUpsell() ) { return true; }
				if( ShouldShowFacebookUpsell() ) { return true; }
				if( ShouldShowOneTimeOfferUpsell() ) { return true; }
				if( ShouldShowPushUpsell() ) { return true; }
				if( ShouldShowSaleUpsell() ) { return true; }
				if( ShouldShowSaleGiftUpsell() ) { return true; }
				if( ShouldShowAcceleratorUpsell() ) { return true; }
				if( ShouldShowIOSUpsell() ) { return true; }
				if( ShouldShowReplayKitUpsell() ) { return true; }
			}

			return false;
		}
	}

	/// <summary>
	/// Mute states captured just before an advert is shown. They are written back when the advert
	/// finishes or fails to show, and interstitials and videos share these fields.
	/// </summary>
	private bool m_wasSFXMute;
	private bool m_wasMusicMute;
	private OneTimeOfferUpsellPopup m_oneTimeOfferUpsell = null;
	private AcceleratorPackUpsellPopup m_acceleratorUpsell = null;
	/// <summary>
	/// float.MinValue marks that no interstitial has been shown since this object was created. It
	/// is set only after a successful ShowInterstitial and is compared against TotalPlayTime.
	/// </summary>
	private float m_lastInterstitialTime = float.MinValue;
	private float m_lastVideoTime = float.MinValue;
	/// <summary>
	/// Kiip poptarts delivered by OnMomentSaveSuccess; ShowKiipReward shows them first in, first
	/// out.
	/// </summary>
	private Queue<Poptart> m_poptarts = new Queue<Poptart>();

	/// <summary>
	/// Kiip handlers are attached only when the Kiip feature is on at wake-up, while the
	/// video-ready handler is attached regardless. No handler is detached in this class.
	/// </summary>
	public void Awake()
	{
		if (FeatureManager.Instance.Kiip)
		{
			Kiip.MomentSaveSuccess += OnMomentSaveSuccess;
			Kiip.MomentSaveFailed  += OnMomentSaveFailed;
			Kiip.ContentReceived   += OnKiipRewardReceived;
		}
		MelriLor.Advertising.Advertising.VideoReady += OnVideoReady;
	}

	/// <summary>
	/// Preloads adverts for the level. Both caches, including the video under the "game" placement,
	/// are gated on the InterstitialAds feature flag.
	/// </summary>
	public void OnStartLevel()
	{
		if( FeatureManager.Instance.InterstitialAds )
		{
			if( ShouldShowInterstitialAdvert() )
			{
				CacheInterstitial();
			}
			if( ShouldShowVideoAdvert() )
			{
				CacheVideo( "game" );
			}
		}
	}

	/// <summary>
	/// Each upsell check returns false when its feature flag is off or profile state rules the
	/// upsell out. Otherwise it defers timing to ShouldShowUpsell with that upsell's last-seen time
	/// and remote-config thresholds.
	/// </summary>
	public bool ShouldShowRateGameUpsell()
	{
		if( !FeatureManager.Instance.FeatureSet.RateGameUpsell ) { return false; }
		if( Profile.PlayerProfile.GameSettings.RateGameRated ) { return false; }

		return ShouldShowUpsell(	Profile.PlayerProfile.GameSettings.LastTimeRateGameWasSeen,
									Singleton<RemoteConfigManager>.Instance.Settings.PlayTimeBeforeRateGameUpsell,
									Singleton<RemoteConfigManager>.Instance.Settings.MinPlayTimeBetweenRateGameUpsells );
	}

	public bool ShouldShowFacebookUpsell()
	{
		if( !FeatureManager.Instance.FeatureSet.FacebookUpsell ) { return false; }
		if( Profile.PlayerProfile.GameSettings.FacebookUpsellUsed ) { return false; }

		return ShouldShowUpsell( Profile.PlayerProfile.GameSettings.LastTimeFacebookUpsellWasSeen,
						   Singleton<RemoteConfigManager>.Instance.Settings.PlayTimeBeforeFacebookUpsell,
						   Singleton<RemoteConfigManager>.Instance.Settings.MinPlayTimeBetweenFacebookUpsells);
	}

	public bool ShouldShowOneTimeOfferUpsell()
	{
		if( !FeatureManager.Instance.FeatureSet.OneTimeOfferUpsell ) { return false; }
		if( Profile.PlayerProfile.GameSettings.HasPurchasedFirstTimeOffer ) { return false; }
		// Needs an online service and a ready store before it touches the popup.
		if( !Singleton<OnlineState>.Instance.IsPCubedOnline() ) { return false; }
		if( !Singleton<Store>.Instance.IsStoreReady ) { return false; }
		// The popup reference is fetched once and kept. Populate runs while the popup reports it
		// isn't initialised, so a failed Populate is retried on the next call.
		if( m_oneTimeOfferUpsell == null )
		{
			m_oneTimeOfferUpsell = Singleton<PopupManager>.Instance.GetPopup<OneTimeOfferUpsellPopup>();
			if( m_oneTimeOfferUpsell == null ) { return false; }
		}
		if( !m_oneTimeOfferUpsell.IsInitialised )
		{
			if( !m_oneTimeOfferUpsell.Populate() ) { return false; }
		}

		return ShouldShowUpsell( Profile.PlayerProfile.GameSettings.LastTimeFirstTimeOfferUpsellWasSeen,
								 Singleton<RemoteConfigManager>.Instance.Settings.PlayTimeBeforeOneTimeOfferUpsell,
								 Singleton<RemoteConfigManager>.Instance.Settings.MinPlayTimeBetweenOneTimeOfferUpsells);
	}

	public bool ShouldShowPushUpsell()
	{
		if( !FeatureManager.Instance.FeatureSet.PushNotificationUpsell ) { return false; }
		if( Singleton<FRPCubedManager>.Instance.RegisteredForPushNotifications ) { return false; }
		if( Profile.PlayerProfile.GameSettings.PushUpsellIncentiveReceived ) { return false; }

		return ShouldShowUpsell( Profile.PlayerProfile.GameSettings.LastTimePushUpsellWasSeen,
								 Singleton<RemoteConfigManager>.Instance.Settings.PlayTimeBeforePushUpsell,
								 Singleton<RemoteConfigManager>.Instance.Settings.MinPlayTimeBetweenPushUpsells);
	}

	public bool ShouldShowSaleUpsell()
	{
		if( !FeatureManager.Instance.FeatureSet.SaleUpsell ) { return false; }
		if( !Singleton<SaleManager>.Instance.IsOnSale ) { return false; }
		// Only price-slash sales qualify here; bonus sales are handled by
		// ShouldShowSaleGiftUpsell.
		if( Singleton<SaleManager>.Instance.ActiveSaleType != SaleManager.SaleType.PriceSlashSale ) { return false; }

		return ShouldShowUpsell( Profile.PlayerProfile.GameSettings.LastTimeSaleUpsellWasSeen,
								 Singleton<RemoteConfigManager>.Instance.Settings.PlayTimeBeforeSaleUpsell,
								 Singleton<RemoteConfigManager>.Instance.Settings.MinPlayTimeBetweenSaleUpsells);
	}

	public bool ShouldShowSaleGiftUpsell()
	{
		if( !FeatureManager.Instance.FeatureSet.SaleGiftUpsell ) { return false; }
		if( !Singleton<SaleManager>.Instance.IsOnSale ) { return false; }
		if( Singleton<SaleManager>.Instance.ActiveSaleType != SaleManager.SaleType.BonusSale ) { return false; }

		return ShouldShowUpsell( Profile.PlayerProfile.GameSettings.LastTimeSaleGiftUpsellWasSeen,
								 Singleton<RemoteConfigManager>.Instance.Settings.PlayTimeBeforeSaleGiftUpsell,
								 Singleton<RemoteConfigManager>.Instance.Settings.MinPlayTimeBetweenSaleGiftUpsells);
	}

	public bool ShouldShowReplayKitUpsell()
	{
		// should replaykit upsell show
		if( !FeatureManager.Instance.FeatureSet.ReplayKitUpsell ) { return false; }

		// is replaykit available on this device
		if( !Singleton<ScreenRecorder>.Instance.ReplayKitAvailable() ) { return false; }

		// replaykit alreday enabled
		if( Singleton<ScreenRecorder>.Instance.ReplayKitEnabled() ) { return false; }

		// user already accepted and installed replaykit
		if( Profile.PlayerProfile.GameSettings.ReplayKitUpsellAccepted ) { return false; }

		// get upsell counts
		int shownCount = Profile.PlayerProfile.GameSettings.ReplayKitUpsellSeenCount;
		// At most three ReplayKit upsells are shown, counted in the profile.
		if( shownCount >= 3 ) { return false; }

		// get settings
		RemoteConfig.FRRemoteConfigSettings settings = Singleton<RemoteConfigManager>.Instance.Settings;
		// A negative value in any of the three run counts disables every ReplayKit upsell, not
		// just that step.
		if( settings.ReplayKitRunsBeforeFirstUpsell <= -1 ) { return false; }
		if( settings.ReplayKitRunsBeforeSecondUpsell <= -1 ) { return false; }
		if( settings.ReplayKitRunsBeforeThirdUpsell <= -1 ) { return false; }

		// get game count
		int currentGamecount = Profile.PlayerProfile.GameStatistics.GameCount;
		int shownGamecount = Profile.PlayerProfile.GameSettings.ReplayKitUpsellShownAtGame;
		// The first upsell waits for an absolute game count; later ones count games since the game
		// at which the last one was shown. E.g. seen once at game 10 with
		// ReplayKitRunsBeforeSecondUpsell 5 gives true from GameCount 15.
		switch ( shownCount )
		{
			case 0:
				if( currentGamecount >= settings.ReplayKitRunsBeforeFirstUpsell ) { return true; }
				break;
			case 1:
				if( currentGamecount >= shownGamecount + settings.ReplayKitRunsBeforeSecondUpsell ) { return true; }
				break;
			case 2:
				if( currentGamecount >= shownGamecount + settings.ReplayKitRunsBeforeThirdUpsell ) { return true; }
				break;
			default:
				break;
		}
		return false;
	}

	public bool ShouldShowAcceleratorUpsell()
	{
		if( !FeatureManager.Instance.FeatureSet.AcceleratorUpsell ) { return false; }
		if( Profile.PlayerProfile.GameSettings.HasPurchasedDoubler ) { return false; }
		if( m_acceleratorUpsell == null )
		{
					m_acceleratorUpsell = Singleton<PopupManager>.Instance.GetPopup<AcceleratorPackUpsellPopup>();
			if( m_acceleratorUpsell == null ) { return false; }
		}
		if( !m_acceleratorUpsell.IsInitialised )
		{
			if( !m_acceleratorUpsell.Populate() ) { return false; }
		}

		return ShouldShowUpsell( Profile.PlayerProfile.GameSettings.LastTimeDoublerUpsellWasSeen,
								 Singleton<RemoteConfigManager>.Instance.Settings.PlayTimeBeforeAcceleratorUpsell,
								 Singleton<RemoteConfigManager>.Instance.Settings.MinPlayTimeBetweenAcceleratorUpsells);
	}

	/// <summary>
	/// Returns false unconditionally, so IOSUpsell is never chosen by GetAdType and never makes
	/// IsAdReady true.
	/// </summary>
	public bool ShouldShowIOSUpsell()
	{
		return false;
	}

	/// <summary>
	/// Gates an upsell on total play time: false before playTimeBeforeUpsell, then true if it was
	/// never seen (last time 0) or if more than minTimeBetweenUpsells has passed. E.g. play time
	/// 500, threshold 300, last seen at 400, gap 60: 500 - 400 = 100 &gt; 60, so true; last seen at
	/// 450 gives 50 and false.
	/// </summary>
	private bool ShouldShowUpsell( float lastUpsellTime, float playTimeBeforeUpsell, float minTimeBetweenUpsells )
	{
		float currentPlayTime = Profile.PlayerProfile.GameStatistics.TotalPlayTime;
		if( currentPlayTime < playTimeBeforeUpsell ) { return false; }
		if( lastUpsellTime == 0 || currentPlayTime - lastUpsellTime > minTimeBetweenUpsells ) { return true; }
		return false;
	}

	/// <summary>
	/// Returns the first qualifying item in a fixed priority: the upsells in the order listed, then
	/// the interstitial last, and only when it is both due and already loaded. This order decides
	/// which popup wins when several qualify at once.
	/// </summary>
	public AdType GetAdType()
	{
		if( Profile.PlayerProfile.NUF.Completed )
		{
			if( ShouldShowRateGameUpsell() )
			{
				return AdType.RateGameUpsell;
			}
			if( ShouldShowFacebookUpsell() )
			{
				return AdType.FacebookUpsell;
			}
			if( ShouldShowSaleUpsell() )
			{
				return AdType.SaleUpsell;
			}
			if( ShouldShowSaleGiftUpsell() )
			{
				return AdType.SaleGiftUpsell;
			}
			if( ShouldShowOneTimeOfferUpsell() )
			{
				return AdType.OneTimeOfferUpsell;
			}
			 if( ShouldShowAcceleratorUpsell() )
			{
				return AdType.AcceleratorUpsell;
			}
			if( ShouldShowPushUpsell() )
			{
				return AdType.PushNotificationUpsell;
			}
			if( ShouldShowReplayKitUpsell() )
			{
				return AdType.ReplayKitUpsell;
			}
			if( ShouldShowIOSUpsell() )
			{
				return AdType.IOSUpsell;
			}
			if( ShouldShowInterstitialAdvert() && IsInterstitialAvailable() )
			{
				return AdType.InterstitialAd;
			}
		}

		return AdType.None;
	}

	/// <summary>
	/// Any reward is delivered through the Kiip events attached in Awake, not returned by this
	/// call.
	/// </summary>
	public void SaveKiipMoment( string id, double value )
	{
		if (!FeatureManager.Instance.Kiip)
		{
			return;
		}

		if( Profile.PlayerProfile.GameSettings.KiipDisabled ) { return; }

		Kiip.Instance.SaveMoment( id, value );
	}

	/// <summary>
	/// True only when a poptart is queued; ShowKiipReward dequeues what this counts.
	/// </summary>
	public bool ShouldShowKiipReward()
	{
		if (!FeatureManager.Instance.Kiip)
		{
			return false;
		}

		if ( !Profile.PlayerProfile.NUF.Completed) { return false; }
		if( Profile.PlayerProfile.GameSettings.KiipDisabled ) { return false; }
		if( m_poptarts.Count == 0 ) { return false; }
		return true;
	}

	/// <summary>
	/// Shows at most one queued poptart per call. Unlike ShouldShowKiipReward, it does not check
	/// NUF completion.
	/// </summary>
	public void ShowKiipReward()
	{
		if (!FeatureManager.Instance.Kiip)
		{
			return;
		}

		if( Profile.PlayerProfile.GameSettings.KiipDisabled ) { return; }
		if( m_poptarts.Count > 0 )
		{
			Poptart poptart = m_poptarts.Dequeue();
			poptart.Show();
			poptart = null;
		}
	}

	private void OnMomentSaveSuccess( Poptart poptart )
	{
		if (!FeatureManager.Instance.Kiip)
		{
			return;
		}

		// Null poptarts are dropped, so the queue only holds items that can be shown.
		if( poptart != null )
		{
			m_poptarts.Enqueue( poptart );
		}
	}

	private void OnMomentSaveFailed( string error )
	{
		if (!FeatureManager.Instance.Kiip)
		{
			return;
		}

		Log.Warning( "Kiip Error: " + error );
	}

	private void OnKiipRewardReceived( MelriLor.Advertising.Kiip.Kiip.Content content )
	{
		if (!FeatureManager.Instance.Kiip)
		{
			return;
		}

		// Awards hard currency only for a positive quantity whose content name contains "shards"
		// as a case-sensitive substring; any other content is ignored.
		if( content != null && content.Quantity > 0 && content.Name.Contains( "shards" ) )
		{
			Profile.PlayerProfile.HardCurrency.Increase( content.Quantity, Profile.ProfileCurrency.ChangeType.Awarded, true );
		}
	}

	public void CacheInterstitial()
	{
		//Advertising should pre-load the Interstitials and Videos.
		MelriLor.Advertising.Advertising.CacheInterstitial();
	}

	/// <summary>
	/// True only when the advertising layer holds an interstitial in the Ready state; caching alone
	/// doesn't make this true.
	/// </summary>
	public bool IsInterstitialAvailable()
	{
		if (!FeatureManager.Instance.InterstitialAds)
		{
			return false;
		}

		Interstitial interstitial = MelriLor.Advertising.Advertising.GetInterstitial();
		if( interstitial == null )
		{
			return false;
		}

		return interstitial != null && interstitial.State == Interstitial.AdState.Ready;
	}

	/// <summary>
	/// Decides whether an interstitial is due, whether or not one is loaded. It needs an online
	/// network, adverts not disabled in the profile, NUF completed and a non-negative remote-config
	/// threshold reached; a negative PlayTimeBeforeInterstitialAds turns interstitials off.
	/// </summary>
	public bool ShouldShowInterstitialAdvert()
	{
		if (!FeatureManager.Instance.InterstitialAds)
		{
			return false;
		}

		if( NetworkState.CurrentState != NetworkState.Status.Online ) { return false; }
		if( Profile.PlayerProfile.GameSettings.AdvertisingDisabled ) { return false; }
		if( !Profile.PlayerProfile.NUF.Completed ) { return false; }
		if( Singleton<RemoteConfigManager>.Instance.Settings.PlayTimeBeforeInterstitialAds < 0 ) { return false; }
		if( Profile.PlayerProfile.GameStatistics.TotalPlayTime < Singleton<RemoteConfigManager>.Instance.Settings.PlayTimeBeforeInterstitialAds )
		{
			return false;
		}

		// Rate limit on play time since the last successful show. E.g. last shown at 1000 with a
		// minimum gap of 300, the next is due once TotalPlayTime exceeds 1300.
		if( m_lastInterstitialTime == float.MinValue 
		   || Profile.PlayerProfile.GameStatistics.TotalPlayTime - m_lastInterstitialTime > Singleton<RemoteConfigManager>.Instance.Settings.MinPlayTimeBetweenInterstitialAds )
		{
			return true;
		}
		return false;
	}

	// Can only be called if IsInterstitialAvailable == true 
	public bool ShowInterstitial()
	{
		if (!FeatureManager.Instance.InterstitialAds)
		{
			return false;
		}

		// Rechecks availability, so a call made while no interstitial is ready returns false
		// instead of proceeding.
		if( !IsInterstitialAvailable() ) { return false; }
		
		Interstitial interstitial = MelriLor.Advertising.Advertising.GetInterstitial();
		
		// Subscribed before Show so a finish raised during Show is still handled. On failure the
		// handler is detached again so it can't run later.
		interstitial.Finished += OnInterstitialFinished;

		// Audio is muted while the advert plays; OnInterstitialFinished or the failure branch
		// restores the saved states.
		m_wasSFXMute = Singleton<AudioManager>.Instance.MuteSFX;
		m_wasMusicMute = Singleton<AudioManager>.Instance.MuteMusic;
		Singleton<AudioManager>.Instance.MuteMusic = true;
		Singleton<AudioManager>.Instance.MuteSFX = true;
		if( interstitial.Show() )
		{
			// The rate-limit clock starts only on a successful show.
			m_lastInterstitialTime = Profile.PlayerProfile.GameStatistics.TotalPlayTime;
			return true;
		}
		else
		{
			Singleton<AudioManager>.Instance.MuteMusic = m_wasMusicMute;
			Singleton<AudioManager>.Instance.MuteSFX = m_wasSFXMute;
			interstitial.Finished -= OnInterstitialFinished;
		}
		return false;
	}

	/// <summary>
	/// Restores the pre-advert audio, detaches and destroys the finished advert, then notifies
	/// listeners, so they run with audio already restored.
	/// </summary>
	private void OnInterstitialFinished( Interstitial ad )
	{
		if (!FeatureManager.Instance.InterstitialAds)
		{
			return;
		}

		Singleton<AudioManager>.Instance.MuteMusic = m_wasMusicMute;
		Singleton<AudioManager>.Instance.MuteSFX = m_wasSFXMute;
		
		if( ad != null )
		{
			ad.Finished -= OnInterstitialFinished;
			ad.Destroy();
		}

		if( InterstitialAdvertFinishedEvent != null )
		{
			InterstitialAdvertFinishedEvent();
		}
	}

	private void OnInterstitialReady()
	{
		if (!FeatureManager.Instance.InterstitialAds)
		{
			return;
		}

		if( InterstitialAdvertReadyEvent != null )
		{
			InterstitialAdvertReadyEvent();
		}
	}
	
	/// <summary>
	/// Passes the placement name straight to the advertising layer; OnStartLevel uses "game".
	/// </summary>
	public void CacheVideo(string placement)
	{
		MelriLor.Advertising.Advertising.CacheVideo(placement);
	}
	
	public bool IsVideoAvailable()
	{
		// False only when both the interstitial and incentivised-video features are off; either
		// one is enough.
		if (!FeatureManager.Instance.InterstitialAds && !FeatureManager.Instance.IncentivisedVideos)
		{
			return false;
		}

		Video video = MelriLor.Advertising.Advertising.GetVideo();
		if( video == null )
		{
			return false;
		}
		
		return video != null && video.State == Video.AdState.Ready;
	}
	
	/// <summary>
	/// Only the network state is checked; no feature flag, profile setting or rate limit applies to
	/// videos here.
	/// </summary>
	public bool ShouldShowVideoAdvert()
	{
		if( NetworkState.CurrentState != NetworkState.Status.Online )
		{
			return false;
		}
		return true;
	}
	
	// Can only be called if IsVideoAvailable == true 
	public bool ShowVideo()
	{
		if( !IsVideoAvailable() )
		{
			return false;
		}
		
		Video video = MelriLor.Advertising.Advertising.GetVideo();
		
		video.Finished += OnVideoFinished;
		
		m_wasSFXMute = Singleton<AudioManager>.Instance.MuteSFX;
		m_wasMusicMute = Singleton<AudioManager>.Instance.MuteMusic;
		Singleton<AudioManager>.Instance.MuteMusic = true;
		Singleton<AudioManager>.Instance.MuteSFX = true;
		// Input is shielded only once the video is actually showing, and OnVideoFinished lifts the
		// shield.
		if( video.Show() )
		{
			InputShield.Instance.Enable();
			return true;
		}
		else
		{
			Singleton<AudioManager>.Instance.MuteMusic = m_wasMusicMute;
			Singleton<AudioManager>.Instance.MuteSFX = m_wasSFXMute;
			video.Finished -= OnVideoFinished;
		}
		return false;
	}
	
	/// <summary>
	/// Restores audio, reads whether the viewer earned the reward, detaches and destroys the video,
	/// and raises VideoAdvertFinishedEvent with that flag. It disables the input shield even when
	/// ad is null.
	/// </summary>
	public void OnVideoFinished( Video ad )
	{
		Singleton<AudioManager>.Instance.MuteMusic = m_wasMusicMute;
		Singleton<AudioManager>.Instance.MuteSFX = m_wasSFXMute;
		
		bool awardUser = false;
		if( ad != null )
		{
			awardUser = ad.AwardUser;
			
			if( !ad.AwardUser )
			{
				Log.Debug( "Fyber: Video error" + ad.Error + "\n" );
			}
			
			ad.Finished -= OnVideoFinished;
			ad.Destroy();
		}
		
		if( VideoAdvertFinishedEvent != null )
		{
			VideoAdvertFinishedEvent( awardUser );
		}
		
		InputShield.Instance.Disable();
	}
	
	/// <summary>
	/// Handler for the advertising layer's VideoReady, attached in Awake; it forwards to
	/// VideoAdvertReadyEvent.
	/// </summary>
	private void OnVideoReady()
	{
		if( VideoAdvertReadyEvent != null )
		{
			VideoAdvertReadyEvent();
		}
	}
}
