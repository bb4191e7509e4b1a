/*
 * Turns shake events into effect objects and blends them onto the local transform. Each event
 * handler builds a CameraShakeEffect and adds it to m_shake. Update advances every effect and
 * removes the ones that report they have finished. LateUpdate sums the active translations,
 * composes the rotations, and writes the result. The handlers are subscribed in Awake, so they
 * keep adding effects while the component is disabled, even though no effect is advanced then.
 * When the list is empty, the transform keeps whatever the last shaking frame wrote.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
	const float default_scale_factor_x = 0.05f;
	const float default_scale_factor_y = 0.05f;
	const float default_damping = 5;
	const float default_min_cutoff = 0.1f;
	const float default_speed = 50;
	const float max_shake_distance = 1500;
	const float min_shake_distance = 10;

	/// <summary>
	/// Active effects. Effects are appended in arrival order, which also sets the order in which
	/// their rotations are multiplied.
	/// </summary>
	List <CameraShakeEffect> m_shake = new List <CameraShakeEffect>();
	List <CameraShakeEffect> m_to_remove = new List <CameraShakeEffect>();

	private void Awake()
	{
		GameEventManager.Instance.CameraShake += OnCameraShake;
		GameEventManager.Instance.CameraShakePositional += OnCameraShakePositional;
		GameEventManager.Instance.CameraShakeDirectional += OnCameraShakeDirectional;
		GameEventManager.Instance.CameraShakeNoisy += OnCameraShakeNoisy;
	}

	private void OnDestroy()
	{
		GameEventManager.Instance.CameraShake -= OnCameraShake;
		GameEventManager.Instance.CameraShakePositional -= OnCameraShakePositional;
		GameEventManager.Instance.CameraShakeDirectional -= OnCameraShakeDirectional;
		GameEventManager.Instance.CameraShakeNoisy -= OnCameraShakeNoisy;
	}

	private void Update()
	{
		UpdateDebugShakeInput();

		for (int i = 0; i < m_shake.Count; ++i)
		{
			if (m_shake[i].Update(Time.deltaTime))
			{
				// Finished effects are collected first, because removing from m_shake inside this
				// loop would shift the indices and skip entries.
				m_to_remove.Add(m_shake[i]);
			}
		}

		for (int i = 0; i < m_to_remove.Count; ++i)
		{
			m_shake.Remove(m_to_remove[i]);
		}
		m_to_remove.Clear();

	}

	private void OnCameraShake(float magnitude)
	{
		SmoothCameraShakeEffect effect = new SmoothCameraShakeEffect(default_scale_factor_x, default_scale_factor_y, default_damping, default_min_cutoff, default_speed);
		effect.Shake(magnitude);
		m_shake.Add(effect);
	}

	private void OnCameraShakePositional(float magnitude, Vector3 position)
	{
		float distance = (position - transform.position).magnitude;

		// Shakes farther than 1500 units away are ignored entirely.
		if (distance > max_shake_distance)
		{
			return;
		}

		// Falls linearly from 1 at distance 10 to 0 at 1500, e.g. distance 755 gives 1 - 745/1490
		// = 0.5. Below 10 the ratio rises slightly above 1.
		float dist_ratio = 1.0f - ((distance - min_shake_distance) / (max_shake_distance - min_shake_distance));
		SmoothCameraShakeEffect effect = new SmoothCameraShakeEffect(default_scale_factor_x, default_scale_factor_y, default_damping, default_min_cutoff, default_speed);
		effect.Shake(dist_ratio * magnitude);
		m_shake.Add(effect);
	}

	private void OnCameraShakeDirectional(float magnitude, Vector3 direction)
	{
		// The shake is restricted to the screen plane before normalising. A direction of (0, 1, 0)
		// yields scales of 0 and 0.05, so the camera shakes only vertically. A zero or purely z
		// direction normalises to zero, which makes both scales 0.
		direction.z = 0.0f;
		direction.Normalize();

		float scale_x = default_scale_factor_x * direction.x;
		float scale_y = default_scale_factor_y * direction.y;

		SmoothCameraShakeEffect effect = new SmoothCameraShakeEffect(scale_x, scale_y, default_damping, default_min_cutoff, default_speed);
		effect.Shake(magnitude);
		m_shake.Add(effect);
	}

	private void OnCameraShakeNoisy(float lifespan, float magnitude)
	{
		m_shake.Add(new NoisyCameraShakeEffect(lifespan, magnitude));
	}

	void LateUpdate()
	{
		if (m_shake.Count > 0)
		{
			Vector3 trans = new Vector3(0.0f, 0.0f, 0.0f);
			Quaternion rot = Quaternion.identity;

			for (int i = 0; i < m_shake.Count; ++i)
			{
				trans += m_shake[i].GetTranslation();
				// Quaternion products depend on order, so the final rotation follows the list
				// order.
				rot *= m_shake[i].GetRotation();
			}

			// Translations add up across effects, and the combined offset is quartered before it
			// is applied.
			transform.localPosition = trans * 0.25f;
			transform.localRotation = rot;
		}
	}

	private void UpdateDebugShakeInput()
	{
	}
}

/// <summary>
/// Base for a single shake. Subclasses fill shake_translation and shake_rotation, which CameraShake
/// reads each LateUpdate after calling Update.
/// </summary>
public abstract class CameraShakeEffect
{
	protected Vector3 shake_translation;
	protected Quaternion shake_rotation;

	/// <summary>
	/// Starts the effect at the given strength. The handlers call it once, immediately after
	/// construction.
	/// </summary>
	public abstract void Shake(float magnitude);

	// Called once every Update
	// returns true if the effect has finished
	public abstract bool Update(float delta_time);

	public Vector3 GetTranslation()
	{
		return shake_translation;
	}

	public Quaternion GetRotation()
	{
		return shake_rotation;
	}
}
