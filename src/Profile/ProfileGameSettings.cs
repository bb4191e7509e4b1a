/*
 * Holds user settings, upsell flags, "last seen" timestamps, counters and the IDs of read
 * messages, each saved under its own key in KeyValueStorage. The constructor sets the key strings
 * and defaults and derives Language from the device's system language. Save writes every stored
 * field. Load reads each field back with a default, then applies the chosen language to
 * StringTableData. Read message IDs live only in memory until the next Save. LaunchFacebookLogin
 * has no key and is neither saved nor loaded.
 */
using System;
using System.Collections.Generic;
using Data;
using MelriLor.Core;
using MelriLor.Core.Storage;
using UnityEngine;

namespace Profile
{
    public class ProfileGameSettings
    {
        public ProfileGameSettings()
        {
            // These strings are the storage keys. Changing one makes Load miss the previously
            // saved value and fall back to its default.
            LanguageKey = "Language";
            SFXDisabledKey = "SFXDisabled";
            MusicDisabledKey = "MusicDisabled";
            ForceTouchDisableKey = "ForceTouchDisabled";
            OverscanDisabledKey = "OverscanDisabled";
            AdvertisingDisabledKey = "AdvertisingDisabled";
            KiipDisabledKey = "KiipDisabled";
            RateGameRatedKey = "RateGameRated";
            LastRateGameTimeKey = "LastRateGameTime";
            FacebookUpsellSeenKey = "FacebookUpsellSeen";
            FacebookUpsellUsedKey = "FacebookUpsellUsed";
            LastFacebookUpsellTimeKey = "LastFacebookUpsellTime";
            FacebookIncentiveReceivedKey = "FacebookIncentiveReceived";
            LastTimeFirstTimeOfferUpsellWasSeenKey = "LastTimeFirstTimeOfferUpsellWasSeen";
            HasPurchaseFirstTimeOfferKey = "HasPurchaseFirstTimeOffer";
            PushUpsellIncentiveReceivedKey = "PushUpsellIncentiveReceived";
            HasEnabledPushNotificationsKey = "HasEnabledPushNotifications";
            LastTimePushUpsellWasSeenKey = "LastTimePushUpsellWasSeen";
            DoublerPurchaseKey = "DoublerPurchased";
            LastTimeDoublerUpsellWasSeenKey = "LastTimeDoublerUpsellWasSeen";
            LastTimeSaleUpsellWasSeenKey = "LastTimeSaleUpsellWasSeen";
            LastTimeSaleGiftUpsellWasSeenKey = "LastTimeSaleGiftUpsellWasSeen";
            LastTimeIOSUpsellWasSeenKey = "LastTimeIOSUpsellWasSeen";
            PowerUpUpgradeSkipsKey = "PowerUpUpgradeSkips";
            PowerUpUpsellSeenCountKey = "PowerUpUpsellSeenCount";
            ReadMessagesKey = "ReadMessages";
            // The stored key text differs from the field name, so both must be kept as they are
            // for old saves to load.
            KadingtonKey = "KadingtonReleased";
            ReplayKitKey = "ReplayKitEnabled";
            ReplayKitUpsellKey = "ReplayKitUpsell";
            ReplayKitUpsellAcceptedKey = "ReplayKitUpsellAccepted";
            ReplayKitUpsellSeenCountKey = "ReplayKitSeenCount";

            // The list must exist before Load runs, because Load clears it and fills it in place.
            m_readMessages = new List<Value>();
            SFXDisabled = false;
            MusicDisabled = false;
            ForceTouchDisabled = false;
            OverscanDisabled = false;
            AdvertisingDisabled = false;
            KiipDisabled = false;
            RateGameRated = false;
            LastTimeRateGameWasSeen = 0f;
            FacebookUpsellSeen = false;
            FacebookUpsellUsed = false;
            LaunchFacebookLogin = false;
            LastTimeFacebookUpsellWasSeen = 0f;
            FacebookIncentiveReceived = false;
            HasPurchasedFirstTimeOffer = false;
            LastTimeFirstTimeOfferUpsellWasSeen = 0f;
            PushUpsellIncentiveReceived = false;
            HasEnabledPushNotifications = false;
            LastTimePushUpsellWasSeen = 0f;
            IsKadingtonReleased = false;
            ReplayKitEnabled = false;
            // -1 is the value used when nothing is stored, matching the default Load passes for
            // this key.
            ReplayKitUpsellShownAtGame = -1;
            ReplayKitUpsellAccepted = false;
            ReplayKitUpsellSeenCount = 0;
            HasPurchasedDoubler = false;

            // The language code is taken from the string table file name by cutting out the first
            // "Data/strings_" substring, so "Data/strings_en" would become "en". If the substring
            // is absent, IndexOf returns -1 and Remove throws.
            string languageFilepath = StringTableData.GetStringTableFileName(Application.systemLanguage);
            Language = languageFilepath.Remove(languageFilepath.IndexOf("Data/strings_"), "Data/strings_".Length);
        }

        /// <summary>
        /// Writes every persisted field. The key-to-field pairing must match Load exactly, or
        /// values are read back under the wrong names.
        /// </summary>
        public void Save()
        {
            KeyValueStorage.SetValue(LanguageKey, Language);
            KeyValueStorage.SetValue(SFXDisabledKey, SFXDisabled);
            KeyValueStorage.SetValue(MusicDisabledKey, MusicDisabled);
            KeyValueStorage.SetValue(ForceTouchDisableKey, ForceTouchDisabled);
            KeyValueStorage.SetValue(OverscanDisabledKey, OverscanDisabled);
            KeyValueStorage.SetValue(AdvertisingDisabledKey, AdvertisingDisabled);
            KeyValueStorage.SetValue(KiipDisabledKey, KiipDisabled);
            KeyValueStorage.SetValue(RateGameRatedKey, RateGameRated);
            KeyValueStorage.SetValue(LastRateGameTimeKey, LastTimeRateGameWasSeen);
            KeyValueStorage.SetValue(FacebookUpsellSeenKey, FacebookUpsellSeen);
            KeyValueStorage.SetValue(LastFacebookUpsellTimeKey, LastTimeFacebookUpsellWasSeen);
            KeyValueStorage.SetValue(FacebookUpsellUsedKey, FacebookUpsellUsed);
            KeyValueStorage.SetValue(FacebookIncentiveReceivedKey, FacebookIncentiveReceived);
            KeyValueStorage.SetValue(LastTimeIOSUpsellWasSeenKey, LastTimeIOSUpsellWasSeen);
            KeyValueStorage.SetValue(PowerUpUpgradeSkipsKey, PowerUpUpgradeSkips);
            KeyValueStorage.SetValue(PowerUpUpsellSeenCountKey, PowerUpUpsellSeenCount);
            KeyValueStorage.SetValue(LastTimeFirstTimeOfferUpsellWasSeenKey, LastTimeFirstTimeOfferUpsellWasSeen);
            KeyValueStorage.SetValue(HasPurchaseFirstTimeOfferKey, HasPurchasedFirstTimeOffer);
            KeyValueStorage.SetValue(DoublerPurchaseKey, HasPurchasedDoubler);
            KeyValueStorage.SetValue(LastTimeDoublerUpsellWasSeenKey, LastTimeDoublerUpsellWasSeen);
            KeyValueStorage.SetValue(LastTimeSaleUpsellWasSeenKey, LastTimeSaleUpsellWasSeen);
            KeyValueStorage.SetValue(LastTimeSaleGiftUpsellWasSeenKey, LastTimeSaleGiftUpsellWasSeen);
            KeyValueStorage.SetValue(PushUpsellIncentiveReceivedKey, PushUpsellIncentiveReceived);
            KeyValueStorage.SetValue(HasEnabledPushNotificationsKey, HasEnabledPushNotifications);
            KeyValueStorage.SetValue(LastTimePushUpsellWasSeenKey, LastTimePushUpsellWasSeen);
            // Stored as a list rather than a single value, and read back with TryGetKeyValue.
            KeyValueStorage.SetList(ReadMessagesKey, m_readMessages);
            KeyValueStorage.SetValue(KadingtonKey, IsKadingtonReleased);
            KeyValueStorage.SetValue(ReplayKitKey, ReplayKitEnabled);
            KeyValueStorage.SetValue(ReplayKitUpsellKey, ReplayKitUpsellShownAtGame);
            KeyValueStorage.SetValue(ReplayKitUpsellAcceptedKey, ReplayKitUpsellAccepted);
            KeyValueStorage.SetValue(ReplayKitUpsellSeenCountKey, ReplayKitUpsellSeenCount);
        }

        public void Load()
        {
            // If no language was saved, the code repeats the constructor's derivation from the
            // system language.
            if (!KeyValueStorage.TryGetValue<string>(LanguageKey, out Language))
            {
                string languageFilepath = StringTableData.GetStringTableFileName(Application.systemLanguage);
                Language = languageFilepath.Remove(languageFilepath.IndexOf("Data/strings_"), "Data/strings_".Length);
            }
            // Runs on every Load, so the string tables follow the saved choice rather than the
            // device language.
            StringTableData.SetOverrideLanguage(Language);

            // Each default matches the constructor's initial value, so a missing key gives the
            // same state as a fresh instance.
            SFXDisabled = (bool)KeyValueStorage.GetValue(SFXDisabledKey, false);
            MusicDisabled = (bool)KeyValueStorage.GetValue(MusicDisabledKey, false);
            ForceTouchDisabled = (bool)KeyValueStorage.GetValue(ForceTouchDisableKey, false);
            OverscanDisabled = (bool)KeyValueStorage.GetValue(OverscanDisabledKey, false);
            AdvertisingDisabled = (bool)KeyValueStorage.GetValue(AdvertisingDisabledKey, false);
            KiipDisabled = (bool)KeyValueStorage.GetValue(KiipDisabledKey, false);
            RateGameRated = (bool)KeyValueStorage.GetValue(RateGameRatedKey, false);
            LastTimeRateGameWasSeen = (float)KeyValueStorage.GetValue(LastRateGameTimeKey, 0);
            FacebookUpsellSeen = (bool)KeyValueStorage.GetValue(FacebookUpsellSeenKey, false);
            FacebookUpsellUsed = (bool)KeyValueStorage.GetValue(FacebookUpsellUsedKey, false);
            LastTimeFacebookUpsellWasSeen = (float)KeyValueStorage.GetValue(LastFacebookUpsellTimeKey, 0);
            FacebookIncentiveReceived = (bool)KeyValueStorage.GetValue(FacebookIncentiveReceivedKey, false);
            LastTimeFirstTimeOfferUpsellWasSeen = (float)KeyValueStorage.GetValue(LastTimeFirstTimeOfferUpsellWasSeenKey, 0);
            HasPurchasedFirstTimeOffer = (bool)KeyValueStorage.GetValue(HasPurchaseFirstTimeOfferKey, false);
            HasPurchasedDoubler = (bool)KeyValueStorage.GetValue(DoublerPurchaseKey, false);
            LastTimeDoublerUpsellWasSeen = (float)KeyValueStorage.GetValue(LastTimeDoublerUpsellWasSeenKey, 0);
            LastTimeSaleUpsellWasSeen = (float)KeyValueStorage.GetValue(LastTimeSaleUpsellWasSeenKey, 0);
            LastTimeSaleGiftUpsellWasSeen = (float)KeyValueStorage.GetValue(LastTimeSaleGiftUpsellWasSeenKey, 0);
            LastTimePushUpsellWasSeen = (float)KeyValueStorage.GetValue(LastTimePushUpsellWasSeenKey, 0);
            HasEnabledPushNotifications = (bool)KeyValueStorage.GetValue(HasEnabledPushNotificationsKey, false);
            PushUpsellIncentiveReceived = (bool)KeyValueStorage.GetValue(PushUpsellIncentiveReceivedKey, false);
            LastTimeIOSUpsellWasSeen = (float)KeyValueStorage.GetValue(LastTimeIOSUpsellWasSeenKey, 0);
            PowerUpUpgradeSkips = (int)KeyValueStorage.GetValue(PowerUpUpgradeSkipsKey, 0);
            PowerUpUpsellSeenCount = (int)KeyValueStorage.GetValue(PowerUpUpsellSeenCountKey, 0);

            // Read messages
            m_readMessages.Clear();
            // Entries are copied one at a time from the stored list into the list that was just
            // cleared, so reloading replaces the IDs instead of adding to them.
            ListValue data;
            if (KeyValueStorage.TryGetKeyValue(ReadMessagesKey, out data))
            {
                foreach (Value entry in data)
                {
                    m_readMessages.Add(entry);
                }
            }
            else
            {
                // A missing key only logs a message, and the list stays empty.
                Log.Debug("GameSettings: No read messages found.");
            }

            IsKadingtonReleased = (bool)KeyValueStorage.GetValue(KadingtonKey, false);

            ReplayKitEnabled = (bool)KeyValueStorage.GetValue(ReplayKitKey, false);
            // Falls back to the same -1 the constructor sets.
            ReplayKitUpsellShownAtGame = (int)KeyValueStorage.GetValue(ReplayKitUpsellKey, -1);
            ReplayKitUpsellAccepted = (bool)KeyValueStorage.GetValue(ReplayKitUpsellAcceptedKey, false);
            ReplayKitUpsellSeenCount = (int)KeyValueStorage.GetValue(ReplayKitUpsellSeenCountKey, 0);
        }

        /// <summary>
        /// Linear search using Value's equality, so its cost grows with the number of read
        /// messages.
        /// </summary>
        public bool HasReadMessage(Int32 id)
        {
            return m_readMessages.Contains(id);
        }

        /// <summary>
        /// Adds only unseen IDs, which keeps the saved list free of duplicates. The change is in
        /// memory only until Save is called.
        /// </summary>
        public void SaveReadMessage(Int32 id)
        {
            if (!m_readMessages.Contains(id))
            {
                m_readMessages.Add(id);
            }
        }

        /// <summary>
        /// Includes only six of the settings. The rest, including Language, are left out of the
        /// output.
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "ProfileGameSettings: SFXDisabled:{0}, MusicDisabled:{1}, AdvertisingDisabled:{2}, RateGameRated:{3}, LastRateGameTime:{4}, KiipDisabled:{5}\n",
                SFXDisabled,
                MusicDisabled,
                AdvertisingDisabled,
                RateGameRated,
                LastTimeRateGameWasSeen,
                KiipDisabled
            );
        }
        
        /// <summary>
        /// Public fields are read and written directly by other code. Only Save and Load move them
        /// to and from storage.
        /// </summary>
        public string Language;
        public bool SFXDisabled;
        public bool MusicDisabled;
        public bool ForceTouchDisabled;
        public bool OverscanDisabled;
        public bool AdvertisingDisabled;
        public bool KiipDisabled;
        public bool RateGameRated;
        public float LastTimeRateGameWasSeen;
        public bool FacebookUpsellSeen;
        public bool FacebookUpsellUsed;
        /// <summary>
        /// Not written by Save or read by Load, so it resets to false with each new instance.
        /// </summary>
        public bool LaunchFacebookLogin;
        public bool FacebookIncentiveReceived;
        public float LastTimeFacebookUpsellWasSeen;
        public bool HasPurchasedFirstTimeOffer;
        public float LastTimeFirstTimeOfferUpsellWasSeen;
        public bool HasPurchasedDoubler;
        public float LastTimeDoublerUpsellWasSeen;
        public float LastTimeSaleUpsellWasSeen;
        public float LastTimeSaleGiftUpsellWasSeen;
        public bool PushUpsellIncentiveReceived;
        public bool HasEnabledPushNotifications;
        public float LastTimePushUpsellWasSeen;
        public int PowerUpUpgradeSkips;
        public int PowerUpUpsellSeenCount;
        public bool IsKadingtonReleased;

        public bool ReplayKitEnabled;
        /// <summary>
        /// Holds -1 whenever no value has been stored.
        /// </summary>
        public int ReplayKitUpsellShownAtGame;
        public bool ReplayKitUpsellAccepted;
        public int ReplayKitUpsellSeenCount;
        public float LastTimeIOSUpsellWasSeen;

        /// <summary>
        /// Key names are instance fields filled in by the constructor, so they are set before Save
        /// or Load can use them.
        /// </summary>
        private string LanguageKey;
        private string SFXDisabledKey;
        private string MusicDisabledKey;
        private string ForceTouchDisableKey;
        private string OverscanDisabledKey;
        private string AdvertisingDisabledKey;
        private string KiipDisabledKey;
        private string RateGameRatedKey;
        private string LastRateGameTimeKey;
        private string FacebookUpsellSeenKey;
        private string FacebookUpsellUsedKey;
        private string LastFacebookUpsellTimeKey;
        private string FacebookIncentiveReceivedKey;
        private string LastTimeFirstTimeOfferUpsellWasSeenKey;
        private string HasPurchaseFirstTimeOfferKey;
        private string PushUpsellIncentiveReceivedKey;
        private string HasEnabledPushNotificationsKey;
        private string LastTimePushUpsellWasSeenKey;
        private string DoublerPurchaseKey;
        private string LastTimeDoublerUpsellWasSeenKey;
        private string LastTimeSaleUpsellWasSeenKey;
        private string LastTimeSaleGiftUpsellWasSeenKey;
        private string LastTimeIOSUpsellWasSeenKey;
        private string PowerUpUpgradeSkipsKey;
        private string PowerUpUpsellSeenCountKey;
        private string ReadMessagesKey;
        private string KadingtonKey;
        private string ReplayKitKey;
        private string ReplayKitUpsellKey;
        private string ReplayKitUpsellAcceptedKey;
        private string ReplayKitUpsellSeenCountKey;

        /// <summary>
        /// Read message IDs as Value entries. This same list is passed to SetList on Save and
        /// refilled in place on Load.
        /// </summary>
        List<Value> m_readMessages;
    }
}
