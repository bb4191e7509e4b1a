/*
 * Turns a name or number into a NativeAdLocation, logging and falling back to None when the input
 * matches no member.
 */
using UnityEngine;
using MelriLor.Core;
using MelriLor.Advertising;

public class NativeAdLocations 
{
	public static NativeAdLocation Convert( string typeString )
	{
		NativeAdLocation  result = NativeAdLocation.None;
		
		try 
		{
			// Parsing ignores case. A numeric string parses even when no member has that value, so
			// IsDefined then rejects it. Null or unparseable text throws ArgumentException or its
			// subclass ArgumentNullException, which is caught below.
			object tempResult = System.Enum.Parse(typeof(NativeAdLocation), typeString, true);
			
			if (System.Enum.IsDefined(typeof(NativeAdLocation), tempResult))
			{
				//valid enum name/value
				result = (NativeAdLocation)tempResult;
			}
			else
			{
				Log.Debug( "{0} is not an underlying value of the NativeAdLocation enumeration." , typeString );
			}
		}
		catch (System.ArgumentException) 
		{
			Log.Debug( "'{0}' is not a member of the NativeAdLocation enumeration." , typeString );
		}
		
		return result;
	}
	
	public static NativeAdLocation Convert( int typeInt )
	{
		// Routed through the string overload, so the number is accepted only if some member has
		// that value.
		return Convert( typeInt.ToString() );
	}
}
