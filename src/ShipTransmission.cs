/*
 * Chooses the ship's active gear each frame from its forward velocity and booster state, and runs
 * the slipstream and speed-boost perks by changing the cruising gear. Awake caches the cruising
 * gear and its original top speed, which the slipstream code restores whenever it switches off;
 * OnEnable starts in the cruising gear. Update counts down the forced-gear timer, shifts gears,
 * then updates the slipstream when it is equipped. Gear changes go through the GearIndex setter,
 * which clamps the index and disables the old gear before enabling the new one.
 */
using System.Collections.Generic;

using UnityEngine;


[RequireComponent(typeof(ShipBooster))]

public class ShipTransmission : MonoBehaviour
{
    private enum SlipstreamState
    {
        Off,
        On,
        OffDueToCollision
    }


    [SerializeField]
    public int m_cruisingGearIndex = 0;


    private ShipBooster m_booster;
    private float m_forceMaxGearOverTimer = 0f;
    private int m_currentGear = 0;


    private bool m_isSlipstreamEquipped;
    private float m_additionalStreamSpeed;
    private float m_originalCruiseSpeed;
    private SlipstreamState m_slipstreamState = SlipstreamState.Off;


    [SerializeField]
    private List<ShipGear> m_gears = new List<ShipGear>();

    public int GearIndex
    {
        get { return m_currentGear; }
        // Clamped to 0..Count-1, so with four gears 5 becomes 3 and -1 becomes 0; stepping down
        // from gear 0 therefore changes nothing.
        private set
        {
            //clamp 
            value = Mathf.Clamp(value, 0, m_gears.Count - 1);

            //if we're staying the same, then bail.
            if (m_currentGear == value)
            {
                return;
            }


            //handle gearswitch
            CurrentGear.Disable();
            // CurrentGear still reads the old index on the line above, because m_currentGear is
            // updated last.
            m_gears[value].Enable();


            m_currentGear = value;
        }
    }

    public List<ShipGear> Gears
    {
        get { return m_gears; }
        set { m_gears = value; }
    }

    public ShipGear CruisingGear { get; set; }

    public bool IsCruising
    {
        get { return m_currentGear == m_cruisingGearIndex; }
    }

    public bool IsBelowCruising
    {
        get { return m_currentGear < m_cruisingGearIndex; }
    }

    public ShipGear MaxGear
    {
        get { return m_gears[m_gears.Count - 1]; }
    }

    public ShipGear CurrentGear
    {
        get { return m_gears[GearIndex]; }
    }

    public float MaxVelocityZ
    {
        get { return CurrentGear.MaxVelocityZ; }
    }

    private float CurrentVelocityZ
    {
        get { return Ship.Instance.Velocity.z; }
    }

    /// <summary>
    /// Null at the top gear; SwitchGears checks for null before shifting up.
    /// </summary>
    private ShipGear NextGear
    {
        get
        {
            if ((GearIndex + 1) > (m_gears.Count - 1))
            {
                return null;
            }

            return m_gears[GearIndex + 1];
        }
    }

    /// <summary>
    /// Null at gear 0; SwitchGears tests m_currentGear != 0 before reading it.
    /// </summary>
    private ShipGear PreviousGear
    {
        get
        {
            if ((GearIndex - 1) < 0)
            {
                return null;
            }

            return m_gears[GearIndex - 1];
        }
    }

    private bool IsForcingGearSwitches
    {
        get { return m_forceMaxGearOverTimer > 0f; }
    }


    public void ForceMaxGearOverTime(float duration)
    {
        m_forceMaxGearOverTimer = duration;
    }

    public void EnableSlipstreamPerk(float additionalSpeed)
    {
        m_additionalStreamSpeed = additionalSpeed;
        m_isSlipstreamEquipped = true;
        m_slipstreamState = SlipstreamState.Off;
    }

    public void DisableSlipstreamPerk()
    {
        m_additionalStreamSpeed = 0;
        m_isSlipstreamEquipped = false;
        CruisingGear.MaxVelocityZ = m_originalCruiseSpeed;
        m_slipstreamState = SlipstreamState.Off;
        Ship.Instance.Effects.Slipstream.Disable();
    }

    public void EnableSpeedBoostPerk(float speedScalar)
    {
        CruisingGear.SpeedScalar = speedScalar;
    }

    public void DisableSpeedBoostPerk()
    {
        CruisingGear.SpeedScalar = 1f;
    }

    /// <summary>
    /// OffDueToCollision cannot switch back on directly: UpdateSlipStream must first see energy
    /// below full, which moves it to Off.
    /// </summary>
    public void StopSlipstream()
    {
        m_slipstreamState = SlipstreamState.OffDueToCollision;
        CruisingGear.MaxVelocityZ = m_originalCruiseSpeed;
        Ship.Instance.Effects.Slipstream.Disable(false);
    }


    private void Awake()
    {
        m_booster = GetComponent<ShipBooster>();

        // Cached once; the perks below change this gear's top speed or scalar, and slipstream
        // restores m_originalCruiseSpeed.
        CruisingGear = m_gears[m_cruisingGearIndex];

        m_originalCruiseSpeed = CruisingGear.MaxVelocityZ;
    }

    private void OnEnable()
    {
        GearIndex = m_cruisingGearIndex;
    }

    private void Update()
    {
        UpdateForceTime();
        SwitchGears();

        if (m_isSlipstreamEquipped)
        {
            UpdateSlipStream();
        }
    }

    private void UpdateSlipStream()
    {
        //if we're not recovering from an impact
        if (m_booster.ImpactCooldownRatio == 0f)
        {
            //if we have full boost and we're not on, turn it on
            if (m_slipstreamState == SlipstreamState.Off && m_booster.EnergyRatio >= 1f)
            {
                // Raises only the cruising gear's top speed, to the original speed plus the perk
                // amount.
                CruisingGear.MaxVelocityZ = (m_originalCruiseSpeed + m_additionalStreamSpeed);
                m_slipstreamState = SlipstreamState.On;
                Ship.Instance.Effects.Slipstream.Enable();
                UIController.Instance.RunScreen.Perks.PlayLooped(PerkDatabase.Instance.GetPerkByEnum(PerkType.Slipstream));
            }
            else if (m_slipstreamState == SlipstreamState.On || m_slipstreamState == SlipstreamState.OffDueToCollision)
            {
                //if we don't have full boost then turn it off or keep it off
                if (m_booster.EnergyRatio < 1f)
                {
                    m_slipstreamState = SlipstreamState.Off;
                    CruisingGear.MaxVelocityZ = m_originalCruiseSpeed;
                    Ship.Instance.Effects.Slipstream.Disable(false);
                    UIController.Instance.RunScreen.Perks.StopPerk(PerkDatabase.Instance.GetPerkByEnum(PerkType.Slipstream));
                }
            }
        }
    }

    private void UpdateForceTime()
    {
        if (m_forceMaxGearOverTimer > 0f)
        {
            m_forceMaxGearOverTimer -= Time.deltaTime;

            if (m_forceMaxGearOverTimer < 0f)
            {
                m_forceMaxGearOverTimer = 0f;
            }
        }
    }

    /// <summary>
    /// Shifts at most one gear per frame. With top speeds 10, 20 and 30 while in gear 1, a velocity
    /// of 25 shifts up to gear 2 when allowed, 8 is below gear 0's 10 and shifts down, and 15
    /// stays.
    /// </summary>
    private void SwitchGears()
    {
        //if we are in the current gear, we must have boost. 
        if (CurrentGear.RequiresBoosting && !m_booster.IsBoosting)
        {
            // A boost-only gear drops one step as soon as boosting stops, before any velocity
            // check.
            GearIndex--;
            return;
        }


        //if we're moving faster than the max velocity, we're shifting up
        if (CurrentVelocityZ >= CurrentGear.MaxVelocityZ)
        {
            //if the next gear we have does not require boosting, shift up.
            if ((NextGear != null) && (!NextGear.RequiresBoosting))
            {
                GearIndex++;
            }
            else if ((NextGear != null) && (NextGear.RequiresBoosting) && (m_booster.IsBoosting))
            {
                GearIndex++;
            }

        }
        //otherwise if we're not in neutral, but we are below this gears max velocity, we must be shifting down.
        else if (m_currentGear != 0 && CurrentVelocityZ < PreviousGear.MaxVelocityZ)
        {
            GearIndex--;
        }

    }
}
