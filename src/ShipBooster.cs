using UnityEngine;
using MelriLor.Core;

/// <summary>
/// Holds boost energy in the range 0 to MaxEnergy (100), spends it while boost is held, and refills
/// it while the side detectors see obstacles or a pre-charge fill runs.
/// </summary>
public class ShipBooster : MonoBehaviour
{
	// PROPERTIES ///////////////////////////////////////////////////////////////

	public float EnergyGainPerSecond
	{
		get { return m_energyGainPerSecond; }
	}

	public bool HasEnoughEnergy
	{
		// Any positive amount counts, so the last step of a boost can spend more than is left; the
		// Energy setter clamps the result to 0.
		get { return m_energy > 0.0f; }
	}

	public float Energy
	{
		get { return m_energy; }
		set
		{
			// Track a change to full energy.
			bool chargeChanged = ( m_energy < MaxEnergy );
			// The clamp makes an overspend land on exactly 0 and an overfill on exactly 100, which
			// the exact == checks in UpdateInput and IsFullyCharged rely on.
			m_energy = Mathf.Clamp( value, 0.0f, MaxEnergy );
			// Only a rise from below max plays the full-bar sound; setting 100 while already full
			// stays silent.
			if( chargeChanged && m_energy >= MaxEnergy )
			{
				Singleton<AudioManager>.Instance.PlayManagedSFX( Singleton<FRAudioLibrary>.Instance.BarMax, false );
			}
		}
	}

	public float EnergyRatio
	{
		// Ratio in 0..1, e.g. 45 energy gives 0.45.
		get { return m_energy / MaxEnergy; }
	}

	public float AdditionalEnergyChargePerSecond { get; set; }

	public float EnergyCostPerSecond
	{
		get { return m_energyCostPerSecond; }
		set { m_energyCostPerSecond = value; }
	}

	public bool CanUse
	{
		get { return HasEnoughEnergy || IsUsingUnlimitedChargePowerUp; }
	}

	public bool IsBoosting
	{
		get { return m_isBoosting; }
		set { m_isBoosting = value; }
	}


	public bool IsFullyCharged
	{
		get { return EnergyRatio == 1; }
	}


	public bool IsCoolingDownAfterImpact
	{
		get { return m_impactCooldownTimer > 0; }
	}

	public float ImpactCooldownRatio
	{
		get { return m_impactCooldownTimer / m_impactCooldownDuration; }
	}

	public bool CanCharge
	{
		// Any detector state other than None allows charging, unless an impact cooldown is
		// running.
		get { return (int)m_chargeDetectorsHitState > 0 && !IsCoolingDownAfterImpact; }
	}

	public float DurationBeforeCharging
	{
		get { return m_durationBeforeCharging; }
		set { m_durationBeforeCharging = value; }
	}

	public bool IsCharging
	{
		get { return m_isCharging; } 
	}

	public bool IsUsingPreChargedPerk { get; set; }

	public float PreChargeAmount { get; set; }

	public float PreChargeStartingValue { get; set; }

	public bool IsUsingChargeWingsPerk { get; set; }

	public float ChargeWingsAirTimeThreshold { get; set; }

	public float ChargeWingsChargePerSecond { get; set; }

	public bool IsUsingMicroChargingPerk { get; set; }

	public bool IsUsingChargingExtensionsPerk { get; set; }

	public float ChargingExtensionsAdditionalRange { get; set; }

	public bool IsUsingExpertChargingPerk { get; set; }

	public float ExpertChargingRangeDecrease { get; set; }
	
	public float ExpertChargingAdditionalCharge { get; set; }

	public bool IsUsingSuperChargePowerUp { get; set; }

	public bool IsUsingUnlimitedChargePowerUp { get; set; }


	/// <summary>
	/// None must stay first (value 0), because the hit state is tested with a cast to int and &gt;
	/// 0.
	/// </summary>
	public enum ChargeDectorsHit { None, Left, Right, LeftAndRight }

	private const float MaxEnergy = 100.0f;


	
	[SerializeField]
	private float m_energyCostPerSecond = 30.0f;

	[SerializeField]
	private float m_energyGainPerSecond = 30.0f;

	[SerializeField]
	[Tooltip("Need to be up against something for this long before charging can start.")]
	private float m_durationBeforeCharging = 0.1f;

	[SerializeField]
	[Tooltip("How quickly the charge timer decays when no charge objects detected.")]
	private float m_dischargeMultiplier = 1.0f;

	[SerializeField]
	[Tooltip("Y-Axis: Acceleration while boosting (m/s), X-Axis: Ship Z velocity, not a ratio ")]
	private AnimationCurve m_boostAccelCurve;

	[SerializeField]
	[Tooltip("I cannot boost for this duration after a collision.")]
	private float m_impactCooldownDuration = 1.0f;

	[SerializeField]
	[Tooltip("Range of the charge object detectors left and right")]
	private float m_chargeDetectorRange = 25f;
	

	private ShipInput m_input;
	private ShipEffects m_effects;
	private ObfuscatedFloat m_energy = 0f;
	private ShipBooster.ChargeDectorsHit m_chargeDetectorsHitState;
	private bool m_isCharging;
	private bool m_isBoosting;
	private bool m_isBoostingFromFullBar;
	private float m_boostDuration;
	private float m_chargeTimer;
	private float m_impactCooldownTimer;

	private float m_defaultDurationBeforeCharging;

	/// <summary>
	/// This default is replaced with 5.5 by AddPreChargingPerk and with 4 by OnSectionReached.
	/// </summary>
	private float m_preChargeFillDuration = 7.5f;
	private float m_preChargeTimeElapsed;
	/// <summary>
	/// The pre-charge bar stays still for this many seconds before filling, e.g. a 5.5 s duration
	/// ramps the bar over 2 s.
	/// </summary>
	private const float m_preChargeFillStartTime = 3.5f;
	private const float m_preChargeFullFillDuration = 2f;
	private float m_preChargeZoneBonus = 0.2f;

	private bool m_canPlaySFX;
	private float m_deadzoneTime;
	private const float m_repeatSFXTime = 1f;
	private float m_repeatTimer;
	/// <summary>
	/// -1 matches no segment, so the first charge sound after a reset or a charging stop always
	/// plays.
	/// </summary>
	private int m_lastPlayedSegment = -1;


	/// <summary>
	/// Pans a sound toward the detector side that hit; None leaves the pan unchanged.
	/// </summary>
	public static void SetBoostStereoPan( ChargeDectorsHit hitType, Audio.IPlayingAudioEvent playEvent )
	{
		// stereo pan depending on the side the detection is done
		if( hitType == ChargeDectorsHit.LeftAndRight )
		{
			playEvent.Pan = 0.0f;
		}
		else if( hitType == ChargeDectorsHit.Left )
		{
			playEvent.Pan = -Singleton<FRAudioLibrary>.Instance.BoostPan;
		}
		else if( hitType == ChargeDectorsHit.Right )
		{
			playEvent.Pan = Singleton<FRAudioLibrary>.Instance.BoostPan;
		}
	}


	public static void SetBoostStereoPan( float normalDirection, Audio.IPlayingAudioEvent playEvent )
	{
		// A positive x normal pans left, a negative one pans right, and zero stays centred.
		playEvent.Pan = 0f;
		if( normalDirection > 0 )
		{
			playEvent.Pan = -0.75f;
		}
		else if( normalDirection < 0 )
		{
			playEvent.Pan = 0.75f;
		}
	}


	// MONOBEHAVIUOR METHODS ////////////////////////////////////////////////////
	
	private void Awake()
	{
		m_input = GetComponent<ShipInput>();
		m_input.ButtonActivationMode = ShipInput.ButtonMode.Held;

		m_effects = Ship.Instance.Effects;

		// Cached so Reset can restore the inspector value after the public setter has changed it.
		m_defaultDurationBeforeCharging = DurationBeforeCharging;

		m_effects.DisableLightningChargeEffects();

		// Paired with the removal in OnDestroy so the event never calls a destroyed booster.
		GameEventManager.Instance.SectionReached += OnSectionReached;
	}


	private void OnDestroy()
	{
		GameEventManager.Instance.SectionReached -= OnSectionReached;
	}


	/// <summary>
	/// Restores the run-start state. The pre-charge perk flag and amount are kept;
	/// RemovePreChargingPerk clears those.
	/// </summary>
	public void Reset()
	{
		m_chargeDetectorsHitState = ShipBooster.ChargeDectorsHit.None;
		m_isCharging			  = false;
		m_isBoosting			  = false;
		Energy					  = 0.0f;
		m_chargeTimer			  = 0;
		AdditionalEnergyChargePerSecond = 0;
		IsUsingSuperChargePowerUp = false;
		DurationBeforeCharging	  = m_defaultDurationBeforeCharging;
		m_impactCooldownTimer	  = 0f;
		IsUsingUnlimitedChargePowerUp = false;
		m_preChargeTimeElapsed	  = 0f;
		m_lastPlayedSegment		  = -1;

		m_effects.DisableLightningChargeEffects();

		// Reset Audio On Level Restart
		Singleton<AudioManager>.Instance.StopManagedSFX( Singleton<FRAudioLibrary>.Instance.BoostSFX, true );
		Singleton<AudioManager>.Instance.StopManagedSFX( Singleton<FRAudioLibrary>.Instance.ChargeSFX, true );
		Singleton<AudioManager>.Instance.StopManagedSFX( Singleton<FRAudioLibrary>.Instance.SparkSFX, true );
	}
	

	private void UpdateChargeDetectors()
	{
		RaycastHit hit;

		float range = m_chargeDetectorRange;

		// If both perks are set, the extensions perk wins and the expert range decrease is
		// ignored.
		if( IsUsingChargingExtensionsPerk )
		{
			range = m_chargeDetectorRange + ChargingExtensionsAdditionalRange;
		}
		else if( IsUsingExpertChargingPerk )
		{
			range = m_chargeDetectorRange - ExpertChargingRangeDecrease;
		}

		// Raycast left and right
		bool hitLeft = Physics.Raycast( transform.position, Vector3.left, out hit, range, LayerMask.GetMask( "Obstacle" ) );
		bool hitRight = Physics.Raycast( transform.position, Vector3.right, out hit, range, LayerMask.GetMask( "Obstacle" ) );

		// Draw just for debugging
		Debug.DrawRay( transform.position, Vector3.right * range, Color.blue );
		Debug.DrawRay( transform.position, Vector3.left * range, Color.blue );

		// Maps the two ray results onto the enum, so both sides give LeftAndRight.
		if( hitLeft && hitRight )
		{
			m_chargeDetectorsHitState = ChargeDectorsHit.LeftAndRight;
		}
		else if( hitLeft )
		{
			m_chargeDetectorsHitState = ChargeDectorsHit.Left;
		}
		else if( hitRight )
		{
			m_chargeDetectorsHitState = ChargeDectorsHit.Right;
		}
		else
		{
			m_chargeDetectorsHitState = ChargeDectorsHit.None;
		}
	}


	/// <summary>
	/// ShipCollider calls this on every enter and stay frame of a side contact, so the cooldown
	/// restarts for as long as the scrape lasts.
	/// </summary>
	public void OnObstacleCollision( ShipCollider shipCollider, Collision collision )
	{
		// Reset the charge timer.
		m_chargeTimer = 0;

		DisableBoost();
		StartImpactCooldown();

		// While a pre-charge fill is still running, charging is kept; FillEnergy sets elapsed
		// equal to the duration when the fill ends, which lets this check pass.
		if( !IsUsingPreChargedPerk || ( IsUsingPreChargedPerk && m_preChargeTimeElapsed >= m_preChargeFillDuration ) )
		{
			StopCharging( true );
		}
	}


	// UPDATE VIRTUAL METHODS ///////////////////////////////////////////////////

	private void Update()
	{
		TrackLongestBoostDurationForNUF();
	}


	private void FixedUpdate()
	{
		// Pre Charging can begin before the run has even started (or ship even exists).
		// If we're pre charging disregard other updates - other updates happen once ship is in the level
		if( PreChargeAmount > 0 )
		{
			FillEnergy();
			Game.Instance.Ship.Effects.SetBoostBarRatio( EnergyRatio );
		}
		else
		{
			// The cooldown keeps ticking even though charging and input are skipped below.
			UpdateCooldownTime();
			UpdateDebugKeys();

			// Skip charging and input while cooling down
			if( !IsCoolingDownAfterImpact )
			{
				// Detectors run before input and charging so both read this step's hit state;
				// energy is spent before it is gained in the same step.
				UpdateChargeDetectors();
				UpdateInput();
				UpdateCharging();
				UpdateChargeWingsCharging();
			}

			// Runs during the cooldown too, so pressing boost then gives the empty-bar sound.
			UpdateEmptyBarSFX();

			Game.Instance.Ship.Effects.SetBoostBarRatio( EnergyRatio );
			
		}
	}


	// Simple way for us to record the longest per run duration for boosting with NUF.
	private void TrackLongestBoostDurationForNUF()
	{
		if( m_isBoosting )
		{
			m_boostDuration += Time.deltaTime;
		}
		else
		{
			// The longest time is saved only on a frame without boost, so a boost still held when
			// the object stops updating is never stored.
			if( m_boostDuration > Profile.PlayerProfile.NUF.LongestBoostDuration )
			{
				Profile.PlayerProfile.NUF.LongestBoostDuration = m_boostDuration;
			}

			m_boostDuration = 0.0f;
		}
	}


	private void UpdateCooldownTime()
	{
		if( m_impactCooldownTimer > 0.0f )
		{
			m_impactCooldownTimer -= Time.deltaTime;

			if( m_impactCooldownTimer < 0.0f )
			{
				// The disabled effect is hidden only when the timer drops below zero.
				Ship.Instance.BoostBars.HideBoostDisabledEffect();
				m_impactCooldownTimer = 0.0f;
			}
		}
	}


	private void UpdateInput()
	{
		// Button down && enough fuel && not letterboxed (during scripted sequence)
		if( m_input.IsModuleDown && ( HasEnoughEnergy || IsUsingUnlimitedChargePowerUp ) )
		{
			if( !Singleton<CinematicLetterbox>.Instance.IsLetterBoxOn )
			{
				// The full-bar flag is set only when a boost starts at exactly 100.
				if( Energy == MaxEnergy )
				{
					m_isBoostingFromFullBar = true;
				}

				if( !IsUsingUnlimitedChargePowerUp )
				{
					Energy -= m_energyCostPerSecond * Time.deltaTime;
				}

				// A boost that drains a full bar to zero is counted once; DisableBoost clears the
				// flag, so releasing early does not count.
				if( m_isBoostingFromFullBar && Energy == 0.0f )
				{
					Game.Instance.RunStatTracker.UpdateFullBoostBarUsedCount();
					m_isBoostingFromFullBar = false;
				}
				EnableBoost();
				// Returning here skips the release check below while the boost is still paid for.
				return;
			}

		}

		// Button released || out of energy || letterboxed (during scripted sequence)
		if( IsBoosting && ( !m_input.IsModuleDown || ( !HasEnoughEnergy && !IsUsingUnlimitedChargePowerUp ) || Singleton<CinematicLetterbox>.Instance.IsLetterBoxOn ) )
		{
			DisableBoost();
		}
	}

	private void UpdateEmptyBarSFX()
	{
		// Player has been pressing boost
		if( m_input.IsModuleDown )
		{
			// play is true when boost is usable: some energy or unlimited charge, and no cooldown.
			// The empty-bar sound plays only when it is false.
			bool play = !( !HasEnoughEnergy && !IsUsingUnlimitedChargePowerUp || IsCoolingDownAfterImpact );
			// If this is a new press, allow a .1 second deadzone for FMOD to stop the repeating sound
			// and then start it again
			if( m_canPlaySFX )
			{
				m_deadzoneTime += Time.deltaTime;
				if( m_deadzoneTime >= 0.1f && !play )
				{
					Singleton<AudioManager>.Instance.PlayManagedSFX( Singleton<FRAudioLibrary>.Instance.BarEmpty, true );
					m_canPlaySFX = false;
					m_deadzoneTime = 0;
					m_repeatTimer = m_repeatSFXTime; 
				}
			}

			// Play the sound now and repeat it every X seconds
			if( m_repeatTimer > 0.0f && !play )
			{
				m_repeatTimer -= Time.deltaTime;
				if( m_repeatTimer < 0.0f )
				{
					Singleton<AudioManager>.Instance.PlayManagedSFX( Singleton<FRAudioLibrary>.Instance.BarEmpty, true );
					m_repeatTimer = m_repeatSFXTime;
				}
			}
			
		}
		
		// Timers ready for a new press
		if( !m_input.IsModuleDown )
		{
			m_canPlaySFX = true;
			m_deadzoneTime = 0.0f;
			m_repeatTimer = 0.0f;
		}
		 
	}

	/// <summary>
	/// Pre-charge fill, e.g. with a 5.5 s duration and a 0.8 target, at 4.5 s t = (4.5 - 3.5) /
	/// (5.5 - 3.5) = 0.5, giving Lerp(0, 0.8, 0.5) = 0.4, so energy is 40.
	/// </summary>
	private void FillEnergy()
	{
		
		// Make sure the pre charging perk boxout is playing
		UIController.Instance.RunScreen.Perks.PlayLooped( PerkType.PreCharged, 0f );

		// The bar has a delay before it start to fill. Track elapsed time.
		m_preChargeTimeElapsed += Time.deltaTime;

		if( m_preChargeTimeElapsed > m_preChargeFillStartTime )
		{
			// Once the duration has passed, the bar snaps to the target. Zeroing PreChargeAmount
			// ends the fill path in FixedUpdate, and clamping elapsed lets OnObstacleCollision see
			// the fill as finished.
			if( m_preChargeTimeElapsed > m_preChargeFillDuration )
			{
				Energy = PreChargeAmount * MaxEnergy;
				PreChargeAmount = 0.0f;
				m_preChargeTimeElapsed = m_preChargeFillDuration;
			}
			else
			{
				// duration is the amount of time from start value to full value divided by how the duration of time this lerp has been happening
				float duration = ( m_preChargeTimeElapsed - m_preChargeFillStartTime ) / ( m_preChargeFillDuration - m_preChargeFillStartTime );

				// lerp between the start and ending pre charge values
				Energy = Mathf.Lerp( PreChargeStartingValue, PreChargeAmount, duration ) * MaxEnergy;

			}
			if( !Ship.Instance.IsDead )
			{
				PlayChargeSounds();
			}
		}
	}

	private void PlayChargeSounds()
	{
		// Charge sounds are silent at a full bar and while boost is held.
		if( EnergyRatio != 1.0f && !m_input.IsModuleDown )
		{
			
			int index = 0;
			// Picks the first segment whose upper edge reaches the ratio, e.g. with 4 segments a
			// ratio of 0.6 gives index 2 and a ratio of 0 gives index 0.
			float segment = 1.0f / Singleton<FRAudioLibrary>.Instance.ChargeSFXSegments;
			// Check the position of energy ratio to determine which charge sound to play
			for( float i = 0.0f; i < Singleton<FRAudioLibrary>.Instance.ChargeSFXSegments; ++i )
			{
				if( EnergyRatio <= segment * ( i + 1 ) )
				{
					index = (int)i;
					break;
				}
			}
			// Fmod doesn't allow 2 oneshot preset on fm_parameter values and pitch can only apply when por is checked, so...
			// Since these codes are within update, avoid repeating the sound again when the ratio remains the same
			if( ( m_lastPlayedSegment == index ) )
			{
				return;
			}

			var audioEvent = Singleton<AudioManager>.Instance.PlayManagedSFXWithParameter( Singleton<FRAudioLibrary>.Instance.ChargeSFX, index, true );
			SetBoostStereoPan( m_chargeDetectorsHitState, audioEvent );

			// Make sure to save the index(segment) only after playing the sfx
			m_lastPlayedSegment = index;

		}
	}
	private void UpdateCharging()
	{
		if( (int)m_chargeDetectorsHitState > 0 )
		{
			if( !m_isCharging )
			{
				// The timer is capped at the threshold, so a long contact banks no extra time
				// toward the next charge.
				m_chargeTimer = Mathf.Min( m_chargeTimer + Time.deltaTime, m_durationBeforeCharging );

				if( m_chargeTimer >= m_durationBeforeCharging )
				{
					StartCharging();
				}
			}
			PlayChargeSounds();
		}
		else
		{
			if( m_isCharging )
			{
				// Not an impact, so the timer is kept and decays below instead of resetting.
				StopCharging( false );
			}

			// don't allow the charge timer go below zero
			m_chargeTimer = Mathf.Max( m_chargeTimer - ( Time.deltaTime * m_dischargeMultiplier ), 0.0f );
		}

		if( m_isCharging )
		{
			// Rate example: 30 base, 10 expert and 5 additional give 45 per second, which is 0.9
			// energy per 0.02 s fixed step.
			float charge = m_energyGainPerSecond;

			if( IsUsingExpertChargingPerk )
			{
				charge += ExpertChargingAdditionalCharge;
			}

			charge += AdditionalEnergyChargePerSecond;

			Energy += ( charge * Time.deltaTime );
		}


	}


	private void UpdateChargeWingsCharging()
	{
		if( !IsUsingChargeWingsPerk )
			return;

			// A threshold of 0 turns the perk off. This gain adds to any detector charging in the
			// same step.
			if( ChargeWingsAirTimeThreshold != 0 && Ship.Instance.Movement.AirTime >= ChargeWingsAirTimeThreshold )
		{
			Energy += ChargeWingsChargePerSecond * Time.deltaTime;
			Game.Instance.Ship.Effects.EnablePipesChargeEffect();

			// Make sure the charge wings perk boxout is playing
			UIController.Instance.RunScreen.Perks.PlayLooped( PerkType.ChargeWings, 0f );

			PlayChargeSounds();
		}
		else
		{
			UIController.Instance.RunScreen.Perks.StopPerk( PerkType.ChargeWings );

			// The pipes effect turned on in the air stays only while the detectors charge
			if( !m_isCharging )
			{
				Game.Instance.Ship.Effects.DisablePipesChargeEffect();
			}
		}
	}


	private void StartCharging()
	{
		m_isCharging = true;

		m_effects.EnablePipesChargeEffect();
		// The lightning variant is chosen once, from the super charge flag at the time charging
		// starts.
		m_effects.EnableLightningChargeEffects( IsUsingSuperChargePowerUp );

		var audioEvent = Singleton<AudioManager>.Instance.PlayManagedSFX( Singleton<FRAudioLibrary>.Instance.SparkSFX, true );
		SetBoostStereoPan( m_chargeDetectorsHitState, audioEvent );

		if( IsUsingChargingExtensionsPerk )
		{
			// Make sure the charge extensions perk boxout is playing
			UIController.Instance.RunScreen.Perks.PlayLooped( PerkType.ChargingExtensions, 0f );

		}

		if( IsUsingMicroChargingPerk )
		{
			// Make sure the micro charging perk boxout is playing
			UIController.Instance.RunScreen.Perks.PlayLooped( PerkType.MicroCharging, 0f );

		}

		if( IsUsingExpertChargingPerk )
		{
			// Make sure the expert charging perk boxout is playing
			UIController.Instance.RunScreen.Perks.PlayLooped( PerkType.ExpertCharging, 0f );

		}
	}


	private void StopCharging( bool onImpact )
	{
		m_isCharging = false;
		// Clearing the segment lets the next charge replay its first sound.
		m_lastPlayedSegment = -1;

		// If impact, reset the charge timer. This requires the collider to be onTrigger, so that when it collides we can detect it
		if( onImpact )
		{
			m_chargeTimer = 0.0f;
		}
		m_effects.DisablePipesChargeEffect();
		m_effects.DisableLightningChargeEffects();

		Singleton<AudioManager>.Instance.StopManagedSFX( Singleton<FRAudioLibrary>.Instance.SparkSFX, false );
		Singleton<AudioManager>.Instance.StopManagedSFX( Singleton<FRAudioLibrary>.Instance.ChargeSFX, false );

		if( IsUsingChargingExtensionsPerk )
		{
			// Make sure the charging extensions perk boxout is stopped
			UIController.Instance.RunScreen.Perks.StopPerk( PerkType.ChargingExtensions );
		}

		if( IsUsingMicroChargingPerk )
		{
			// Make sure the micro charging perk boxout is stopped 
			UIController.Instance.RunScreen.Perks.StopPerk( PerkType.MicroCharging );
		}

		if( IsUsingExpertChargingPerk )
		{
			// Make sure the expert charging perk boxout is isStopped
			UIController.Instance.RunScreen.Perks.StopPerk( PerkType.ExpertCharging );
		}
	}


	private void StartImpactCooldown()
	{
		// Each call restarts the full cooldown rather than extending the one already running.
		m_impactCooldownTimer = m_impactCooldownDuration;
		Ship.Instance.BoostBars.ShowBoostDisabledEffect();
	}


	private void EnableBoost()
	{
		// Only play the boost SFX when the Player has changed state
		if( !m_isBoosting )
		{
			// The sound plays only on the change from not boosting to boosting.
			Singleton<AudioManager>.Instance.PlayManagedSFX( Singleton<FRAudioLibrary>.Instance.BoostSFX, false );
		}
		m_isBoosting = true;
	}


	private void DisableBoost()
	{
		//Only stop this sound if we set the state to false, ie if we were boosting
		if( m_isBoosting )
		{
			Singleton<AudioManager>.Instance.StopManagedSFX( Singleton<FRAudioLibrary>.Instance.BoostSFX, false );
		}
		m_isBoostingFromFullBar = false;
		m_isBoosting = false;
	}


	/*
	 * 
		A Pre charged perk has 3 phases:

		A. A small delay according to m_preChargeFillStartTime
		B. A charge amount that the player already has, eg. 50%
			i. The bar fills instantly to the the pre perk value
		C. Charging bar for m_preChargeFillDuration (may be influnced by the pre charging zone bonus)
			ii. Zone bonus is added to the starting charge value eg. 50% + 20%, so that the bar will animate up to 70%
			iii If zone bonus is zero, then full charge will happen immediately

		SYSTEM
		The 'Energy' with or without pre charged perk will always ultimatly be 100 at max.
		When the game first starts, if we don't have a pre charged perk, then we can FillEnergy to 100 normally
		If we do have a pre charged perk in place the start fill to 100 is normally done by this perk at game start. It's different because we don't actually start from 0 energy. 


	 */
	public void AddPreChargingPerk( float zoneBonusAmount, float startBonusAmount )
	{
		// The boost bar has to pre charge
		IsUsingPreChargedPerk = true;

		// may the bar have a zone change charge bonus added to pre charge
		m_preChargeZoneBonus = zoneBonusAmount;

		// whether the perk has a starting value above zero
		PreChargeAmount = startBonusAmount;

		// Always start at zero. Everything is a starting from new.
		PreChargeStartingValue = 0.0f;

		// track time elapsed since we have a delay before pre charge fill starts
		m_preChargeTimeElapsed = 0.0f;

		// With the 3.5 s delay, this gives a 2 s ramp from 0 to startBonusAmount. A
		// startBonusAmount of 0 leaves PreChargeAmount at 0, so no fill runs.
		m_preChargeFillDuration = 5.5f;

	}

	public void RemovePreChargingPerk()
	{
		IsUsingPreChargedPerk = false;
		PreChargeAmount = 0;
		m_preChargeZoneBonus = 0;
		PreChargeStartingValue = 0.0f;
		m_preChargeTimeElapsed = 0.0f;
		
	}

	public float GetBoostAcceleration( float velocity )
	{
		// The curve's X axis is forward velocity and its Y axis is acceleration.
		return m_boostAccelCurve.Evaluate( velocity );
	}


	/// <summary>
	/// When we transition the track section, we may get a pre charge bonus
	/// </summary>
	private void OnSectionReached( int section )
	{
		// Whether we have a pre charge perk and whether the perk amount has an added zone bonus to add
		if( IsUsingPreChargedPerk && PreChargeAmount == 0)
		{

			// Why get energy ratio instead of current PreChargeAmount value
			// To form a continuous fill state for Charge Bar (pre-charged)
			// instead of waiting for the first fill to finish before adding the zone bonus

			float energyRatio = Energy / MaxEnergy;

			// Example: 50 energy and a 0.2 bonus give a start of 0.5 and a target of 0.7. A
			// section reached while a fill is already running adds nothing.
			PreChargeStartingValue = energyRatio;

			// The zone bonus intended for pre charging must be added to the existing energy level. In this for the zone value bonus start from a value > 0.0f;
			// Pre-Charged Amt begin to fill (starting above zero)
			PreChargeAmount = Mathf.Clamp( energyRatio + m_preChargeZoneBonus, 0.0f, 1.0f );
			m_preChargeTimeElapsed = 0.0f;
			// With the 3.5 s delay this leaves a 0.5 s ramp. Until it ends, FixedUpdate skips
			// detectors, input and charging.
			m_preChargeFillDuration = 4f;

			// The fill skips the input update: a boost held now would go on unpaid and could not be stopped
			DisableBoost();
		}
	}


	private void UpdateDebugKeys()
	{
	}


}
