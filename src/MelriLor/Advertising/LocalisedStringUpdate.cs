using System;

namespace MelriLor.Advertising
{
	/// <summary>
	/// A native ad's text for one language: the string with this key becomes this value.
	/// </summary>
	[Serializable]
	public class LocalisedStringUpdate
	{
		public string Language;
		public string Key;
		public string Value;
	}
}
