using System;

public static class PerkTypes
{
    public static PerkType Convert(string typeString)
    {
        if (string.IsNullOrEmpty(typeString))
        {
            return PerkType.NumTypes;
        }

        try
        {
            object value = Enum.Parse(typeof(PerkType), typeString, true);
            if (Enum.IsDefined(typeof(PerkType), value))
            {
                return (PerkType)value;
            }
        }
        catch (ArgumentException)
        {
        }

        MelriLor.Core.Log.Debug("'" + typeString + "' is not a PerkType.");
        return PerkType.NumTypes;
    }

    // Legacy data stores the perk as its enum number.
    public static PerkType Convert(int type)
    {
        if (type < 0 || type >= (int)PerkType.NumTypes)
        {
            return PerkType.NumTypes;
        }
        return (PerkType)type;
    }
}
