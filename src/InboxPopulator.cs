using UnityEngine;
using MelriLor.Core;
using System.Collections.Generic;

/// <summary>
/// Builds one UI entry per visible unread message and switches between the loading, offline and
/// empty states.
/// </summary>
public class InboxPopulator : MonoBehaviour
{
    public GameObject LoadingWheel;
    public GameObject DefaultUITemplate;
    public GameObject EmptyParent;
    public GameObject OfflineParent;
    [HideInInspector]
    public List<UIInboxEntry> Entries = new List<UIInboxEntry>();

    public void OnEnable()
    {
        if(OfflineParent != null)
        {
            OfflineParent.SetActive(false);
        }

        // Even if we have a valid state, we don't want to flash this in and out as the refresh is too fast
        // so we hide it.
        if(EmptyParent != null)
        {
            EmptyParent.SetActive(false);
        }

        // At this point if we're offline, we've been this way before and we need to set the required UI state
        if(NetworkState.CurrentState == NetworkState.Status.Offline)
        {
            // While offline, old entries are removed and the offline panel is shown, and no
            // refresh is requested.
            ClearEntries();
            LeaderboardUIHelper.ShowLeaderboardLoadingWheel( LoadingWheel, false );
            if(OfflineParent != null)
            {
                OfflineParent.SetActive(true);
            }
        }
        else
        {
            // When a refresh goes out, the wheel stays up until MessagesRefreshedEvent fires.
            // Otherwise the current list is drawn straight away.
            if(Singleton<PCubedMessageReceiver>.Instance.ShouldRefreshMessages())
            {
                ClearEntries();
                LeaderboardUIHelper.ShowLeaderboardLoadingWheel( LoadingWheel, true );
                Singleton<PCubedMessageReceiver>.Instance.RefreshMessages();
            }
            else
            {
                OnMessagesRefreshed();
            }
        }

        // Subscribed here and removed in OnDisable, so a refresh that finishes while the screen is
        // hidden does not rebuild it.
        InboxManager.MessagesRefreshedEvent += OnMessagesRefreshed;
    }

    public void OnDisable( )
    {
        InboxManager.MessagesRefreshedEvent -= OnMessagesRefreshed;

        // Silently hide outstanding empty messages
        EmptyParent.SetActive( false );
    }

    void OnMessagesRefreshed()
    {
        LeaderboardUIHelper.ShowLeaderboardLoadingWheel( LoadingWheel, false );
        
        PopulateEntries();

        // Reselect the next non-empty item
        var selectionController = GetComponentInParent<ButtonGroupReselector>();
        if (selectionController != null)
        {
            selectionController.ReselectNextMessage();
        }
    }

    /// <summary>
    /// Destroys the entry GameObjects as well as the references. Null entries are skipped.
    /// </summary>
    void ClearEntries()
    {
        for (int i = 0; i < Entries.Count; ++i)
        {
            if (Entries[i] != null)
            {
                Destroy(Entries[i].gameObject);
            }
        }
        Entries.Clear();
    }

    void PopulateEntries()
    {
        var selectables = new List<UnityEngine.UI.Selectable>( );
        
        if (DefaultUITemplate == null)
        {
            Log.Warning("UITemplate is null. Ignoring Inbox PopulateEntries!");
            return;
        }

        ClearEntries();

        // Instantiate our UI elements for the Inbox
        var messages = Singleton<InboxManager>.Instance.CurrentGameMessages;
        if (messages == null)
        {
            Log.Warning("InboxManager returned null for GameMessages!");
            return;
        }

        int messageCount = 0;
        foreach (var message in messages)
        {
            // Skip messages that dont require adding to Inbox UI
            if (message.HideMessage)
            {
                continue;
            }
            // Read messages are left out, so collected rewards vanish from the list.
            if (message.IsRead)
            {
                continue;
            }

            GameObject uiTemplate = Instantiate(DefaultUITemplate, Vector3.zero, Quaternion.identity) as GameObject;
            uiTemplate.SetActive(true);

            if (uiTemplate != null)
            {
                uiTemplate.transform.SetParent(transform, false);
                // Names follow the order of shown entries only, e.g. message_0, message_1, with
                // hidden and read messages skipped.
                uiTemplate.transform.name = string.Format("message_{0}", messageCount++);

                var uiEntry = uiTemplate.GetComponent<UIInboxEntry>();
                uiEntry.Populate(message);

                // HACK! The button group selector doesn't know about these dynamically generated buttons so fix it up as best we can
                if ( uiEntry.CollectButton != null && (uiEntry.CollectButton is ScrollViewButton) )
                {
                    (uiEntry.CollectButton as ScrollViewButton).Selector = base.transform.parent.GetComponentInParent<ScrollViewContentSelector>();
                }

                Entries.Add(uiEntry);
                selectables.Add(uiEntry.CollectButton);
            }
            else
            {
                Log.Warning("Instantiated uiTemplate is null. Ignoring this message.");
            }
        }

        // The empty panel shows only when no entry was built, which includes the case where every
        // message is read or hidden.
        EmptyParent.SetActive(Entries.Count == 0);
        if(OfflineParent != null)
        {
            OfflineParent.SetActive(false);
        }

        var animationHelper = GetComponent<PopulatedSelectableAnimationTriggerToggler>( );
        if ( animationHelper != null )
        {
            animationHelper.SetPopulatedSelectables( selectables );
            animationHelper.Refresh( );
        }
    }
}
