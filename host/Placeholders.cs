// Fills what a scene would have filled in the inspector with art or a plain engine object: every still-null
// serialised reference gets a blank placeholder (a child object, a blank asset), serialisable classes exist, lists
// and arrays are empty unless the code indexes them with a constant (then they hold that many). What the code
// reads from the scene is found in its IL (Uses). References to the game's own components are the scene builder's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Placeholders
{
	public const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	// What a type's code does with the scene: the fields it indexes with a constant (the count it needs), the components
	// it fetches from its own object (field null) or from a field's object, and the methods it calls (for `tap`).
	public class Uses
	{
		public readonly Dictionary<FieldInfo, int> Indexed = new Dictionary<FieldInfo, int>();
		public readonly List<KeyValuePair<FieldInfo, Type>> Fetched = new List<KeyValuePair<FieldInfo, Type>>();
		public readonly List<MethodBase> Calls = new List<MethodBase>();
	}

	static readonly Dictionary<Type, Uses> s_uses = new Dictionary<Type, Uses>();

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

	// Reads IL as byte patterns: ldarg.0 ldfld f [call Instantiate] [stloc n .. ldloc n] [get_gameObject] GetComponent<T>
	// (or GetComponentInChildren<T>), and ldarg.0 ldfld f ldc.i4 k ldelem/get_Item.
	public static void Scan(MethodBase m, Uses uses)
	{
		byte[] il = m == null || m.GetMethodBody() == null ? null : m.GetMethodBody().GetILAsByteArray();
		Type[] generics = m != null && m.DeclaringType.IsGenericType ? m.DeclaringType.GetGenericArguments() : null;
		Func<int, MethodBase> method = at => Resolve(il, at, 0x28, t => m.Module.ResolveMethod(t, generics, null)) ?? Resolve(il, at, 0x6F, t => m.Module.ResolveMethod(t, generics, null));
		Dictionary<int, FieldInfo> locals = new Dictionary<int, FieldInfo>();
		for (int i = 0; il != null && i + 4 < il.Length; i++)
		{
			int length;
			FieldInfo field;
			if (locals.TryGetValue(Local(il, i, 0x06, 0x11, out length), out field))
				Fetch(method, il, i + length, field, uses);
			if (il[i] != 0x02)
				continue;
			int j = i + 1;
			field = Resolve(il, j, 0x7B, t => m.Module.ResolveField(t, generics, null));
			if (field != null)
			{
				j += 5;
				int k = j < il.Length && il[j] >= 0x16 && il[j] <= 0x1E ? il[j] - 0x16 : j + 1 < il.Length && il[j] == 0x1F ? il[j + 1] : -1;
				int next = j + (k < 0 ? 0 : il[j] == 0x1F ? 2 : 1);
				MethodBase getter = Resolve(il, next, 0x6F, t => m.Module.ResolveMethod(t, generics, null));
				if (k >= 0 && next < il.Length && (il[next] == 0x9A || il[next] == 0xA3 || il[next] == 0x8F || getter != null && getter.Name == "get_Item"))
				{
					int count;
					uses.Indexed[field] = Math.Max(k + 1, uses.Indexed.TryGetValue(field, out count) ? count : 0);
				}
				foreach (Type fetched in PassedOn(m, il, j, field.FieldType, 0))
					uses.Fetched.Add(new KeyValuePair<FieldInfo, Type>(field, fetched));
				MethodBase instantiate = method(j);
				if (instantiate != null && instantiate.Name == "Instantiate")
				{
					j += j + 5 < il.Length && (il[j + 5] == 0x74 || il[j + 5] == 0x75) ? 10 : 5;
					int stored = Local(il, j, 0x0A, 0x13, out length);
					if (stored >= 0)
						locals[stored] = field;
					continue;
				}
			}
			Fetch(method, il, j, field, uses);
		}
		for (int i = 0; il != null && i + 4 < il.Length; i++)
		{
			MethodBase called = Resolve(il, i, 0x28, t => m.Module.ResolveMethod(t, generics, null)) ?? Resolve(il, i, 0x6F, t => m.Module.ResolveMethod(t, generics, null))
				?? (il[i] == 0xFE ? Resolve(il, i + 1, 0x06, t => m.Module.ResolveMethod(t, generics, null)) ?? Resolve(il, i + 1, 0x07, t => m.Module.ResolveMethod(t, generics, null)) : null);
			if (called != null)
			{
				uses.Calls.Add(called);
				i += 4;
			}
		}
	}

	// [get_gameObject] GetComponent<T> / GetComponentInChildren<T> at `at`: T is wanted on the field's object (null: on this one).
	static void Fetch(Func<int, MethodBase> method, byte[] il, int at, FieldInfo field, Uses uses)
	{
		MethodBase call = method(at);
		if (call != null && call.Name == "get_gameObject")
			call = method(at + 5);
		if (call != null && (call.Name == "GetComponent" || call.Name == "GetComponentInChildren") && call.IsGenericMethod)
			uses.Fetched.Add(new KeyValuePair<FieldInfo, Type>(field, ((MethodInfo)call).GetGenericArguments()[0]));
	}

	// The local a ldloc (first = ldloc.0 opcode, shortForm = ldloc.s) or stloc at `at` names; -1 if none.
	static int Local(byte[] il, int at, byte first, byte shortForm, out int length)
	{
		length = 1;
		if (il[at] >= first && il[at] <= first + 3)
			return il[at] - first;
		length = 2;
		return il[at] == shortForm && at + 1 < il.Length ? il[at + 1] : -1;
	}

	static HashSet<MethodBase> s_called;

	// Whether any of the game's code calls the method (or takes it as a delegate).
	public static bool IsCalled(MethodInfo method)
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
		return s_called.Contains(method.GetBaseDefinition());
	}

	// An object handed to a static helper of the game (the first call after it is loaded, with one parameter of its
	// type): what the helper, or a helper it hands it on to, fetches from it.
	static List<Type> PassedOn(MethodBase m, byte[] il, int from, Type type, int depth)
	{
		List<Type> fetched = new List<Type>();
		for (int k = from; depth < 3 && k < from + 16 && k + 4 < il.Length; k++)
		{
			MethodBase helper = Resolve(il, k, 0x28, t => m.Module.ResolveMethod(t));
			if (helper == null)
				continue;
			ParameterInfo[] ps = helper.GetParameters();
			int p = Array.FindIndex(ps, x => x.ParameterType.IsAssignableFrom(type));
			if (!helper.IsStatic || IsEngine(helper.DeclaringType) || p < 0 || Array.FindLastIndex(ps, x => x.ParameterType.IsAssignableFrom(type)) != p)
				break;
			byte[] body = helper.GetMethodBody() == null ? null : helper.GetMethodBody().GetILAsByteArray();
			for (int x = 0; body != null && x + 4 < body.Length; x++)
			{
				int next = p <= 3 && body[x] == 0x02 + p ? x + 1 : body[x] == 0x0E && body[x + 1] == p ? x + 2 : -1;
				MethodBase call = next < 0 ? null : Resolve(body, next, 0x6F, t => helper.Module.ResolveMethod(t)) ?? Resolve(body, next, 0x28, t => helper.Module.ResolveMethod(t));
				if (call != null && call.Name == "GetComponent" && call.IsGenericMethod)
					fetched.Add(((MethodInfo)call).GetGenericArguments()[0]);
				else if (next > 0)
					fetched.AddRange(PassedOn(helper, body, next, type, depth + 1));
			}
			break;
		}
		return fetched;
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
				int count;
				int had = value is IList ? ((IList)value).Count : 0;
				if (uses.Indexed.TryGetValue(f, out count) && had < count && Element(f.FieldType) != null)
				{
					Type element = Element(f.FieldType);
					IList list = f.FieldType.IsArray ? Array.CreateInstance(element, count) : (IList)(value ?? Activator.CreateInstance(f.FieldType));
					for (int i = 0; i < had && f.FieldType.IsArray; i++)
						list[i] = ((IList)value)[i];
					for (int i = had; i < count; i++)
					{
						object made = Make(element, f.Name + i, host, uses, depth);
						if (f.FieldType.IsArray)
							list[i] = made;
						else
							list.Add(made);
					}
					f.SetValue(target, list);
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

	static Type Element(Type listType)
	{
		return listType.IsArray ? listType.GetElementType() : listType.IsGenericType ? listType.GetGenericArguments()[0] : null;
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
			string controller = child.name.Replace("Animator", "").Replace("animator", "");
			if (made is Animator && controller.Length > 0)  // its controller, when there is one named like the field
				((Animator)made).runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/" + char.ToUpper(controller[0]) + controller.Substring(1));
			if (made is UnityEngine.UI.Slider)  // as Unity makes one: with a fill image
			{
				GameObject fill = Child(child, "Fill");
				((UnityEngine.UI.Slider)made).fillRect = fill.AddComponent<RectTransform>();
				fill.AddComponent<UnityEngine.UI.Image>();
			}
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
	public static void Art(Component c)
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
		return typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && !typeof(ScriptableObject).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type)
			&& type != typeof(GameObject) && (type.Namespace ?? "").StartsWith("UnityEngine");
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
