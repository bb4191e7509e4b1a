// Builds the game scene in code, as the Unity scene held it: the audio, model, interface and run parts from their
// builders (AudioScene, ModelScene, UIScene, RunScene), and here the rest of the persistent managers (the online part
// and every other singleton, scene values from Resources/Scene/<Component>.json, blank placeholders for the rest).
// Objects are built inactive and set active in scene order, which sends Awake and OnEnable.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class SceneBuilder
{
	const BindingFlags Fields = Placeholders.Fields;

	static readonly Dictionary<Type, Component> s_scene = new Dictionary<Type, Component>();

	public static Game Build()
	{
		s_scene.Clear();
		AudioScene.Build();
		ModelScene.Build();
		UIController ui = UIScene.Build();
		foreach (MonoBehaviour b in ui.GetComponentsInChildren<MonoBehaviour>(true))
			if (!s_scene.ContainsKey(b.GetType()))
				s_scene[b.GetType()] = b;

		GameObject managers = new GameObject("Managers");
		managers.SetActive(false);
		GameObject pcubed = Child(managers, "PCubed");  // they find the PCubedManager (and OnlineState the FRPCubedManager) beside them
		foreach (Type type in new[] { typeof(MelriLor.PCubed.PCubedManager), typeof(FRPCubedManager), typeof(MelriLor.Store.ProductCatalogueConfig), typeof(MelriLor.Store.StoreMessaging), typeof(OnlineState) })
			Add(pcubed, type);
		Add(pcubed, typeof(MelriLor.PCubed.AppIntegration.AuthServiceManager)).GetType().GetField("m_authServiceHandlers", Fields).SetValue(pcubed.GetComponent<MelriLor.PCubed.AppIntegration.AuthServiceManager>(), new MelriLor.PCubed.AppIntegration.AuthServiceHandler[] { pcubed.AddComponent<FacebookAuthHandler>() });
		List<string> values = new List<string>();
		foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", "Scene"), "*.json"))
			values.Add(Path.GetFileNameWithoutExtension(file));
		Add(Child(managers, "DailyResetTimer"), typeof(DailyResetTimer));  // started before DailyMissionPushManager, which reads it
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
}
