/*
 * Charges the ion cannon once Pursuer calls BeginFiring. If StopFiring does not come first, it
 * crashes the run after ChargeDuration seconds have passed. FiringTimeRatio reports the charge
 * progress to callers.
 */
using UnityEngine;

public class PursuerWeapon : MonoBehaviour 
{
	private IonCannon m_cannon;
	private bool m_isFiring;
	private float m_chargeTimeElapsed;
	private float m_chargeDuration;
	private const string LazerSFX = "SFX/LockOn/LazerFire";

	public float FiringTimeRatio
	{
		get
		{
			return m_chargeTimeElapsed / m_chargeDuration;
		}
	}

	public float ChargeDuration
	{
		get
		{
			return m_chargeDuration;
		}
		set
		{
			m_chargeDuration = value;
		}
	}

	public bool IsFiring
	{
		get
		{
			return m_isFiring;
		}
	}

	private void Awake()
	{
		m_cannon = Game.Instance.RelativeOrigin.IonCannon;
		if(m_cannon == null)
		{
			Debug.LogError("No reference to IonCannon exists in RelativeOrigin.");
		}
	}

	private void Update() 
	{
		if(!m_isFiring)
		{
			return;
		}

		// Shoot runs once per firing. The elapsed time is clamped to the duration, so this test
		// stays false until StopFiring zeroes it.
		if(m_chargeTimeElapsed < m_chargeDuration)
		{
			m_chargeTimeElapsed += Time.deltaTime;

			if(m_chargeTimeElapsed > m_chargeDuration)
			{
				m_chargeTimeElapsed = m_chargeDuration;

				Shoot();
			}
		}
	}

	public void BeginFiring()
	{
		// A disabled weapon ignores the request and never enters the firing state.
		if(!enabled)
		{
			return;
		}

		m_isFiring = true;
		m_cannon.StartShooting(m_chargeDuration);

        // Start the lazer fire SFX
        MelriLor.Core.Singleton<AudioManager>.Instance.PlayManagedSFX(LazerSFX, false);
    }

	public void StopFiring()
	{
		m_isFiring = false;
		m_chargeTimeElapsed = 0.0f;

		m_cannon.StopShooting();

        // Stop the lazer fire SFX
        MelriLor.Core.Singleton<AudioManager>.Instance.StopManagedSFX(LazerSFX, false);
    }

	private void Shoot()
	{
        // Play the hitting SFX
        MelriLor.Core.Singleton<AudioManager>.Instance.PlaySFX("SFX/LockOn/Explosion");

        Game game = Game.Instance;
		// Only a live run is crashed and credited to the pursuer; in any other state the cannon is
		// just stopped.
		if(game.State == Game.GameState.Run)
		{
			game.RunStatTracker.DeathByPursuer = true;
			game.SetState(Game.GameState.Crash);
		}

		m_cannon.StopShooting();
	}
}
