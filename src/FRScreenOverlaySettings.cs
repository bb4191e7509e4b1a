using System;

/// <summary>
/// Full-screen overlay of FRPostEffectsOverlays: a value type, so a copy saved before a flash can be put back after it.
/// </summary>
[Serializable]
public struct FRScreenOverlaySettings
{
    public enum OverlayBlendMode
    {
        Additive,
        ScreenBlend,
        Multiply,
        Overlay,
        AlphaBlend
    }

    public OverlayBlendMode blendMode;
    public float intensity;
}
