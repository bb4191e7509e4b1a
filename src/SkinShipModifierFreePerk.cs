using System;

// A skin's modifier: the perk it lets the player use for free (NumTypes: none).
[Serializable]
public class SkinShipModifierFreePerk
{
    public PerkType PerkType = PerkType.NumTypes;
}
