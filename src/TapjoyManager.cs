using MelriLor.Core;
using System;
using System.Collections.Generic;
using TapjoyUnity;

/// <summary>
/// Wraps the Tapjoy connection, placement content, and moving the Tapjoy shards balance into hard
/// currency.
/// </summary>
public class TapjoyManager : Singleton<TapjoyManager>
{
    /// <summary>
    /// Called when a placement in ready to show
    /// </summary>
    public static event Action<string> PlacementReadyEvent;

    /// <summary>
    /// Was there sound before we switched to the Tapjoy View
    /// </summary>
    private bool m_wasSFXMute;

    /// <summary>
    /// Was there music before we switched to the Tapjoy View
    /// </summary>
    private bool m_wasMusicMute;

    /// <summary>
    /// Last known Tapjoy shards balance
    /// </summary>
    private int m_shardsBalance = 0;

    /// <summary>
    /// All postitions that we need
    /// </summary>
    private Dictionary<string, TJPlacement> m_placements = new Dictionary<string, TJPlacement>();

    /// <summary>
    /// Is Tapjoy connected succesfully
    /// </summary>
    public bool Connected { get; private set; }

    /// <summary>
    /// Called on the first frame of a new scene
    /// </summary>
    private void Start()
    {
        // Handlers are attached in Start. In this class a connect is started only by the network
        // state handler.
        Tapjoy.OnConnectSuccess += HandleConnectSuccess;
        Tapjoy.OnConnectFailure += HandleConnectFailure;
        Tapjoy.OnViewWillOpen += HandleViewWillOpen;
        Tapjoy.OnViewDidClose += HandleViewDidClose;
        TJPlacement.OnContentReady += HandlePlacementContentReady;
        TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;

        Tapjoy.OnAwardCurrencyResponse += HandleAwardCurrencyResponse;
        Tapjoy.OnAwardCurrencyResponseFailure += HandleAwardCurrencyResponseFailure;

        Tapjoy.OnSpendCurrencyResponse += HandleSpendCurrencyResponse;
        Tapjoy.OnSpendCurrencyResponseFailure += HandleSpendCurrencyResponseFailure;

        Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
        Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetCurrencyBalanceResponseFailure;

        Tapjoy.OnEarnedCurrency += HandleEarnedCurrency;

        NetworkState.NetworkStateChanged += HandleNetworkStateChanged;
    }

    /// <summary>
    /// Returns whether the content for a specific placement is ready to be shown.
    /// </summary>
    /// <returns><c>true</c>, if content for placement ready was ised, <c>false</c> otherwise.</returns>
    /// <param name="name">Name of the placement.</param>
    public bool IsContentForPlacementReady(string name)
    {
        // False unless connected and the placement was created on connect; only "store" is ever
        // created here.
        if (Connected && m_placements.ContainsKey(name))
        {
            TJPlacement placement = m_placements[name];

            if (placement != null)
            {
                return placement.IsContentReady();
            }
        }

        Log.Debug("Unable to see if content is ready for Tapjoy placement: " + name);

        return false;
    }

    /// <summary>
    /// Requests the content for placement.
    /// </summary>
    /// <param name="name">Name.</param>
    public void RequestContentForPlacement(string name)
    {
        if (Connected && m_placements.ContainsKey(name))
        {
            TJPlacement placement = m_placements[name];

            if (placement != null)
            {
                placement.RequestContent();
            }
        }
    }

    /// <summary>
    /// Shows the content for placement.
    /// </summary>
    /// <param name="name">Name.</param>
    public void ShowContentForPlacement(string name)
    {
        if (Connected && m_placements.ContainsKey(name))
        {
            TJPlacement placement = m_placements[name];

            if (placement != null && placement.IsContentReady())
            {
                placement.ShowContent();
            }
            else
            {
                Log.Debug("Tapjoy placement not ready to show content!");
            }
        }
        else
        {
            Log.Debug("Cannot show conent for placement: " + name);
        }
    }

    /// <summary>
    /// Raises the connect success event.
    /// </summary>
    public void HandleConnectSuccess()
    {
        Connected = true;
        // Placements are rebuilt on every successful connect, so a reconnect replaces the old
        // placement objects.
        m_placements.Clear();

        TJPlacement placement = TJPlacement.CreatePlacement("store");
        if (placement != null)
        {
            // Content is requested right away so the store placement can become ready before it is
            // shown.
            placement.RequestContent();
            m_placements.Add("store", placement);
        }

        // Starts the shards sweep: the balance response spends the whole balance, and the spend
        // response credits the difference.
        Tapjoy.GetCurrencyBalance();
    }

    /// <summary>
    /// Raises the connect failure event.
    /// </summary>
    public void HandleConnectFailure()
    {
        Connected = false;
    }

    /// <summary>
    /// Handles the view will open.
    /// </summary>
    /// <param name="viewType">View type.</param>
    public void HandleViewWillOpen(int viewType)
    {
        // Mute state is saved before the view opens and restored on close. A close without an open
        // restores the last saved values, unmuted at first.
        m_wasSFXMute = Singleton<AudioManager>.Instance.MuteSFX;
        m_wasMusicMute = Singleton<AudioManager>.Instance.MuteMusic;

        Singleton<AudioManager>.Instance.MuteMusic = true;
        Singleton<AudioManager>.Instance.MuteSFX = true;
    }

    /// <summary>
    /// Handles the view did close.
    /// </summary>
    /// <param name="viewType">View type.</param>
    public void HandleViewDidClose(int viewType)
    {
        Singleton<AudioManager>.Instance.MuteMusic = m_wasMusicMute;
        Singleton<AudioManager>.Instance.MuteSFX = m_wasSFXMute;

        // The balance is checked again after every view closes.
        Tapjoy.GetCurrencyBalance();
    }

    /// <summary>
    /// Raises the placement content ready event.
    /// </summary>
    /// <param name="placement">Placement.</param>
    public void HandlePlacementContentReady(TJPlacement placement)
    {
        // Raises the event only when the placement reports content ready.
        if (placement.IsContentReady())
        {
            if (PlacementReadyEvent != null)
            {
                PlacementReadyEvent(placement.GetName());
            }
        }
    }

    /// <summary>
    /// Raises the placement content dismiss event.
    /// </summary>
    /// <param name="placement">Placement.</param>
    public void HandlePlacementContentDismiss(TJPlacement placement)
    {
        // Re-requests content after dismissal so the placement has content for the next show.
        placement.RequestContent();
    }

    /// <summary>
    /// Raises the award currency response event.
    /// </summary>
    /// <param name="currencyName">Currency name.</param>
    /// <param name="balance">Balance.</param>
    public void HandleAwardCurrencyResponse(string currencyName, int balance)
    {
    }

    /// <summary>
    /// Raises the award currency response failure event.
    /// </summary>
    /// <param name="error">Error.</param>
    public void HandleAwardCurrencyResponseFailure(string error)
    {
    }

    /// <summary>
    /// Raises the get currency balance response event.
    /// </summary>
    /// <param name="currencyName">Currency name.</param>
    /// <param name="balance">Balance.</param>
    public void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
    {
        // Only currencies whose name contains "Shards" are handled; the whole balance is spent so
        // it can move into the profile.
        if (currencyName.Contains("Shards"))
        {
            m_shardsBalance = balance;
            if (balance > 0)
            {
                Tapjoy.SpendCurrency(balance);
            }
        }
    }

    /// <summary>
    /// Raises the get currency balance response failure event.
    /// </summary>
    /// <param name="error">Error.</param>
    public void HandleGetCurrencyBalanceResponseFailure(string error)
    {
    }

    /// <summary>
    /// Raises the spend currency response event.
    /// </summary>
    /// <param name="currencyName">Currency name.</param>
    /// <param name="balance">Balance.</param>
    public void HandleSpendCurrencyResponse(string currencyName, int balance)
    {
        if (currencyName.Contains("Shards"))
        {
            // The credit is the stored balance minus what remains after the spend. Example: 30
            // before and 0 after adds 30 shards.
            int shardsToAdd = m_shardsBalance - balance;
            Profile.PlayerProfile.HardCurrency.Increase(shardsToAdd, Profile.ProfileCurrency.ChangeType.Awarded, true);
            Profile.PlayerProfile.Save();
        }
    }

    /// <summary>
    /// Raises the spend currency response failure event.
    /// </summary>
    /// <param name="error">Error.</param>
    public void HandleSpendCurrencyResponseFailure(string error)
    {
    }

    /// <summary>
    /// Raises the pruchase complete event.
    /// </summary>
    /// <param name="currencyName">Currency name.</param>
    /// <param name="amount">Amount.</param>
    public void HandleEarnedCurrency(string currencyName, int amount)
    {
    }

    /// <summary>
    /// Handles network state changes.
    /// </summary>
    /// <param name="status">Status.</param>
    private void HandleNetworkStateChanged(NetworkState.Status status)
    {
        // Connects whenever the network comes online while not connected, so a failed connect is
        // retried on the next change to online.
        if (!Connected && status == NetworkState.Status.Online)
        {
            Tapjoy.Connect();
        }
    }
}
