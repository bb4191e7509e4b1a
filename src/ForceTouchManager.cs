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
		get { return Application.platform == RuntimePlatform.IPhonePlayer && Input.touchPressureSupported; }
	}

	public bool ForceTouchEnabled()
	{
		return DeviceHasForceTouchSupport && !Profile.PlayerProfile.GameSettings.ForceTouchDisabled;
	}

	// The touches of this frame with their force.
	public List<ForceTouch> GetTouches()
	{
		m_touches.Clear();
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			m_touches.Add(new ForceTouch { position = touch.position, force = touch.pressure, maxForce = touch.maximumPossiblePressure });
		}
		return m_touches;
	}
}
