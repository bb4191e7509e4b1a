// Stand-in for UnityEngine.Shader: named blank shaders, global keywords and values.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
		static readonly HashSet<string> s_keywords = new HashSet<string>();
		static readonly Dictionary<string, Vector4> s_vectors = new Dictionary<string, Vector4>();

		static Shader()
		{
			PlayerLoop.Resetting += () => { s_keywords.Clear(); s_vectors.Clear(); };
		}

		public int maximumLOD { get; set; } = -1;

		public static Shader Find(string name)
		{
			Shader shader;
			if (!s_shaders.TryGetValue(name, out shader) || !shader)
			{
				shader = new Shader { name = name };
				s_shaders[name] = shader;
			}
			return shader;
		}

		public static void EnableKeyword(string keyword) { s_keywords.Add(keyword); }
		public static void DisableKeyword(string keyword) { s_keywords.Remove(keyword); }
		public static bool IsKeywordEnabled(string keyword) { return s_keywords.Contains(keyword); }

		public static void SetGlobalVector(string propertyName, Vector4 value) { s_vectors[propertyName] = value; }
		public static Vector4 GetGlobalVector(string propertyName) { Vector4 v; return s_vectors.TryGetValue(propertyName, out v) ? v : Vector4.zero; }
	}
}
