// Stand-in for UnityEngine.Resources: assets under <app folder>/Resources/ (the csproj copies src/Resources there).
// <path>.json with a top-level "m_Script" is an asset of that class filled as JsonUtility does (a ScriptableObject,
// a RuntimeAnimatorController, ...), or a prefab when "m_Script" is "GameObject":
//   {"m_Script":"GameObject", "name":"X", "tag":"Untagged", "layer":0, "active":true,
//    "components":[{"m_Script":"<Component>", <serialised fields>}], "children":[<same shape>]}
// A .json without "m_Script", and .txt/.tsv/.csv/.bytes files, are TextAssets. Missing art asked for by type
// (Sprite, Texture, Material, AudioClip, ...) loads as a blank placeholder named after the path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] s_extensions = { ".json", ".txt", ".tsv", ".bytes", ".csv" };
		static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance;
			if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject prefab = Load(path, typeof(GameObject)) as GameObject;
				return prefab != null ? prefab.GetComponent(type) : null;
			}
			Object asset = LoadAsset(path, type == typeof(TextAsset));
			if (asset != null && type.IsInstanceOfType(asset))
				return asset;
			if (asset == null && IsArt(type))
				return Placeholder(path, type);
			return null;
		}

		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			return new ResourceRequest { asset = Load(path, type), isDone = true };
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }

		internal static void ClearCache() { s_cache.Clear(); }

		static bool IsArt(Type t)
		{
			return typeof(Object).IsAssignableFrom(t) && t != typeof(Object) && !t.IsAbstract
				&& !typeof(ScriptableObject).IsAssignableFrom(t) && !typeof(TextAsset).IsAssignableFrom(t)
				&& !typeof(RuntimeAnimatorController).IsAssignableFrom(t) && t != typeof(GameObject);
		}

		static string AssetName(string path)
		{
			int slash = path.LastIndexOf('/');
			return slash < 0 ? path : path.Substring(slash + 1);
		}

		static Object Placeholder(string path, Type type)
		{
			string key = path + "|" + type.FullName;
			Object asset;
			if (!s_cache.TryGetValue(key, out asset))
			{
				asset = (Object)SerializedData.CreateInstance(type);
				asset.name = AssetName(path);
				asset.m_resourcePath = path;
				s_cache[key] = asset;
			}
			return asset;
		}

		static Object LoadAsset(string path, bool asText)
		{
			string key = asText ? path + "|TextAsset" : path;
			Object asset;
			if (s_cache.TryGetValue(key, out asset))
				return asset;
			foreach (string extension in s_extensions)
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
				if (!File.Exists(file))
					continue;
				byte[] bytes = File.ReadAllBytes(file);
				if (extension == ".json" && !asText)
					asset = ReadJsonAsset(bytes, path);
				if (asset == null)
					asset = new TextAsset(bytes);
				asset.name = asset is GameObject ? asset.name : AssetName(path);
				asset.m_resourcePath = path;
				s_cache[key] = asset;
				return asset;
			}
			return null;
		}

		static Object ReadJsonAsset(byte[] bytes, string path)
		{
			using (JsonDocument doc = JsonDocument.Parse(bytes, JsonUtility.Options))
			{
				JsonElement root = doc.RootElement, script;
				if (root.ValueKind != JsonValueKind.Object || !root.TryGetProperty("m_Script", out script))
					return null;
				string scriptName = script.GetString();
				SerializedData.ReadContext ctx = new SerializedData.ReadContext();
				Object asset;
				if (scriptName == "GameObject")
				{
					GameObject prefab = BuildPrefab(root, null, AssetName(path), ctx);
					ctx.PrefabRoot = prefab;
					FillPrefab(prefab, root, ctx);
					asset = prefab;
				}
				else
				{
					Type type = SerializedData.FindType(scriptName);
					if (type == null || type.IsAbstract || !typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type))
					{
						Debug.LogError("Resources: '" + path + "' names an unknown asset class '" + scriptName + "'");
						return null;
					}
					asset = (Object)SerializedData.CreateInstance(type);
					asset.name = AssetName(path);
					asset.m_resourcePath = path;
					s_cache[path] = asset;  // an asset may refer back to itself
					SerializedData.Fill(asset, root, ctx);
					if (asset is ScriptableObject)
						((ScriptableObject)asset).Activate();
				}
				foreach (Action fixup in ctx.Fixups)
					fixup();
				return asset;
			}
		}

		// A prefab template: outside the scene, inactive, no messages; its components are filled once the whole tree exists.
		static GameObject BuildPrefab(JsonElement json, Transform parent, string defaultName, SerializedData.ReadContext ctx)
		{
			JsonElement value;
			GameObject go = new GameObject(json.TryGetProperty("name", out value) ? value.GetString() : defaultName, true);
			if (json.TryGetProperty("tag", out value))
				go.tag = value.GetString();
			if (json.TryGetProperty("layer", out value))
				go.layer = value.GetInt32();
			if (json.TryGetProperty("active", out value))
				go.m_activeSelf = value.GetBoolean();
			if (parent != null)
			{
				go.transform.m_parent = parent;
				parent.m_children.Add(go.transform);
			}
			if (json.TryGetProperty("components", out value))
			{
				HashSet<Component> listed = new HashSet<Component>();
				foreach (JsonElement c in value.EnumerateArray())
				{
					JsonElement script;
					Type type = c.TryGetProperty("m_Script", out script) ? SerializedData.FindType(script.GetString()) : null;
					if (type == null || !typeof(Component).IsAssignableFrom(type))
					{
						Debug.LogError("Prefab '" + go.name + "': unknown component '" + script + "'");
						continue;
					}
					Component component = go.m_components.Find(x => x.GetType() == type && !listed.Contains(x)) ?? go.CreateComponent(type);
					if (component != null)
						listed.Add(component);
				}
			}
			if (json.TryGetProperty("children", out value))
				foreach (JsonElement child in value.EnumerateArray())
					BuildPrefab(child, go.transform, "GameObject", ctx);
			return go;
		}

		static void FillPrefab(GameObject go, JsonElement json, SerializedData.ReadContext ctx)
		{
			JsonElement value;
			if (json.TryGetProperty("components", out value))
			{
				HashSet<Component> filled = new HashSet<Component>();
				foreach (JsonElement c in value.EnumerateArray())
				{
					JsonElement script;
					Type type = c.TryGetProperty("m_Script", out script) ? SerializedData.FindType(script.GetString()) : null;
					Component component = type == null ? null : go.m_components.Find(x => type.IsInstanceOfType(x) && !filled.Contains(x));
					if (component == null)
						continue;
					filled.Add(component);
					SerializedData.Fill(component, c, ctx);
				}
			}
			if (json.TryGetProperty("children", out value))
			{
				int i = 0;
				foreach (JsonElement child in value.EnumerateArray())
					FillPrefab(go.transform.GetChild(i++).gameObject, child, ctx);
			}
		}
	}
}
