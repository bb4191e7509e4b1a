/*
 * Holds the inbox's list of game messages and routes each message to the manager that acts on it.
 * Server messages arrive through RefreshMessages. It stops skin events tied to the old list, swaps
 * in the new list, adds locally built welcome and skin gift messages, and sorts. It then applies
 * every message flagged to activate immediately and raises MessagesRefreshedEvent for the UI.
 * Update runs each frame to report expired messages to their managers and to drop messages that
 * ask to be removed. Taps go through ApplyMessageEffect, which checks read state and connectivity
 * and then dispatches by message type; customer support rewards are granted by
 * PerformMessageAction, which saves the profile afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MelriLor.Core;
using MelriLor.Core.Storage;
using MelriLor.PCubed;
using Inbox;

public class InboxManager : Singleton<InboxManager>
{
    /// <summary>
    /// Version bounds used by PCubedMessageReceiver: a message whose version equals
    /// InvalidMsgVersion or is above CurrentMsgVersion is dropped, so version 1 passes and version
    /// 2 is rejected.
    /// </summary>
    public const int InvalidMsgVersion = -1;
    public const int CurrentMsgVersion = 1;

    /// <summary>
    /// Coin and shard amounts placed in the offline welcome message as soft and hard currency
    /// rewards.
    /// </summary>
    public int WelcomeRewardCoinsAmount = 0;
    public int WelcomeRewardShardsAmount = 0;

    /// <summary>
    /// Localisation keys, passed through UILocalise when the offline welcome message is built.
    /// </summary>
    [Header("Offline Welcome Message")]
    public string WelcomeRewardTitle = string.Empty;
    public string WelcomeRewardText = string.Empty;
    public string ThanksRewardText = string.Empty;

    /// <summary>
    /// Localisation keys for the offline skin gift message.
    /// </summary>
    [Header("Offline SkinGift Message")]
    public string SkinGiftTitle;
    public string SkinGiftText;
    public string SkinThanksRewardText;
    /// <summary>
    /// Set by GenerateOfflineMessages to the JSON describing the gifted ship skin; it keeps the
    /// last value built even when that JSON did not resolve to a skin and no message was created.
    /// </summary>
    [HideInInspector]
    public string SkinRewardJSON;

    /// <summary>
    /// Raised after a full refresh and whenever Update removes messages, so subscribers such as the
    /// inbox list can rebuild from CurrentGameMessages.
    /// </summary>
    public static event Action MessagesRefreshedEvent;
    /// <summary>
    /// Raised only when a leaderboard announcement carries a GUID different from the one stored in
    /// the player's statistics.
    /// </summary>
    public static event Action LeaderboardResetAnnouncement;

    public List<GameMessage> CurrentGameMessages { get; private set; }

    void Awake()
    {
        // Starts with an empty list so Update, ClearMessages and the counting methods have a list
        // to work on before the first server refresh.
        CurrentGameMessages = new List<GameMessage>();
    }

    public void RefreshMessages(IList<GameMessage> newMessages)
    {
        // Runs on the old list before it is replaced, so skin events started by previous messages
        // are stopped first.
        ClearMessages();
        CurrentGameMessages = newMessages as List<GameMessage>;

        // Offline messages are added to the new list and checked against it, so a welcome or skin
        // gift message already present is not added a second time.
        GenerateOfflineMessages();
        // Sorting comes before activation so automatic effects are applied in sorted order.
        SortMessages();
        ActivateAutomaticMessages();

        // Raised last so listeners see the final sorted list with offline messages included.
        if (MessagesRefreshedEvent != null)
        {
            MessagesRefreshedEvent();
        }
    }

    public void ClearMessages()
    {
        // Each skin event message in the list leads to one StopEvent call.
        for(int i=0; i < CurrentGameMessages.Count; ++i)
        {
            if(CurrentGameMessages[i].Type == Inbox.GameMessageType.SkinEvent)
            {
                Singleton<SkinEventManager>.Instance.StopEvent();
            }
        }

        CurrentGameMessages.Clear();
    }

    public void SortMessages()
    {
        // No comparer is supplied, so the order is GameMessage's own default comparison.
        CurrentGameMessages.Sort();
    }

    void ActivateAutomaticMessages()
    {
        foreach (var msg in CurrentGameMessages)
        {
            // Immediate messages pass through the same checks as a tap: read ones are skipped, and
            // online-only ones show the offline error when disconnected.
            if (msg.ActivatesImmediately)
            {
                ApplyMessageEffect(msg);
            }
        }
    }

    public int NumUnreadMessages()
    {
        int numUnread = 0;

        foreach (GameMessage msg in CurrentGameMessages)
        {
            // Counts what the inbox list displays, unread and not hidden; for example, three
            // messages with one read and one hidden gives 1.
            if (!msg.IsRead && msg.HideMessage == false)
            {
                ++numUnread;
            }
        }
        
        return numUnread;
    }

    public void Update()
    {
        if (CurrentGameMessages == null)
        {
            return;
        }

        // Go backwards to allow removal within the loop
        var messagesRemoved = false;
        for (var i = CurrentGameMessages.Count-1; i >= 0; i--)
        {
            var message = CurrentGameMessages[i];

            // Will it expire?
            if (message.HasExpired)
            {
                ExpireMessage(message);
            }

            // Should we remove the message?
            if (message.DoRemoveMessage())
            {
                CurrentGameMessages.RemoveAt(i);
                messagesRemoved = true;
            }
        }

        // Alert the UI a refresh may be needed
        if (messagesRemoved && (MessagesRefreshedEvent != null))
        {
            MessagesRefreshedEvent();
        }
    }

    public void ApplyMessageEffect(GameMessage message)
    {
        // Read messages are never re-applied, so once a message is flagged read, pressing it again
        // does nothing.
        if(message.IsRead == true)
        {
            Log.Warning("Attempting to execute an already read message! Ignoring... " + message.ToString());
            return;
        }

        // Check we have the required network access
        if (message.OnlineRequired && (Singleton<OnlineState>.Instance.IsPCubedOnline() == false))
        {
            Singleton<OnlineState>.Instance.ShowOfflineErrorMessage();
            return;
        }

        // Types other than customer support and the default case are handed to their managers
        // without being flagged read here.
        switch (message.Type)
        {
            case GameMessageType.LeaderboardAnnouncement:
            {
                Singleton<LeaderboardManager>.Instance.ReceivedLeaderboardAnnouncement(message);

                // Track all different leaderboards the user sees
                if(Profile.PlayerProfile.GameStatistics.CurrentLeaderboardMessageGUID != message.GUID)
                {
                    // The stored GUID makes a repeat of the same announcement skip the reset
                    // event; a new GUID replaces it and raises the event once.
                    Profile.PlayerProfile.GameStatistics.CurrentLeaderboardMessageGUID = message.GUID;
                    if(LeaderboardResetAnnouncement != null)
                    {
                        LeaderboardResetAnnouncement();
                    }
                }
            }
            break;

            case GameMessageType.LeaderboardReward:
            {
                var rewardId = string.Empty;
                // A reward needs a non-empty RewardId string in the message data; a missing key or
                // an empty value shows the invalid reward data error instead.
                if(Helpers.TryGetTypedValue<string>(message.Data, GameMessageConstants.RewardId, out rewardId) && !string.IsNullOrEmpty(rewardId))
                {
                    Singleton<RewardHandler>.Instance.ClaimLeaderboardRewards(rewardId, message);
                }
                else
                {
                    Singleton<PopupManager>.Instance.ShowError(PCubedErrorType.InvalidRewardData);
                }
            }
            break;

            case GameMessageType.CustomerSupport:
            {
                // The reward is granted first and the message flagged read afterwards, so the read
                // guard above blocks a second claim.
                PerformMessageAction(message);
                message.FlagMessageAsRead();
            }
            break;
			
			case GameMessageType.MapSeedAnnouncement:
			{
				Singleton<MapSeedManager>.Instance.ReceivedMapSeedAnnouncement(message);
			}
			break;
			
			case GameMessageType.Sale:
			{
				Singleton<SaleManager>.Instance.ReceivedSaleAnnouncement(message);
			}
			break;

            case GameMessageType.WelcomeReward:
            {
                // Use the dedicated popup for this
                Singleton<PopupManager>.Instance.OpenPopup<FreeGiftPopup>(false);
                // The popup is fetched after opening and filled from the message; for the offline
                // welcome message that carries the reward list built in GenerateOfflineMessages.
                FreeGiftPopup popup = Singleton<PopupManager>.Instance.GetPopup<FreeGiftPopup>();
                popup.Populate(message);
            }
            break;

            case GameMessageType.SkinReward:
            {
                // Use the dedicated popup for this
                Singleton<PopupManager>.Instance.OpenPopup<SkinRewardPopup>(false);
                SkinRewardPopup popup = Singleton<PopupManager>.Instance.GetPopup<SkinRewardPopup>();
                popup.Populate(message);
                break;
            }
            case GameMessageType.AdCampaign:
            {
                Singleton<NativeAdManager>.Instance.ReceivedAdCampaignMessage(message);
                break;
            }
            case GameMessageType.SkinEvent:
            {
            	Singleton<SkinEventManager>.Instance.ReceiveSkinEventMessage(message);
            	break;
            }

            default:
            {
                // Types without a handler are simply marked read.
                message.FlagMessageAsRead();
            }
            break;
        }
    }

    // Publicly exposed so Inbox UI can preview rewards without flagging the message as read
    public void PerformMessageAction(GameMessage msg)
    {
        // Parameters come from the message: ActionParamInt is the amount, level or count, and
        // ActionParamString names the perk, power-up or ship data.
        switch (msg.Action)
        {
            case GameMessageAction.None:
            break;

            case GameMessageAction.DisableAds:
            {
                // Both advertising flags are turned off together.
                Profile.PlayerProfile.GameSettings.AdvertisingDisabled = true;
                Profile.PlayerProfile.GameSettings.KiipDisabled = true;
            }
            break;

            case GameMessageAction.AwardSoftCurrency:
            {
                Profile.PlayerProfile.SoftCurrency.Increase(msg.ActionParamInt, Profile.ProfileCurrency.ChangeType.Awarded);
            }
            break;

            case GameMessageAction.AwardHardCurrency:
            {
                Profile.PlayerProfile.HardCurrency.Increase(msg.ActionParamInt, Profile.ProfileCurrency.ChangeType.Awarded);
            }
            break;

            case GameMessageAction.AwardTokens:
            {
                Profile.PlayerProfile.Tokens.Increase(msg.ActionParamInt, Profile.ProfileCurrency.ChangeType.Awarded);
            }
            break;

            case GameMessageAction.SetPlayerLevel:
            {
                // Resets experience to the level in ActionParamInt, passing 0 as the second
                // argument.
                Profile.PlayerProfile.Experience.ResetToLevel(msg.ActionParamInt, 0);
            }
            break;

            case GameMessageAction.ForceCloudSync:
            {
                // Writes key-value storage to Steam Cloud, then calls CloudSaveManager's Save with
                // true.
                KeyValueStorage.SaveToSteamCloud();
                Singleton<CloudSaveManager>.Instance.Save( true );
            }
            break;

            case GameMessageAction.AwardPerk:
                Singleton<PerkManager>.Instance.AwardPerk(PerkTypes.Convert(msg.ActionParamString), msg.ActionParamInt);
                break;
            case GameMessageAction.AwardPerkSlot:
                Singleton<PerkManager>.Instance.AwardPerkSlot(msg.ActionParamInt);
                break;
            case GameMessageAction.AwardPowerUp:
                Singleton<PowerUpManager>.Instance.AwardPowerUp(PowerUpTypes.Convert(msg.ActionParamString), msg.ActionParamInt);
                break;
            case GameMessageAction.AwardPerkPack:
                // Pack size comes from ActionParamInt; the large variant differs only by passing
                // true to CreatePerkPack.
                Singleton<PerkManager>.Instance.AwardPerks(Singleton<DailyMissionRewardsManager>.Instance.CreatePerkPack( msg.ActionParamInt, false ) );
                break;
            case GameMessageAction.AwardLargePerkPack:
                Singleton<PerkManager>.Instance.AwardPerks(Singleton<DailyMissionRewardsManager>.Instance.CreatePerkPack( msg.ActionParamInt, true ) );
                break;

            // Ships are awarded with the message Version passed alongside the ship data string.
            case GameMessageAction.AwardShips:
                Singleton<ShipManager>.Instance.AwardShips(msg.ActionParamString, msg.Version);
                break;

            case GameMessageAction.AwardShipSkins:
                bool bFromCode = false; // Issue is that this action can be triggered on initial message generated offline, which doesn't have version set.
                Singleton<ShipManager>.Instance.AwardSkins(msg.ActionParamString, msg.Version, "support", bFromCode); // No problems here, but skins won't be tagged with valid versioning then
                break;
            default: // Assume nothing to do
                break;
        }

        // The profile is saved after every action, including None and unrecognised ones, so
        // granted rewards are stored at once.
        Profile.PlayerProfile.Save();
    }

    public void ExpireMessage(GameMessage message)
    {
        // Only leaderboard announcements and ad campaigns have expiry handling; other types expire
        // with no side effect here.
        switch(message.Type)
        {
            case GameMessageType.LeaderboardAnnouncement:
            {
                Singleton<LeaderboardManager>.Instance.LeaderboardAnnouncementExpired();
            }
            break;

            case GameMessageType.AdCampaign:
            {
                Singleton<NativeAdManager>.Instance.AdCampaignMessageExpired(message);
            }
            break;
        }
    }

    /// <summary>
    /// Returns true if at least one offline message was added to CurrentGameMessages.
    /// </summary>
    public bool GenerateOfflineMessages()
    {
        bool generatedOfflineMessage = false;

        /* Create welcome Message */
        if(Profile.PlayerProfile.GameSettings.HasReadMessage(Profile.GameSettingsTypes.LastWelcomePackGift) == false)
        {
            // Both the profile's read record and the current list are checked, so the welcome
            // message is added at most once per refresh and is skipped once the profile records it
            // as read.
            bool welcomeMessageAlreadyCreated = HasMessageBeenCreated(GameMessageType.WelcomeReward);
            if(welcomeMessageAlreadyCreated == false)
            {
                var welcomeMessage = new GameMessage(GameMessageType.WelcomeReward, UILocalise.GetLocalizedString(WelcomeRewardTitle), UILocalise.GetLocalizedString(WelcomeRewardText));
                // Reward amounts come from the inspector fields above.
                var welcomeRewards = new List<GameReward>()
                {
                    new GameReward(RewardType.SoftCurrency, WelcomeRewardCoinsAmount),
                    new GameReward(RewardType.HardCurrency, WelcomeRewardShardsAmount)
                };
                welcomeMessage.Rewards = welcomeRewards;

                CurrentGameMessages.Add(welcomeMessage);
                generatedOfflineMessage = true;
            }
        }

        /* Create First Skin Gift Message */
        if ( Profile.PlayerProfile.GameSettings.HasReadMessage( Profile.GameSettingsTypes.LastRewardSkinPack ) == false )
        {
            bool skinPackMessageAlreadyCreated = HasMessageBeenCreated(GameMessageType.SkinReward);
            if ( skinPackMessageAlreadyCreated == false )
            {
                // Three conditions can each stop the skin gift: no gift skin, no JSON for it, or
                // JSON that does not resolve to a Skin.
                SkinData skinData = Singleton<ShipManager>.Instance.GetShipGift();

                if ( skinData != null ) {

                    SkinRewardJSON = Singleton<ShipManager>.Instance.CreateSkinRewardJSON( skinData );

                    if ( string.IsNullOrEmpty( SkinRewardJSON ) )
                    {
                        Log.Warning( "Could not find Ship and Skin pair that this SkinData belongs to. No Skin Gift message was created. " );
                    }
                    else
                    {
                        Skin skin = SkinRewardUtilities.GetSkinReward( SkinRewardJSON );

                        if ( skin != null )
                        {
                            var skinMessage = new GameMessage(GameMessageType.SkinReward, UILocalise.GetLocalizedString(SkinGiftTitle), UILocalise.GetLocalizedString(SkinGiftText));
                            var skinRewards = new List<GameReward>()
                            {
                                new GameReward(RewardType.ShipSkins, SkinRewardJSON)
                            };
                            skinMessage.Rewards = skinRewards;

                            CurrentGameMessages.Add(skinMessage);                       // Make live
                            generatedOfflineMessage = true;
                        }
                    }
                }
            }
        }

        return generatedOfflineMessage;
    }

    /// <summary>
    /// Linear search by type only; any message of that type counts, whether it came from the server
    /// or was built offline.
    /// </summary>
    bool HasMessageBeenCreated(GameMessageType type)
    {
        for (var i=0; i < CurrentGameMessages.Count; i++)
        {
            if (CurrentGameMessages[i].Type == type)
            {
                return true;
            }                
        }

        return false;
    }
}
