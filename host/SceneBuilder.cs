// Builds the game scene in code, as the Unity scene held it: the objects are made inactive, filled (scene values from
// Resources/Scene/<Component>.json, blank placeholders for art and plain engine objects, a button for each
// inspector handler `_Name`), then set active in scene order, which sends Awake and OnEnable.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class SceneBuilder
{
	// A button's persistent call with an argument (Unity keeps it in the inspector; `tap` sets it).
	public class PersistentCall : MonoBehaviour
	{
		public Component Target;
		public MethodInfo Method;
		public string Argument;

		public void Invoke()
		{
			ParameterInfo p = Method.GetParameters()[0];
			Method.Invoke(Target, new[] { Argument == null ? p.DefaultValue : Convert.ChangeType(Argument, p.ParameterType) });
		}
	}

	static readonly List<Component> s_built = new List<Component>();
	static readonly List<GameObject> s_roots = new List<GameObject>();

	public static void Build()
	{
		s_built.Clear();
		s_roots.Clear();

		AudioScene.Build();
		GameObject hangar = Root("Hangar");
		Add<HangarController>(hangar);

		Managers();
		Finish();
	}

	// Every persistent manager with scene values, each on its own object.
	static void Managers()
	{
		string folder = Path.Combine(AppContext.BaseDirectory, "Resources", "Scene");
		if (!Directory.Exists(folder))
			return;
		foreach (string file in Directory.GetFiles(folder, "*.json"))
		{
			Type type = typeof(HangarController).Assembly.GetType(Path.GetFileNameWithoutExtension(file));
			if (type != null && typeof(Component).IsAssignableFrom(type) && !s_built.Exists(c => type.IsInstanceOfType(c)))
				Add(Root(type.Name), type);
		}
	}

	static GameObject Root(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		s_roots.Add(go);
		return go;
	}

	public static GameObject Child(GameObject parent, string name, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		go.SetActive(active);
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component
	{
		return (T)Add(go, typeof(T));
	}

	static Component Add(GameObject go, Type type)
	{
		Component c = go.AddComponent(type);
		TextAsset values = Resources.Load<TextAsset>("Scene/" + type.Name);
		if (values != null)
			JsonUtility.FromJsonOverwrite(values.text, c);
		s_built.Add(c);
		return c;
	}

	static void Finish()
	{
		foreach (Component c in s_built.ToArray())
		{
			Placeholders.Fill(c);
			WireHandlers(c);
		}
		foreach (GameObject root in s_roots)
			root.SetActive(true);
	}

	// A button (a toggle for a bool) on the component's object for each of its inspector handlers.
	static void WireHandlers(Component c)
	{
		foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
		{
			ParameterInfo[] ps = m.GetParameters();
			if (!m.Name.StartsWith("_") || m.ReturnType != typeof(void) || ps.Length > 1)
				continue;
			GameObject go = Child(c.gameObject, m.Name);
			if (ps.Length == 0)
				go.AddComponent<Button>().onClick.AddListener((UnityEngine.Events.UnityAction)Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), c, m));
			else if (ps[0].ParameterType == typeof(bool))
				go.AddComponent<Toggle>().onValueChanged.AddListener((UnityEngine.Events.UnityAction<bool>)Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction<bool>), c, m));
			else if (ps[0].ParameterType == typeof(string) || ps[0].ParameterType == typeof(int))
			{
				PersistentCall call = go.AddComponent<PersistentCall>();
				call.Target = c;
				call.Method = m;
				go.AddComponent<Button>().onClick.AddListener(call.Invoke);
			}
		}
	}
}
