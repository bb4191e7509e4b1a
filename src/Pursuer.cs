/*
 * Models a chase as a countdown. m_timeAccumulated rises while the ship is slower than the base
 * gear's top speed and falls while it is faster, scaled each frame by velocity curves and run-time
 * difficulty curves. Once the countdown passes m_secondsTillShoot, ToggleDangerZoneEvents arms
 * PursuerWeapon, which crashes the run if its charge completes. Firing stops only after the player
 * keeps boosting, or keeps the timer falling, for the stability time. Stealth freezes the timer,
 * while the signal scrambler and DisableFollowing let it only fall, and section ends subtract
 * bonuses. Start needs Ship.Instance, and Reset places the timer at m_startPosition.
 */
using UnityEngine;

public class Pursuer : MonoBehaviour
{
    /// <summary>
    /// Chooses which curve EvaluateTimeCurve samples against the run's elapsed minutes.
    /// </summary>
    public enum DifficultyCurve
    {
        PursuerSpeed,
        LaserStabilityTime,
        LaserLockDuration
    }

    [SerializeField]
    private PursuerWeapon m_weapon;

    [SerializeField]
    [Tooltip("Total time it will take before I start shooting.")]
    private float m_secondsTillShoot = 30.0f;

    [SerializeField]
    [Tooltip("This gear is relative to the ShipTransmission ShipGears. \nThe TimeMultipliers use the MaxVelocity set in this gear as BaseVelocity.")]
    private int m_baseGear = 2;

    [SerializeField]
    [Tooltip("X is VelocityRatio which is calculated by CurrentVelocity / MaxVelocity(of the highest ShipGear). \nY is TimeMultipler which affects the DeltaTick. \neg. If VelocityRatio equates to 1 and TimeMultipler is -0.5, then the player is travelling at max speed and the timer is incrementing backward at a rate of half a second per second (The player is getting away because they're travelling too quickly).")]
    private AnimationCurve m_aboveBaseTimeMultiplier = new AnimationCurve();

    [SerializeField]
    [Tooltip("X is VelocityRatio which is calculated by CurrentVelocity / BaseVelocity. \nY is TimeMultipler which affects the DeltaTick. \neg. If VelocityRatio equates to 0.5 and TimeMultipler is 1.5, then the player is travelling below BaseSpeed and the timer is incrementing forward at a rate if one and a half seconds per second (I'm catching up the the player because they're travelling too slowly).")]
    private AnimationCurve m_belowBaseTimeMultiplier = new AnimationCurve();

    [SerializeField]
    [Tooltip("Bonus for completing a section!")]
    private float m_sectionCompletionBonus = 10.0f;

    [SerializeField]
    [Tooltip("Bonus for retrying!")]
    private float m_retryBonus = 10.0f;

    [SerializeField]
    [Tooltip("Ratio relative to SecondsTillShoot. eg: [StartPosition = 0.3], [SecondsTillShoot = 60s], 0.3 * 60s == 18s. The Pursuer will start at 18s.")]
    [Range(0.0f, 0.9f)]
    private float m_startPosition = 0.3f;

    [Header("Difficulty Curves")]

    [SerializeField]
    private bool m_logToScreen;

    [SerializeField]
    [Tooltip("A difficulty curve!")]
    private AnimationCurve m_speedOverRunTime = new AnimationCurve();

    [SerializeField]
    [Tooltip("Time that must be recovered before I stop shooting - so that I don't start/stop shooting really quickly.")]
    private AnimationCurve m_stabilityOverRunTime = new AnimationCurve();

    [SerializeField]
    [Tooltip("A difficulty curve!")]
    private AnimationCurve m_lockDurationOverRunTime = new AnimationCurve();

    [SerializeField]
    [Tooltip("The timer is reset immediately if boosting is stopped. Otherwise the timer is reset if the player returns to base speed.")]
    private bool m_resetBoostTimerAfterRelease;

    private ShipTransmission m_shipTransmission;
    /// <summary>
    /// Seconds the pursuer has closed in. AddTime keeps it between 0 and m_secondsTillShoot + 0.1,
    /// and going past m_secondsTillShoot puts the pursuer in the danger zone.
    /// </summary>
    private float m_timeAccumulated;
    private bool m_isInDangerZone;
    private ShipGear m_baseShipGear;
    private float m_stealthTimer;
    private float m_extraTimeBonus;
    private float m_scramblerTimer;
    /// <summary>
    /// Seconds of qualifying escape gathered while firing, meaning boosting or a negative tick;
    /// compared with m_boostTimeRequired to stop the weapon.
    /// </summary>
    private float m_boostTimeAccumulated;
    /// <summary>
    /// Non-zero only while the danger zone is armed, so Update uses it to pick the escape branch.
    /// </summary>
    private float m_boostTimeRequired;
    private float m_scramblerMultiplier = 1.0f;
    private float m_speedModifier = 1.0f;
    private bool m_follow = true;
    /// <summary>
    /// Timer value that ResetForRetry returns to; set by Reset and at each section end.
    /// </summary>
    private float m_retryTime;

    [Header("HUD")]

    [SerializeField]
    [Tooltip("Pursuer handles appears on screen at this point.")]
    [Range(0.01f, 0.99f)]
    private float m_onScreenPoint = 0.3f;

    [SerializeField]
    [Tooltip("Flashing red starts at this point.")]
    [Range(0.1f, 1.0f)]
    private float m_dangerPoint = 0.7f;

    [SerializeField]
    private Color m_redColor = Color.red;

    [SerializeField]
    private Color m_greenColor = Color.green;

    [SerializeField]
    private Color m_whiteColor = Color.white;

    [SerializeField]
    [Range(0.5f, 1.0f)]
    private float m_musicOffset = 0.83f;

    /// <summary>
    /// TimeRatio calulated as SeondsBehind / TotalTimeToTriggerShoot.
    /// </summary>
    public float TimeRatio
    {
        get
        {
            // With 18 seconds accumulated and 60 till shoot this is 0.3. It can slightly exceed 1,
            // because AddTime allows 0.1 past the threshold.
            return m_timeAccumulated / m_secondsTillShoot;
        }
    }

    /// <summary>
    /// Current calculated multiplier based on difficulty, velocity etc.
    /// </summary>
    public float TimeMultiplier
    {
        // The multiplier should be implied by the number of gears, and their max velocities.
        get
        {
            // Above base speed, the curve input runs from 0 at the base gear's top speed to 1 at
            // the highest gear's. Below it, the input runs from 0 at base speed to 1 when stopped.
            // With a base of 20 and a max of 40, a speed of 30 gives 0.5 on the above curve, and a
            // speed of 10 gives 0.5 on the below curve.
            float baseGearMaxVelocity = m_baseShipGear.MaxVelocityZ;
            float currentVelocity = Ship.Instance.Velocity.z;
            if (currentVelocity > baseGearMaxVelocity)
            {
                return m_aboveBaseTimeMultiplier.Evaluate((currentVelocity - baseGearMaxVelocity) / (m_shipTransmission.MaxGear.MaxVelocityZ - baseGearMaxVelocity));
            }
            else if (currentVelocity < baseGearMaxVelocity)
            {
                return m_belowBaseTimeMultiplier.Evaluate(1.0f - (currentVelocity / baseGearMaxVelocity));
            }
            // Exactly at base speed the timer advances in real time.
            return 1.0f;
        }
    }

    public float MinTimeMutlipler
    {
        get
        {
            // Value of the below curve's last key, the one with the largest X; a curve with no
            // keys throws here.
            return m_belowBaseTimeMultiplier.keys[m_belowBaseTimeMultiplier.keys.Length - 1].value;
        }
    }

    public float MaxTimeMultipler
    {
        get
        {
            // Value of the above curve's last key, taken the same way.
            return m_aboveBaseTimeMultiplier.keys[m_aboveBaseTimeMultiplier.keys.Length - 1].value;
        }
    }

    public PursuerWeapon Weapon
    {
        get
        {
            return m_weapon;
        }
    }

    public float SignalScramblerMultiplier
    {
        get
        {
            return m_scramblerMultiplier;
        }
        set
        {
            m_scramblerMultiplier = value;
        }
    }

    public float SpeedModifier
    {
        get
        {
            return m_speedModifier;
        }
        set
        {
            m_speedModifier = value;
        }
    }

    public Color RedColor
    {
        get
        {
            return m_redColor;
        }
    }

    public Color GreenColor
    {
        get
        {
            return m_greenColor;
        }
    }

    public Color WhiteColor
    {
        get
        {
            return m_whiteColor;
        }
    }

    public float DangerPointHUD
    {
        get
        {
            return m_dangerPoint;
        }
    }

    public float OnScreenPointHUD
    {
        get
        {
            return m_onScreenPoint;
        }
    }

    public float MusicOffset
    {
        get
        {
            return m_musicOffset;
        }
    }

    private void Awake()
    {
        // Subscribed in Awake and removed in OnDestroy, so the event never calls back into a
        // destroyed pursuer.
        GameEventManager.Instance.EndSection.AddListener(OnEndSection);
    }

    private void Start()
    {
        m_shipTransmission = Ship.Instance.Transmission;

        // A base gear index past the end of the gear list falls back to gear 0 instead of failing
        // when indexed below.
        if (m_baseGear >= m_shipTransmission.Gears.Count)
        {
            Debug.LogError(string.Format("Gear {0} does not exist. First gear is gonna be used.", m_baseGear), gameObject);
            m_baseGear = 0;
        }
        m_baseShipGear = m_shipTransmission.Gears[m_baseGear];
    }

    private void OnDestroy()
    {
        GameEventManager.Instance.EndSection.RemoveListener(OnEndSection);
    }

    public void StopFiring()
    {
        m_weapon.StopFiring();
    }

    public void Reset()
    {
        m_speedModifier = 1.0f;
        // Starting at 0.3 of a 30-second threshold puts the timer at 9 seconds, which also becomes
        // the retry point.
        m_timeAccumulated = m_startPosition * m_secondsTillShoot;
        m_retryTime = m_timeAccumulated;
        m_boostTimeRequired = 0.0f;
        m_boostTimeAccumulated = 0.0f;
    }

    public void ResetForRetry()
    {
        // A retry point of 9 with a bonus of 10 gives -1 here. The value is not clamped until the
        // next AddTime, and clearing the required boost time lets that Update's CheckDangerZone
        // end any armed danger zone.
        m_timeAccumulated = m_retryTime - m_retryBonus;
        m_boostTimeRequired = 0.0f;
        m_boostTimeAccumulated = 0.0f;
    }

    public void EnableFollowing()
    {
        m_follow = true;
    }

    public void DisableFollowing()
    {
        m_follow = false;
        // m_isInDangerZone stays set, so CheckDangerZone will not re-arm the weapon while the
        // timer is still above the threshold.
        m_boostTimeRequired = 0.0f;

        if (m_weapon.IsFiring)
        {
            StopFiring();
        }
    }

    private void Update()
    {
        // While stealth time remains, the whole update is skipped, freezing the timer and any
        // escape progress.
        if (UpdateStealthPerk())
        {
            return;
        }

        float multiplier = TimeMultiplier;
        if (!m_follow)
        {
            // Capping the multiplier at zero lets the timer hold or fall but never rise.
            multiplier = Mathf.Min(0.0f, multiplier);
        }

        bool isStabalizing = UpdateSignalScramber();
        if (isStabalizing)
        {
            // In 0.5 speed up if player is using signal scrambler allow the timer to count down
            multiplier = Mathf.Min(0.0f, multiplier);
        }

        // Only a rising tick is scaled. With deltaTime 0.02, a multiplier of 1.5, a speed modifier
        // of 1 and a speed curve value of 2, the tick is 0.06. Falling ticks are never scaled by
        // difficulty.
        float tick = Time.deltaTime * multiplier;
        if (tick > 0.0f)
        {
            tick *= m_speedModifier;

            tick *= EvaluateTimeCurve(DifficultyCurve.PursuerSpeed);
        }

        // Danger zone branch: the timer still moves, but CheckDangerZone is not called. Dropping
        // under the threshold alone therefore does not stop firing; only enough escape time does.
        if (m_boostTimeRequired > 0.0f)
        {
            AddTime(tick);

            if (m_resetBoostTimerAfterRelease)
            {
                if (Game.Instance.Ship.Booster.IsBoosting)
                {
                    // Counts real seconds of continuous boosting; any frame without boost restarts
                    // the count.
                    m_boostTimeAccumulated += Time.deltaTime;
                }
                else
                {
                    //End timer!
                    m_boostTimeAccumulated = 0.0f;
                }

                if (m_boostTimeAccumulated >= m_boostTimeRequired)
                {
                    ToggleDangerZoneEvents(false);
                }
            }
            else
            {
                // Counts real seconds while the pursuer is falling behind; a zero or positive tick
                // restarts the count.
                if (tick < 0.0f)
                {
                    m_boostTimeAccumulated += Time.deltaTime;
                }
                else
                {
                    //End timer!
                    m_boostTimeAccumulated = 0.0f;
                }

                if (m_boostTimeAccumulated >= m_boostTimeRequired)
                {
                    ToggleDangerZoneEvents(false);
                }
            }
        }
        else
        {
            AddTime(tick);
            // Outside the danger zone, the threshold decides every frame whether to start firing.
            CheckDangerZone();
        }
    }

    private bool UpdateStealthPerk()
    {
        // Returns true on every frame with stealth left, including the frame that runs it out, and
        // keeps the perk HUD looping until then.
        if (m_stealthTimer > 0.0f)
        {
            m_stealthTimer -= Time.deltaTime;

            UIController.Instance.RunScreen.Perks.PlayLooped(PerkDatabase.Instance.GetPerkByEnum(PerkType.Stealth));

            if (m_stealthTimer < 0.0f)
            {
                m_stealthTimer = 0.0f;
                UIController.Instance.RunScreen.Perks.StopPerk(PerkDatabase.Instance.GetPerkByEnum(PerkType.Stealth));
            }

            return true;
        }

        return false;
    }

    private bool UpdateSignalScramber()
    {
        // Returns true while scrambler time remains; Update uses that to stop the timer from
        // rising.
        if (m_scramblerTimer > 0.0f)
        {
            m_scramblerTimer -= Time.deltaTime;

            if (m_scramblerTimer < 0.0f)
            {
                m_scramblerTimer = 0.0f;
            }

            return true;
        }

        return false;
    }

    private void CheckDangerZone()
    {

        // The strict comparison can succeed because AddTime allows 0.1 past the threshold.
        if (m_timeAccumulated > m_secondsTillShoot)
        {
            ToggleDangerZoneEvents(true);
        }
        else
        {
            ToggleDangerZoneEvents(false);
        }
    }

    private void ToggleDangerZoneEvents(bool turnOn)
    {
        // Acts only on a change of state, so the per-frame calls from CheckDangerZone do nothing
        // in between. ChargeDuration is set before BeginFiring because BeginFiring passes it to
        // the cannon.
        if (turnOn && !m_isInDangerZone)
        {
            m_weapon.ChargeDuration = EvaluateTimeCurve(DifficultyCurve.LaserLockDuration);
            m_weapon.BeginFiring();
            m_isInDangerZone = true;
            m_boostTimeRequired = EvaluateTimeCurve(DifficultyCurve.LaserStabilityTime);
        }
        else if (!turnOn && m_isInDangerZone)
        {
            m_weapon.StopFiring();
            m_isInDangerZone = false;
            m_boostTimeRequired = 0.0f;
            m_boostTimeAccumulated = 0.0f;

            // Every switch out of the danger zone counts as an evasion, whether it comes from
            // escape time, a section end, a retry or the scrambler.
            Game.Instance.RunStatTracker.UpdatePursuerEvadedCount();
        }
    }

    private void AddTime(float time)
    {
        m_timeAccumulated += time;
        // The 0.1 headroom above m_secondsTillShoot lets CheckDangerZone's strict comparison
        // succeed.
        m_timeAccumulated = Mathf.Clamp(m_timeAccumulated, 0.0f, m_secondsTillShoot + 0.1f);
    }

    private void OnEndSection()
    {
        // At 25 seconds, with a 10-second section bonus and 5 seconds of extra time, the timer
        // ends at 10. That may end an armed danger zone, and it becomes the new retry point.
        AddTime(-m_sectionCompletionBonus);
    
        if (m_extraTimeBonus > 0.0f)
        {
            AddTime(-m_extraTimeBonus);
        }

        CheckDangerZone();

        m_retryTime = m_timeAccumulated;
    }

    public float EvaluateTimeCurve(DifficultyCurve difficultyCurve)
    {
        AnimationCurve curve = null;
        switch (difficultyCurve)
        {
            case DifficultyCurve.PursuerSpeed:
                curve = m_speedOverRunTime;
                break;
            case DifficultyCurve.LaserStabilityTime:
                curve = m_stabilityOverRunTime;
                break;
            case DifficultyCurve.LaserLockDuration:
                curve = m_lockDurationOverRunTime;
                break;
        }

        // Curves are keyed in minutes of accumulated run time, so 90 seconds samples X = 1.5.
        return curve.Evaluate(Game.Instance.RunStatTracker.AccumRunDuration / 60.0f);
    }

    public void AddStealthTime(float duration)
    {
        // Stealth adds to any remaining time, so pickups stack.
        m_stealthTimer += duration;
    }

    public void AddExtraTime(float bonusTime)
    {
        // Extra time replaces the previous bonus rather than stacking, and it is subtracted at
        // every section end until ResetExtraTime.
        m_extraTimeBonus = bonusTime;
    }

    public void ResetExtraTime()
    {
        m_extraTimeBonus = 0.0f;
    }

    public void SetSignalScramberTime(float duration)
    {
        m_scramblerTimer = duration;
        // Pulling the timer 0.1 under the threshold and clearing the required boost time means the
        // next Update's CheckDangerZone stops any active firing.
        m_timeAccumulated = Mathf.Clamp(m_timeAccumulated, 0.0f, m_secondsTillShoot - 0.1f);
        m_boostTimeRequired = 0.0f;
    }
}
