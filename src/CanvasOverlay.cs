using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Canvas holds the full overlay; HideableCanvas holds the HUD part that can be hidden on its own.
/// </summary>
public class CanvasOverlay : MonoBehaviour
{
    public Canvas Canvas;
    public Canvas HideableCanvas;

    public RunCoinCounter CoinCounter;
    public RunShardCounter ShardCounter;
    public UIBetweenZoneDisplay BetweenZoneDisplay;

    /// <summary>
    /// Disables all horizontal and HUD elements that can be enabled/disabled
    /// </summary>
    public void HideAllOverlay()
    {
        Canvas.enabled = false;

        // Includes the root canvas and inactive objects, so canvases under inactive objects stay
        // disabled when those objects are activated later.
        Canvas[] cs = Canvas.GetComponentsInChildren<Canvas>(true);
        foreach (Canvas c in cs)
            c.enabled = false;
    }

    /// <summary>
    /// Enables all horizontal and HUD elements that can be enabled/disabled
    /// </summary>
    public void ShowAllOverlay()
    {
        Canvas.enabled = true;

        Canvas[] cs = Canvas.GetComponentsInChildren<Canvas>(true);
        foreach (Canvas c in cs)
            c.enabled = true;
    }
    
    /// <summary>
    /// Disables the HUD elements
    /// </summary>
    public void HideOverlay()
    {
        HideableCanvas.enabled = false;

        Canvas[] cs = HideableCanvas.GetComponentsInChildren<Canvas>(true);
        foreach (Canvas c in cs)
            c.enabled = false;
    }

    /// <summary>
    /// Enables the HUD elements
    /// </summary>
    public void ShowOverlay()
    {
        HideableCanvas.enabled = true;

        Canvas[] cs = HideableCanvas.GetComponentsInChildren<Canvas>(true);
        foreach (Canvas c in cs)
            c.enabled = true;
    }

    /// <summary>
    /// Resets the coin counter to 0 - used for restart functionality
    /// </summary>
    public void ResetCoinCounter()
    {
        // Either counter may be unassigned; each one is reset only if present.
        if (CoinCounter != null)
            CoinCounter.ResetCounter();

        if (ShardCounter != null)
            ShardCounter.ResetCounter();
    }
}
