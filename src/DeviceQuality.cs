/*
 * Maps a quality profile onto Unity's named quality levels. Find locates a level's index by exact
 * name. DeviceQuality holds the current PlatformQualitySetting, which starts as zero scale factors
 * with the "Good" level. SetupPlatform looks that name up in QualitySettings.names and switches
 * Unity to it, while subclasses replace CurrentQualitySetting and override the virtual hooks.
 */
using UnityEngine;

/// <summary>
/// Static class to try to grab quality by name.
/// </summary>
public static class QualitySettingsNameFinder
{
    /// <summary>
    /// Linear scan with ordinal string equality; returns the first matching index, or -1 when
    /// nothing matches, including for an empty array.
    /// </summary>
    public static int Find(this string[] names, string name)
    {
        for (int loop = 0; loop < names.Length; loop++)
        {
            if (names[loop] == name)
            {
                return loop;
            }
        }

        return -1;
    }
}

/// <summary>
/// A base class for hold quality settings for particular devices.
/// </summary>
public abstract class DeviceQuality
{
    /// <summary>
    /// These strings must match level names in the project's Unity quality settings exactly, since
    /// SetupPlatform finds levels by name.
    /// </summary>
    public const string LowResQuality = "Good";
    public const string MediumResQuality = "Beautiful";
    public const string HighResQuality = "Fantastic";

    public class PlatformQualitySetting
    {
        // Default setting
        public static readonly PlatformQualitySetting Default = new PlatformQualitySetting(0f, 0f, DeviceQuality.LowResQuality);

        /// <summary>
        /// The values can only be set here, so each instance stays fixed once built; a scale factor
        /// of zero or less is treated as no scaling by the resolution code.
        /// </summary>
        public PlatformQualitySetting(float gameScale, float uiScale, string qual)
        {
            GameScaleFactor = gameScale;
            UIScaleFactor = uiScale;
            UnityQualitySetting = qual;
        }

        public float GameScaleFactor
        {
            get;
            private set;
        }

        public float UIScaleFactor
        {
            get;
            private set;
        }

        public string UnityQualitySetting
        {
            get;
            private set;
        }
    }

    public virtual void QualitySettingsChanged()
    {
    }

    public virtual void IncrementQualityLevel()
    {
    }

    public DeviceQuality.PlatformQualitySetting CurrentQualitySetting
    {
        get;
        protected set;
    }

    public DeviceQuality()
    {
        CurrentQualitySetting = PlatformQualitySetting.Default;
    }

    public void SetupPlatform()
    {
        // Windows players keep whatever quality level Unity already chose.
        if (Application.platform == RuntimePlatform.WindowsPlayer)
            return;

        // Get the correct index in the QualitySettings array
        int qual = (QualitySettingsNameFinder.Find(QualitySettings.names, CurrentQualitySetting.UnityQualitySetting));

        // A name missing from QualitySettings.names leaves Unity's current level unchanged and
        // logs nothing.
        if (qual >= 0)
        {
            QualitySettings.SetQualityLevel(qual);
            Debug.Log("Quality setting set to " + CurrentQualitySetting.UnityQualitySetting );
        }
    }

    public void SetupGame()
    {
        if (CurrentQualitySetting.GameScaleFactor > 0f)
        {
        }
    }

    public void SetupMainMenu()
    {
        if (CurrentQualitySetting.UIScaleFactor > 0f)
        {
        }
    }
}
