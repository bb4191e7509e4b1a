// Fills what a scene would have filled in the inspector with art or a plain engine object: every still-null
// serialised reference gets a blank placeholder (a child object, a blank asset), in serialisable classes too.
// References to the game's own components are the scene builder's to make.
using System;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Placeholders
{
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	public static void Fill(Component component)
	{
		Fill(component, component.gameObject, 0);
	}

	static void Fill(object target, GameObject host, int depth)
	{
		for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(Fields))
			{
				if (!IsSerialised(f))
					continue;
				object value = f.GetValue(target);
				if (value is Object ? (Object)value != null : value != null)
				{
					if (depth < 3 && !(value is Object) && IsSerialisableClass(f.FieldType))
						Fill(value, host, depth + 1);
					continue;
				}
				object made = Make(f.FieldType, f.Name, host);
				if (made != null)
					f.SetValue(target, made);
			}
	}

	static object Make(Type type, string name, GameObject host)
	{
		if (type == typeof(GameObject))
			return Child(host, name);
		if (typeof(Component).IsAssignableFrom(type))
		{
			Type concrete = Concrete(type);
			if (concrete == null)
				return null;
			GameObject child = Child(host, name);
			return concrete == typeof(Transform) ? child.transform : child.AddComponent(concrete);
		}
		if (typeof(Object).IsAssignableFrom(type))
			return IsArt(type) ? Resources.Load(name, type) : null;
		return null;
	}

	// Engine and plug-in components (Text, Image, Button, Animator, Camera, ...); an abstract one as its plainest kind.
	static Type Concrete(Type type)
	{
		string ns = type.Namespace ?? "";
		if (!ns.StartsWith("UnityEngine") && ns != "TMPro")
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
		return !type.IsAbstract && !typeof(ScriptableObject).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type)
			&& type != typeof(GameObject) && (type.Namespace ?? "").StartsWith("UnityEngine");
	}

	static GameObject Child(GameObject host, string name)
	{
		GameObject go = new GameObject(name.StartsWith("m_") ? name.Substring(2) : name);
		go.transform.SetParent(host.transform, false);
		return go;
	}

	static bool IsSerialised(FieldInfo f)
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
