/*
 * Perk asset that turns on the charging-extensions mode of the ship's booster and passes it an
 * extra range value. Removing the perk resets both to off and zero.
 */
using UnityEngine;

public class ChargingExtensionsPerk : PerkData
{
    [Space(5.0f)]
    [Header("Perk Specific Fields")]
    [SerializeField]
    float m_additionalBoosterSize = 15;

    public override void AddToShip(Ship ship)
    {
        // A zero or negative size is logged and written back as 0 on the asset. The perk still
        // marks itself active but adds no range.
        if (m_additionalBoosterSize <= 0)
        {
            Debug.Log(string.Format("{0} isn't going to do anything with this value.", this.ToString()));
            m_additionalBoosterSize = 0;
        }

        ship.Booster.IsUsingChargingExtensionsPerk = true;
        ship.Booster.ChargingExtensionsAdditionalRange = m_additionalBoosterSize;
    }

    public override void RemoveFromShip(Ship ship)
    {
        ship.Booster.IsUsingChargingExtensionsPerk = false;
        ship.Booster.ChargingExtensionsAdditionalRange = 0;
    }
}
