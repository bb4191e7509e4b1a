/*
 * Plays a full-screen flash on the main camera's overlay post effect when the game event manager
 * raises a camera flash. The handler records the current overlay settings, switches the blend mode
 * to additive and enables the component; Update then fades the overlay intensity from the
 * requested value to zero over the requested duration and puts the recorded settings back. The
 * component stays disabled between flashes, and a new flash is ignored while one is running.
 */
using UnityEngine;

public class CameraFlash : MonoBehaviour
{
    private FRPostEffectsOverlays m_postOverlays;
    private float m_lifespan = 1f;
    private float m_intensity;
    private float m_timeElapsed;
    private FRScreenOverlaySettings m_preSettings;

    void Awake()
    {
        // Subscribed in Awake and removed in OnDestroy, so the handler still runs while the
        // component is disabled.
        GameEventManager.Instance.CameraFlash += OnCameraFlash;
        this.enabled = false;
        // An elapsed time of −1 marks that no flash is running.
        m_timeElapsed = -1f;
    }

    void Start()
    {
        m_postOverlays = Camera.main.GetComponent<FRPostEffectsOverlays>();
    }

    void OnDestroy()
    {
        GameEventManager.Instance.CameraFlash -= OnCameraFlash;
    }

    void Update()
    {
        if (m_timeElapsed >= 0f)
        {
            m_timeElapsed += Time.deltaTime;
            if (m_timeElapsed > m_lifespan)
            {
                m_timeElapsed = -1f;
                m_postOverlays.m_screenOverlay.intensity = 0f;
            }
            else
            {
                // Example: intensity 2, duration 0.5 s and 0.25 s elapsed give an overlay
                // intensity of 1.
                m_postOverlays.m_screenOverlay.intensity = Mathf.Lerp(m_intensity, 0f, m_timeElapsed / m_lifespan);
            }
            if (m_postOverlays.m_screenOverlay.intensity == 0f)
            {
                this.enabled = false;
                m_postOverlays.m_screenOverlay = m_preSettings;
            }
        }
    }

    void OnCameraFlash(float duration, float intensity)
    {
        if (this.enabled)
        {
            return;
        }
        m_lifespan = duration;
        m_intensity = intensity;
        m_timeElapsed = 0f;

        // With a duration of zero or less the component stays disabled, so no flash is shown.
        if (m_lifespan > 0f)
        {
            this.enabled = true;
            m_postOverlays = Camera.main.GetComponent<FRPostEffectsOverlays>();           
            m_preSettings = m_postOverlays.m_screenOverlay;
            m_postOverlays.m_screenOverlay.blendMode = FRScreenOverlaySettings.OverlayBlendMode.Additive;
        }
    }
}
