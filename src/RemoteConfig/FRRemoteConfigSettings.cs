/*
 * A ScriptableObject of default timing and count values for ads, upsells, refresh intervals and
 * run-based rewards. RemoteConfigManager reads these fields as fallbacks and overwrites many of
 * them in place with values from the remote Settings resource. The Header attributes only group
 * fields in the inspector.
 */
using UnityEngine;
using MelriLor.PCubed.Services;

namespace RemoteConfig
{
    public class FRRemoteConfigSettings : ScriptableObject
    {
        #region Time Conversions
        /// <summary>
        /// Durations are in seconds, so 12 * Minute is 720.
        /// </summary>
        const float Minute = 60.0f;
        #endregion

        [Header("Kadington")]
        public bool IsKadingtonReleased = false;

        [Header("Advertising")]
        public float PlayTimeBeforeInterstitialAds              = 12 * Minute;
        public float MinPlayTimeBetweenInterstitialAds          = 6 * Minute;
        public int VideoAdRewardValue                           = 10;
        public float TimeBetweenNativeAds                       = 10f;

        [Header("Rate Game")]
        public float PlayTimeBeforeRateGameUpsell               = 15 * Minute;
        public float MinPlayTimeBetweenRateGameUpsells          = 80 * Minute;

        [Header("Facebook Upsell")]
        public float PlayTimeBeforeFacebookUpsell               = 7 * Minute;
        public float MinPlayTimeBetweenFacebookUpsells          = 55 * Minute;

        [Header("OneTimeOffer Upsell")]
        public float PlayTimeBeforeOneTimeOfferUpsell           = 12 * Minute;
        public float MinPlayTimeBetweenOneTimeOfferUpsells      = 30 * Minute;

        [Header("PushNotification Upsell")]
        public float PlayTimeBeforePushUpsell                   = 9 * Minute;
        public float MinPlayTimeBetweenPushUpsells              = 70 * Minute;

        [Header("Sale Upsell")]
        public float PlayTimeBeforeSaleUpsell                   = 9 * Minute;
        public float MinPlayTimeBetweenSaleUpsells              = 70 * Minute;
        public float PlayTimeBeforeSaleGiftUpsell               = 9 * Minute;
        public float MinPlayTimeBetweenSaleGiftUpsells          = 70 * Minute;

        [Header("Inbox Messages")]
        public float MinTimeBetweenSuccessfulInboxRefreshes     = 2 * Minute;
        // A quick retry loop with no timeout between attempts would be bad!
        public float MinTimeBetweenFailedInboxRefreshes         = 10.0f;

        [Header("Leaderboard")]
        public float MinTimeBetweenLeaderboardRefreshes         = 20.0f;

        [Header("Remote Config")]
        public float MinTimeBetweenSuccessfulRemoteConfigs      = 5 * Minute;
        /// <summary>
        /// Used as the retry delay after a failed download, compared with 300 seconds after a
        /// success.
        /// </summary>
        public float MinTimeBetweenFailedRemoteConfigs          = 10.0f;

        [Header("Cloud Saving")]
        public float MinTimeBetweenSuccessfulCloudSaves         = 5 * Minute;

        [Header("Kiip")]
        public int NumOfCompletedRunsForKiipReward              = 5;

        [Header("PowerUpUpsell")]
        public int RunsPerPowerUpUpsell                         = 3;
        public int PowerUpsellFrequency                         = 10;
        
        [Header("CurrencyConvert")]
        public int HardConversionQuantity                       = 5;
        public int SoftValueComparedToHard                      = 30;

        [Header("ReplayKitUpsell")]
        public int ReplayKitRunsBeforeFirstUpsell               = 2;
        public int ReplayKitRunsBeforeSecondUpsell              = 5;
        public int ReplayKitRunsBeforeThirdUpsell               = 10;

        /// <summary>
        /// These fields have no Header of their own, so the inspector shows them under the
        /// ReplayKitUpsell heading.
        /// </summary>
        public float PlayTimeBeforeAcceleratorUpsell            = 9 * Minute;
        public float MinPlayTimeBetweenAcceleratorUpsells       = 70 * Minute;

        public float PlayTimeBeforeIOSUpsell                    = 9 * Minute;
        public float MinPlayTimeBetweenIOSUpsells               = 70 * Minute;

    }
}
