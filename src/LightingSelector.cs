using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Chooses the lighting: the hangar's preset in the garage, one of the run presets (day, night, sandstorm...) at
/// random for each run, and tells who listens which preset is on.
/// </summary>
public class LightingSelector : MonoBehaviour
{
    [SerializeField]
    private LightingPreset m_hangarPreset;

    [SerializeField]
    private List<LightingPreset> m_runPresets = new List<LightingPreset>();

    private LightingPreset m_current;

    public event Action<LightingPreset> LightingChanged;

    public void SetHangarLighting()
    {
        Apply(m_hangarPreset);
    }

    public void SetRunLighting()
    {
        if (m_runPresets.Count == 0)
        {
            return;
        }

        LightingPreset preset = m_runPresets[UnityEngine.Random.Range(0, m_runPresets.Count)];
        Apply(preset);
        preset.ApplyRunSettings();
    }

    public void ApplyLUTSettingsOnCamera(Camera cam)
    {
        if (m_current != null)
        {
            m_current.ApplyLUTSettingsOnCamera(cam);
        }
    }

    public void MoveSceneObjectToDeathCamera(Camera cam)
    {
        if (m_current != null)
        {
            m_current.MoveSceneObjectToDeathCamera(cam);
        }
    }

    private void Apply(LightingPreset preset)
    {
        if (preset == null)
        {
            return;
        }

        if (m_current != null && m_current != preset)
        {
            m_current.UnloadResources();
        }
        m_current = preset;
        preset.ApplySceneSettings();
        MelriLor.Core.Log.Debug("LightingSelector: " + preset.name);

        if (LightingChanged != null)
        {
            LightingChanged(preset);
        }
    }
}
