/*
 * Fetches inbox messages from the PCubed messaging service and turns them into GameMessages for
 * InboxManager. A refresh runs only when logged in, not banned, online and past a throttle
 * timeout, unless it is forced; each login and each service refresh forces one. On success, store
 * messages are processed, then every service message is version checked and given a type based on
 * which data keys it carries. The accepted set replaces the inbox contents. A failure only logs a
 * warning and leaves the inbox as it was.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MelriLor.Core;
using MelriLor.PCubed.Services;
using MelriLor.PCubed;
using Inbox;

using Actions = Inbox.GameMessageAction;
using Types = Inbox.GameMessageType;

public class PCubedMessageReceiver : Singleton<PCubedMessageReceiver>
{
    /// <summary>
    /// Throttle for refreshes; it is reset before every request with an interval taken from remote
    /// config.
    /// </summary>
    private Timeout m_refreshTimeout;

    void Awake()
    {
        m_refreshTimeout = new Timeout(0f);

        // Listen for when a PCubed login occurs so we can force a check for new messages
        FRPCubedManager.PCubedLoggedInEvent += OnLoggedIn;
        // Service refreshes reuse the login handler, so they also force a message refresh.
        FRPCubedManager.PCubedRefreshServicesEvent += OnLoggedIn;
    }

    public bool ShouldRefreshMessages()
    {
        // Only allow message refreshing when we're connected to PCubed and we've reached the timeout limit
        return (Singleton<FRPCubedManager>.Instance.LoggedIn &&
                !Singleton<FRPCubedManager>.Instance.UserBanned &&
                NetworkState.CurrentState == NetworkState.Status.Online &&
                m_refreshTimeout.HasExpired());
    }

    public void ResetRefreshTimeout()
    {
        RemoteConfig.FRRemoteConfigSettings remoteSettings = Singleton<RemoteConfigManager>.Instance.Settings;

        // The interval depends on whether a leaderboard is active, not on how the last request
        // went: the successful-refresh setting when a leaderboard is active, the failed-refresh
        // setting otherwise.
        float refreshTime = Singleton<LeaderboardManager>.Instance.IsLeaderboardActive 
                                ? remoteSettings.MinTimeBetweenSuccessfulInboxRefreshes 
                                : remoteSettings.MinTimeBetweenFailedInboxRefreshes;

        m_refreshTimeout.SetTimeout(refreshTime);
        m_refreshTimeout.SaveTime();
    }

    public void RefreshMessages(bool force = false)
    {
        // force skips every gate, including the online and ban checks.
        if (!ShouldRefreshMessages() && !force)
        {
            return;
        }
        // Reset before the request is sent, so calls made while it is in flight are throttled as
        // well.
        ResetRefreshTimeout();

        MessagingService service = CoreObjectManager.ServiceManager.GetService<MessagingService>();
        // The result arrives later through OnMessagesReceived.
        service.RefreshMessages( OnMessagesReceived );
    }

    public void OnMessagesReceived(bool success)
    {
        if (success)
        {
            // Get store messaging sent
            Singleton<MelriLor.Store.StoreMessaging>.Instance.ProcessStoreMessages();

            // Get game messages sent
            ParsePCubedMessages();
        }
        else
        {
            Log.Warning("MessagesReceived returned a failure.");
        }
    }

    void OnLoggedIn()
    {
        RefreshMessages( true );
    }

    void ParsePCubedMessages()
    {
        MessagingService service = CoreObjectManager.ServiceManager.GetService<MessagingService>();
        IList<MelriLor.PCubed.Services.Message> pCubedMessages = service.Messages;

        // Grab the messages from PCubed
        IList<GameMessage> inboxMessages = new List<GameMessage>();
        // Messages that fail the version check or match no type are left out; InboxManager
        // receives only the accepted ones.
        foreach (var pCubedMessage in pCubedMessages)
        {
            if (!ValidatePCubedMessageVersion(pCubedMessage))
            {
                continue;
            }

            var messageType = DetermineMessageTypeFromData(pCubedMessage.Data);
            if (messageType != Types.NumMessageTypes)
            {
                var inboxMessage = new GameMessage(pCubedMessage, messageType);
                
                Log.Debug(inboxMessage.ToString());
                inboxMessages.Add(inboxMessage);
            }
            else
            {
                Log.Warning("This message is not a known type! GUID: " + pCubedMessage.GUID);
            }
        }

        // Give the messages to the Inbox
        Singleton<InboxManager>.Instance.RefreshMessages(inboxMessages);
    }

    /// <summary>
    /// Keeps a message whose Version is neither InvalidMsgVersion nor above CurrentMsgVersion, so
    /// version 1 passes while versions 2 and -1 are dropped. Messages with no Version key are
    /// dropped too.
    /// </summary>
    bool ValidatePCubedMessageVersion(MelriLor.PCubed.Services.Message message)
    {
        if (!message.Data.ContainsKey("Version"))
        {
            MelriLor.Core.Log.Warning("This message has no Version data! Ignoring...");
            return false;
        }

        // Convert.ToInt32 throws if the stored value cannot be converted to an int.
        int msgVersion = Convert.ToInt32( message.Data["Version"] );
        if (msgVersion == InboxManager.InvalidMsgVersion)
        {
            MelriLor.Core.Log.Warning("Message has invalid message version! Ignoring...");
            return false;
        }

        if (msgVersion > InboxManager.CurrentMsgVersion)
        {
            MelriLor.Core.Log.Warning("Message has a higher version than our Inbox! Ignoring...");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Tests each type's required keys in a fixed sequence and keeps the last match, so data
    /// meeting several sets takes the later type. For example, data holding both the leaderboard
    /// announcement keys and the customer support keys becomes CustomerSupport. NumMessageTypes
    /// means no set matched.
    /// </summary>
    GameMessageType DetermineMessageTypeFromData(IDictionary<string, object> messageData)
    {
        GameMessageType msgType = GameMessageType.NumMessageTypes;
        if (messageData == null)
        {
            MelriLor.Core.Log.Warning("Cannot determine message type from NULL data!");
            return msgType;
        }

        if (SatisfiesMessageTypeRequirements(GameMessageConstants.AppAnnouncementRequiredData, messageData))
        {
            msgType = GameMessageType.AppAnnouncement;
        }

		if (SatisfiesMessageTypeRequirements(GameMessageConstants.MapSeedAnnouncementRequiredData, messageData))
		{
			msgType = GameMessageType.MapSeedAnnouncement;
		}
		
		if (SatisfiesMessageTypeRequirements(GameMessageConstants.LeaderboardAnnouncementRequiredData, messageData))
		{
			msgType = GameMessageType.LeaderboardAnnouncement;
		}

        if (SatisfiesMessageTypeRequirements(GameMessageConstants.LeaderboardRewardRequiredData, messageData))
        {
            msgType = GameMessageType.LeaderboardReward;
        }

        if (SatisfiesMessageTypeRequirements(GameMessageConstants.CustomerSupportRequiredData, messageData))
        {
            msgType = GameMessageType.CustomerSupport;
        }

        if (SatisfiesMessageTypeRequirements(GameMessageConstants.SaleAnnouncementRequiredData, messageData))
        {
            msgType = GameMessageType.Sale;
        }

        if (SatisfiesMessageTypeRequirements(GameMessageConstants.AdCampaignRequiredData, messageData))
        {
            msgType = GameMessageType.AdCampaign;
        }

        if (SatisfiesMessageTypeRequirements(GameMessageConstants.SkinEventRequiredData, messageData))
        {
        	msgType = GameMessageType.SkinEvent;
        }

        
        if (SatisfiesMessageTypeRequirements(GameMessageConstants.PermanentSkinUpdateRequiredData, messageData))
        {
            msgType = GameMessageType.PermanentSkinUpdates;
        }

        return msgType;
    }

    // 'True' means that the messageData could represent this type
    bool SatisfiesMessageTypeRequirements(IList<string> requirements, IDictionary<string, object> messageData)
    {
        if (requirements == null || messageData == null)
        {
            MelriLor.Core.Log.Error("Requirements or Message Data were found to be NULL!");
            return false;
        }

        // True only when every required key is present; an empty requirement list matches any
        // non-null data.
        bool allDataMatched = true;
        foreach (var data in requirements)
        {
            if (!messageData.ContainsKey(data))
            {
                allDataMatched = false;
                break;
            }
        }

        return allDataMatched;
    }
}
