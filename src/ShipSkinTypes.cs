using System;

public static class ShipSkinTypes
{
    public static ShipSkinType Convert(string typeString)
    {
        if (string.IsNullOrEmpty(typeString))
        {
            return ShipSkinType.None;
        }

        try
        {
            object value = Enum.Parse(typeof(ShipSkinType), typeString, true);
            if (Enum.IsDefined(typeof(ShipSkinType), value))
            {
                return (ShipSkinType)value;
            }
        }
        catch (ArgumentException)
        {
        }

        MelriLor.Core.Log.Debug("'" + typeString + "' is not a ShipSkinType.");
        return ShipSkinType.None;
    }
}
