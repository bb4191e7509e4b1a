/*
 * Drives the pursuer meter on the HUD each frame from the pursuer's TimeRatio and TimeMultiplier.
 * Update pushes the ratio into the sliders. It then derives, in order, the colours, the warning
 * and lock-on animators with the warning sound and music sub-track, the tail fade and handle size,
 * the proximity signal, the canvas fade and the new-best badge. The pursuer is looked up in Reset,
 * which Enable calls, and nothing updates before that. FadeIn and FadeOut only set up a fade, and
 * UpdateHUDFade advances it each frame.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

public class PursuerHUD : MonoBehaviour
{
	/// <summary>
	/// All sliders are driven with the same value; the getters read back the first one.
	/// </summary>
	[SerializeField] private Slider[] m_pursuerSlider;

	private float PursuerValueHUD
	{
		get
		{
			return m_pursuerSlider[0].value;
		}
		set
		{
			for (int i = 0; i < m_pursuerSlider.Length; i++)
			{
				// Maps the pursuer ratio onto the sliders: anything below the on-screen point
				// shows as 0, and the range from there up to 1 is stretched across the whole
				// slider. With an on-screen point of 0.5, a ratio of 0.75 shows as 0.5; Lerp
				// clamps, so ratios above 1 show as 1.
				m_pursuerSlider[i].value = value < m_pursuer.OnScreenPointHUD ? 0f : Mathf.Lerp (0f, 1f, (value - OnScreenPointHUD) / (1f - OnScreenPointHUD));
			}
		}
	}

	[SerializeField] private RectTransform[] m_handleContainers;
	[SerializeField] private Image[] m_handleFills;

	[SerializeField] private Image m_gradient;
	[SerializeField] private Image m_newBestContainer;
	[SerializeField] private RectTransform m_distanceLabel;

	private void Start()
	{
        // Gathers every Image and PPUIImage below this object, inactive ones included, as the
        // targets of HUDColor; the gradient and new-best badge are removed so they keep their own
        // colours.
        m_imagesToChangeColourWithPursuer = new List<Graphic>();
        m_imagesToChangeColourWithPursuer.AddRange(GetComponentsInChildren<Image>(true));
        m_imagesToChangeColourWithPursuer.AddRange(GetComponentsInChildren<PPUIImage>(true));
        m_imagesToChangeColourWithPursuer.Remove(m_gradient);
        m_imagesToChangeColourWithPursuer.Remove(m_newBestContainer);
    }

	private Color HUDColor 
	{
		get 
		{
			return m_hudColor;
		}
		set 
		{
			m_hudColor = value;
			// Only RGB is replaced and each graphic keeps its own alpha, so fades applied through
			// TailAlpha or HandleFillAlpha survive recolouring.
			for (int i = 0; i < m_imagesToChangeColourWithPursuer.Count; i++) 
			{
				Color fillColour = m_imagesToChangeColourWithPursuer [i].color;
				fillColour.r = value.r;
				fillColour.g = value.g;
				fillColour.b = value.b;
				m_imagesToChangeColourWithPursuer [i].color = fillColour;
			}
		}
	}

	private Color GradientColor
	{
		get
		{
			return m_gradient.color;
		}
		set
		{
			// The assigned value is not read: the gradient takes a quarter of the current
			// HUDColor's RGB and keeps its own alpha, so HUDColor has to be set first.
			Color gradientColour = m_gradient.color;
			gradientColour.r = HUDColor.r * 0.25f;
			gradientColour.g = HUDColor.g * 0.25f;
			gradientColour.b = HUDColor.b * 0.25f;
			m_gradient.color = gradientColour;
		}
	}

	private float TailAlpha
	{
		get
		{
			return m_pursuerSlider[0].fillRect.GetComponent<Image>().color.a;
		}
		set
		{
			for (int i = 0; i < m_pursuerSlider.Length; i++)
			{
				var tailColor = m_pursuerSlider[i].fillRect.GetComponent<Image>().color;
				tailColor.a = value;
				m_pursuerSlider[i].fillRect.GetComponent<Image>().color = tailColor;
			}
		}
	}

	private float HandleFillAlpha
	{
		get
		{
			return m_handleFills[0].color.a;
		}
		set
		{
			for (int i = 0; i < m_pursuerSlider.Length; i++)
			{
				var color = m_handleFills[i].color;
				color.a = value;
				m_handleFills[i].color = color;
			}
		}
	}

	private float HandleScale
	{
		get
		{
			return m_handleContainers[0].sizeDelta.x;
		}
		set
		{
			for (int i = 0; i < m_handleContainers.Length; i++)
			{
				// Handles are kept square, so the getter can report the width alone.
				m_handleContainers[i].sizeDelta = new Vector2(value, value);
			}
		}
	}

	private Color RedColor
	{
		get
		{
			return m_pursuer.RedColor;
		}
	}

	private Color GreenColor
	{
		get
		{
			return m_pursuer.GreenColor;
		}
	}

	private Color WhiteColor
	{
		get
		{
			return m_pursuer.WhiteColor;
		}
	}

	private float DangerPointHUD
	{
		get
		{
			return m_pursuer.DangerPointHUD;
		}
	}

	private float OnScreenPointHUD
	{
		get
		{
			return m_pursuer.OnScreenPointHUD;
		}
	}

	private float MusicOffset
	{
		get
		{
			return m_pursuer.MusicOffset;
		}
	}
		
	//Warning
	[SerializeField] private Animator m_panicAnimator;
	[SerializeField] private Animator m_lockAnimator;
	[SerializeField] private Animator[] m_pusuerProximitySignals;

	private Pursuer m_pursuer;

	float m_flashSpeed = 10f;
    List<Graphic> m_imagesToChangeColourWithPursuer;
    Color m_hudColor;
    /// <summary>
    /// Phase of the danger-zone flashing, advanced in UpdateColours and cleared by Reset.
    /// </summary>
    float m_accumulatedTime;
    const string WarningSFX = "SFX/LockOn/SecondAlarm";

	/*
	 *	Fading In and Out
	 */
	[SerializeField] private CanvasGroup m_canvasGroup;

	enum FadeState { None, Out, In } ;

	/// <summary>
	/// None means no fade is running and the canvas alpha stays where it is.
	/// </summary>
	FadeState m_fadeState;
	float m_fadeDuration;
	float m_fadeTimeAccum;
	/// <summary>
	/// Seconds still to wait before UpdateHUDFade advances a fade; only FadeIn sets it.
	/// </summary>
	float m_fadeDelay;

	/*
	 *	Scrambling
	 */
	[SerializeField] private UIMaskScrambler m_scrambler;

	public void Enable()
	{
		// Reset runs before activation so the first Update sees fresh state and a known pursuer.
		Reset();
		gameObject.SetActive(true);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
		GetComponent<CanvasGroup>().alpha = 0f;
		// The warning sound is stopped here because an inactive object no longer runs Update,
		// which would otherwise stop it.
		StopSFX();
	}

	private void Reset()
	{
		if (m_pursuer == null)
		{
			// Looked up once; later Resets keep the same pursuer.
			m_pursuer = Game.Instance.Pursuer;
		}

		// Writes the backing field only, so the graphics are recoloured on the next UpdateColours.
		m_hudColor = WhiteColor;

		m_accumulatedTime = 0;
        m_canvasGroup.alpha = 0f;

		m_triggeredInitial = false;
		// Both animators are forced off and their latches cleared, so warnings showing at the end
		// of one run do not carry into the next.
		TriggerInitialWarnings(false);
		m_triggeredLockOn = false;
		TriggerLockOn(false);

		m_fadeState = FadeState.None;
		m_fadeTimeAccum = 0f;

		Ship.Instance.BoostBars.Reset();

		if(m_scrambler != null)
		{
			m_scrambler.Reset();
		}
	}

	void Update()
	{
		// Until Reset has found a pursuer, the HUD does nothing.
		if(m_pursuer == null)
		{
			return;
		}

		// Set first because FadeTail reads the remapped slider value written here.
		PursuerValueHUD = m_pursuer.TimeRatio;

		UpdateColours();

		UpdateWarningTriggers();

		UpdateLockTrigger();

		FadeTail();

		UpdateProximityTrigger();

		UpdateHUDFade();

		UpdateNewBestLabel();
	}

	void UpdateNewBestLabel()
	{
		// The badge shows only online, once a greatest distance exists, and when this run beats
		// the larger of the lifetime greatest and this playthrough's best. For example, greatest
		// 1000, playthrough best 1200 and 1100 travelled leave it hidden.
		if(MelriLor.Core.NetworkState.CurrentState == MelriLor.Core.NetworkState.Status.Online && Game.Instance.RunStatTracker.GreatestDistance > 0)
		{
			long bestCompare = Game.Instance.RunStatTracker.GreatestDistance;

			if (Game.Instance.RunStatTracker.BestDistanceThisPlayThrough > bestCompare) {
				bestCompare = Game.Instance.RunStatTracker.BestDistanceThisPlayThrough;
			}

			m_newBestContainer.gameObject.SetActive(Game.Instance.RunStatTracker.DistanceTravelled > bestCompare);
		}
		else 
		{
			m_newBestContainer.gameObject.SetActive(false);	
		}

		// The distance label shows exactly when the badge does not.
		m_distanceLabel.gameObject.SetActive(m_newBestContainer.gameObject.activeSelf == false);
	}

	private bool m_triggeredLockOn;

	void UpdateLockTrigger()
	{
		// Latched so the lock animator changes only when the ratio crosses 1: on at 1 or more, off
		// below 1.
		if(m_pursuer.TimeRatio >= 1f && m_triggeredLockOn == false)
		{
			TriggerLockOn (true);
			m_triggeredLockOn = true;
		}

		if (m_pursuer.TimeRatio < 1f && m_triggeredLockOn)
		{
			TriggerLockOn (false);
			m_triggeredLockOn = false;
		}
	}

	private bool m_triggeredInitial;

	void UpdateWarningTriggers()
	{
		// Above the danger point, the danger sub-track and warning sound are requested every
		// frame. The panic animator is switched only on the crossing, guarded by
		// m_triggeredInitial.
		if (m_pursuer.TimeRatio > DangerPointHUD)
		{
			AudioManager.Instance.MusicGroup.SetDangerSubTrack ();
			AudioManager.Instance.PlayManagedSFX (WarningSFX, true);
			if (m_triggeredInitial == false)
			{
				TriggerInitialWarnings (true);
				m_triggeredInitial = true;
			}
		}

		if (m_pursuer.TimeRatio <= DangerPointHUD) 
		{
			AudioManager.Instance.StopManagedSFX (WarningSFX, true);
			if (m_triggeredInitial)
			{
				TriggerInitialWarnings (false);
				m_triggeredInitial = false;
			}
		}

		// The music goes back to the run sub-track on its own threshold, MusicOffset, which is
		// checked separately from the danger point.
		if (m_pursuer.TimeRatio < MusicOffset)
		{
			AudioManager.Instance.MusicGroup.ReturnToRunSubTrack ();
		}
	}

	void UpdateColours()
	{
		// Each frame starts from white, so the HUD is white when no branch below applies.
		HUDColor = WhiteColor;

		float timeMulti = m_pursuer.TimeMultiplier;
		if (timeMulti < 0f) {
			// A slowed pursuer tints the HUD toward green, and the factor of 2 reaches full green
			// at half of MinTimeMutlipler. For example, a minimum of -1 and a multiplier of -0.25
			// give t = 0.5, halfway; Lerp clamps past full green.
			HUDColor = Color.Lerp (WhiteColor, GreenColor, Mathf.Abs (timeMulti / m_pursuer.MinTimeMutlipler) * 2f);
			GradientColor = HUDColor;
		} 
		else if (timeMulti >= 0f)
		{
			if (m_pursuer.TimeRatio >= 1f)  {
				// At or past 1 the HUD is solid red and the gradient is not refreshed, so it
				// decays below.
				HUDColor = RedColor;
			} 
			else if (m_pursuer.TimeRatio > DangerPointHUD)
			{
				// The flash speeds up with the ratio: at ratio 0.9 and a 0.02 s frame, the phase
				// advances 0.02 × 10 × 0.4 = 0.08.
				m_accumulatedTime += Time.deltaTime * m_flashSpeed * ((m_pursuer.TimeRatio - 0.5f) / 1f);

                // PingPong over 0.5 swings green and blue between 0.25 and 0.75 while red stays at
                // 1, giving a red and pale-red pulse.
                HUDColor = new Color(1f, 0.25f + Mathf.PingPong(m_accumulatedTime, 0.5f), 0.25f + Mathf.PingPong(m_accumulatedTime, 0.5f), HUDColor.a);

				GradientColor = HUDColor;
			}
		}

		// Every frame the gradient's RGB moves toward black by 0.5 per second in RGB space, so it
		// fades out once GradientColor stops being refreshed; alpha is kept.
		Color gradientColour = m_gradient.color;
		Vector3 rgb = new Vector3(gradientColour.r, gradientColour.g, gradientColour.b);
		Vector3 black = new Vector3(0f, 0f, 0f);
		Vector3 result = Vector3.MoveTowards(rgb, black, Time.deltaTime * 0.5f);
		m_gradient.color = new Color (result.x, result.y, result.z, gradientColour.a);
	}

	private bool m_wasInProximity;

	void UpdateProximityTrigger()
	{
		float onScreenPoint = OnScreenPointHUD;
		// Fires the proximity animators once each time the ratio rises above the on-screen point;
		// dropping back to or below it re-arms the signal.
		if (m_wasInProximity == false)
		{
			if (m_pursuer.TimeRatio > onScreenPoint)
			{
				TriggerProximitySignal ();
				m_wasInProximity = true;
			}
		} 
		else if (m_wasInProximity && m_pursuer.TimeRatio <= onScreenPoint)
		{
			m_wasInProximity = false;
		}
	}

	void FadeTail()
	{
		// These thresholds are in slider space, after the on-screen remapping. Between 0.85 and
		// 0.94 the tail and handle fill fade linearly, so 0.895 gives alpha 0.5; above 0.94 they
		// are hidden.
		if (PursuerValueHUD > 0.85f)
		{
			if (PursuerValueHUD > 0.94f)
			{
				TailAlpha = 0f;
				HandleFillAlpha = 0f;
			}
			else
			{
				TailAlpha = Mathf.Lerp (1f, 0f, (PursuerValueHUD - 0.85f) / (0.94f - 0.85f));
				HandleFillAlpha = Mathf.Lerp (1f, 0f, (PursuerValueHUD - 0.85f) / (0.94f - 0.85f));
			}

			// The handle grows from 52 to 114 between 0.85 and 1, so 0.925 gives 83.
			HandleScale = Mathf.Lerp (52f, 114f, (PursuerValueHUD - 0.85f) / (1f - 0.85f));
		}
		else
		{
			HandleFillAlpha = 1f;
			TailAlpha = 1f;
			HandleScale = 52f;
		}
	}

	void UpdateHUDFade()
	{
		// While a delay is pending the fade does not advance, and the frame that uses up the delay
		// also returns, so the fade starts on the next frame.
		if (m_fadeDelay > 0f) 
		{
			m_fadeDelay -= Time.deltaTime;

			if (m_fadeDelay < 0f)
			{
				m_fadeDelay = 0f;
			}

			return;
		}

		if (m_fadeState == FadeState.In) {
			m_fadeTimeAccum += Time.deltaTime;

			if (m_fadeTimeAccum > m_fadeDuration) {
				m_fadeTimeAccum = m_fadeDuration;
				m_fadeState = FadeState.None;
			}

			// Alpha rises as elapsed time over duration and is clamped at the end, where the state
			// returns to None.
			m_canvasGroup.alpha = Mathf.Lerp(0f, 1f, m_fadeTimeAccum / m_fadeDuration);
		}
		else if (m_fadeState == FadeState.Out) {
			m_fadeTimeAccum += Time.deltaTime;

			if (m_fadeTimeAccum > m_fadeDuration) {
				m_fadeTimeAccum = m_fadeDuration;
				m_fadeState = FadeState.None;
			}

			// A zero duration drops alpha to 0 at once instead of dividing by zero.
			if (m_fadeDuration == 0f) {
				m_canvasGroup.alpha = 0f;
			} else {
				m_canvasGroup.alpha = Mathf.Lerp (1f, 0f, m_fadeTimeAccum / m_fadeDuration);
			}
		}
	}

	//pursuer proximity signal
	void TriggerProximitySignal()
	{
		for (int i = 0; i < m_pusuerProximitySignals.Length; i++)
		{
			m_pusuerProximitySignals [i].SetTrigger ("Play");
		}
	}

	//panic effect
	private void TriggerInitialWarnings(bool play)
	{
		m_panicAnimator.SetBool ("Play", play);
	}

	//lock on effect
	private void TriggerLockOn(bool play)
	{
		m_lockAnimator.SetBool ("Play", play);
	}

	public void EnableScrambler()
	{
		m_scrambler.Enable();
	}

	public void DisableScrambler()
	{
		m_scrambler.Disable();
	}

	public void StopSFX()
	{
		AudioManager.Instance.StopManagedSFX (WarningSFX, true);
	}

	// Fade
	public void FadeOut(float duration)
	{
		if (m_fadeState == FadeState.Out) {
			return;
		}

		if (m_canvasGroup == null) {
			m_canvasGroup = GetComponent<CanvasGroup>();
		}

		// Starting the clock at (1 - alpha) × duration resumes from the current alpha without a
		// jump: alpha 0.4 with duration 2 gives 1.2, and Lerp(1, 0, 0.6) is 0.4. A call made while
		// already fading out is ignored.
		m_fadeTimeAccum = (1f - m_canvasGroup.alpha) * duration;
		m_fadeDuration = duration;
		m_fadeState = FadeState.Out;
	}

	public void FadeIn(float duration, float delay = 0f)
	{
		if (m_fadeState == FadeState.In) {
			return;
		}

		// Only a positive delay is stored, so a zero delay leaves any pending delay in place.
		if(delay > 0f)
		{
			m_fadeDelay = delay;
		}

		if (m_canvasGroup == null) {
			m_canvasGroup = GetComponent<CanvasGroup>();
		}

		// Uses the same resume rule as FadeOut: alpha 0.25 with duration 2 starts the clock at
		// 0.5, which is alpha 0.25.
		m_fadeTimeAccum = m_canvasGroup.alpha * duration;
		m_fadeDuration = duration;
		m_fadeState = FadeState.In;
		// Runs at once, not after the delay.
		Ship.Instance.BoostBars.AnimateIn();
	}

	public void Unpause()
	{
		// Shows the HUD fully without touching the fade state.
		m_canvasGroup.alpha = 1f;
	}
}
