/*
 * Perk asset that raises a static coin bonus shared by every coin pickup, then subtracts the same
 * amount on removal.
 */
using UnityEngine;

public class FastMoneyPerk : PerkData
{
    [Space(5.0f)]
    [Header("Perk Specific Fields")]
    [SerializeField]
    int m_additionalCoinage = 1;

    public override void AddToShip(Ship ship)
    {
        // A non-positive value is forced to 0, so a later removal subtracts 0 and the add and
        // remove still cancel out.
        if (m_additionalCoinage <= 0)
        {
            Debug.Log(string.Format("{0} isn't going to do anything with this value.", this.ToString()));
            m_additionalCoinage = 0;
        }

        // The bonus is added rather than assigned, so each AddToShip without a matching
        // RemoveFromShip stacks another bonus.
        CoinPickUp.AdditionalCoinageFromPerk += m_additionalCoinage;
    }

    public override void RemoveFromShip(Ship ship)
    {
        CoinPickUp.AdditionalCoinageFromPerk -= m_additionalCoinage;
    }
}
