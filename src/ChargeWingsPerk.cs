/*
 * Perk asset that turns on charge-wings behaviour on the ship's booster and copies an air-time
 * threshold and a charge rate into it. Removing the perk clears the flag and zeroes both values.
 */
using UnityEngine;

public class ChargeWingsPerk : PerkData
{
    [Space(5.0f)]
    [Header("Perk Specific Fields")]
    [SerializeField]
    float m_airTimeThreshold = 1.0f;

    [SerializeField]
    float m_chargePerSecond = 10.0f;

    public override void AddToShip(Ship ship)
    {
        ship.Booster.IsUsingChargeWingsPerk = true;
        ship.Booster.ChargeWingsAirTimeThreshold = m_airTimeThreshold;
        ship.Booster.ChargeWingsChargePerSecond = m_chargePerSecond;
    }

    public override void RemoveFromShip(Ship ship)
    {
        ship.Booster.IsUsingChargeWingsPerk = false;
        ship.Booster.ChargeWingsAirTimeThreshold = 0.0f;
        ship.Booster.ChargeWingsChargePerSecond = 0.0f;
    }
}
