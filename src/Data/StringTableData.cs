using System;
using System.Collections.Generic;
using UnityEngine;
using MelriLor.Core;

namespace Data
{
	/// <summary>
	/// The game's text in the chosen language, read from Resources/Data/strings_&lt;language&gt;
	/// (tab-separated: key, text, category; "\n" in a text is a line break).
	/// </summary>
	public class StringTableData : DatabaseContainer
	{
		public class LanguageData
		{
			public LanguageData(string name, SystemLanguage systemLanguage)
			{
				language_name = name;
				system_language = systemLanguage;
			}

			public readonly string language_name;
			public readonly SystemLanguage system_language;
		}

		private const string FilePrefix = "Data/strings_";

		// The languages with a string table; the first one is the fallback.
		public static readonly LanguageData[] language_data =
		{
			new LanguageData("english", SystemLanguage.English),
			new LanguageData("french", SystemLanguage.French),
		};

		public static int m_overrideLanguageIndex = 0;

		private Dictionary<string, StringTableEntry> m_strings = new Dictionary<string, StringTableEntry>();
		private string m_loadedLanguage;

		public StringTableData() : base()
		{
		}

		public override void Load()
		{
			m_loadedLanguage = GetCurrentLanguage();
			TextResource = FilePrefix + m_loadedLanguage;
			m_strings.Clear();

			TextAsset file = Resources.Load(TextResource) as TextAsset;
			if (file == null)
			{
				Log.Error("StringTableData: no string table at " + TextResource);
				return;
			}

			TSVFileReader table = new TSVFileReader(file.text, true);
			for (int i = 0; i < table.NumRows; i++)
			{
				string key = table.GetString(i, 0);
				if (key.Length > 0)
				{
					m_strings[key] = new StringTableEntry(table.GetString(i, 1).Replace("\\n", "\n"), table.GetString(i, 2));
				}
			}
		}

		public string GetCurrentLanguage()
		{
			return language_data[m_overrideLanguageIndex].language_name;
		}

		// A key with no text is shown as it is.
		public string Translate(string key)
		{
			if (m_loadedLanguage != GetCurrentLanguage())
			{
				Load();
			}

			StringTableEntry entry;
			if (key != null && m_strings.TryGetValue(key, out entry))
			{
				return entry.Value;
			}

			Log.Warning("StringTableData: no " + m_loadedLanguage + " text for " + key);
			return key;
		}

		public string TranslateWithParameter(string key, params object[] parameters)
		{
			string format = Translate(key);
			try
			{
				return string.Format(format, parameters);
			}
			catch (FormatException)
			{
				Log.Warning("StringTableData: bad parameters for " + key);
				return format;
			}
		}

		public static string GetStringTableFileName(SystemLanguage language)
		{
			LanguageData data = Array.Find(language_data, entry => entry.system_language == language) ?? language_data[0];
			return FilePrefix + data.language_name;
		}

		public static void SetOverrideLanguage(string languageName)
		{
			int index = Array.FindIndex(language_data, entry => entry.language_name == languageName);
			if (index < 0)
			{
				Log.Warning("StringTableData: no string table for " + languageName);
				return;
			}
			m_overrideLanguageIndex = index;
		}

		public static void SetOverrideLanguage_Next()
		{
			m_overrideLanguageIndex = (m_overrideLanguageIndex + 1) % language_data.Length;
		}
	}
}
