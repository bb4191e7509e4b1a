using System;

public static class ShipTypes
{
    public static ShipType Convert(string typeString)
    {
        if (string.IsNullOrEmpty(typeString))
        {
            return ShipType.None;
        }

        try
        {
            object value = Enum.Parse(typeof(ShipType), typeString, true);
            if (Enum.IsDefined(typeof(ShipType), value))
            {
                return (ShipType)value;
            }
        }
        catch (ArgumentException)
        {
        }

        MelriLor.Core.Log.Debug("'" + typeString + "' is not a ShipType.");
        return ShipType.None;
    }
}
