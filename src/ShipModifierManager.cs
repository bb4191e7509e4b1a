using System;
using System.Collections.Generic;

// The modifiers of the equipped skin.
[Serializable]
public class ShipModifierManager
{
    private List<SkinShipModifierFreePerk> m_modifiers;

    private List<SkinShipModifierFreePerk> Modifiers
    {
        get
        {
            if (m_modifiers == null)
            {
                m_modifiers = new List<SkinShipModifierFreePerk>();
            }
            return m_modifiers;
        }
    }

    public void RemoveModifiers()
    {
        Modifiers.Clear();
    }

    public void AddModifier(SkinShipModifierFreePerk modifier)
    {
        if (modifier != null && !Modifiers.Contains(modifier))
        {
            Modifiers.Add(modifier);
        }
    }

    public List<SkinShipModifierFreePerk> GetPerkModifiers()
    {
        return Modifiers.FindAll(x => x.PerkType != PerkType.NumTypes);
    }
}
