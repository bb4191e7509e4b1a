// Part of the UnityEngine stand-in: Unity's serialisation rules (which fields, which types), shared by JsonUtility,
// Resources (assets and prefabs as JSON) and Instantiate (copying). A field of a UnityEngine.Object type holds
// a Resources path; in a prefab, "#Child/Path" names an object inside the same prefab ("#" is its root).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
	internal static class SerializedData
	{
		internal sealed class ReadContext
		{
			public GameObject PrefabRoot;
			public readonly List<Action> Fixups = new List<Action>();
		}

		const int MaxDepth = 10;
		static Dictionary<string, Type> s_types;
		static readonly Dictionary<Type, List<FieldInfo>> s_fields = new Dictionary<Type, List<FieldInfo>>();

		// A script class by name (as "m_Script" gives it): the full name, else the short name, preferring the global
		// namespace, then UnityEngine, then UnityEngine.*.
		internal static Type FindType(string name)
		{
			if (s_types == null)
			{
				Dictionary<string, int> ranks = new Dictionary<string, int>();
				Dictionary<string, Type> byName = new Dictionary<string, Type>();
				s_types = new Dictionary<string, Type>();
				foreach (Type t in typeof(Object).Assembly.GetTypes())
				{
					if (t.IsGenericTypeDefinition || t.Name.Contains("<"))
						continue;
					s_types[t.FullName] = t;
					string ns = t.Namespace ?? "";
					int rank = (t.IsNested ? 4 : 0) + (ns == "" ? 0 : ns == "UnityEngine" ? 1 : ns.StartsWith("UnityEngine.") ? 2 : 3);
					int old;
					if (!ranks.TryGetValue(t.Name, out old) || rank < old)
					{
						ranks[t.Name] = rank;
						byName[t.Name] = t;
					}
				}
				foreach (KeyValuePair<string, Type> kv in byName)
					if (!s_types.ContainsKey(kv.Key))
						s_types[kv.Key] = kv.Value;
			}
			Type found = null;
			if (name == null || s_types.TryGetValue(name, out found))
				return name == null ? null : found;
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				if (assembly != typeof(Object).Assembly && !assembly.IsDynamic)
					foreach (Type t in assembly.GetExportedTypes())
						if (t.FullName == name || t.Name == name && typeof(Object).IsAssignableFrom(t))
							return s_types[name] = t;
			return null;
		}

		// The fields Unity serialises, base class first: public or [SerializeField], not static, readonly or [NonSerialized].
		internal static List<FieldInfo> Fields(Type type)
		{
			List<FieldInfo> fields;
			if (s_fields.TryGetValue(type, out fields))
				return fields;
			fields = type.BaseType != null ? new List<FieldInfo>(Fields(type.BaseType)) : new List<FieldInfo>();
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType, true))
					fields.Add(f);
			s_fields[type] = fields;
			return fields;
		}

		static bool IsSerializable(Type t, bool allowList)
		{
			if (t.IsPrimitive || t == typeof(string) || t.IsEnum || typeof(Object).IsAssignableFrom(t))
				return t != typeof(IntPtr) && t != typeof(UIntPtr);
			Type element = ElementType(t);
			if (element != null)
				return allowList && IsSerializable(element, false);
			return !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters && t.IsDefined(typeof(SerializableAttribute), false)
				&& t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
		}

		// The element type of a T[] or List<T>, else null.
		static Type ElementType(Type t)
		{
			if (t.IsArray)
				return t.GetArrayRank() == 1 ? t.GetElementType() : null;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return t.GetGenericArguments()[0];
			return null;
		}

		internal static object CreateInstance(Type t)
		{
			if (t.IsValueType)
				return Activator.CreateInstance(t);
			try
			{
				return Activator.CreateInstance(t, true);
			}
			catch (MissingMethodException)
			{
				return RuntimeHelpers.GetUninitializedObject(t);
			}
		}

		// Unity's serializer leaves no serialised field null but a UnityEngine.Object reference: a string is "", a list or
		// array empty, a [Serializable] class a new instance (its own fields likewise).
		internal static void FillDefaults(object target, int depth = 0)
		{
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				Type t = f.FieldType;
				if (t.IsValueType || typeof(Object).IsAssignableFrom(t))
					continue;
				object value = f.GetValue(target);
				if (value == null)
				{
					if (t == typeof(string))
						f.SetValue(target, "");
					else if (ElementType(t) != null)
						f.SetValue(target, t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t));
					else if (depth < MaxDepth)
						f.SetValue(target, value = CreateInstance(t));
				}
				if (value != null && t != typeof(string) && ElementType(t) == null && depth < MaxDepth)
					FillDefaults(value, depth + 1);
			}
		}

		// ---- reading ----

		// Reads the JSON's fields into target; a read from Resources (ctx given) then gives the rest Unity's defaults.
		internal static void Fill(object target, JsonElement json, ReadContext ctx)
		{
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				JsonElement value;
				if (json.TryGetProperty(f.Name, out value))
				{
					FieldInfo field = f;
					f.SetValue(target, Read(value, f.FieldType, f.GetValue(target), ctx, o => field.SetValue(target, o)));
				}
			}
			if (ctx != null)
				FillDefaults(target);
			ISerializationCallbackReceiver receiver = target as ISerializationCallbackReceiver;
			if (receiver != null)
				receiver.OnAfterDeserialize();
		}

		static object Read(JsonElement e, Type t, object existing, ReadContext ctx, Action<Object> assignLater)
		{
			JsonValueKind kind = e.ValueKind;
			if (kind == JsonValueKind.Null)
				return t.IsValueType ? existing : null;
			if (t == typeof(string))
				return kind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (t == typeof(bool))
				return kind == JsonValueKind.True || kind == JsonValueKind.Number && e.GetDouble() != 0
					|| kind == JsonValueKind.String && string.Equals(e.GetString(), "true", StringComparison.OrdinalIgnoreCase);
			if (t.IsEnum)
				return kind == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
			if (t.IsPrimitive)
			{
				if (kind == JsonValueKind.True || kind == JsonValueKind.False)
					return Convert.ChangeType(kind == JsonValueKind.True ? 1 : 0, t);
				if (kind == JsonValueKind.String)
					return Convert.ChangeType(e.GetString(), t, CultureInfo.InvariantCulture);
				long whole;
				if (t != typeof(float) && t != typeof(double) && e.TryGetInt64(out whole))
					return Convert.ChangeType(whole, t);
				return Convert.ChangeType(e.GetDouble(), t);
			}
			if (typeof(Object).IsAssignableFrom(t))
				return ReadReference(e, t, ctx, assignLater);
			Type element = ElementType(t);
			if (element != null)
			{
				if (kind != JsonValueKind.Array)
					return existing;
				IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
				foreach (JsonElement item in e.EnumerateArray())
				{
					int index = list.Count;
					list.Add(Read(item, element, element.IsValueType ? Activator.CreateInstance(element) : null, ctx, o => list[index] = o));
				}
				if (!t.IsArray)
					return list;
				Array array = Array.CreateInstance(element, list.Count);
				list.CopyTo(array, 0);
				if (typeof(Object).IsAssignableFrom(element))
					ctx?.Fixups.Add(() => list.CopyTo(array, 0));
				return array;
			}
			if (kind != JsonValueKind.Object)
				return existing;
			object instance = existing ?? CreateInstance(t);
			Fill(instance, e, ctx);
			return instance;
		}

		static Object ReadReference(JsonElement e, Type t, ReadContext ctx, Action<Object> assignLater)
		{
			if (e.ValueKind == JsonValueKind.String)
			{
				string path = e.GetString();
				if (path == "")
					return null;
				if (path.StartsWith("#") && ctx != null && ctx.PrefabRoot != null)
				{
					GameObject root = ctx.PrefabRoot;
					ctx.Fixups.Add(() => assignLater(FindInPrefab(root, path.Substring(1), t)));
					return null;
				}
				return Resources.Load(path, t);
			}
			if (e.ValueKind == JsonValueKind.Object && (t == typeof(Object) || typeof(ScriptableObject).IsAssignableFrom(t)))
			{
				JsonElement script;
				Type type = e.TryGetProperty("m_Script", out script) ? FindType(script.GetString()) : t;
				if (type == null || type.IsAbstract || !t.IsAssignableFrom(type) || !typeof(ScriptableObject).IsAssignableFrom(type))
				{
					Debug.LogError("Cannot read an inline " + t.Name + " of script " + script);
					return null;
				}
				ScriptableObject so = ScriptableObject.CreateRaw(type);
				Fill(so, e, ctx);
				so.Activate();
				return so;
			}
			return null;
		}

		static Object FindInPrefab(GameObject root, string path, Type t)
		{
			Transform found = path == "" ? root.transform : root.transform.Find(path);
			if (found == null)
			{
				Debug.LogError("Prefab '" + root.name + "' has no child '" + path + "'");
				return null;
			}
			if (t == typeof(GameObject) || t == typeof(Object))
				return found.gameObject;
			return found.GetComponent(t);
		}

		// ---- writing ----

		internal static void WriteFields(Utf8JsonWriter w, object source, int depth)
		{
			ISerializationCallbackReceiver receiver = source as ISerializationCallbackReceiver;
			if (receiver != null)
				receiver.OnBeforeSerialize();
			foreach (FieldInfo f in Fields(source.GetType()))
			{
				if (f.DeclaringType == typeof(Behaviour))
					continue;
				w.WritePropertyName(f.Name);
				Write(w, f.GetValue(source), f.FieldType, depth);
			}
		}

		static void Write(Utf8JsonWriter w, object value, Type t, int depth)
		{
			if (t == typeof(string))
				w.WriteStringValue((string)value ?? "");
			else if (t == typeof(bool))
				w.WriteBooleanValue((bool)value);
			else if (t.IsEnum)
				w.WriteNumberValue(Convert.ToInt64(value));
			else if (t == typeof(float) || t == typeof(double))
			{
				double d = Convert.ToDouble(value);
				if (double.IsNaN(d) || double.IsInfinity(d))
					w.WriteNumberValue(0);
				else if (t == typeof(float))
					w.WriteNumberValue((float)value);
				else
					w.WriteNumberValue(d);
			}
			else if (t == typeof(ulong))
				w.WriteNumberValue((ulong)value);
			else if (t.IsPrimitive)
				w.WriteNumberValue(Convert.ToInt64(value));
			else if (typeof(Object).IsAssignableFrom(t))
			{
				Object o = (Object)value;
				if (o && o.m_resourcePath != null)
					w.WriteStringValue(o.m_resourcePath);
				else
					w.WriteNullValue();
			}
			else if (ElementType(t) != null && depth <= MaxDepth)
			{
				w.WriteStartArray();
				foreach (object item in (IEnumerable)value ?? new object[0])
					Write(w, item, ElementType(t), depth + 1);
				w.WriteEndArray();
			}
			else if (value == null || depth > MaxDepth)
				w.WriteNullValue();
			else
			{
				w.WriteStartObject();
				WriteFields(w, value, depth + 1);
				w.WriteEndObject();
			}
		}

		// ---- copying (Instantiate) ----

		internal static void CopyFields(object source, object target, Func<Object, Object> remap, int depth = 0)
		{
			ISerializationCallbackReceiver receiver = source as ISerializationCallbackReceiver;
			if (receiver != null)
				receiver.OnBeforeSerialize();
			foreach (FieldInfo f in Fields(source.GetType()))
				f.SetValue(target, Copy(f.GetValue(source), f.FieldType, remap, depth));
			FillDefaults(target);
			receiver = target as ISerializationCallbackReceiver;
			if (receiver != null)
				receiver.OnAfterDeserialize();
		}

		static object Copy(object value, Type t, Func<Object, Object> remap, int depth)
		{
			if (value == null || t.IsPrimitive || t.IsEnum || t == typeof(string))
				return value;
			if (typeof(Object).IsAssignableFrom(t))
				return remap((Object)value);
			if (depth > MaxDepth)
				return null;
			Type element = ElementType(t);
			if (element != null)
			{
				IList source = (IList)value;
				IList copy = t.IsArray ? (IList)Array.CreateInstance(element, source.Count) : (IList)Activator.CreateInstance(t);
				for (int i = 0; i < source.Count; i++)
				{
					object item = Copy(source[i], element, remap, depth + 1);
					if (t.IsArray)
						copy[i] = item;
					else
						copy.Add(item);
				}
				return copy;
			}
			object instance = CreateInstance(t);
			CopyFields(value, instance, remap, depth + 1);
			return instance;
		}
	}
}
