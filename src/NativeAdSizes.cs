using System;
using MelriLor.Core;

/// <summary>
/// A static utility class for converting strings to native ad sizes.
/// </summary>
public class NativeAdSizes{
	/// <summary>
	/// A safe conversion from a string to a native ad size. If the string is not a valid
	/// enumeration value NativeAdSize.None will be returned.
	/// </summary>
	/// <returns>The converted size.</returns>
	/// <param name="typeString">Candidate type.</param>
	public static NativeAdSize Convert(string typeString){
		NativeAdSize type = NativeAdSize.None;
		try
		{
			// Names match case-insensitively, but numeric strings also parse, so IsDefined rejects
			// values without a named member.
			Object nativeSize = Enum.Parse(typeof(NativeAdSize), typeString, true);
			if(Enum.IsDefined(typeof(NativeAdSize), nativeSize)) {
				type = (NativeAdSize)nativeSize;
			}else{
				Log.Debug("{0} is not an underlying value of the NativeAdSize enumeration.", typeString);
			}
		}
		catch(ArgumentException)
		{
			Log.Debug("'{0}' is not a member of the NativeAdSize enumeration.", typeString);
		}
		return type;
	}
	/// <summary>
	/// A safe conversion from an int to a native ad size. If the int does not translate to a 
	/// valid enumeration value NativeAdSize.None will be returned.
	/// </summary>
	/// <returns>The converted size.</returns>
	/// <param name="typeInt">Candidate type.</param>
	public static NativeAdSize Convert(int typeInt){
		// Goes through the string path so integers get the same IsDefined check.
		return Convert(typeInt.ToString());
	}
}
