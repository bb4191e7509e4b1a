/*
 * Claims leaderboard rewards from the reward service, turns each returned item's JSON data into
 * GameReward entries, grants them through the profile and the game managers, and then shows a
 * results popup. pcubedOperation allows only one claim at a time, from ClaimLeaderboardRewards
 * until the OnLTERewardClaimed callback runs. The message passed into the claim is held in
 * m_currentRewardMessage until that callback reads its rank, score and tier. The m_last* fields
 * keep the results of the latest successful claim so that ShowLTERewardReceivedPopup can display
 * them again later.
 */
using MelriLor.Core;
using MelriLor.Core.Storage;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;
using Profile;
using System;
using System.Collections.Generic;
using UnityEngine;

public class RewardHandler : Singleton<RewardHandler>
{
    /// <summary>
    /// Rewards granted by the latest successful claim, kept for ShowLTERewardReceivedPopup.
    /// </summary>
    private IList<GameReward> m_lastGameRewards;
    /// <summary>
    /// Partition, rank, score and tier are read from the claimed message; a missing key leaves the
    /// field at 0.
    /// </summary>
    private int m_lastPartition;
    private int m_lastRank;
    private int m_lastScore;
    private int m_lastTier;
    /// <summary>
    /// Set to null before a claim's rewards are activated. Each perk pack opened by ActivateRewards
    /// replaces it, so only the last pack's contents are kept.
    /// </summary>
    private IList<GameReward> m_lastPerkPackRewards;

    /// <summary>
    /// Message whose claim is in flight; the callback reads its data and then marks it as read.
    /// </summary>
    private GameMessage m_currentRewardMessage;

    /// <summary>
    /// Non-null while a claim waits for its callback.
    /// </summary>
    private AsyncPCubedOperation<RewardService.RewardClaimedData> pcubedOperation;

    private void Awake()
    {
        m_lastGameRewards = new List<GameReward>();
        m_lastPerkPackRewards = new List<GameReward>();

        pcubedOperation = null;
    }

    /// <summary>
    /// Start a claim process for a reward from LTE mode.
    /// </summary>
    public void ClaimLeaderboardRewards(string rewardsGUID, GameMessage gameMessage)
    {
        // A second claim made while one is pending only logs a warning, and its message is not
        // stored.
        if (pcubedOperation == null)
        {
            PopupManager.Instance.OpenPopup<LoadingPopup>();
            m_currentRewardMessage = gameMessage;
            pcubedOperation = CoreObjectManager.ServiceManager.GetService<RewardService>().ClaimReward(rewardsGUID, OnLTERewardClaimed);
        }
        else
        {
            Log.Warning("Currently waiting on a PCubedOperation. Unable to claim reward.");
        }
    }

    /// <summary>
    /// Completes the reward claim process, and will display the results.
    /// </summary>
    /// <remarks>Should only be received from a PCubed Service Operation.</remarks>
    private void OnLTERewardClaimed(RequestStatus status, Reward reward)
    {
        // Cleared before the status is checked, so a failed claim still allows a new one.
        pcubedOperation = null;

        // On error nothing is granted or recorded, and the message stays unread.
        if (status.PCubedError != Error.NoError)
        {
            PopupManager.Instance.ShowError(status.PCubedError);
            return;
        }

        List<GameReward> rewardsClaimed = new List<GameReward>();
        foreach (Reward.Item item in reward.Items)
        {
            // Any item that fails to parse aborts the whole claim, including items that parsed
            // earlier: nothing is granted.
            IList<GameReward> itemRewards = ParseRawRewardData(item.Data);
            if (itemRewards == null)
            {
                PopupManager.Instance.ShowError(PCubedErrorType.InvalidRewardData);
                return;
            }

            rewardsClaimed.AddRange(itemRewards);
        }

        m_lastGameRewards = rewardsClaimed;
        // Cleared so that the popup shows only perk packs opened by the activation below.
        m_lastPerkPackRewards = null;

        RecordDataFromMsg(m_currentRewardMessage.Data, GameMessageConstants.Partition, out m_lastPartition);
        RecordDataFromMsg(m_currentRewardMessage.Data, GameMessageConstants.RewardRank, out m_lastRank);
        RecordDataFromMsg(m_currentRewardMessage.Data, GameMessageConstants.RewardScore, out m_lastScore);
        RecordDataFromMsg(m_currentRewardMessage.Data, GameMessageConstants.RewardTier, out m_lastTier);

        PlayerProfile.Experience.AddLeaderboardResult(m_lastPartition, m_lastRank, m_lastTier);
        PlayerProfile.GameStatistics.SetTierReached(m_lastTier);

        // Set before ActivateRewards raises any currency, so the garage display can hold its
        // update until its animation begins.
        UIController.Instance.HUD.GarageCurrencyDisplay.DelayUpdateUntilAnimationStarts = true;

        // Grants the full amounts, saves the profile and the cloud save, checks for duplicate
        // skins and tags the source as "tournament".
        ActivateRewards(rewardsClaimed, false, false, false, true, "tournament");
        if (m_currentRewardMessage != null)
        {
            m_currentRewardMessage.FlagMessageAsRead();
            m_currentRewardMessage = null;
        }

        // Must run after the m_last* fields are set above, because the popup is filled from them.
        ShowLTERewardReceivedPopup();
    }

    /// <summary>
    /// value starts at 0 and is passed to the helper as the default. A failed lookup only logs the
    /// key.
    /// </summary>
    private void RecordDataFromMsg(IDictionary<string, object> data, string key, out int value)
    {
        value = 0;
        if (!Helpers.TryGetNumericValue(data, key, value, out value))
        {
            Log.Warning("Could not record data from Reward Message! key:" + key);
        }
    }

    /// <summary>
    /// An existing popup instance is filled with the last claim's results before it opens;
    /// otherwise it opens without that update.
    /// </summary>
    public void ShowLTERewardReceivedPopup()
    {
        UILeaderboardRewardPopup rewardPopup = PopupManager.Instance.GetPopup<UILeaderboardRewardPopup>();
        if (rewardPopup != null)
        {
            rewardPopup.UpdateInfo(m_lastRank, m_lastScore, m_lastTier, m_lastGameRewards, m_lastPerkPackRewards);
        }

        PopupManager.Instance.OpenPopup<UILeaderboardRewardPopup>();
    }

    /// <summary>
    /// Grants each reward according to its type, then saves. unlockOnly passes 0 as the amount for
    /// perks and power-ups and skips the profile save. The Steam cloud save runs on every non-null
    /// list, and ignoreCloudSave skips only the CloudSaveManager save.
    /// </summary>
    public void ActivateRewards(IList<GameReward> rewards, bool unlockOnly = false, bool ignoreCloudSave = false, bool isLoading = false, bool checkDuplicateSkins = false, string source = "")
    {
        if (rewards == null)
        {
            Log.Warning("Cannot activate a NULL list of rewards!");
            return;
        }

        foreach (GameReward reward in rewards)
        {
            if (reward.Type == RewardType.Tokens)
            {
                PlayerProfile.Tokens.Increase(reward.DataInt, ProfileCurrency.ChangeType.Awarded, true);
            }
            else if (reward.Type == RewardType.SoftCurrency)
            {
                PlayerProfile.SoftCurrency.Increase(reward.DataInt, ProfileCurrency.ChangeType.Awarded, true);
            }
            else if (reward.Type == RewardType.HardCurrency)
            {
                PlayerProfile.HardCurrency.Increase(reward.DataInt, ProfileCurrency.ChangeType.Awarded, true);
            }
            else if (reward.Type == RewardType.Perk)
            {
                // For example, a perk reward with DataInt 3 is awarded with 0 when unlockOnly is
                // set, which unlocks it without adding 3.
                PerkManager.Instance.AwardPerk(reward.DataString, unlockOnly ? 0 : reward.DataInt);
            }
            else if (reward.Type == RewardType.PerkPack)
            {
                // The pack's contents are generated from DataInt; the false here and the true in
                // the Large branch are the only difference between the two pack types.
                m_lastPerkPackRewards = DailyMissionRewardsManager.Instance.CreatePerkPack(reward.DataInt, false);
                foreach (GameReward gameReward in m_lastPerkPackRewards)
                {
                    PerkManager.Instance.AwardPerk(gameReward.DataString, unlockOnly ? 0 : gameReward.DataInt);
                }
            }
            else if (reward.Type == RewardType.PerkPackLarge)
            {
                m_lastPerkPackRewards = DailyMissionRewardsManager.Instance.CreatePerkPack(reward.DataInt, true);
                foreach (GameReward gameReward in m_lastPerkPackRewards)
                {
                    PerkManager.Instance.AwardPerk(gameReward.DataString, unlockOnly ? 0 : gameReward.DataInt);
                }
            }
            else if (reward.Type == RewardType.PerkSlot)
            {
                PerkManager.Instance.AwardPerkSlot(reward.DataInt);
            }
            else if (reward.Type == RewardType.PowerUp)
            {
                PowerUpManager.Instance.AwardPowerUp(reward.DataString, unlockOnly ? 0 : reward.DataInt, isLoading);
            }
            else if (reward.Type == RewardType.Ships)
            {
                ShipManager.Instance.AwardShips(reward.DataString, InboxManager.CurrentMsgVersion);
            }
            else if (reward.Type == RewardType.ShipSkins)
            {
                // An already unlocked skin fills the duplicate popup, but it is still passed to
                // AwardSkins below.
                if (checkDuplicateSkins)
                {
                    Skin skinReward = SkinRewardUtilities.GetSkinReward(reward.DataString);
                    if (skinReward != null && skinReward.Unlocked)
                    {
                        DuplicateSkinPopup duplicatePopup = PopupManager.Instance.GetPopup<DuplicateSkinPopup>();
                        duplicatePopup.Populate(skinReward);
                    }
                }
                ShipManager.Instance.AwardSkins(reward.DataString, 0, source, isLoading);
            }
            else if (reward.Type == RewardType.ShipModules)
            {
                // Module rewards are parsed but granted nowhere here, and they raise no warning.
                continue;
            }
            else
            {
                Log.Warning("Unable to award unknown reward type! type: " + reward.Type.ToString());
            }
        }

        // Saving happens once, after the whole list has been granted.
        if (unlockOnly == false)
        {
            PlayerProfile.Save();
        }
        KeyValueStorage.SaveToSteamCloud();

        if (ignoreCloudSave == false)
        {
            CloudSaveManager.Instance.Save();
        }
    }

    /// <summary>
    /// Each reward key is read on its own, so one JSON object can yield several rewards. For
    /// example, soft currency 100 with tokens 0 yields a single SoftCurrency reward of 100. The
    /// method returns null when the string is not a JSON object, when no reward is found, or when
    /// parsing throws.
    /// </summary>
    public static IList<GameReward> ParseRawRewardData(string rewardString)
    {
        IDictionary<string, object> rewardObject = JSON.Deserialise(rewardString) as IDictionary<string, object>;
        if (rewardObject == null)
        {
            return null;
        }

        IList<GameReward> rewards = new List<GameReward>();
        try
        {
            int rewardSoftCurrency = 0;
            if (Helpers.TryGetNumericValue(rewardObject, GameMessageConstants.RewardsSoftCurrency, rewardSoftCurrency, out rewardSoftCurrency) && rewardSoftCurrency > 0)
            {
                rewards.Add(new GameReward(RewardType.SoftCurrency, rewardSoftCurrency));
            }

            int rewardHardCurrency = 0;
            if (Helpers.TryGetNumericValue(rewardObject, GameMessageConstants.RewardsHardCurrency, rewardHardCurrency, out rewardHardCurrency) && rewardHardCurrency > 0)
            {
                rewards.Add(new GameReward(RewardType.HardCurrency, rewardHardCurrency));
            }

            int rewardTokens = 0;
            if (Helpers.TryGetNumericValue(rewardObject, GameMessageConstants.RewardsTokens, rewardTokens, out rewardTokens) && rewardTokens > 0)
            {
                rewards.Add(new GameReward(RewardType.Tokens, rewardTokens));
            }

            string rewardPerk = string.Empty;
            // A perk given by name is still added when its amount is missing; only a warning is
            // logged.
            if (Helpers.TryGetTypedValue(rewardObject, GameMessageConstants.RewardsPerkType, rewardPerk, out rewardPerk) && !string.IsNullOrEmpty(rewardPerk))
            {
                int rewardPerkAmount = 0;
                if (!Helpers.TryGetNumericValue(rewardObject, GameMessageConstants.RewardsPerkAmount, rewardPerkAmount, out rewardPerkAmount))
                {
                    Log.Warning("Could not find perk amount! ref:Type_1");
                }
                rewards.Add(new GameReward(RewardType.Perk, rewardPerk, rewardPerkAmount));
            }

            // The same perk-type key is also tried as a number and converted through PerkTypes;
            // negative values are ignored.
            int rewardPerkType = 0; // Legacy numeric perk type for converting.
            if (Helpers.TryGetNumericValue(rewardObject, GameMessageConstants.RewardsPerkType, rewardPerkType, out rewardPerkType) && rewardPerkType >= 0)
            {
                int rewardPerkAmount = 0;
                if (!Helpers.TryGetNumericValue(rewardObject, GameMessageConstants.RewardsPerkAmount, rewardPerkAmount, out rewardPerkAmount))
                {
                    Log.Warning("Could not find perk amount! ref:Type_2");
                }
                rewards.Add(new GameReward(RewardType.Perk, PerkTypes.Convert(rewardPerkType).ToString(), rewardPerkAmount));
            }

            int rewardPerkPack = 0;
            // A value of 0 is accepted here, unlike the currency, token and perk slot rewards,
            // which need a value above 0.
            if (Helpers.TryGetNumericValue(rewardObject, GameMessageConstants.RewardsPerkPack, rewardPerkPack, out rewardPerkPack) && rewardPerkPack >= 0)
            {
                rewards.Add(new GameReward(RewardType.PerkPack, rewardPerkPack));
            }

            int rewardPerkSlots = 0;
            if (Helpers.TryGetNumericValue(rewardObject, GameMessageConstants.RewardsPerkSlotNumber, rewardPerkSlots, out rewardPerkSlots) && rewardPerkSlots > 0)
            {
                rewards.Add(new GameReward(RewardType.PerkSlot, rewardPerkSlots));
            }

            string rewardPowerUpType = string.Empty;
            int rewardPowerupAmount = 0;
            // A power-up is added only when both a non-empty type and a level above 0 are present.
            if (Helpers.TryGetTypedValue(rewardObject, GameMessageConstants.RewardsPowerUpType, rewardPowerUpType, out rewardPowerUpType) && !string.IsNullOrEmpty(rewardPowerUpType) &&
                Helpers.TryGetNumericValue(rewardObject, GameMessageConstants.RewardsPowerUpLevel, rewardPowerupAmount, out rewardPowerupAmount) && rewardPowerupAmount > 0)
            {
                rewards.Add(new GameReward(RewardType.PowerUp, rewardPowerUpType, rewardPowerupAmount));
            }

            string rewardShips = string.Empty;
            if (Helpers.TryGetTypedValue(rewardObject, GameMessageConstants.RewardsShips, rewardShips, out rewardShips) && !string.IsNullOrEmpty(rewardShips))
            {
                rewards.Add(new GameReward(RewardType.Ships, rewardShips));
            }

            string rewardShipSkins = string.Empty;
            if (Helpers.TryGetTypedValue(rewardObject, GameMessageConstants.RewardsShipSkins, rewardShipSkins, out rewardShipSkins) && !string.IsNullOrEmpty(rewardShipSkins))
            {
                rewards.Add(new GameReward(RewardType.ShipSkins, rewardShipSkins));
            }

            string rewardShipModules = string.Empty;
            if (Helpers.TryGetTypedValue(rewardObject, GameMessageConstants.RewardsShipModules, rewardShipModules, out rewardShipModules) && !string.IsNullOrEmpty(rewardShipModules))
            {
                rewards.Add(new GameReward(RewardType.ShipModules, rewardShipModules));
            }
            
            // An object with no recognised rewards is treated like invalid data, and callers get
            // null.
            if (rewards.Count == 0)
            {
                return null;
            }
        }
        catch (Exception e)
        {
            Log.Error("Exception caught while parsing reward data! exception: " + e.Message);
            // A parse exception is logged and turned into null, which callers treat as invalid
            // reward data.
            return null;
        }

        return rewards;
    }
}
