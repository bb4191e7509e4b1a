/*
 * Abstract asset base for every perk: display text, icon, owned quantity, type, premium cost and
 * unlocked flag. Subclasses supply AddToShip and RemoveFromShip to apply and undo their effect on
 * a ship.
 */
using System;
using UnityEngine;

public abstract class PerkData : ScriptableObject
{
    public const string ResourceDataPath = "PerkData/";
    public const string FullDataPath = "Assets/Create/PerkData/";

    [Header("Perk Fields")]
    public string Name;
    public string ShortName;
    public string Description;
    public string LockDescription;
    public Sprite Icon;
    public int Quantity;
    public PerkType Type;

    [Space(5.0f)]
    [Header("Unlock Fields")]
    public int PremiumCost;

    public bool IsUnlocked;

    public abstract void AddToShip(Ship ship);
    public abstract void RemoveFromShip(Ship ship);

    /// <summary>
    /// Clears ownership only, meaning the unlock flag and quantity. Display text and cost are kept.
    /// </summary>
    public void Reset()
    {
        IsUnlocked = false;
        Quantity = 0;
    }
}
