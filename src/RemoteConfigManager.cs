/*
 * Downloads remote configuration after PCubed login and service refresh events, allowing at most
 * one request in flight and waiting for a timeout between requests. When a download succeeds, and
 * the player setting to ignore remote configs is off, fields of the shared settings asset are
 * overwritten from the Settings resource one key at a time. A missing or unreadable key keeps the
 * field's current value. The next refresh delay comes from the success or failure interval, read
 * after any update.
 */
using UnityEngine;
using MelriLor.Core;
using MelriLor.PCubed.Services;
using MelriLor.PCubed;
using System.Globalization;

public class RemoteConfigManager : Singleton<RemoteConfigManager>
{
    /// <summary>
    /// Set on the service before every request.
    /// </summary>
    public const int RemoteConfigAppVersion = 0;

    [SerializeField]
    private RemoteConfig.FRRemoteConfigSettings m_defaultSettings = null;

    public RemoteConfig.FRRemoteConfigSettings Settings 
    { 
        get { return m_defaultSettings; } 
    }

    private Timeout m_refreshTimeout;
    private RemoteConfigService m_remoteConfigService;
    /// <summary>
    /// Non-null only while a request is in flight, which blocks a second request until
    /// ReceivedConfigs clears it.
    /// </summary>
    private AsyncPCubedOperation<bool> m_pcubedRequestOperation;


    private const string SettingsRemoteConfigName = "Settings";

    // Use this for initialization
    void Start () {
        if (m_defaultSettings == null)
        {
            Log.Error("DefaultSettings is null, probably due to .meta files changing. Please relink the config and commit PersistentObjects.");
        }

        m_refreshTimeout = new Timeout(0);
        m_remoteConfigService = CoreObjectManager.ServiceManager.GetService<RemoteConfigService>();
        m_pcubedRequestOperation = null;
        // Both events lead to the same load, and calls made before the timeout expires are dropped
        // by the guard.
        FRPCubedManager.PCubedLoggedInEvent += LoadRemoteConfigs;
        FRPCubedManager.PCubedRefreshServicesEvent += LoadRemoteConfigs;
    }

    public bool ShouldRefreshConfigs()
    {
        return FRPCubedManager.Instance.LoggedIn && m_refreshTimeout.HasExpired();
    }

    public void LoadRemoteConfigs()
    {
        Log.Debug("RemoteConfigManager : LoadRemoteConfigs()");

        // Returns without a request if not logged in, if the timeout has not expired, or if a
        // request is already pending.
        if (!ShouldRefreshConfigs() || m_pcubedRequestOperation != null)
        {
            Log.Debug("RemoteConfigManager : LoadRemoteConfigs() early escape!");
            return;
        }

        m_remoteConfigService.AppVersionForConfigs = RemoteConfigAppVersion;
        // The returned operation is kept only so the in-flight guard works, and the callback
        // receives the success flag.
        m_pcubedRequestOperation = m_remoteConfigService.RequestLatestConfig(false, ReceivedConfigs);
    }

    private void ReceivedConfigs(bool success)
    {
        // The time is recorded first, and the interval is set further down once success is known.
        m_refreshTimeout.SaveTime();
        m_pcubedRequestOperation = null;

        if (success)
        {
            // Only override values if we dont want to ignore remote configs.
            if (Profile.PlayerSettings.Instance.Config.IgnoreRemoteConfigSettings)
            {
                Log.Warning("RemoteConfigManager : Ignoring remote configs! Due to player setting IgnoreRemoteConfigSettings being true.");
            }
            else
            {
                // Runs before the timeout is set, so a remote value for
                // MinTimeBetweenSuccessfulRemoteConfigs already applies to the next delay.
                LoadValuesFromSettingsConfig();
            }
            

            Log.Debug("RemoteConfigManager : Received Configs!");
            foreach(var resourcePair in m_remoteConfigService.Resources)
            {
                Log.Debug("Config Received: " + resourcePair.Value.ToString());
            }
            
            // With defaults, the next refresh is allowed after 300 seconds.
            m_refreshTimeout.SetTimeout(m_defaultSettings.MinTimeBetweenSuccessfulRemoteConfigs);
        }
        else
        {
            // On failure, the settings are left untouched, and a retry is allowed after 10 seconds
            // with defaults.
            m_refreshTimeout.SetTimeout(m_defaultSettings.MinTimeBetweenFailedRemoteConfigs);
            Log.Warning("RemoteConfigService failed to download config successfully. Using default values!");
        }
    }

    private void LoadValuesFromSettingsConfig()
    {
        RemoteConfigResource settingsResource = m_remoteConfigService.GetResource(SettingsRemoteConfigName);
        // Without the Settings resource or the asset, nothing is changed.
        if (settingsResource == null || m_defaultSettings == null)
        {
            return;
        }

        // Each read passes the field's current value as its default. Some remote keys differ from
        // the field names, for example MinTimeBetweenInterstitialAds,
        // PlayTimeBetweenRateGameUpsells, KiipRewardCompletedXRuns and KadingtonReleased.
        m_defaultSettings.PlayTimeBeforeInterstitialAds         = GetFloat(settingsResource, "PlayTimeBeforeInterstitialAds", m_defaultSettings.PlayTimeBeforeInterstitialAds);
        m_defaultSettings.MinPlayTimeBetweenInterstitialAds     = GetFloat(settingsResource, "MinTimeBetweenInterstitialAds", m_defaultSettings.MinPlayTimeBetweenInterstitialAds);

        m_defaultSettings.VideoAdRewardValue                    = GetInt(settingsResource, "VideoAdRewardValue", m_defaultSettings.VideoAdRewardValue);
        m_defaultSettings.TimeBetweenNativeAds                  = GetFloat(settingsResource, "TimeBetweenNativeAds", m_defaultSettings.TimeBetweenNativeAds);

        m_defaultSettings.PlayTimeBeforeRateGameUpsell          = GetFloat(settingsResource, "PlayTimeBeforeRateGameUpsell", m_defaultSettings.PlayTimeBeforeRateGameUpsell);
        m_defaultSettings.MinPlayTimeBetweenRateGameUpsells     = GetFloat(settingsResource, "PlayTimeBetweenRateGameUpsells", m_defaultSettings.MinPlayTimeBetweenRateGameUpsells);

        m_defaultSettings.PlayTimeBeforeFacebookUpsell          = GetFloat(settingsResource, "PlayTimeBeforeFacebookUpsell", m_defaultSettings.PlayTimeBeforeFacebookUpsell);
        m_defaultSettings.MinPlayTimeBetweenFacebookUpsells     = GetFloat(settingsResource, "MinPlayTimeBetweenFacebookUpsells", m_defaultSettings.MinPlayTimeBetweenFacebookUpsells);

        m_defaultSettings.PlayTimeBeforePushUpsell              = GetFloat(settingsResource, "PlayTimeBeforePushUpsell", m_defaultSettings.PlayTimeBeforePushUpsell);
        m_defaultSettings.MinPlayTimeBetweenPushUpsells         = GetFloat(settingsResource, "MinPlayTimeBetweenPushUpsells", m_defaultSettings.MinPlayTimeBetweenPushUpsells);

        m_defaultSettings.PlayTimeBeforeOneTimeOfferUpsell      = GetFloat(settingsResource, "PlayTimeBeforeOneTimeOfferUpsell", m_defaultSettings.PlayTimeBeforeOneTimeOfferUpsell);
        m_defaultSettings.MinPlayTimeBetweenOneTimeOfferUpsells = GetFloat(settingsResource, "MinPlayTimeBetweenOneTimeOfferUpsells", m_defaultSettings.MinPlayTimeBetweenOneTimeOfferUpsells);

        m_defaultSettings.MinTimeBetweenSuccessfulInboxRefreshes = GetFloat(settingsResource, "MinTimeBetweenSuccessfulInboxRefreshes", m_defaultSettings.MinTimeBetweenSuccessfulInboxRefreshes);
        m_defaultSettings.MinTimeBetweenFailedInboxRefreshes = GetFloat(settingsResource, "MinTimeBetweenFailedInboxRefreshes", m_defaultSettings.MinTimeBetweenFailedInboxRefreshes);

        m_defaultSettings.MinTimeBetweenLeaderboardRefreshes = GetFloat(settingsResource, "MinTimeBetweenLeaderboardRefreshes", m_defaultSettings.MinTimeBetweenLeaderboardRefreshes);

        m_defaultSettings.MinTimeBetweenSuccessfulRemoteConfigs = GetFloat(settingsResource, "MinTimeBetweenSuccessfulRemoteConfigs", m_defaultSettings.MinTimeBetweenSuccessfulRemoteConfigs);
        m_defaultSettings.MinTimeBetweenFailedRemoteConfigs = GetFloat(settingsResource, "MinTimeBetweenFailedRemoteConfigs", m_defaultSettings.MinTimeBetweenFailedRemoteConfigs);

        m_defaultSettings.MinTimeBetweenSuccessfulCloudSaves = GetFloat(settingsResource, "MinTimeBetweenSuccessfulCloudSaves", m_defaultSettings.MinTimeBetweenSuccessfulCloudSaves);

        m_defaultSettings.NumOfCompletedRunsForKiipReward = GetInt(settingsResource, "KiipRewardCompletedXRuns", m_defaultSettings.NumOfCompletedRunsForKiipReward);
        m_defaultSettings.IsKadingtonReleased = GetBool(settingsResource, "KadingtonReleased", m_defaultSettings.IsKadingtonReleased);

        m_defaultSettings.PowerUpsellFrequency = GetInt(settingsResource, "PowerUpsellFrequency", m_defaultSettings.PowerUpsellFrequency);
        m_defaultSettings.RunsPerPowerUpUpsell = GetInt(settingsResource, "RunsPerPowerUpUpsell", m_defaultSettings.RunsPerPowerUpUpsell);

        m_defaultSettings.SoftValueComparedToHard = GetInt(settingsResource, "SoftValueComparedToHard", m_defaultSettings.SoftValueComparedToHard);
        m_defaultSettings.HardConversionQuantity  = GetInt(settingsResource, "HardConversionQuantity",  m_defaultSettings.HardConversionQuantity);

        m_defaultSettings.ReplayKitRunsBeforeFirstUpsell    = GetInt(settingsResource, "ReplayKitRunsBeforeFirstUpsell",    m_defaultSettings.ReplayKitRunsBeforeFirstUpsell);
        m_defaultSettings.ReplayKitRunsBeforeSecondUpsell   = GetInt(settingsResource, "ReplayKitRunsBeforeSecondUpsell",    m_defaultSettings.ReplayKitRunsBeforeSecondUpsell);
        m_defaultSettings.ReplayKitRunsBeforeThirdUpsell    = GetInt(settingsResource, "ReplayKitRunsBeforeThirdUpsell",     m_defaultSettings.ReplayKitRunsBeforeThirdUpsell);

        m_defaultSettings.PlayTimeBeforeAcceleratorUpsell       = GetFloat(settingsResource, "PlayTimeBeforeAcceleratorUpsell", m_defaultSettings.PlayTimeBeforeAcceleratorUpsell);
        m_defaultSettings.MinPlayTimeBetweenAcceleratorUpsells  = GetFloat(settingsResource, "MinPlayTimeBetweenAcceleratorUpsells", m_defaultSettings.MinPlayTimeBetweenAcceleratorUpsells);

        m_defaultSettings.PlayTimeBeforeIOSUpsell               = GetFloat(settingsResource, "PlayTimeBeforeIOSUpsell", m_defaultSettings.PlayTimeBeforeIOSUpsell);
        m_defaultSettings.MinPlayTimeBetweenIOSUpsells          = GetFloat(settingsResource, "MinPlayTimeBetweenIOSUpsells", m_defaultSettings.MinPlayTimeBetweenIOSUpsells);
    }

    private float GetFloat(RemoteConfigResource resource, string key, float defaultValue)
    {
        if(resource == null)
        {
            return defaultValue;
        }

        string val;
        float parsedFloat;
        // Parsing uses the invariant culture, so "1.5" reads as 1.5 on any device locale, while
        // "1,5" fails and the default is returned.
        if(resource.ResourceData.TryGetValue(key, out val) && float.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out parsedFloat))
        {
            return parsedFloat;
        }

        return defaultValue;
    }

    private int GetInt(RemoteConfigResource resource, string key, int defaultValue)
    {
        if (resource == null)
        {
            return defaultValue;
        }

        string val;
        int parsedInt;
        // This int.TryParse call uses the current culture, and a value such as "12.0" fails and
        // returns the default.
        if (resource.ResourceData.TryGetValue(key, out val) && int.TryParse(val, out parsedInt))
        {
            return parsedInt;
        }

        return defaultValue;
    }

    private bool GetBool(RemoteConfigResource resource, string key, bool defaultValue)
    {
        if (resource == null)
        {
            return defaultValue;
        }

        string val;
        bool parsedBool;
        // bool.TryParse accepts "true" or "false" in any letter case, and "1" fails and falls back
        // to the default.
        if (resource.ResourceData.TryGetValue(key, out val) && bool.TryParse(val, out parsedBool))
        {
            return parsedBool;
        }

        return defaultValue;
    }

    private void LogSetting(string name, string value)
    {
        Log.Debug("RemoteConfig - Setting: " + name + ", Value: " + value);
    }
}
