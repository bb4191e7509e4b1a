// Stand-in for UnityEngine.JsonUtility: Unity's field rules (see SerializedData); a UnityEngine.Object field holds a Resources path.
using System;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		internal static readonly JsonDocumentOptions Options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };

		public static string ToJson(object obj) { return ToJson(obj, false); }

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null)
				return "";
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint }))
				{
					w.WriteStartObject();
					SerializedData.WriteFields(w, obj, 0);
					w.WriteEndObject();
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json))
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (typeof(Object).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type))
				throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			using (JsonDocument doc = JsonDocument.Parse(json, Options))
			{
				ScriptableObject so = null;
				if (typeof(ScriptableObject).IsAssignableFrom(type))
				{
					JsonElement script;
					Type scriptType = doc.RootElement.TryGetProperty("m_Script", out script) ? SerializedData.FindType(script.GetString()) : null;
					so = ScriptableObject.CreateRaw(scriptType != null && type.IsAssignableFrom(scriptType) ? scriptType : type);
				}
				object instance = so ?? SerializedData.CreateInstance(type);
				SerializedData.Fill(instance, doc.RootElement, null);
				if (so != null)
					so.Activate();
				return instance;
			}
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json) || objectToOverwrite == null)
				return;
			using (JsonDocument doc = JsonDocument.Parse(json, Options))
				SerializedData.Fill(objectToOverwrite, doc.RootElement, null);
		}
	}
}
