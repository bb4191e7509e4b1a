using MelriLor.Core;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class RunScreen : UIScreen
{
    [SerializeField]
    PursuerHUD m_pursuerHUD = null;
    public PursuerHUD PursuerHUD
    {
        get
        {
            return m_pursuerHUD;
        }
    }

    [SerializeField]
    PerkShelf m_perkShelf = null;
    public PerkShelf Perks
    {
        get
        {
            return m_perkShelf;
        }
    }

    [SerializeField]
    private Text m_distanceText = null;

    [SerializeField]
    public Button m_pauseButton = null;

    [SerializeField]
    private Animator m_missionAnimator = null;

    [SerializeField]
    private Text m_missionDescription;

    [SerializeField]
    private Animator m_pauseCountdownAnimator = null;

    [SerializeField]
    private Transform m_forceTouchBar = null;

    [SerializeField]
    private Image m_forceTouchBarFillAmount = null;

    [SerializeField]
    private float m_forceTouchBarMinAmount = 0.23f;

    [SerializeField]
    private float m_forceTouchBarMaxAmount = 0.77f;

    [SerializeField]
    private float m_forceTouchBarOffsetAboveTouch = 0.0f;

    [SerializeField]
    private Rect m_forceTouchBarOffsetForScreenClamp = new Rect(Vector2.zero, Vector2.zero);

    [SerializeField]
    private List<RectTransform> m_tvAdjustedRects = new List<RectTransform>();

    private StringBuilder m_distanceBuilder;

    private bool m_isCountingDown = false;

    private bool m_forceTouchBarEnabled = false;

    private Canvas m_canvas = null;

    protected override void Awake()
    {
        base.Awake();
        m_canvas = GetComponentInParent<Canvas>();
        m_distanceBuilder = new StringBuilder(16);
    }

    void OnApplicationPause(bool applicationPaused)
    {
        // Pause if we try to leave while running 
        if (applicationPaused && !PauseManager.IsPaused && m_pauseButton.gameObject.activeSelf && !CinematicLetterbox.Instance.IsLetterBoxOn)
        {
            _OpenPauseScreen();
        }
    }

    protected override void Update()
    {
        base.Update();

        Utilities.FormatDistanceLong(ref m_distanceBuilder, Game.Instance.RunStatTracker.DistanceTravelled);

        m_distanceText.text = m_distanceBuilder.ToString();

        UpdateDebugKeys();

        m_distanceBuilder.Length = 0;
    }



    public void SetRunState()
    {
        m_pauseButton.gameObject.SetActive(true);

        m_perkShelf.Show();

        m_pursuerHUD.Enable();

        m_perkShelf.GetComponent<Canvas>().enabled = false;
    }

    public void SetCrashState()
    {
        EnableForceTouchBar(false);

        m_pauseButton.gameObject.SetActive(false);

        m_perkShelf.Hide();

        m_pursuerHUD.Disable();

        CinematicLetterbox.Instance.DisableLetterboxing(true);
    }

    public void FadeOutHUD()
    {
        EnableForceTouchBar(false);

        CinematicLetterbox.Instance.EnableLetterboxing(true);
        m_pursuerHUD.FadeOut(1f);
    }

    public void FadeInHUD()
    {
        EnableForceTouchBar(true);

        CinematicLetterbox.Instance.DisableLetterboxing(false);
        m_pursuerHUD.FadeIn(2f, 0.5f);

        m_perkShelf.GetComponent<Canvas>().enabled = true;
    }

    public void TriggerBetweenZones()
    {
        var nextMeta = Game.Instance.LevelGenerator.NextSetMetaData;
        UIController.Instance.Overlay.BetweenZoneDisplay.Play(Game.Instance.LevelGenerator.CurrentSection, nextMeta.Name, nextMeta.Name);
    }

    public void TriggerMissionComplete(string description)
    {
        m_missionAnimator.SetTrigger("Play");
        m_missionDescription.text = description;
    }

    public void HidePauseButton()
    {
        m_pauseButton.gameObject.SetActive(false);
    }

    public void ShowPauseButton()
    {
        m_pauseButton.gameObject.SetActive(true);
    }

    void UpdateDebugKeys()
    {
#if UNITY_EDITOR || UNITY_STANDALONE

        if (Input.GetKeyDown(KeyCode.F1))
        {
            PopupManager.Instance.OpenPopup<RewardDebugPopup>();
        }
#endif
    }

    public void _OpenPauseScreen()
    {
        if (PopupManager.Instance.IsTransitioning || UIController.Transitioner.IsTransitioning)
        {
            return;
        }

        if (m_isCountingDown)
        {
            return;
        }
        

        if (!PauseManager.IsPaused)
        {
            PopupManager.Instance.OpenPopup<PausePopUp>(false);
        }

        PauseManager.TogglePause();
    }

    public void OnCountdownOver()
    {
        Resume();
    }

    public void StartCountdown()
    {
        m_isCountingDown = true;
        InputShield.Instance.Enable();
        UIController.Instance.Overlay.HideOverlay();

        m_pauseCountdownAnimator.gameObject.SetActive(true);
        m_pauseCountdownAnimator.SetTrigger("Play");
    }

    public void Resume()
    {
        MelriLor.Core.Singleton<AudioManager>.Instance.UnPauseAudio();
        m_pauseCountdownAnimator.gameObject.SetActive(false);
        m_pursuerHUD.Unpause();
        PauseManager.TogglePause();

        InputShield.Instance.Disable();
        UIController.Instance.Overlay.ShowOverlay();

        m_isCountingDown = false;
    }

    public void _CrashShip()
    {
        Game.Instance.SetState(Game.GameState.Crash);
    }

    public void HideForceTouchBar()
    {
        m_forceTouchBar.gameObject.SetActive(false);
    }

    public void ShowForceTouchBar(bool rightSide, float percent, Vector2 touchPosition)
    {
        if (!m_forceTouchBarEnabled)
        {
            return;
        }

        m_forceTouchBar.gameObject.SetActive(true);

        if (rightSide)
        {
            m_forceTouchBar.transform.rotation = Quaternion.identity;
        }
        else
        {
            m_forceTouchBar.transform.rotation = Quaternion.Euler(0, 180, 0);
        }

        percent = m_forceTouchBarMinAmount + percent * (m_forceTouchBarMaxAmount - m_forceTouchBarMinAmount);

        m_forceTouchBarFillAmount.fillAmount = percent;

        touchPosition.y += m_forceTouchBarOffsetAboveTouch;

        Vector2 forceTouchLocalPosition;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_canvas.transform as RectTransform, touchPosition, m_canvas.worldCamera, out forceTouchLocalPosition);
        m_forceTouchBar.gameObject.transform.position = m_canvas.transform.TransformPoint(forceTouchLocalPosition);

        ClampForceTouchBarInsideOfCanvas(m_canvas.transform as RectTransform, m_forceTouchBar.transform as RectTransform);
    }


    private void ClampForceTouchBarInsideOfCanvas(RectTransform parentTransform, RectTransform childTransform)
    {
        var pos = childTransform.localPosition;

        var minPosition = parentTransform.rect.min - childTransform.rect.min + m_forceTouchBarOffsetForScreenClamp.min;
        var maxPosition = parentTransform.rect.max - childTransform.rect.max - m_forceTouchBarOffsetForScreenClamp.max;

        pos.x = Mathf.Clamp(pos.x, minPosition.x, maxPosition.x);
        pos.y = Mathf.Clamp(pos.y, minPosition.y, maxPosition.y);

        childTransform.localPosition = pos;
    }

    void EnableForceTouchBar(bool enable)
    {
        m_forceTouchBarEnabled = enable;

        if (!enable)
        {
            HideForceTouchBar();
        }
    }
}
