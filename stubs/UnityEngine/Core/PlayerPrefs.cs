// Stand-in for UnityEngine.PlayerPrefs: kept in PlayerPrefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_values;
		static string s_file;

		static Dictionary<string, object> Values
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (file != s_file)
				{
					s_file = file;
					s_values = new Dictionary<string, object>();
					if (File.Exists(file))
						using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
							foreach (JsonProperty p in doc.RootElement.EnumerateObject())
							{
								if (p.Value.ValueKind == JsonValueKind.String)
									s_values[p.Name] = p.Value.GetString();
								else if (p.Value.TryGetInt32(out int i))
									s_values[p.Name] = i;
								else
									s_values[p.Name] = (float)p.Value.GetDouble();
							}
				}
				return s_values;
			}
		}

		static T Get<T>(string key, T defaultValue)
		{
			object value;
			if (!Values.TryGetValue(key, out value))
				return defaultValue;
			if (value is int && typeof(T) == typeof(float))
				value = (float)(int)value;
			return value is T ? (T)value : defaultValue;
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			Save();
		}

		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
				Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		public static void Save()
		{
			Dictionary<string, object> values = Values;
			using (FileStream stream = File.Create(s_file))
			using (Utf8JsonWriter w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
			{
				w.WriteStartObject();
				foreach (KeyValuePair<string, object> kv in values)
				{
					if (kv.Value is int)
						w.WriteNumber(kv.Key, (int)kv.Value);
					else if (kv.Value is float)
						w.WriteNumber(kv.Key, (float)kv.Value);
					else
						w.WriteString(kv.Key, (string)kv.Value);
				}
				w.WriteEndObject();
			}
		}
	}
}
