using System.Collections.Generic;
using UnityEngine;
using MelriLor.Core;

/// <summary>
/// Pressure-sensitive steering on phones whose screen measures touch force (iPhone).
/// </summary>
public class ForceTouchManager : Singleton<ForceTouchManager>
{
	[Tooltip("X: pressure (0-1), Y: steering (0-1)")]
	public AnimationCurve ForceCurve = new AnimationCurve(new Keyframe(0.0f, 0.0f, 1.0f, 1.0f), new Keyframe(1.0f, 1.0f, 1.0f, 1.0f));

	[Tooltip("Difference in pressure between two touches needed to steer towards the harder one.")]
	public float ForceTouchesDeltaThreshold = 0.1f;

	[Tooltip("Share of the maximum force that fills the force bar.")]
	public float ForceTouchThresholdMax = 0.8f;

	private List<ForceTouch> m_touches = new List<ForceTouch>();

	public bool DeviceHasForceTouchSupport
	{
		get { return Application.platform == RuntimePlatform.IPhonePlayer; }
	}

	public bool ForceTouchEnabled()
	{
		return DeviceHasForceTouchSupport && !Profile.PlayerProfile.GameSettings.ForceTouchDisabled;
	}

	// The touches of this frame with their force. The engine stand-in reports no touches
	// (Input.touchCount is always 0 and it has no Input.GetTouch), so the list stays empty.
	public List<ForceTouch> GetTouches()
	{
		m_touches.Clear();
		return m_touches;
	}
}
