// Builds the game scene in code, as the Unity scene held it: the objects are made inactive and filled (scene values
// from Resources/Scene/<Component>.json, the game's own parts, blank placeholders for art and plain engine objects,
// a button for each inspector handler `_Name`), then set active in scene order, which sends Awake and OnEnable.
// The run half (Game, ship, level, cameras, hangar) is RunScene's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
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

	static readonly List<Component> s_built = new List<Component>();
	static readonly Dictionary<Type, Component> s_main = new Dictionary<Type, Component>();

	public static Game Build()
	{
		s_built.Clear();
		s_main.Clear();

		AudioScene.Build();
		GameObject managers = Root("Managers");
		GameObject missions = Child(managers, "DailyMissions");
		Add<DailyMissionManager>(missions);
		Add<DailyMissionTracker>(missions);
		Add<DailyMissionRewardsManager>(missions);
		Add<DailyMissionLocaliser>(missions);
		GameObject pcubed = Child(managers, "PCubed");
		Add<MelriLor.PCubed.PCubedManager>(pcubed);
		Add<FRPCubedManager>(pcubed);
		Add<MelriLor.Store.ProductCatalogueConfig>(pcubed);
		Add<MelriLor.Store.StoreMessaging>(pcubed);
		Add<OnlineState>(pcubed);

		UIController ui = BuildUI();
		Managers(managers);
		Finish();
		// The power-ups screen is the skins screen's second tab, shown while its toggle is on.
		ui.PowerUpsScreen.transform.SetParent(ui.SkinsScreen.transform, false);
		ui.SkinsScreen.transform.Find("OnPowerupsTabPressed").GetComponent<Toggle>().onValueChanged.AddListener(ui.PowerUpsScreen.gameObject.SetActive);
		// The populators' containers, laid out in the scene: one for each item.
		Containers(ui.PowerUpsScreen.GetComponentInChildren<UIPowerUpPopulator>(true), "m_itemContainers", 8);
		Containers(ui.PerksScreen.GetComponentInChildren<UIPerkItemPopulator>(true), "m_perkItemContainers", 12);
		Containers(ui.PerksScreen.GetComponentInChildren<UIPerkSlotPopulator>(true), "m_perkSlotContainers", PerkManager.MaxPerkSlots);
		ui.PerksScreen.GetComponentInChildren<UIPerkSlot>(true).gameObject.AddComponent<RectTransform>();

		managers.SetActive(true);
		Profile.PlayerProfile.Load();
		Game game = RunScene.Build(ui, PopupManager.Instance.GetPopup<RetryScreen>());
		ui.gameObject.SetActive(true);
		return game;
	}

	static UIController BuildUI()
	{
		GameObject root = Root("UIRoot");
		root.tag = "UIRoot";
		root.AddComponent<RectTransform>();
		Animator animator = root.AddComponent<Animator>();
		animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/UIRoot");
		animator.updateMode = AnimatorUpdateMode.UnscaledTime;
		UIController ui = Add<UIController>(root);
		Set(ui, "m_animator", animator);
		UITransitioner transitioner = Add<UITransitioner>(root);

		Set(ui, "m_hud", Add<GarageHud>(Child(root, "HUD", false)));
		GameObject shield = Child(root, "Shield", false);
		Set(Add<InputShield>(root), "m_shield", shield);

		foreach (FieldInfo f in typeof(UIController).GetFields(Fields))
			if (typeof(UIScreen).IsAssignableFrom(f.FieldType))
				f.SetValue(ui, Add(Child(root, f.FieldType.Name, false), f.FieldType));
		// The settings' resolution list, laid out in the scene with its twelve items.
		SettingsScreen settings = ui.SettingsScreen;
		settings.resoOpts = Child(settings.gameObject, "resoOpts").AddComponent<CanvasGroup>();
		for (int i = 0; i < 12; i++)
			Add(Child(settings.resoOpts.gameObject, "Resolution" + i), typeof(UIResolutionItem), false);
		UISplashScreen splash = Add<UISplashScreen>(Child(root, "SplashScreen"));
		Set(transitioner, "m_currentScreen", splash);

		Add<CinematicLetterbox>(Child(root, "Letterbox"));
		GameObject popups = Child(root, "Popups");
		Add<PopupManager>(popups);
		foreach (Type t in typeof(UIPopup).Assembly.GetTypes())
			if (typeof(UIPopup).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(UIPopup))
				Add(Child(popups, t.Name, false), t);
		return ui;
	}

	// Every other manager, each on its own object: the singletons and what has scene values.
	static void Managers(GameObject managers)
	{
		List<string> names = new List<string>();
		foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", "Scene"), "*.json"))
			names.Add(Path.GetFileNameWithoutExtension(file));
		foreach (Type type in typeof(Game).Assembly.GetTypes())
			if (!type.IsAbstract && !type.IsGenericType && typeof(Component).IsAssignableFrom(type) && !s_main.ContainsKey(type) && UnityEngine.Object.FindObjectOfType(type) == null
				&& (names.Contains(type.Name) || IsSingleton(type)))
				Add(Child(managers, type.Name), type);
	}

	static void Containers(Component populator, string field, int count)
	{
		List<Transform> containers = new List<Transform>();
		for (int i = 0; i < count; i++)
			containers.Add(Child(populator.gameObject, "Container" + i).transform);
		Set(populator, field, containers);
	}

	static bool IsSingleton(Type type)
	{
		return type.BaseType.IsGenericType && type.BaseType.GetGenericTypeDefinition() == typeof(MelriLor.Core.Singleton<>);
	}

	static GameObject Root(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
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

	static Component Add(GameObject go, Type type, bool main = true)
	{
		Component c = go.AddComponent(type);
		TextAsset values = Resources.Load<TextAsset>("Scene/" + type.Name);
		if (values != null)
			JsonUtility.FromJsonOverwrite(values.text, c);
		s_built.Add(c);
		if (main && !s_main.ContainsKey(type))
			s_main[type] = c;
		if (IsSingleton(type))  // found by Singleton<T>.Instance before it is active, as Unity finds a scene object before its Awake
			typeof(MelriLor.Core.Singleton<>).MakeGenericType(type).GetField("s_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, c);
		return c;
	}

	static void Set(object target, string field, object value)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, Fields);
			if (f != null)
			{
				f.SetValue(target, value);
				return;
			}
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}

	static void Finish()
	{
		for (int i = 0; i < s_built.Count; i++)
		{
			Parts(s_built[i]);
			Placeholders.Fill(s_built[i]);
			Siblings(s_built[i]);
			WireHandlers(s_built[i]);
		}
	}

	// What the code fetches from its own object, or from a field's object, was on that object in the scene.
	static void Siblings(Component c)
	{
		foreach (KeyValuePair<FieldInfo, Type> fetched in Placeholders.Of(c.GetType()).Fetched)
		{
			Type wanted = fetched.Value;
			object owner = fetched.Key == null ? c : fetched.Key.DeclaringType.IsInstanceOfType(c) ? fetched.Key.GetValue(c) : null;
			GameObject go = owner is GameObject ? (GameObject)owner : owner is Component && (Component)owner != null ? ((Component)owner).gameObject : null;
			if (go == null || wanted.IsAbstract || wanted.IsInterface || !typeof(Component).IsAssignableFrom(wanted) || go.GetComponent(wanted) != null)
				continue;
			if (!Placeholders.IsEngine(wanted))
				Add(go, wanted);
			else
			{
				Component made = go.AddComponent(wanted);
				Placeholders.Art(made);
				if (made is Animator)
					((Animator)made).runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/" + c.GetType().Name);
			}
		}
	}

	// The game's own components a field refers to: one on the object or above it, else the scene's main one of
	// that type (a screen, a popup, a manager), else a part of its own on a child.
	static void Parts(Component c)
	{
		for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(Fields))
			{
				Type type = f.FieldType;
				if (Placeholders.IsEngine(type) || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract
					|| !Placeholders.IsSerialised(f) || (Component)f.GetValue(c) != null)
					continue;
				Component found = null, main;
				for (Transform up = c.transform; up != null && found == null; up = up.parent)
					found = up.GetComponent(type);
				if (found == null && s_main.TryGetValue(type, out main))
					found = main;
				f.SetValue(c, found != null ? found : Add(Child(c.gameObject, f.Name.Replace("m_", "")), type, false));
			}
	}

	static readonly string[] s_messages = { "Awake", "Start", "Update", "LateUpdate", "FixedUpdate", "OnEnable", "OnDisable", "OnDestroy", "Reset", "OnValidate", "OnGUI", "OnApplicationPause", "OnApplicationFocus", "OnApplicationQuit" };

	// A button (a toggle for a bool) for each inspector handler of the interface: a public `_Name` method, or one with
	// no caller in the game's code; the component's own button field named like it, else a new one.
	static void WireHandlers(Component c)
	{
		if (!(c is UIScreen) && !c.transform.root.CompareTag("UIRoot"))
			return;
		foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
		{
			ParameterInfo[] ps = m.GetParameters();
			Type arg = ps.Length == 1 ? ps[0].ParameterType : null;
			if (m.ReturnType != typeof(void) || m.IsSpecialName || ps.Length > 1 || Placeholders.IsEngine(m.DeclaringType) || m.DeclaringType == typeof(object)
				|| arg != null && arg != typeof(bool) && arg != typeof(string) && arg != typeof(int)
				|| !m.Name.StartsWith("_") && (Placeholders.IsCalled(m) || Array.IndexOf(s_messages, m.Name) >= 0 || Placeholders.IsEngine(m.GetBaseDefinition().DeclaringType) || IsInterface(m)))
				continue;
			PersistentCall.Wire(arg == typeof(bool) ? Child(c.gameObject, m.Name).AddComponent<Toggle>() : (Selectable)ButtonFor(c, m), c, m);
		}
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
				if (go != null && name.Length > 2 && m.Name.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0 && go.GetComponent<PersistentCall>() == null)
					return go.GetComponent<Button>() ?? go.AddComponent<Button>();
			}
		return Child(c.gameObject, m.Name).AddComponent<Button>();
	}
}
