using UnityEngine;

/// <summary>
/// Camera image effect: the screen overlay (flashes) and the Chromatica colour grading of the lighting preset.
/// </summary>
[RequireComponent(typeof(Camera))]
public class FRPostEffectsOverlays : MonoBehaviour
{
    public FRScreenOverlaySettings m_screenOverlay;
    public ChromaticaSettings m_chromatica = new ChromaticaSettings();
}
