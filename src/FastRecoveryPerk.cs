/*
 * Perk asset that gives the ship's movement component an additional acceleration value and turns
 * on its fast-recovery flag. Removing the perk undoes both.
 */
using UnityEngine;

public class FastRecoveryPerk : PerkData
{
    [Space(5.0f)]
    [Header("Perk Specific Fields")]
    [SerializeField]
    float m_additionalAcceleration = 100;

    public override void AddToShip(Ship ship)
    {
        // A value of 0 or less is logged and stored as 0. The flag stays on but no acceleration is
        // added.
        if (m_additionalAcceleration <= 0)
        {
            Debug.Log(string.Format("{0} isn't going to do anything with this value.", this.ToString()));
            m_additionalAcceleration = 0;
        }

        ship.Movement.FastRecoveryAdditionalAcceleration = m_additionalAcceleration;
        ship.Movement.IsUsingFastRecoveryPerk = true;
    }

    public override void RemoveFromShip(Ship ship)
    {
        ship.Movement.FastRecoveryAdditionalAcceleration = 0;
        ship.Movement.IsUsingFastRecoveryPerk = false;
    }
}
