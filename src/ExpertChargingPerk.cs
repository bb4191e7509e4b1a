/*
 * Perk asset that gives the ship's booster an extra energy charge per second and a range decrease,
 * then sets the expert-charging flag. Removing the perk zeroes both values and clears the flag.
 */
using UnityEngine;

public class ExpertChargingPerk : PerkData
{
    [Space(5.0f)]
    [Header("Perk Specific Fields")]
    [SerializeField]
    float m_decreaseBoosterSizeBy = 5;

    [SerializeField]
    float m_additionalEnergyChargePerSecond = 5.0f;

    public override void AddToShip(Ship ship)
    {
        ship.Booster.ExpertChargingAdditionalCharge = m_additionalEnergyChargePerSecond;
        ship.Booster.ExpertChargingRangeDecrease = m_decreaseBoosterSizeBy;
        ship.Booster.IsUsingExpertChargingPerk = true;
    }

    public override void RemoveFromShip(Ship ship)
    {
        ship.Booster.ExpertChargingAdditionalCharge = 0;
        ship.Booster.ExpertChargingRangeDecrease = 0;
        ship.Booster.IsUsingExpertChargingPerk = false;

    }
}
