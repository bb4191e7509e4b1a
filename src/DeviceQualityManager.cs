/*
 * Singleton access point for the active DeviceQuality. On Awake it falls back to a
 * DeviceQualityStub when none was assigned and applies it. It then reports the current level
 * either as a low-res check or as the Low/Medium/High enum.
 */
using UnityEngine;
using MelriLor.Core;

public class DeviceQualityManager : Singleton<DeviceQualityManager>
{
    /// <summary>
    /// Zero is the scale value the quality settings treat as no scaling.
    /// </summary>
    public const float NoScaleFactor = 0f;

    public enum QualitySetting
    {
        Low = 0,
        Medium = 1,
        High = 2
    };

    public DeviceQuality DeviceQuality;

    private void Awake()
    {
        Initialise();
    }

    public void Initialise()
    {
        // An already assigned DeviceQuality is left as is and not set up here.
        if (DeviceQuality == null)
        {
            DeviceQuality = new DeviceQualityStub();
            DeviceQuality.SetupPlatform();
            DeviceQuality.QualitySettingsChanged();
        }
    }

    public void RefreshQualitySettings()
    {
        DeviceQuality.QualitySettingsChanged();
    }

    public bool IsLowRes
    {
        get
        {
            return DeviceQuality.CurrentQualitySetting.UnityQualitySetting == DeviceQuality.LowResQuality;
        }
    }

    public QualitySetting CurrentQualitySetting
    {
        get
        {
            if (DeviceQuality.CurrentQualitySetting.UnityQualitySetting ==  DeviceQuality.HighResQuality)
                return QualitySetting.High;
            if (DeviceQuality.CurrentQualitySetting.UnityQualitySetting == DeviceQuality.MediumResQuality)
                return QualitySetting.Medium;

            // Any level name other than the high or medium one, including unknown names, reports
            // as Low.
            return QualitySetting.Low;
        }
    }

    public void IncrementQuality()
    {
    }
}
