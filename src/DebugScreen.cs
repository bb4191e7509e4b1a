/*
 * Holds the inspector-assigned widgets and private state for a debug page. These cover text fields
 * for skip, set and track names and force-touch thresholds and speeds, toggles for set override
 * and pause, and flags for skipping, collisions, pursuer and infinite boost.
 */
using MelriLor.Core;
using UnityEngine;
using UnityEngine.UI;

public class DebugScreen : MonoBehaviour
{
    public GameObject m_pageObject = null;

    public Text m_skipTextObject = null;

    public Text m_setName = null;
    public Text m_trackName = null;
    public Text m_subTrackName = null;

    public Text m_forceTouchThresholdMin = null;
    public Text m_forceTouchThresholdMax = null;
    public Text m_forceTouchSpeedMin;
    public Text m_forceTouchSpeedMax;
    public Text m_forceTouchesDeltaThreshold;

    public Toggle m_setOverrideToggle;

    public Toggle m_pauseToggle;

    public Text m_profileSyncDebugInfo;

    private int index;
    /// <summary>
    /// The skip value starts at zero, and every debug flag starts off.
    /// </summary>
    private int m_skipValue = 0;
    private bool m_collisionsDisabled = false;
    private bool m_pursuerDisabled = false;
    private bool m_infiniteBoost = false;

    private bool m_skipEnabled = false;

    ShipCollider m_shipCollider;

    private DebugTools m_debugTools;
}
