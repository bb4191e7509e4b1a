/*
 * Perk asset that turns on the aerodynamic mode of the ship's movement component and gives it an
 * extra deceleration fraction. Removing the perk clears both.
 */
using UnityEngine;

public class AerodynamicPerk : PerkData
{
    [Space(5.0f)]
    [Header("Perk Specific Fields")]
    [SerializeField]
    [Tooltip("The value is relative to max acceleration set in ShipMovement.")]
    float m_additiveDecelPercent = 0.25f;

    public override void AddToShip(Ship ship)
    {
        // A zero or negative value is logged and written back as 0 on the asset. The flag still
        // turns on, but no deceleration is added.
        if (m_additiveDecelPercent <= 0)
        {
            Debug.Log(string.Format("{0} isn't going to do anything with this value.", this.ToString()));
            m_additiveDecelPercent = 0;
        }

		ship.Movement.IsUsingAerodynamicPerk = true;
        ship.Movement.AerodynamicAdditionalDeceleration = m_additiveDecelPercent;
    }

    public override void RemoveFromShip(Ship ship)
    {
		ship.Movement.IsUsingAerodynamicPerk = false;
        ship.Movement.AerodynamicAdditionalDeceleration = 0;
    }
}
