/*
 * Android quality profiles that can be cycled at runtime. IncrementQualityLevel steps through low,
 * medium and high. ApplyQualityLevel makes the matching PlatformQualitySetting current and
 * switches Unity's level through SetupPlatform. It then reapplies depth of field and screen
 * resolution through QualitySettingsChanged and stores the level in PlayerPrefs. Low and medium
 * shrink the render resolution by a scale factor, while high keeps the base size.
 */
using UnityEngine;

public class DeviceQualityAndroid : DeviceQuality 
{
    private enum Quality
    {
        LowQuality,
        MediumQuality,
        HighQuality,
    }
    
    /// <summary>
    /// Index into Quality; -1 means no level applied yet, so the first increment lands on
    /// LowQuality.
    /// </summary>
    private int m_qualityLevel = -1;

    /// <summary>
    /// Base resolution that SetupScreenRes scales from.
    /// </summary>
    private int m_baseHeight = -1;
    private int m_baseWidth = -1;
    
    /// <summary>
    /// Low renders at 70% and medium at 85% of the base resolution; high's zero factor means
    /// unscaled.
    /// </summary>
    private PlatformQualitySetting m_lowQuality = new PlatformQualitySetting(0.7f, 0f, LowResQuality);
    private PlatformQualitySetting m_mediumQuality = new PlatformQualitySetting(0.85f, 0f, MediumResQuality);
    private PlatformQualitySetting m_highQuality = new PlatformQualitySetting(0f, 0f, HighResQuality);

    public override void QualitySettingsChanged()
    {
        switch (CurrentQualitySetting.UnityQualitySetting)
        {
            case LowResQuality:
                SetupLowResSettings();
                break;
                
            case MediumResQuality:
                SetupMediumResSettings();
                break;
                
            case HighResQuality:
                SetupHighResSettings();
                break;
        }

        // Runs for every setting, including names outside the switch, so the resolution is
        // reapplied on each call.
        SetupScreenRes();
        
    }
    
    private void SetupHighResSettings()
    {
        SetupPostFX();
    }

    private void SetupMediumResSettings()
    {
        SetupPostFX();
    }

    private void SetupLowResSettings()
    {
        //For a min spec device
        SetupPostFX();
    }
    
    private void SetupPostFX()
    {
        foreach (var cam in Camera.allCameras)
        {
            // Only cameras carrying an FRDepthOfField are touched; on the low setting the standard
            // DepthOfField is turned off and the FR one is enabled with a gaussian blur at low
            // sample count.
            FRDepthOfField fr_dof = cam.GetComponent<FRDepthOfField>();
            
            if (fr_dof)
            {
                UnityStandardAssets.ImageEffects.DepthOfField dof = cam.GetComponent<UnityStandardAssets.ImageEffects.DepthOfField>();
                
                if (CurrentQualitySetting.UnityQualitySetting == LowResQuality)
                {
                    if (dof)
                    {
                        dof.enabled = false;
                    }
                    
                    fr_dof.enabled = true;
                    fr_dof.blurType = FRDepthOfField.BlurType.GaussianBlur;
                    fr_dof.blurSampleCount = FRDepthOfField.BlurSampleCount.Low;
                    
                    Debug.Log("DoF quality set to low for this device");
                }
                else if (CurrentQualitySetting.UnityQualitySetting == MediumResQuality)
                {
                }
            }
        }
    }

    private void SetupScreenRes()
    {
        if (CurrentQualitySetting.GameScaleFactor > 0)
        {
            // Truncates to whole pixels and always requests fullscreen; e.g. a 1920x1080 base at
            // 0.7 gives 1344x756.
            Screen.SetResolution((int)(m_baseWidth * CurrentQualitySetting.GameScaleFactor), (int)(m_baseHeight * CurrentQualitySetting.GameScaleFactor), true);
        }
        else
        {
            Screen.SetResolution(m_baseWidth, m_baseHeight, true);
        }
    }
    
    private void ApplyQualityLevel(Quality level)
    {
        // The setting must be assigned before SetupPlatform and QualitySettingsChanged, which both
        // read CurrentQualitySetting; saving comes last so the stored level is the one just
        // applied.
        m_qualityLevel = (int)level;
        
        switch (level)
        {
            case Quality.LowQuality:
                CurrentQualitySetting = m_lowQuality;
                break;
            case Quality.MediumQuality:
                CurrentQualitySetting = m_mediumQuality;
                break;
            case Quality.HighQuality:
                CurrentQualitySetting = m_highQuality;
                break;
                
        }
        SetupPlatform();
        QualitySettingsChanged();
        SaveProfileQuality();
    }
        

    private void LoadProfileQuality()
    {
        // Keeps the current value when no key is stored.
        m_qualityLevel = PlayerPrefs.GetInt("QualitySetting", m_qualityLevel);
    }

    private void SaveProfileQuality()
    {
        PlayerPrefs.SetInt("QualitySetting", m_qualityLevel);
    }

    public override void IncrementQualityLevel()
    {
        // Wraps modulo three: -1 gives 0 (low), 0 gives 1, 1 gives 2, and 2 wraps back to 0.
        int qual = ((m_qualityLevel + 1) % (int)(Quality.HighQuality + 1));
        ApplyQualityLevel((Quality)qual);
        Debug.Log("Quality: " + qual);
    }
}
