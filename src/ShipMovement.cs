/*
 * Drives the ship's rigidbody each physics step. Forward thrust follows a Z acceleration curve
 * toward the transmission's maximum speed, with booster and perk overrides. Steering and lateral
 * friction follow an X curve, and a 50 m/s forward floor is enforced. GetClampedAcceleration turns
 * each acceleration into a force, times mass, that stops at a target velocity. Forces that other
 * code stores in AccumulatedForces are applied once after each physics step and then cleared.
 * Update separately turns forward progress and airborne state into run statistics.
 */
using UnityEngine;
using System.Collections;
using Rewired;
using System.Collections.Generic;

/// <summary>
/// Responsible for ships movement along the hydroline
/// </summary>
[RequireComponent(typeof(ShipInput), typeof(ShipBooster), typeof(ShipTransmission))]
public class ShipMovement : MonoBehaviour
{
    #region Variables

    /// <summary>
    /// Velocity.x must exceed this in magnitude before the ship counts as moving left or right, so
    /// tiny drift triggers neither lateral friction nor quick steering.
    /// </summary>
    private const float IS_MOVING_TOLERANCE = 0.01f;

    [SerializeField]
    // Starting speed of the ship on level start
    private float m_initialSpeed = 400f;

    /// <summary>
    /// Evaluated at the lateral speed ratio while steering; its MaxValue also scales lateral
    /// friction and quick turn-around steering.
    /// </summary>
    [SerializeField]
    [Tooltip("Y-Axis: Acceleration (m/s), X-Axis: CurrentVelocity/MaxVelocity (ratio)")]
    private MaxCurve m_accelCurveX;

    /// <summary>
    /// Only MaxValue is read: it is the base forward acceleration, and also the base that
    /// deceleration above maximum speed is scaled from.
    /// </summary>
    [SerializeField]
    [Tooltip("Y-Axis: Acceleration (m/s), X-Axis: CurrentVelocity/MaxVelocity (ratio)")]
    private MaxCurve m_accelCurveZ;

    [SerializeField]
    [Tooltip("Metres/Units per second")]
    private float m_maxLateralVelocity = 300f;

    [SerializeField]
    [Tooltip("I will decelerate at a percentage of the MaxVelocity set in Accel Curve Z. " +
        "ie: if Accel Curve Z Max is 200 and Deceleration Percent is 0.5 (50%), I will decelerate at 100m/s.")]
    private float m_decelerationPercent = 1.0f;

    /// <summary>
    /// Used twice: to scale friction's maximum, and to scale the X part of AccumulatedForces when
    /// no steering input is held.
    /// </summary>
    [SerializeField]
    [Tooltip("Raising this makes the ship reach 0 on X sooner.")]
    private float m_lateralFrictionMultiplier = 2f;

    [SerializeField]
    [Tooltip("Raising this makes the ship reach target X velocity sooner.")]
    private float m_lateralFrictionWhileSteeringMultiplier = 1.5f;

    [SerializeField]
    [Tooltip("Raising this makes the ship steer faster in the opposite direction.")]
    private float m_quickSteerMultiplier = 2f;

    /// <summary>
    /// Applied as (1 + value) while the booster is charging, so the default of 1 doubles boost
    /// acceleration.
    /// </summary>
    private float m_comboBoostMultipler = 1f;

    private Rigidbody m_rigidBody;
    private ShipInput m_input;
    private ShipBooster m_booster;
    private ShipTransmission m_transmission;

    private float m_fastRecoveryAdditionalAcceleration;
    private float m_addAerodynamicDecelPercent;
    /// <summary>
    /// Z position at the end of the previous Update, shifted by OnOriginMoved so a level origin
    /// shift is not counted as travel.
    /// </summary>
    private float m_distanceLastFrame;

    /// <summary>
    /// Seconds of AirTime before airborne distance and a jump start being counted.
    /// </summary>
    private float m_jumpThreshold = 0.05f;
    private bool m_hasJumped = false;
    private bool m_hasBoostedInAir = false;
    private bool m_isJumping = false;
    private bool m_isGrounded = false;

    /// <summary>
    /// Analog steering applies friction only when the target/current lateral speed ratio falls
    /// below 1 minus this value.
    /// </summary>
    public float LateralFrictionWhileSteeringTolerance = 0.01f;

    #endregion

    #region Properties

    public float JumpDuration { get; set; }

    public bool IsJumping
    {
        get { return m_isJumping; }
        set
        {
            m_isJumping = value;

            // Setting true restarts the timer that FixedUpdate advances while jumping.
            if (m_isJumping)
                JumpDuration = 0f;
        }
    }

    public float AirTime { get; set; }

    public bool IsGrounded
    {
        get { return m_isGrounded; }
        set
        {
            m_isGrounded = value;

            // Landing clears air time and the per-airborne-period flags, so the next jump and
            // in-air boost can each be counted once.
            if (m_isGrounded)
            {
                AirTime = 0f;
                m_hasJumped = false;
                m_hasBoostedInAir = false;
            }
        }
    }

    public float GroundPitch { get; set; }
    /// <summary>
    /// Other code may add to this; it is applied by ApplyAccumulatedForces after the physics step
    /// and reset to zero.
    /// </summary>
    public Vector3 AccumulatedForces { get; set; }
    public Vector3 Velocity { get { return m_rigidBody.velocity; } }
    public Vector3 MaxVelocity { get { return new Vector3(m_maxLateralVelocity, 0f, m_transmission.MaxVelocityZ); } }
    public float Mass { get { return m_rigidBody.mass; } }
    public bool IsMovingRight { get { return Velocity.x > (IS_MOVING_TOLERANCE); } }
    public bool IsMovingLeft { get { return Velocity.x < -(IS_MOVING_TOLERANCE); } }
    public bool IsLeftDown { get { return m_input.IsLeftDown; } }
    public bool IsRightDown { get { return m_input.IsRightDown; } }
    public bool IsSteering { get { return IsRightDown || IsLeftDown; } }
    /// <summary>
    /// For example, Velocity.x of -150 with a 300 maximum gives 0.5.
    /// </summary>
    public float VelocityRatioX { get { return Mathf.Abs(Velocity.x) / MaxVelocity.x; } }

    public float SteeringAxis
    {
        get
        {
            // Left is checked first, so holding both directions reads as -1.
            if (IsLeftDown)
                return -1f;

            if (IsRightDown)
                return 1f;

            return 0f;
        }
    }

    public float DecelerationPercent
    {
        get { return m_decelerationPercent; }
        // Values below 0.10 are raised to 0.10 through this setter; the serialized field and the
        // aerodynamic subtraction in ApplyForceForward skip this clamp.
        set { m_decelerationPercent = Mathf.Max(value, 0.10f); }
    }

    public float FastRecoveryAdditionalAcceleration
    {
        get { return m_fastRecoveryAdditionalAcceleration; }
        set { m_fastRecoveryAdditionalAcceleration = value; }
    }

    public float AerodynamicAdditionalDeceleration
    {
        get { return m_addAerodynamicDecelPercent; }
        set { m_addAerodynamicDecelPercent = value; }
    }

    public float ComboBoostMultipler
    {
        get { return m_comboBoostMultipler; }
        set { m_comboBoostMultipler = value; }
    }

    public bool IsUsingAerodynamicPerk { get; set; }
    public bool IsUsingFastRecoveryPerk { get; set; }

    #endregion

    #region Unity Messages

    private void Awake()
    {
        m_rigidBody = GetComponent<Rigidbody>();
        m_input = GetComponent<ShipInput>();
        m_booster = GetComponent<ShipBooster>();
        m_transmission = GetComponent<ShipTransmission>();

        GameEventManager.Instance.LevelOriginMoved += OnOriginMoved;

        // Runs for the object's lifetime, applying accumulated forces after each physics step.
        StartCoroutine(LateFixedUpate());
    }

    private void OnDestroy()
    {
        GameEventManager.Instance.LevelOriginMoved -= OnOriginMoved;
    }

    public void OnEnable()
    {
        SetForwardVelocity(m_initialSpeed);
    }

    private void OnDisable()
    {
        // Zeroes forward speed when the component is disabled.
        SetForwardVelocity(0);
    }

    public void Reset()
    {
        m_distanceLastFrame = 0;

        // Places the ship back at its start height and restores the starting speed; the distance
        // baseline is zeroed first so the jump is not counted.
        transform.position = new Vector3(0f, 3.5f, 0);
        SetForwardVelocity(m_initialSpeed);
    }

    private void Update()
    {
        // Backward movement adds nothing, since the difference is clamped at zero.
        float distance = Mathf.Max(0, transform.position.z - m_distanceLastFrame); // Only update distance if going forward

        Game.Instance.RunStatTracker.UpdateDistanceTravelled(distance);

        if (AirTime > m_jumpThreshold)
            Game.Instance.RunStatTracker.UpdateDistanceTravelledInAir(distance);

        // The jump counter fires once per airborne period; m_hasJumped is cleared only when
        // IsGrounded is set true.
        if (AirTime > m_jumpThreshold && !m_hasJumped)
        {
            m_hasJumped = true;
            Game.Instance.RunStatTracker.UpdateJumpCount();
        }

        if (m_booster.IsBoosting)
            Profile.PlayerProfile.GameStatistics.AddBoostTime(Time.deltaTime);

        // An in-air boost counts only after a jump has been counted, and once per airborne period.
        if (m_hasJumped && m_booster.IsBoosting && !m_hasBoostedInAir)
        {
            m_hasBoostedInAir = true;
            Game.Instance.RunStatTracker.UpdateBoostInAirCount();
        }

        m_distanceLastFrame = transform.position.z;
    }

    /// <summary>
    /// Forward force and steering are applied before friction and the timers, and the 50 m/s floor
    /// is applied last.
    /// </summary>
    private void FixedUpdate()
    {
        ApplyForceForward();
        HandleSteeringInputs();

        if (!IsSteering)
            ApplyLateralFriction(m_lateralFrictionMultiplier);

        if (IsJumping)
            JumpDuration += Time.deltaTime;

        if (!IsGrounded)
            AirTime += Time.deltaTime;

        // Runs after this step's forces have been added, so it only corrects the velocity the ship
        // currently has.
        MaintainMinimumVelocity();
    }

    private IEnumerator LateFixedUpate()
    {
        while (true)
        {
            // Resumes after the physics step, so forces added during the step land in the next
            // simulation step.
            yield return new WaitForFixedUpdate();
            ApplyAccumulatedForces();
        }
    }

    #endregion

    #region Forces

    void HandleSteeringInputs()
    {
        // Both branches can run, so holding left and right together steers both ways in the same
        // step.
        if (IsLeftDown)
            Steer(Ship.Direction.Left);

        if (IsRightDown)
            Steer(Ship.Direction.Right);
    }

    void ApplyLateralFriction(float frictionMultiplier)
    {
        // Target velocity is 0. Moving right lands in the decelerating branch; moving left is an
        // accelerating case capped at 0. Either way the result is a non-negative magnitude applied
        // against the motion.
        var maxFriction = m_accelCurveX.MaxValue * frictionMultiplier;
        var acceleration = GetClampedAcceleration(Velocity.x, 0, maxFriction, Time.deltaTime);

        if (IsMovingRight)
            AddForce(Vector3.left, acceleration);
        else if (IsMovingLeft)
            AddForce(Vector3.right, acceleration);
    }

    void MaintainMinimumVelocity()
    {
        // Uses VelocityChange, so speed is lifted straight to 50 regardless of mass.
        if (m_rigidBody.velocity.z < 50.0f)
        {
            Vector3 speed = m_rigidBody.velocity;

            m_rigidBody.AddForce(Vector3.forward * (50.0f - speed.z), ForceMode.VelocityChange);
        }
    }

    void ApplyAccumulatedForces()
    {
        var forces = AccumulatedForces;

        // With no steering input, lateral external forces are amplified by the friction
        // multiplier.
        if (!IsSteering)
            forces.x *= m_lateralFrictionMultiplier;

        m_rigidBody.AddForce(forces);

        AccumulatedForces = Vector3.zero;
    }

    /// <summary>
    /// Adds a force to simulate ship accelerating. Clamps to AccelerateZCurve so ship eventually reaches MaxVelocityZ.
    /// </summary>
    void ApplyForceForward()
    {
        var maxAcceleration = m_accelCurveZ.MaxValue;

        if (IsUsingFastRecoveryPerk)
        {
            // Extra acceleration applies only while the transmission reports speed below cruising,
            // and the perk icon loops only then.
            if (m_transmission.IsBelowCruising)
            {
                maxAcceleration += m_fastRecoveryAdditionalAcceleration;
                UIController.Instance.RunScreen.Perks.PlayLooped(PerkType.FastRecovery, timeOffset: 0f);
            }
            else
                UIController.Instance.RunScreen.Perks.StopPerk(PerkType.FastRecovery);
        }

        // Booster Acceleration Override
        if (m_booster.IsBoosting)
        {
            // Boosting replaces the curve value, which also discards any fast-recovery bonus added
            // above.
            maxAcceleration = m_booster.GetBoostAcceleration(Velocity.z);

            // Boost combo acceleration override
            if (m_booster.IsCharging)
                maxAcceleration *= (1f + ComboBoostMultipler);
        }

        // At or below the maximum, thrust pushes toward MaxVelocity.z; above it, braking pulls
        // back down to it.
        if (Velocity.z <= MaxVelocity.z)
        {
            var acceleration = GetClampedAcceleration(Velocity.z, MaxVelocity.z, maxAcceleration, Time.deltaTime);

            AddForce(Vector3.forward, acceleration);

            if (IsUsingAerodynamicPerk)
                UIController.Instance.RunScreen.Perks.StopPerk(PerkType.Aerodynamic);
        }
        else
        {
            var maxDeceleration = m_decelerationPercent;

            if (IsUsingAerodynamicPerk)
            {
                maxDeceleration -= m_addAerodynamicDecelPercent;
                UIController.Instance.RunScreen.Perks.PlayLooped(PerkType.Aerodynamic, timeOffset: 0f);
            }

            // Deceleration is the current maximum acceleration times the percentage: a maximum of
            // 200 and 0.5 gives 100 m/s², and the braking is capped so speed does not drop below
            // the maximum.
            var deceleration = GetClampedAcceleration(Velocity.z, MaxVelocity.z, maxAcceleration * maxDeceleration, Time.deltaTime);
            AddForce(Vector3.back, deceleration);
        }
    }

    /// <summary>
    /// Applies acceleration in the direction indicated by input. Clamps to AccelerateXCurve and accounts for quicker acceleration when opposing direction.
    /// </summary>
    private void Steer(Ship.Direction steerDirection)
    {
        float maxAcceleration = 0f;
        float acceleration = 0f;
        bool shouldSteer = true;

        // Turn-around takes precedence over both analog and normal steering.
        bool isTurningAroundInDirection = IsMovingInOppositeDirection(steerDirection);

        // Quick Steering on Turn Around
        if (isTurningAroundInDirection)
        {
            maxAcceleration = m_accelCurveX.MaxValue * m_quickSteerMultiplier;
            // Target 0 on the absolute speed gives the braking magnitude needed to cancel current
            // lateral motion, applied in the steer direction.
            acceleration = GetClampedAcceleration(Mathf.Abs(Velocity.x), 0, maxAcceleration, Time.unscaledDeltaTime);
        }
        // Analog Movement
        else if (Game.Instance.Ship.Input.IsAnalog)
        {
            var currentXVelocity = Mathf.Abs(Velocity.x);
            // Analog input sets the lateral speed target: an axis of 0.5 with a 300 maximum
            // targets 150.
            var targetXVelocity = Mathf.Abs(m_input.XAxis) * MaxVelocity.x;

            if (currentXVelocity < targetXVelocity)
            {
                maxAcceleration = m_accelCurveX.Evaluate(currentXVelocity / targetXVelocity);
                acceleration = GetClampedAcceleration(currentXVelocity, targetXVelocity, maxAcceleration, Time.unscaledDeltaTime);
            }
            else if (targetXVelocity / currentXVelocity < (1f - LateralFrictionWhileSteeringTolerance))
            {
                // The ship is noticeably faster than the analog target, so it is slowed with
                // friction instead of being pushed.
                shouldSteer = false;
                ApplyLateralFriction(m_lateralFrictionWhileSteeringMultiplier);
            }
        }
        // Normal Steering
        else if (Mathf.Abs(Velocity.x) < MaxVelocity.x)
        {
            // Normal steering adds nothing once lateral speed reaches the maximum.
            maxAcceleration = m_accelCurveX.Evaluate(Mathf.Abs(Velocity.x) / MaxVelocity.x);
            acceleration = GetClampedAcceleration(Mathf.Abs(Velocity.x), MaxVelocity.x, maxAcceleration, Time.unscaledDeltaTime);
        }

        if (shouldSteer)
            AddForceInDirection(steerDirection, acceleration);
    }

    /// <summary>
    /// Scales a proposed acceleration so that its resulting velocity will not exceed a maximum velocity
    /// and so its resulting velocity will not fall lower than a minimum velocity.
    /// </summary>
    private float GetClampedAcceleration(float currentVelocity, float targetVelocity, float acceleration, float timeStep)
    {
        float proposedVelocity = acceleration * timeStep;
        float velocityNext = currentVelocity + proposedVelocity;
        float nextAcceleration = acceleration;
        // Accelerating example: current 198, target 200, acceleration 300, step 0.02 would give
        // 204, so 100 is returned. Decelerating example: current 210, target 200, acceleration 600
        // would give 198, so 500 is returned. The result is always a magnitude for the caller to
        // point.
        bool decelerating = currentVelocity > targetVelocity;

        if (decelerating)
        {
            // Decelerating, so scale the input to cap at the minimum velocity
            if (currentVelocity - proposedVelocity < targetVelocity)
            {
                nextAcceleration = (currentVelocity - targetVelocity) / timeStep;
            }
        }
        else
        {
            // Accelerating, so scale the input to cap at the maximum velocity
            if (velocityNext > targetVelocity)
            {
                nextAcceleration = (targetVelocity - currentVelocity) / timeStep;
            }
        }

        // Multiplying by mass turns the acceleration into the force that AddForce expects in its
        // default mode.
        nextAcceleration *= m_rigidBody.mass;

        return nextAcceleration;
    }

    public void AddForceInDirection(Ship.Direction direction, float magnitude)
    {
        // Any direction not listed in the switch falls back to forward.
        Vector3 forceDirection = Vector3.forward;

        switch (direction)
        {
            case Ship.Direction.Left:
                forceDirection = Vector3.left;
                break;
            case Ship.Direction.Right:
                forceDirection = Vector3.right;
                break;
            case Ship.Direction.Forward:
                forceDirection = Vector3.forward;
                break;
            case Ship.Direction.Up:
                forceDirection = Vector3.up;
                break;
            case Ship.Direction.Back:
                forceDirection = Vector3.back;
                break;
            default:
                break;
        }

        // The sign is dropped; direction comes only from the enum.
        AddForce(forceDirection, Mathf.Abs(magnitude));
    }

    public void SetForwardVelocity(float velocity)
    {
        var currentZVelocity = m_rigidBody.velocity.z;

        // Adds exactly the Z velocity difference and leaves X and Y untouched.
        m_rigidBody.AddForce(Vector3.forward * (velocity - currentZVelocity), ForceMode.VelocityChange);
    }

    private void AddForce(Vector3 direction, float magnitude)
    {
        m_rigidBody.AddForce(direction * magnitude);
    }

    private bool IsMovingInOppositeDirection(Ship.Direction steerDirection)
    {
        return (steerDirection == Ship.Direction.Left && IsMovingRight) ||
            (steerDirection == Ship.Direction.Right && IsMovingLeft);
    }

    private void OnOriginMoved(Vector3 offset)
    {
        // Shifts the baseline by the same amount as the level, so the next Update's distance is
        // unaffected by the move.
        m_distanceLastFrame -= offset.z;
    }

    #endregion
}
