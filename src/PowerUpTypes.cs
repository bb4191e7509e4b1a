/*
 * Turns a name string into a PowerUpType, ignoring case, and returns PowerUpType.NumTypes when the
 * text names no defined value; AwardPowerUp falls back on it when a short-name lookup fails.
 */
using System;
using MelriLor.Core;
using UnityEngine;


public class PowerUpTypes 
{
    /// <summary>
    /// Converts the passed in string to a PowerUpType
    /// </summary>
    /// <returns>The convert.</returns>
    /// <param name="typeString">Type.</param>
    public static PowerUpType Convert( string typeString )
    {
        PowerUpType returned = PowerUpType.NumTypes;

        try
        {
            object powerUpTypeEnum = Enum.Parse(typeof(PowerUpType), typeString, true);

            // Enum.Parse also accepts numeric text such as "99" without throwing, so this check
            // rejects values that are not defined members.
            if (Enum.IsDefined(typeof(PowerUpType), powerUpTypeEnum)) 
            {
                returned = (PowerUpType)powerUpTypeEnum;
            }
            else
            {
                Log.Debug("{0} is not an underlying value of the PowerUpType enumeration.", typeString);
            }

        }
        catch (ArgumentException)
        {
            // Null or empty input also ends up here, because ArgumentNullException derives from
            // ArgumentException.
            Log.Debug("'{0}' is not a member of the PowerUpType enumeration.", typeString);
        }

        return returned;
    }
}
