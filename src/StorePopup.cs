/*
 * Runs a store popup. It subscribes to store, sale and advert events and rebuilds its visible
 * state through RefreshUI. Purchases start behind an input shield and a loading overlay, and each
 * purchase or restore result handler takes that blocking state down again. Initialise first runs
 * from Start, then again on each OnEnable and transition-in once m_hasStarted is set. Advert and
 * placement handlers added there are removed in OnDisable. ShowThankYou is set when a purchase
 * starts and reset at the end of every result handler.
 */
using UnityEngine;
using UnityEngine.UI;
using MelriLor.Core;
using System.Collections.Generic;
using MelriLor.Store;
using Profile;
using System;
using MelriLor.PCubed;

public class StorePopup : UIPopup
{
    [SerializeField]
    Button[] m_watchVideoButtons;
    [SerializeField]
    CurrencyIcon[] m_videoCurrencyIcons;
    [SerializeField]
    Button[] m_offerwallButtons;



    public UIStoreProduct OneTimeOfferProduct;
    [SerializeField]
    UIStoreProduct m_doubler;
    [SerializeField]
    UIStoreProduct m_firstTimeOffer;
    [SerializeField]
    UIStoreProduct m_bestDeal;

    [SerializeField]
    GameObject m_loadingOverlay;
    [SerializeField]
    GameObject m_noSaleParent;
    [SerializeField]
    GameObject m_saleParent;
    [SerializeField]
    GameObject m_priceSlashParent;
    [SerializeField]
    GameObject m_bonusParent;

    [SerializeField]
    List<StoreProduct> m_products;

    /// <summary>
    /// Set at the end of Initialise. Unity calls OnEnable before Start, so the first OnEnable skips
    /// Initialise and Start runs it; later enables and transitions re-run it.
    /// </summary>
    bool m_hasStarted = false;
    /// <summary>
    /// Makes HookupEvents idempotent, since it is public and also called from Start. These store
    /// and sale subscriptions are kept across disable and enable cycles, unlike the advert ones.
    /// </summary>
    bool m_eventsHooked = false;
    /// <summary>
    /// Paired with HookUpWatchVideoEvent and UnHookWatchVideoEvent so at most one OnVideoAdFinished
    /// subscription exists at a time.
    /// </summary>
    bool m_videoEventHooked = false;

    // These are used to make sure we are only adding rewards because we just watched a video while in the store.
    bool m_isWatchingVideo = false;

    // Moved out of being private so we can set it from the screens that launch the store.
    public bool ShowThankYou = false;

    public event System.Action PurchaseSuccessful;
    public event System.Action PurchaseCancelled;

    void Start()
    {
        HookupEvents();
        if (!m_hasStarted)
        {
            Initialise();
        }
    }

    protected override void Awake()
    {
        // Asks the store to refresh its catalogue as soon as the popup is created, before Start
        // hooks the store events.
        Store.Instance.UpdateStore();

        InitialiseButtonSFX();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        if (m_hasStarted)
        {
            Initialise();
        }

        
        // The garage HUD is shown on every enable, because the currency display that reward
        // animations use lives on it.
        UIController.Instance.ShowGarageHud();
    }

    public override void OnTransitionInFinished()
    {

        base.OnTransitionInFinished();

        if (m_hasStarted)
        {
            Initialise();
        }
    }

    void OnSaleEnded()
    {
        RefreshUI();
    }

    /// <summary>
    /// Re-subscribes to advert readiness and placement readiness, requests "store" placement
    /// content so the offerwall can become usable, then refreshes the UI immediately with whatever
    /// is ready now.
    /// </summary>
    void Initialise()
    {
        HookUpWatchVideoEvent();

        AdvertisingManager.VideoAdvertReadyEvent += RefreshUI;
        TapjoyManager.PlacementReadyEvent += OnTapjoyContentReady;

        Singleton<TapjoyManager>.Instance.RequestContentForPlacement("store");

        

        RefreshUI();

        m_hasStarted = true;
    }

    public void HookupEvents()
    {
        if (!m_eventsHooked)
        {
            // Hookup Events.
            Store.StoreUpdatedEvent += new System.Action(OnStoreUpdated);
            Store.PurchaseSucceededEvent += OnPurchaseSucceeded;
            Store.PurchaseFailedEvent += OnPurchaseFailed;
            Store.PurchaseCancelledEvent += OnPurchaseCancelled;
            Store.PurchaseFinishedEvent += OnPurchaseFinished;
            Store.RestorePurchasesFinishedEvent += OnRestorePurchases;
            Store.RestorePurchasesFailedEvent += OnRestorePurchasesFailed;
            SaleManager.SaleEnded += OnSaleEnded;

            m_eventsHooked = true;
        }
    }

    void HookUpWatchVideoEvent()
    {
        if (!m_videoEventHooked)
        {
            m_videoEventHooked = true;

            AdvertisingManager.VideoAdvertFinishedEvent += OnVideoAdFinished;
        }
    }

    void UnHookWatchVideoEvent()
    {
        if (m_videoEventHooked)
        {
            m_videoEventHooked = false;

            AdvertisingManager.VideoAdvertFinishedEvent -= OnVideoAdFinished;
        }
    }

    public void OnDisable()
    {
        UnHookWatchVideoEvent();
        AdvertisingManager.VideoAdvertReadyEvent -= RefreshUI;
        TapjoyManager.PlacementReadyEvent -= OnTapjoyContentReady;
    }

    void OnDestroy()
    {
        StoreManager.StoreUpdated -= OnStoreUpdated;
    }

    /// <summary>
    /// Central redraw, called after every store, sale, advert or purchase event. It sets the video
    /// buttons, sale visuals, offerwall buttons, reward icons and contextual offers, then refreshes
    /// each child product.
    /// </summary>
    void RefreshUI()
    {
        AdvertisingManager advertVideoController = Singleton<AdvertisingManager>.Instance;

        UpdateVideoAdButton(	 advertVideoController.IsVideoAvailable() );

        ToggleSalesFluff();

        // When no video is ready, one is cached for the "store" location, but only if the advert
        // manager says adverts should be shown.
        if (advertVideoController.IsVideoAvailable() == false)
        {
            //cache the video for next time
            if (advertVideoController.ShouldShowVideoAdvert())
            {
                advertVideoController.CacheVideo("store");
            }
        }

        // Turn off Tapjoy offerwall while still loading.
        foreach (Button btn in m_offerwallButtons)
        {
            if (btn != null)
            {
                // Offerwall buttons become usable only once placement content for "store" is
                // ready; OnTapjoyContentReady re-runs this check when content arrives.
                btn.interactable = 	Singleton<TapjoyManager>.Instance.IsContentForPlacementReady("store");
            }
        }

        foreach (CurrencyIcon ci in m_videoCurrencyIcons)
        {
            // Each video reward icon shows the remote-config reward amount as premium currency,
            // the same value OnVideoAdFinished grants.
            ci.SetState(CostType.Premium, RemoteConfigManager.Instance.Settings.VideoAdRewardValue);
        }

        // Lets show our contextual offer! :D
        ShowContextualOffer();

        // Reset StoreProduct Costs and Icons.
        UIStoreProduct[] products = GetComponentsInChildren<UIStoreProduct>();

        foreach (UIStoreProduct item in products)
        {
            item.Refresh();
        }

    }

    /// <summary>
    /// When nothing is on sale, the no-sale group is only switched on when incentivised videos are
    /// enabled and is otherwise left as it was. During a sale, a sale type other than the two
    /// handled leaves the bonus and price-slash groups unchanged.
    /// </summary>
    private void ToggleSalesFluff()
    {
        // Hide Sale Bits and Bobs.
        SaleManager saleManager = Singleton<SaleManager>.Instance;

        if (!saleManager.IsOnSale)
        {
            if (FeatureManager.Instance.IncentivisedVideos)
            {
                Utilities.ToggleObject(m_noSaleParent, true);
            }
            Utilities.ToggleObject(m_saleParent, false);
            return;
        }

        Utilities.ToggleObject(m_noSaleParent, false);
        Utilities.ToggleObject(m_saleParent, true);

        // Only 2 sale types now.
        if (saleManager.ActiveSaleType == SaleManager.SaleType.BonusSale)
        {
            Utilities.ToggleObject(m_bonusParent, true);
            Utilities.ToggleObject(m_priceSlashParent, false);
        }
        else if (saleManager.ActiveSaleType == SaleManager.SaleType.PriceSlashSale)
        {
            Utilities.ToggleObject(m_bonusParent, false);
            Utilities.ToggleObject(m_priceSlashParent, true);
        }
    }

    /// <summary>
    /// Exactly one of the first-time offer and best-deal boxes is active. An active sale also
    /// forces best deal, even if the first-time offer was never bought.
    /// </summary>
    private void ShowContextualOffer()
    {
        // If the player has purchased first time offer show the best deal box always.
        if (PlayerProfile.GameSettings.HasPurchasedFirstTimeOffer || Singleton<SaleManager>.Instance.IsOnSale)
        {
            m_firstTimeOffer.gameObject.SetActive(false);
            m_bestDeal.gameObject.SetActive(true);
        }
        else
        {
            m_firstTimeOffer.gameObject.SetActive(true);
            m_bestDeal.gameObject.SetActive(false);
        }


        // Toggle Doubler if already bought.
        if (Profile.PlayerProfile.GameSettings.HasPurchasedDoubler)
        {
            m_doubler.SetInteractive(false);

            // Find the parent CanvasGroup to make it dimmed to show its obviously not active anymore.
            CanvasGroup group = m_doubler.GetComponentInParent<CanvasGroup>();
            if (group != null)
            {
                group.alpha = 0.5f;
            }
        }
        else
        {
            m_doubler.SetInteractive(true);

            // Find the parent CanvasGroup to ensure its no longer dimmed.
            CanvasGroup group = m_doubler.GetComponentInParent<CanvasGroup>();
            if (group != null)
            {
                group.alpha = 1.0f;
            }
        }


    }

    public void UpdateVideoAdButton(bool videoAvailable)
    {
        foreach (Button btn in m_watchVideoButtons)
        {
            if (btn != null)
            {
                btn.interactable = videoAvailable;
            }
        }
    }

    /// <summary>
    /// Only starts a purchase when online. The shield and overlay stay up until one of the store
    /// result handlers below turns them off.
    /// </summary>
    public void PurchaseProduct(FRStoreProduct product)
    {
        if (NetworkState.CurrentState == NetworkState.Status.Online)
        {
            InputShield.Instance.Enable();
            m_loadingOverlay.SetActive(true);

            ShowThankYou = true;

            Store.Instance.PurchaseProduct(product);
        }
        else
        {
            OnlineState.Instance.ShowOfflineErrorMessage();
        }
    }

    /// <summary>
    /// Linear scan of the catalogue. The first product whose category is "kit" and whose "SkinID"
    /// property equals the string form of skinData.Type wins. For example, SkinID "Red" matches a
    /// skin whose Type prints as "Red". Returns null when nothing matches.
    /// </summary>
    public FRStoreProduct GetSkinProduct(SkinData skinData)
    {
        List<StoreProduct> products = StoreManager.Instance.Catalogue.Products;

        for (int i = 0; i < products.Count; i++)
        {
            StoreProduct prod = products[i];

            if (prod.Category == "kit" && prod.Properties != null && prod.Properties.ContainsKey("SkinID"))
            {
                string value = prod.Properties["SkinID"];
                string skinDataString = skinData.Type.ToString();

                if (value == skinDataString)
                {
                    return new FRStoreProduct(prod);
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Fails with StorePurchaseInvalid when the serialized m_products list is null or empty, or
    /// when no catalogue product matches the skin. This path buys through StoreManager rather than
    /// Store.
    /// </summary>
    public void PurchaseSkinProduct(SkinData skinData)
    {
        if (NetworkState.CurrentState == NetworkState.Status.Online)
        {
            if (m_products == null)
            {
                PopupManager.Instance.ShowError(Error.StorePurchaseInvalid, null);
                return;
            }
            if (m_products.Count == 0)
            {
                PopupManager.Instance.ShowError(Error.StorePurchaseInvalid, null);
                return;
            }

            FRStoreProduct foundProduct = GetSkinProduct(skinData);

            if (foundProduct != null)
            {
                InputShield.Instance.Enable();
                m_loadingOverlay.SetActive(true);

                ShowThankYou = true;

                StoreManager.Instance.PurchaseProduct(foundProduct.Product);
            }
            else
            {
                PopupManager.Instance.ShowError(Error.StorePurchaseInvalid, null);
            }
        }
        else
        {
            OnlineState.Instance.ShowOfflineErrorMessage();
        }
    }

    //BUTTONS
    public void _OnButtonClick_WatchVideo()
    {
        if (Singleton<AdvertisingManager>.Instance.IsVideoAvailable())
        {
            Singleton<AdvertisingManager>.Instance.ShowVideo();

            // Marks that the video was launched from this popup; OnVideoAdFinished ignores any
            // video finish without this flag.
            m_isWatchingVideo = true;
        }
    }
    public void _OnButtonClick_ShowOfferwall()
    {
        Singleton<TapjoyManager>.Instance.ShowContentForPlacement("store");

    }
    public void _OnButtonClick_Back()
    {
        // Any pending PurchaseManager transaction is completed as cancelled before the popup
        // closes.
        PurchaseManager.Instance.CompleteTransaction(PurchaseManager.Result.Cancelled);

        // Check if we are currently on the interstitial screen in the post race flow - i.e we've come from the garage and want to go back to it it
        if (Singleton<PopupManager>.Instance.CurrentUIScreen != null && Singleton<PopupManager>.Instance.CurrentUIScreen is InterstitialAdScreen)
        {
            // Coming from the interstitial ad screen, the popup closes to the garage screen
            // instead of returning to the previous screen.
            Singleton<PopupManager>.Instance.ClosePopup<StorePopup>(UIController.Instance.GarageScreen);
        }
        else
        {
            // Go back to last popup or screen via popupmanager.
            Singleton<PopupManager>.Instance.ClosePopup<StorePopup>();
        }

    }

    public void _OnButtonClick_Restore()
    {
        Singleton<Store>.Instance.RestorePurchases();
    }

    //EVENTS
    private void OnStoreUpdated()
    {
        RefreshUI();
    }

    /// <summary>
    /// The profile flags for the first-time offer and the doubler are saved before RefreshUI, so
    /// the same refresh swaps the first-time offer box for best deal and dims the doubler.
    /// </summary>
    private void OnPurchaseSucceeded(MelriLor.Store.Transaction transaction)
    {
        if (ShowThankYou)
        {
            Singleton<PopupManager>.Instance.OpenPopup<UIThankYouPopUp>();
        }

        if (transaction.Product.Identifier == m_firstTimeOffer.ProductID)
        {
            ExpireFirstTimeOffer();
        }

        if (transaction.Product.Identifier == m_doubler.ProductID)
        {
            ExpireDoubleProduct();
        }

        RefreshUI();

        InputShield.Instance.Disable();
        m_loadingOverlay.SetActive(false);

        if (PurchaseSuccessful != null)
        {
            PurchaseSuccessful();
        }


        ShowThankYou = false;
    }

    /// <summary>
    /// Only the exact error strings matched below count as real errors and open an error popup. Any
    /// other message just clears the overlay and shield silently.
    /// </summary>
    private void OnPurchaseFailed(string error)
    {
        InputShield.Instance.Disable();
        m_loadingOverlay.SetActive(false);

        bool isRealError = false;

        string errorCode = string.Empty;
        string errorMessage = string.Empty;

        if (error == "Store is currently unavailable." || error == "Cannot connect to iTunes Store")
        {
            isRealError = true;

            ErrorTypes.FRError errorType = ErrorTypes.FRErrors[PCubedErrorType.StoreOffline];
            errorCode = errorType.ErrorCode;
            errorMessage = errorType.MessageToUser;

        }
        else if (error == "Purchase failed to verify") // This is how we get errors in paypal
        {
            isRealError = true;

            ErrorTypes.FRError errorType = ErrorTypes.FRErrors[PCubedErrorType.PurchaseFailure];
            errorCode = errorType.ErrorCode;
            errorMessage = errorType.MessageToUser;
        }
        

        if (isRealError)
        {
            // The error popup is fetched and filled with its code and message before it is opened,
            // so it shows this error when it appears.
            ErrorPopup errorPopup = Singleton<PopupManager>.Instance.GetPopup<ErrorPopup>();
            errorPopup.SetErrorInfo(errorCode, errorMessage);
            Singleton<PopupManager>.Instance.OpenPopup<ErrorPopup>();

            
        }

        ShowThankYou = false;
    }

    private void OnPurchaseCancelled(string error)
    {
        InputShield.Instance.Disable();
        m_loadingOverlay.SetActive(false);

        RefreshUI();


        if (PurchaseCancelled != null)
        {
            PurchaseCancelled();
        }

        ShowThankYou = false;
    }

    /// <summary>
    /// Unlike the success handler, this one shows no thank-you popup and expires no offers, but it
    /// still raises PurchaseSuccessful.
    /// </summary>
    private void OnPurchaseFinished(MelriLor.Store.Transaction transaction)
    {
        InputShield.Instance.Disable();
        m_loadingOverlay.SetActive(false);

        RefreshUI();


        if (PurchaseSuccessful != null)
        {
            PurchaseSuccessful();
        }

        ShowThankYou = false;
    }

    /// <summary>
    /// A finished restore counts as success for listeners; a failed restore below raises
    /// PurchaseCancelled.
    /// </summary>
    private void OnRestorePurchases()
    {
        InputShield.Instance.Disable();
        m_loadingOverlay.SetActive(false);

        RefreshUI();


        if (PurchaseSuccessful != null)
        {
            PurchaseSuccessful();
        }

        ShowThankYou = false;
    }

    private void OnRestorePurchasesFailed(string error)
    {
        InputShield.Instance.Disable();
        m_loadingOverlay.SetActive(false);

        RefreshUI();

        if (PurchaseCancelled != null)
        {
            PurchaseCancelled();
        }

        ShowThankYou = false;
    }

    /// <summary>
    /// Saves the flag to the profile at once, so ShowContextualOffer keeps the first-time offer
    /// hidden in later sessions, then lets store messaging process the expired offer.
    /// </summary>
    void ExpireFirstTimeOffer()
    {
        Profile.PlayerProfile.GameSettings.HasPurchasedFirstTimeOffer = true;
        Profile.PlayerProfile.GameSettings.Save();
        // Process Expired.

        Singleton<StoreMessaging>.Instance.ProcessStoreMessages();
    }

    void ExpireDoubleProduct()
    {
        Profile.PlayerProfile.GameSettings.HasPurchasedDoubler = true;
        Profile.PlayerProfile.GameSettings.Save();
        // Process Expired.

        Singleton<StoreMessaging>.Instance.ProcessStoreMessages();
    }

    /// <summary>
    /// The finished event fires for any video advert, so a reward is granted only while this popup
    /// is active and its own button started the video.
    /// </summary>
    void OnVideoAdFinished(bool awardUser)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (!m_isWatchingVideo)
        {
            return;
        }

        if (awardUser)
        {
            int rewardValue = Singleton<RemoteConfigManager>.Instance.Settings.VideoAdRewardValue;
            Profile.PlayerProfile.HardCurrency.Increase(rewardValue, Profile.ProfileCurrency.ChangeType.Awarded, true);

            GameReward reward = new GameReward(RewardType.HardCurrency, rewardValue);
            UIController.Instance.HUD.GarageCurrencyDisplay.ActivateRewards(new List<GameReward>() { reward });
        }

        // Cleared whether or not the user earned the reward, so a skipped video gives nothing and
        // the next reward needs another button press.
        m_isWatchingVideo = false;

        RefreshUI();
    }

    /// <summary>
    /// The placement id is ignored; any ready placement triggers a full refresh, which re-checks
    /// readiness of "store".
    /// </summary>
    void OnTapjoyContentReady(string obj)
    {
        RefreshUI();
    }

}
