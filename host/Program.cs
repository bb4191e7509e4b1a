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
	const string Usage = "commands: tap <Component>.<Method> [arg] | press <action> | hold <action> <seconds> | axis <axis> <value> | key <KeyCode> | wait <seconds> | screen | quit";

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
			string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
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

	static bool Command(string[] w)
	{
		switch (w[0] + "/" + w.Length)
		{
			case "tap/2":
			case "tap/3":
				Tap(w[1], w.Length > 2 ? w[2] : null);
				PlayerLoop.Step();
				break;
			case "key/2":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
				PlayerLoop.Step();
				break;
			case "wait/2":
				PlayerLoop.Run(Number(w[1]));
				break;
			case "screen/1":
				Screen();
				break;
			case "quit/1":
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
		KeyValueStorage.Flush();
		PlayerPrefs.Save();
		Console.WriteLine("Quit.");
	}

	// ---- tap: the active button (or toggle) whose click calls <Component>.<Method> ----

	static void Tap(string handler, string arg)
	{
		int dot = handler.LastIndexOf('.');
		if (dot <= 0)
		{
			Console.WriteLine("Error: tap wants <Component>.<Method>");
			return;
		}
		string type = handler.Substring(0, dot), method = handler.Substring(dot + 1);
		List<Selectable> found = new List<Selectable>();
		SceneBuilder.PersistentCall call = null;
		foreach (Selectable s in Object.FindObjectsOfType<Selectable>())
		{
			UnityEventBase e = s is Button ? ((Button)s).onClick : s is Toggle ? (UnityEventBase)((Toggle)s).onValueChanged : null;
			for (int i = 0; e != null && s.IsInteractable() && i < e.GetPersistentEventCount(); i++)
			{
				Object target = e.GetPersistentTarget(i);
				string name = e.GetPersistentMethodName(i);
				SceneBuilder.PersistentCall pc = target as SceneBuilder.PersistentCall;
				if (pc != null)
				{
					target = pc.Target;
					name = pc.Method.Name;
				}
				if (target is Component && IsA(target.GetType(), type) && (name == method || Calls(target.GetType(), name, method)))
				{
					found.Add(s);
					if (pc != null)
						call = pc;
					break;
				}
			}
		}
		Selectable chosen = Choose(found, call == null ? arg : null);
		if (chosen == null)
		{
			Console.WriteLine("Error: no active button calls " + handler + (found.Count > 1 ? " (" + found.Count + " do; say which: an index or a text)" : ""));
			return;
		}
		if (call != null)
			chosen.GetComponent<SceneBuilder.PersistentCall>().Argument = arg;
		ExecuteEvents.Execute<IPointerClickHandler>(chosen.gameObject, new PointerEventData(EventSystem.current), (h, d) => h.OnPointerClick((PointerEventData)d));
	}

	static Selectable Choose(List<Selectable> found, string arg)
	{
		if (arg == null)
			return found.Count == 1 ? found[0] : null;
		int index;
		if (int.TryParse(arg, out index))
			return index >= 0 && index < found.Count ? found[index] : null;
		foreach (Selectable s in found)
			for (Transform t = s.transform; t != null; t = t.parent)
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

	// A listener written as a lambda: does its body call the handler?
	static bool Calls(Type type, string lambda, string method)
	{
		if (!lambda.StartsWith("<"))
			return false;
		MethodInfo m = type.GetMethod(lambda, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
		byte[] il = m == null || m.GetMethodBody() == null ? null : m.GetMethodBody().GetILAsByteArray();
		for (int i = 0; il != null && i + 4 < il.Length; i++)
			if (il[i] == 0x28 || il[i] == 0x6F)
			{
				try
				{
					if (m.Module.ResolveMethod(BitConverter.ToInt32(il, i + 1)).Name == method)
						return true;
				}
				catch (ArgumentException) { }
			}
		return false;
	}

	// ---- screen: the flow state, the screen and popups, and the texts they show ----

	static void Screen()
	{
		foreach (Animator animator in Object.FindObjectsOfType<Animator>())
			if (animator.CompareTag("UIRoot") || animator.name == "UIRoot")
				Console.WriteLine("UI flow: " + States(animator));
		foreach (string text in Texts(null))
			Console.WriteLine("  " + text);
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

	// The texts shown under an object (null: the whole scene), as "path: text".
	static List<string> Texts(GameObject under)
	{
		List<string> texts = new List<string>();
		Component[] found = under == null ? (Component[])Object.FindObjectsOfType<Text>() : under.GetComponentsInChildren<Text>();
		foreach (Component c in found)
			if (!string.IsNullOrEmpty(((Text)c).text))
				texts.Add(PathOf(c.transform) + ": " + ((Text)c).text);
		return texts;
	}

	static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}
}
