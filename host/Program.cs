// The start: plays the Unity player's part. Builds the scene, runs the player loop and takes the user's commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;
using MelriLor.Core;
using MelriLor.Core.Storage;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
	const string Usage = "commands: tap <Component>.<Method> [arg] | press <action> | hold <action> <seconds> | axis <axis> <value> | key <KeyCode> | type <Component> [text] | wait <seconds> | screen | quit";

	public static int Main(string[] args)
	{
		string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".shiprunner");
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--platform" && i + 1 < args.Length)
				Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[++i]);
			else if (args[i] == "--offline")
				NetworkState.SetState(NetworkState.Status.Offline);
			else if (args[i] == "--data" && i + 1 < args.Length)
				data = Path.GetFullPath(args[++i]);
			else
			{
				Console.Error.WriteLine("usage: Host [--platform <RuntimePlatform>] [--offline] [--data <folder>]");
				return 2;
			}
		}
		Application.persistentDataPath = data;
		Console.WriteLine("Platform " + Application.platform + (NetworkState.IsOnline ? ", online" : ", offline") + ", data folder " + data);

		SceneBuilder.Build();
		PlayerLoop.Step();

		string line;
		while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = Array.ConvertAll(System.Linq.Enumerable.ToArray(System.Text.RegularExpressions.Regex.Matches(line.Trim(), "\"[^\"]*\"|\\S+")), m => m.Value.Trim('"'));
			if (words.Length == 0 || words[0].StartsWith("#"))
				continue;
			Console.WriteLine("> " + line.Trim());
			try
			{
				if (!Command(words))
					break;
			}
			catch (Exception e)
			{
				Console.WriteLine("Error: " + (e is TargetInvocationException ? e.InnerException : e));
			}
		}
		Quit();
		return 0;
	}

	// An action or axis name may hold spaces ("Move Horizontal"): it is everything between the command and its number.
	static bool Command(string[] w)
	{
		Rewired.Player player = Rewired.ReInput.players.GetPlayer(0);
		string all = string.Join(" ", w, 1, w.Length - 1), name = w.Length > 2 ? string.Join(" ", w, 1, w.Length - 2) : null;
		switch (w[0] + (w.Length == 1 ? "" : name == null ? " 1" : " 2+"))
		{
			case "tap 1":
			case "tap 2+":
				Tap(w[1], w.Length > 2 ? string.Join(" ", w, 2, w.Length - 2) : null);
				PlayerLoop.Step();
				break;
			case "type 1":
			case "type 2+":
				TypeInto(w[1], w.Length > 2 ? string.Join(" ", w, 2, w.Length - 2) : "");
				PlayerLoop.Step();
				break;
			case "press 1":
			case "press 2+":
				player.PressButton(all);
				PlayerLoop.Step();
				break;
			case "hold 2+":
				player.SetButton(name, true);
				PlayerLoop.Run(Number(w[w.Length - 1]));
				player.SetButton(name, false);
				break;
			case "axis 2+":
				player.SetAxis(name, Number(w[w.Length - 1]));
				PlayerLoop.Step();
				break;
			case "key 1":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
				PlayerLoop.Step();
				break;
			case "wait 1":
				PlayerLoop.Run(Number(w[1]));
				break;
			case "screen":
				Screen();
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine(Usage);
				break;
		}
		return true;
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// Saved as the game saves it when it goes away.
	static void Quit()
	{
		PlayerLoop.Pause(true);
		Profile.PlayerProfile.Save();
		KeyValueStorage.Flush();
		PlayerPrefs.Save();
		Console.WriteLine("Quit.");
	}

	// ---- tap: the active button (or toggle) whose click calls <Component>.<Method> ----

	struct Handler
	{
		public Component Target;
		public string Method;
		public UIScene.PersistentCall Call;
		public bool Public;
	}

	static void Tap(string handler, string arg)
	{
		int dot = handler.LastIndexOf('.');
		string type = dot > 0 ? handler.Substring(0, dot) : "", method = handler.Substring(dot + 1);
		List<Selectable> found = new List<Selectable>();
		bool takesArg = false;
		foreach (Selectable s in Object.FindObjectsOfType<Selectable>())
			foreach (Handler h in Handlers(s))
				if (h.Method == method && IsA(h.Target.GetType(), type))
				{
					found.Add(s);
					takesArg = h.Call != null && h.Call.Method.GetParameters().Length == 1 && !(s is Toggle);
					break;
				}
		Selectable chosen = takesArg ? found[found.Count - 1] : Choose(found, arg);  // the one found last, which takes the argument
		if (chosen == null)
		{
			Console.WriteLine("Error: no active button calls " + handler + (found.Count > 1 ? " (" + found.Count + " do: say which, by index or by a text it shows)" : ""));
			return;
		}
		if (takesArg && arg == null)
		{
			Console.WriteLine("Error: " + handler + " takes an argument: tap " + handler + " <" + chosen.GetComponent<UIScene.PersistentCall>().Method.GetParameters()[0].Name + ">");
			return;
		}
		if (takesArg)
			chosen.GetComponent<UIScene.PersistentCall>().Argument = arg;
		ExecuteEvents.Execute<IPointerClickHandler>(chosen.gameObject, new PointerEventData(EventSystem.current), (h, d) => h.OnPointerClick((PointerEventData)d));
	}

	// ---- type: the text of the active input field under a component, typed in as a whole and the edit ended ----

	static void TypeInto(string type, string text)
	{
		foreach (InputField field in Object.FindObjectsOfType<InputField>())
			for (Transform t = field.transform; t != null; t = t.parent)
				foreach (MonoBehaviour b in t.GetComponents<MonoBehaviour>())
					if (IsA(b.GetType(), type) && field.IsInteractable())
					{
						field.ActivateInputField();
						field.text = text;
						field.DeactivateInputField();
						return;
					}
		Console.WriteLine("Error: no active input field under " + type);
	}

	// What an interactable button's listeners call; a listener written as a lambda calls the game's methods in its body.
	static List<Handler> Handlers(Selectable s)
	{
		List<Handler> handlers = new List<Handler>();
		UnityEventBase e = s is Button ? ((Button)s).onClick : s is Toggle ? (UnityEventBase)((Toggle)s).onValueChanged : null;
		for (int i = 0; e != null && s.IsInteractable() && i < e.GetPersistentEventCount(); i++)
		{
			Component target = e.GetPersistentTarget(i) as Component;
			string name = e.GetPersistentMethodName(i);
			UIScene.PersistentCall call = target as UIScene.PersistentCall;
			if (call != null)
				handlers.Add(new Handler { Target = call.Target, Method = call.Method.Name, Call = call, Public = true });
			else if (target != null && name.StartsWith("<"))
			{
				Placeholders.Uses uses = new Placeholders.Uses();
				Placeholders.Scan(target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), uses);
				foreach (MethodBase called in uses.Calls)
					if (!Placeholders.IsEngine(called.DeclaringType) && !called.IsSpecialName)
						handlers.Add(new Handler { Target = target, Method = called.Name, Public = called.IsPublic });
			}
			else if (target != null && name != "PlayButtonSFX")  // the screens' click sound on every button is no handler
				handlers.Add(new Handler { Target = target, Method = name, Public = target.GetType().GetMethod(name) != null });
		}
		return handlers;
	}

	static Selectable Choose(List<Selectable> found, string arg)
	{
		if (arg == null)
			return found.Count == 1 ? found[0] : null;
		int index;
		if (int.TryParse(arg, out index))
			return index >= 0 && index < found.Count ? found[index] : null;
		foreach (Selectable s in found)
			for (Transform t = s.transform; t != null && !found.Exists(o => o != s && o.transform.IsChildOf(t)); t = t.parent)
				if (t.name.IndexOf(arg, StringComparison.OrdinalIgnoreCase) >= 0 || Texts(t.gameObject).Exists(x => x.IndexOf(arg, StringComparison.OrdinalIgnoreCase) >= 0))
					return s;
		return null;
	}

	static bool IsA(Type t, string name)
	{
		for (; t != null; t = t.BaseType)
			if (t.Name == name)
				return true;
		return false;
	}

	// ---- screen: the flow state, the screen and popups, the texts they show and their buttons ----

	static void Screen()
	{
		Game game = Object.FindObjectOfType<Game>();
		UIController ui = UIController.Instance;
		Console.WriteLine("Game: " + (game != null ? game.State.ToString() : "(none)"));
		if (game != null && game.State == Game.GameState.Run)
		{
			Ghost ghost = Array.Find(Object.FindObjectsOfType<Ghost>(), g => g.enabled && g.gameObject != game.Ship.gameObject);
			Console.WriteLine("Ship: at " + game.Ship.BodyTransform.position + ", velocity " + game.Ship.Velocity + (ghost != null ? "; ghost at " + ghost.transform.position : ""));
		}
		List<string> sounds = new List<string>();
		foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>())
			if (source.isPlaying && source.loop)
				sounds.Add((source.GetComponent<BeatSynchronizer>() != null ? "music " : "") + source.clip.name + (source.mute ? " (muted)" : ""));
		Console.WriteLine("Playing: " + (sounds.Count > 0 ? string.Join(", ", sounds) : "(nothing)"));
		if (ui == null)
			return;
		Console.WriteLine("UI flow: " + States(ui.Animator));
		List<GameObject> shown = new List<GameObject>();
		UIScreen current = ui.Transitioner.CurrentScreen;
		Console.WriteLine("Screen: " + (current != null ? current.GetType().Name : "(none)") + (ui.Transitioner.IsTransitioning ? " (in transition)" : ""));
		if (current != null)
			shown.Add(current.gameObject);
		List<string> popups = new List<string>();
		foreach (UIScreen popup in PopupManager.Instance.GetComponentsInChildren<UIScreen>())
			if (popup.gameObject != PopupManager.Instance.gameObject)
			{
				popups.Add(popup.GetType().Name + (popup == PopupManager.Instance.TopPopUp ? " (top)" : ""));
				shown.Add(popup.gameObject);
			}
		Console.WriteLine("Popups: " + (popups.Count > 0 ? string.Join(", ", popups) : "(none)"));
		foreach (Component part in new Component[] { ui.HUD, ui.Overlay })
			if (part != null && part.gameObject.activeInHierarchy)
				shown.Add(part.gameObject);
		foreach (GameObject go in shown)
		{
			foreach (string text in Texts(go))
				Console.WriteLine("  " + text);
			List<string> taps = new List<string>();
			foreach (Selectable s in go.GetComponentsInChildren<Selectable>())
			{
				List<Handler> handlers = Handlers(s);  // a private listener too, when the button calls no public one
				foreach (Handler h in handlers)
					if ((h.Public || !handlers.Exists(o => o.Public)) && !taps.Contains(h.Target.GetType().Name + "." + h.Method))
						taps.Add(h.Target.GetType().Name + "." + h.Method);
			}
			if (taps.Count > 0)
				Console.WriteLine("  [" + go.name + " buttons] " + string.Join(" ", taps));
		}
	}

	static string States(Animator animator)
	{
		if (animator.runtimeAnimatorController == null)
			return "(no controller)";
		TextAsset data = Resources.Load<TextAsset>("Animators/" + animator.runtimeAnimatorController.name);
		List<string> states = new List<string>();
		using (JsonDocument doc = JsonDocument.Parse(data.text))
		{
			int i = 0;
			foreach (JsonElement layer in doc.RootElement.GetProperty("layers").EnumerateArray())
			{
				AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(i++);
				foreach (JsonElement state in layer.GetProperty("states").EnumerateArray())
					if (info.IsName(state.GetProperty("name").GetString()))
						states.Add(layer.GetProperty("name").GetString() + ": " + state.GetProperty("name").GetString());
			}
		}
		return string.Join(", ", states);
	}

	// The texts shown under an object, as "path: text".
	static List<string> Texts(GameObject under)
	{
		List<string> texts = new List<string>();
		foreach (Text c in under.GetComponentsInChildren<Text>())
			if (!string.IsNullOrEmpty(c.text) && Shown(c))
				texts.Add(PathOf(c.transform, under.transform) + ": " + c.text);
		foreach (TMPro.TextMeshProUGUI c in under.GetComponentsInChildren<TMPro.TextMeshProUGUI>())
			if (!string.IsNullOrEmpty(c.text) && Shown(c))
				texts.Add(PathOf(c.transform, under.transform) + ": " + c.text);
		return texts;
	}

	// Not under a canvas that is switched off.
	static bool Shown(Component c)
	{
		foreach (Canvas canvas in c.GetComponentsInParent<Canvas>(true))
			if (!canvas.enabled)
				return false;
		return true;
	}

	static string PathOf(Transform t, Transform top)
	{
		return t == top || t.parent == null ? t.name : PathOf(t.parent, top) + "/" + t.name;
	}
}
