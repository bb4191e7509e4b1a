// Stand-in for the PCubed SDK: the Accept-Language value for the device language.
using UnityEngine;

namespace MelriLor.PCubed
{
	public static class SystemLanguageHeaderMappings
	{
		public static string GetHeaderStringFromSystemLanguage(SystemLanguage language)
		{
			switch (language)
			{
				case SystemLanguage.French: return "fr";
				case SystemLanguage.German: return "de";
				case SystemLanguage.Spanish: return "es";
				case SystemLanguage.Italian: return "it";
				case SystemLanguage.Portuguese: return "pt";
				case SystemLanguage.Russian: return "ru";
				case SystemLanguage.Japanese: return "ja";
				case SystemLanguage.Korean: return "ko";
				case SystemLanguage.Chinese: return "zh";
				case SystemLanguage.Dutch: return "nl";
				default: return "en";
			}
		}
	}
}
