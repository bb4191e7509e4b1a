// Builds the game scene in code, as the Unity scene held it: the audio, model, interface and run parts from their
// builders (AudioScene, ModelScene, UIScene, RunScene), and here the rest of the persistent managers (the online part
// and every other singleton, scene values from Resources/Scene/<Component>.json, blank placeholders for the rest) and
// a button for each inspector handler of the interface its builder did not wire. Objects are built inactive and set
// active in scene order, which sends Awake and OnEnable.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class SceneBuilder
{
	// A button's (or toggle's) persistent call, as the inspector keeps it: it goes with the button when the button is
	// copied (Instantiate), and hooks itself onto the button when it wakes. A call with an argument gets it from `tap`.
	public class PersistentCall : MonoBehaviour
	{
		[SerializeField] Component m_target;
		[SerializeField] string m_method;
		public string Argument;

		public Component Target { get { return m_target; } }
		public MethodInfo Method { get { return m_target.GetType().GetMethod(m_method); } }

		public static void Wire(Selectable selectable, Component target, MethodInfo method)
		{
			PersistentCall call = selectable.gameObject.AddComponent<PersistentCall>();
			call.m_target = target;
			call.m_method = method.Name;
		}

		void Awake()
		{
			if (GetComponent<Button>() != null)
				GetComponent<Button>().onClick.AddListener(Invoke);
			if (GetComponent<Toggle>() != null)
				GetComponent<Toggle>().onValueChanged.AddListener(Invoke);
		}

		public void Invoke()
		{
			ParameterInfo[] ps = Method.GetParameters();
			Method.Invoke(m_target, ps.Length == 0 ? null : new[] { Argument == null ? ps[0].DefaultValue : Convert.ChangeType(Argument, ps[0].ParameterType) });
		}

		void Invoke(bool on)
		{
			Method.Invoke(m_target, new object[] { on });
		}
	}

	const BindingFlags Fields = Placeholders.Fields;
	static readonly string[] s_messages = { "Awake", "Start", "Update", "LateUpdate", "FixedUpdate", "OnEnable", "OnDisable", "OnDestroy", "Reset", "OnValidate", "OnGUI", "OnApplicationPause", "OnApplicationFocus", "OnApplicationQuit" };

	static readonly Dictionary<Type, Component> s_scene = new Dictionary<Type, Component>();

	public static Game Build()
	{
		s_scene.Clear();
		AudioScene.Build();
		ModelScene.Build();
		UIController ui = UIScene.Build();
		foreach (MonoBehaviour b in ui.GetComponentsInChildren<MonoBehaviour>(true))
		{
			if (!s_scene.ContainsKey(b.GetType()))
				s_scene[b.GetType()] = b;
			WireHandlers(b);
		}

		GameObject managers = new GameObject("Managers");
		managers.SetActive(false);
		GameObject pcubed = Child(managers, "PCubed");  // they find the PCubedManager (and OnlineState the FRPCubedManager) beside them
		foreach (Type type in new[] { typeof(MelriLor.PCubed.PCubedManager), typeof(FRPCubedManager), typeof(MelriLor.Store.ProductCatalogueConfig), typeof(MelriLor.Store.StoreMessaging), typeof(OnlineState) })
			Add(pcubed, type);
		Add(pcubed, typeof(MelriLor.PCubed.AppIntegration.AuthServiceManager)).GetType().GetField("m_authServiceHandlers", Fields).SetValue(pcubed.GetComponent<MelriLor.PCubed.AppIntegration.AuthServiceManager>(), new MelriLor.PCubed.AppIntegration.AuthServiceHandler[] { pcubed.AddComponent<FacebookAuthHandler>() });
		List<string> values = new List<string>();
		foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", "Scene"), "*.json"))
			values.Add(Path.GetFileNameWithoutExtension(file));
		foreach (Type type in typeof(Game).Assembly.GetTypes())
			if (!type.IsAbstract && !type.IsGenericType && typeof(MonoBehaviour).IsAssignableFrom(type) && (IsSingleton(type) || values.Contains(type.Name))
				&& !s_scene.ContainsKey(type) && UnityEngine.Object.FindObjectOfType(type) == null && !Placeholders.IsAdded(type))
				Add(Child(managers, type.Name), type);
		foreach (Component c in managers.GetComponentsInChildren<Component>(true))
			if (!(c is Transform))
				Fill(c);

		// Singleton<T>.Instance finds these before they are active, as Unity finds a scene object before its Awake.
		foreach (KeyValuePair<Type, Component> part in s_scene)
			if (IsSingleton(part.Key))
				typeof(MelriLor.Core.Singleton<>).MakeGenericType(part.Key).GetField("s_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, part.Value);
		managers.SetActive(true);
		Game game = RunScene.Build(ui, ui.GetComponentInChildren<RetryScreen>(true));
		ui.gameObject.SetActive(true);
		return game;
	}

	static bool IsSingleton(Type type)
	{
		return type.BaseType.IsGenericType && type.BaseType.GetGenericTypeDefinition() == typeof(MelriLor.Core.Singleton<>);
	}

	static GameObject Child(GameObject parent, string name)
	{
		return Placeholders.Child(parent, name);
	}

	static Component Add(GameObject go, Type type)
	{
		Component c = go.AddComponent(type);
		TextAsset values = Resources.Load<TextAsset>("Scene/" + type.Name);
		if (values != null)
			JsonUtility.FromJsonOverwrite(values.text, c);
		if (!s_scene.ContainsKey(type))
			s_scene[type] = c;
		return c;
	}

	// A manager as the scene held it: what its code fetches from its own object beside it, the game's components it
	// refers to (the scene's one of that type, else a part of its own), placeholders for the rest.
	static void Fill(Component c)
	{
		foreach (Type fetched in Placeholders.Of(c.GetType()).Fetched)
			if (!fetched.IsAbstract && typeof(Component).IsAssignableFrom(fetched) && c.GetComponent(fetched) == null)
				Add(c.gameObject, fetched);
		for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(Fields))
			{
				Type type = f.FieldType;
				Component part;
				if (Placeholders.IsEngine(type) || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || !Placeholders.IsSerialised(f) || (Component)f.GetValue(c) != null)
					continue;
				f.SetValue(c, s_scene.TryGetValue(type, out part) ? part : Add(Child(c.gameObject, f.Name.Replace("m_", "")), type));
			}
		Placeholders.Fill(c);
	}

	// A button (a toggle for a bool) for each inspector handler of the interface that has none: a public `_Name` method,
	// or one nothing in the game's code calls; the component's own button (or object) named like it, else a new one.
	static void WireHandlers(Component c)
	{
		foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
		{
			ParameterInfo[] ps = m.GetParameters();
			Type arg = ps.Length == 1 ? ps[0].ParameterType : null;
			if (m.ReturnType != typeof(void) || m.IsSpecialName || ps.Length > 1 || Placeholders.IsEngine(m.DeclaringType) || m.DeclaringType == typeof(object)
				|| arg != null && arg != typeof(bool) && arg != typeof(string) && arg != typeof(int)
				|| !m.Name.StartsWith("_") && (Placeholders.IsCalled(m) || Array.IndexOf(s_messages, m.Name) >= 0 || Placeholders.IsEngine(m.GetBaseDefinition().DeclaringType) || IsInterface(m))
				|| IsWired(c, m) || IsAnimationEvent(c, m))
				continue;
			PersistentCall.Wire(arg == typeof(bool) ? Child(c.gameObject, m.Name).AddComponent<Toggle>() : (Selectable)ButtonFor(c, m), c, m);
		}
	}

	static bool IsWired(Component c, MethodInfo m)
	{
		InputField field = c.GetComponent<InputField>();
		if (field != null && field.onEndEdit.GetPersistentEventCount() > 0)  // its handlers hang on the field's edits
			return true;
		foreach (Selectable s in c.GetComponentsInChildren<Selectable>(true))
		{
			UnityEngine.Events.UnityEventBase e = s is Button ? ((Button)s).onClick : s is Toggle ? (UnityEngine.Events.UnityEventBase)((Toggle)s).onValueChanged : null;
			for (int i = 0; e != null && i < e.GetPersistentEventCount(); i++)
				if (e.GetPersistentTarget(i) == c && e.GetPersistentMethodName(i) == m.Name)
					return true;
		}
		return false;
	}

	// Whether an animation event of the component's Animator calls the method: its animation fires it, no button does.
	static bool IsAnimationEvent(Component c, MethodInfo m)
	{
		Animator animator = c.GetComponent<Animator>();
		return animator != null && animator.runtimeAnimatorController != null
			&& Array.Exists(animator.runtimeAnimatorController.animationClips, clip => Array.Exists(clip.events, e => e.functionName == m.Name));
	}

	static bool IsInterface(MethodInfo m)
	{
		foreach (Type i in m.DeclaringType.GetInterfaces())
			if (Array.IndexOf(m.DeclaringType.GetInterfaceMap(i).TargetMethods, m) >= 0)
				return true;
		return false;
	}

	static Button ButtonFor(Component c, MethodInfo m)
	{
		for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(Fields))
			{
				object value = f.GetValue(c);
				GameObject go = value is Button ? ((Button)value).gameObject : value as GameObject;
				string name = f.Name.Replace("m_", "").Replace("Button", "").Replace("button", "");
				if (go != null && name.Length > 2 && m.Name.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0 && go.GetComponent<PersistentCall>() == null
					&& (go.GetComponent<Button>() == null || go.GetComponent<Button>().onClick.GetPersistentEventCount() == 0))
					return go.GetComponent<Button>() ?? go.AddComponent<Button>();
			}
		return Child(c.gameObject, m.Name).AddComponent<Button>();
	}
}
