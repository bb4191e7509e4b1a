// Fills what a scene would have filled in the inspector with art or a plain engine object: every still-null
// serialised reference gets a blank placeholder (a child object, a blank asset), strings are empty, serialisable
// classes exist, lists and arrays are empty unless the code indexes them with a constant (then they hold that many).
// What the code reads is found in its IL (Uses). References to the game's own components are the scene builder's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Placeholders
{
	public const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	// What a type's code does: the fields it indexes with a constant (the count it needs), the components it fetches
	// from its own object (GetComponent<T>() on this or this.gameObject), and the methods it calls or takes as delegates.
	public class Uses
	{
		public readonly Dictionary<FieldInfo, int> Indexed = new Dictionary<FieldInfo, int>();
		public readonly List<Type> Fetched = new List<Type>();
		public readonly List<MethodBase> Calls = new List<MethodBase>();
	}

	static readonly Dictionary<Type, Uses> s_uses = new Dictionary<Type, Uses>();
	static HashSet<MethodBase> s_called;

	public static Uses Of(Type type)
	{
		Uses uses;
		if (s_uses.TryGetValue(type, out uses))
			return uses;
		uses = new Uses();
		for (Type t = type; t != null && !IsEngine(t) && t.Assembly == typeof(Game).Assembly; t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(Fields | BindingFlags.Static))
				Scan(m, uses);
		return s_uses[type] = uses;
	}

	// Whether the game's code adds the component itself (AddComponent<T>).
	public static bool IsAdded(Type type)
	{
		foreach (MethodBase m in Called())
			if (m.Name == "AddComponent" && m.IsGenericMethod && ((MethodInfo)m).GetGenericArguments()[0] == type)
				return true;
		return false;
	}

	static HashSet<MethodBase> Called()
	{
		if (s_called == null)
		{
			Uses all = new Uses();
			foreach (Type t in typeof(Game).Assembly.GetTypes())
				if (!t.IsGenericTypeDefinition)
					foreach (MethodBase m in t.GetMethods(Fields | BindingFlags.Static))
						Scan(m, all);
			s_called = new HashSet<MethodBase>();
			foreach (MethodBase m in all.Calls)
				s_called.Add(m is MethodInfo ? ((MethodInfo)m).GetBaseDefinition() : m);
		}
		return s_called;
	}

	// Reads IL as byte patterns: ldarg.0 [call get_gameObject] call GetComponent<T>; ldarg.0 ldfld f ldc.i4 k ldelem/get_Item;
	// call, callvirt, ldftn, ldvirtftn.
	public static void Scan(MethodBase m, Uses uses)
	{
		byte[] il = m == null || m.GetMethodBody() == null ? null : m.GetMethodBody().GetILAsByteArray();
		Type[] generics = m != null && m.DeclaringType.IsGenericType ? m.DeclaringType.GetGenericArguments() : null;
		Func<int, MethodBase> method = at => Resolve(il, at, 0x28, t => m.Module.ResolveMethod(t, generics, null)) ?? Resolve(il, at, 0x6F, t => m.Module.ResolveMethod(t, generics, null));
		for (int i = 0; il != null && i + 4 < il.Length; i++)
		{
			MethodBase called = method(i) ?? (il[i] == 0xFE ? Resolve(il, i + 1, 0x06, t => m.Module.ResolveMethod(t, generics, null)) ?? Resolve(il, i + 1, 0x07, t => m.Module.ResolveMethod(t, generics, null)) : null);
			if (called != null)
				uses.Calls.Add(called);
			if (il[i] != 0x02)
				continue;
			FieldInfo field = Resolve(il, i + 1, 0x7B, t => m.Module.ResolveField(t, generics, null));
			if (field != null)
			{
				int j = i + 6;
				int k = j < il.Length && il[j] >= 0x16 && il[j] <= 0x1E ? il[j] - 0x16 : j + 1 < il.Length && il[j] == 0x1F ? il[j + 1] : -1;
				int next = j + (k < 0 ? 0 : il[j] == 0x1F ? 2 : 1);
				MethodBase getter = Resolve(il, next, 0x6F, t => m.Module.ResolveMethod(t, generics, null));
				int count;
				if (k >= 0 && next < il.Length && (il[next] == 0x9A || il[next] == 0xA3 || il[next] == 0x8F || getter != null && getter.Name == "get_Item"))
					uses.Indexed[field] = Math.Max(k + 1, uses.Indexed.TryGetValue(field, out count) ? count : 0);
				continue;
			}
			MethodBase call = method(i + 1);
			if (call != null && call.Name == "get_gameObject")
				call = method(i + 6);
			if (call != null && call.Name == "GetComponent" && call.IsGenericMethod)
				uses.Fetched.Add(((MethodInfo)call).GetGenericArguments()[0]);
		}
	}

	static T Resolve<T>(byte[] il, int at, byte opcode, Func<int, T> resolve) where T : class
	{
		if (at + 4 >= il.Length || il[at] != opcode)
			return null;
		try
		{
			return resolve(BitConverter.ToInt32(il, at + 1));
		}
		catch (ArgumentException) { return null; }
		catch (BadImageFormatException) { return null; }
	}

	public static void Fill(Component component)
	{
		Fill(component, component.gameObject, Of(component.GetType()), 0);
	}

	static void Fill(object target, GameObject host, Uses uses, int depth)
	{
		for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(Fields))
			{
				if (!IsSerialised(f))
					continue;
				object value = f.GetValue(target);
				int count, had = value is IList ? ((IList)value).Count : 0;
				if (uses.Indexed.TryGetValue(f, out count) && had < count && (f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
				{
					Type element = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
					Array array = Array.CreateInstance(element, count);
					for (int i = 0; i < count; i++)
						array.SetValue(i < had ? ((IList)value)[i] : Make(element, f.Name + i, host, uses, depth), i);
					f.SetValue(target, f.FieldType.IsArray ? array : Activator.CreateInstance(f.FieldType, array));
				}
				else if (value is Object ? (Object)value != null : value != null)
				{
					if (depth < 3 && !(value is Object) && IsSerialisableClass(f.FieldType))
						Fill(value, host, uses, depth + 1);
				}
				else
				{
					object made = Make(f.FieldType, f.Name, host, uses, depth);
					if (made != null)
						f.SetValue(target, made);
				}
			}
	}

	static object Make(Type type, string name, GameObject host, Uses uses, int depth)
	{
		if (type == typeof(string))
			return "";
		if (type.IsArray)
			return Array.CreateInstance(type.GetElementType(), 0);
		if (typeof(IList).IsAssignableFrom(type) && !type.IsAbstract)
			return Activator.CreateInstance(type);
		if (type == typeof(GameObject))
			return Child(host, name);
		if (typeof(Component).IsAssignableFrom(type))
		{
			Type concrete = Concrete(type);
			if (concrete == null)
				return null;
			GameObject child = Child(host, name);
			if ((concrete.Namespace == "UnityEngine.UI" || concrete.Namespace == "TMPro") && !(child.transform is RectTransform))
				child.AddComponent<RectTransform>();
			Component made = concrete == typeof(Transform) ? child.transform : child.AddComponent(concrete);
			Art(made);
			return made;
		}
		if (typeof(Object).IsAssignableFrom(type))
			return IsArt(type) ? Resources.Load(name, type) : null;
		if (IsSerialisableClass(type))
		{
			object instance = Activator.CreateInstance(type, true);
			if (depth < 3)
				Fill(instance, host, uses, depth + 1);
			return instance;
		}
		return null;
	}

	// An engine component's own art (an image's sprite, a renderer's material): blank placeholders.
	static void Art(Component c)
	{
		for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(Fields))
				if (IsSerialised(f) && IsArt(f.FieldType) && (Object)f.GetValue(c) == null)
					f.SetValue(c, Resources.Load(c.name, f.FieldType));
	}

	public static bool IsEngine(Type type)
	{
		string ns = type.Namespace ?? "";
		return ns.StartsWith("UnityEngine") || ns == "TMPro";
	}

	// Engine components (Text, Image, Button, Animator, Camera, ...); an abstract one as its plainest kind.
	static Type Concrete(Type type)
	{
		if (!IsEngine(type))
			return null;
		if (type == typeof(Renderer))
			return typeof(MeshRenderer);
		if (type == typeof(Collider))
			return typeof(BoxCollider);
		if (type == typeof(UnityEngine.UI.Graphic) || type == typeof(UnityEngine.UI.MaskableGraphic))
			return typeof(UnityEngine.UI.Image);
		if (type == typeof(UnityEngine.UI.Selectable))
			return typeof(UnityEngine.UI.Button);
		return type.IsAbstract ? null : type;
	}

	static bool IsArt(Type type)
	{
		return typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && !typeof(ScriptableObject).IsAssignableFrom(type)
			&& !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject) && IsEngine(type);
	}

	// A child object; under the interface (a RectTransform) it is laid out with a RectTransform too.
	public static GameObject Child(GameObject host, string name)
	{
		GameObject go = new GameObject(name.StartsWith("m_") ? name.Substring(2) : name);
		if (host.transform is RectTransform)
			go.AddComponent<RectTransform>();
		go.transform.SetParent(host.transform, false);
		return go;
	}

	public static bool IsSerialised(FieldInfo f)
	{
		return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
	}

	static bool IsSerialisableClass(Type type)
	{
		return type.IsClass && !type.IsAbstract && type != typeof(string) && !typeof(Delegate).IsAssignableFrom(type)
			&& type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(type)
			&& type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
	}
}
