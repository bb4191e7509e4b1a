/*
 * Perk asset that sets the micro-charging flag on the ship's booster, along with the hold time
 * needed before charging starts.
 */
using UnityEngine;

public class MicroChargingPerk : PerkData
{
    [Space(5.0f)]
    [Header("Perk Specific Fields")]
    [SerializeField]
    float m_durationRequired = 0.15f;

    public override void AddToShip(Ship ship)
    {
        ship.Booster.IsUsingMicroChargingPerk = true;
        ship.Booster.DurationBeforeCharging = m_durationRequired;
    }

    public override void RemoveFromShip(Ship ship)
    {
        // Only the flag is cleared here; the duration written in AddToShip is left on the booster.
        ship.Booster.IsUsingMicroChargingPerk = false;
    }
}
