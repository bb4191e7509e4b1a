// Stand-in for UnityEngine.Material: a shader and property values kept by name.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
		readonly Dictionary<string, Vector4> m_vectors = new Dictionary<string, Vector4>();
		readonly Dictionary<string, Matrix4x4> m_matrices = new Dictionary<string, Matrix4x4>();
		readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();
		readonly HashSet<string> m_keywords = new HashSet<string>();

		public Shader shader { get; set; }

		Material() : this((Shader)null) { }

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "";
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			m_floats = new Dictionary<string, float>(source.m_floats);
			m_vectors = new Dictionary<string, Vector4>(source.m_vectors);
			m_matrices = new Dictionary<string, Matrix4x4>(source.m_matrices);
			m_textures = new Dictionary<string, Texture>(source.m_textures);
			m_offsets = new Dictionary<string, Vector2>(source.m_offsets);
			m_keywords = new HashSet<string>(source.m_keywords);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public bool HasProperty(string propertyName)
		{
			return m_floats.ContainsKey(propertyName) || m_vectors.ContainsKey(propertyName)
				|| m_matrices.ContainsKey(propertyName) || m_textures.ContainsKey(propertyName);
		}

		public void SetFloat(string propertyName, float value) { m_floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float v; return m_floats.TryGetValue(propertyName, out v) ? v : 0f; }
		public void SetInt(string propertyName, int value) { SetFloat(propertyName, value); }
		public int GetInt(string propertyName) { return (int)GetFloat(propertyName); }
		public void SetVector(string propertyName, Vector4 value) { m_vectors[propertyName] = value; }
		public Vector4 GetVector(string propertyName) { Vector4 v; return m_vectors.TryGetValue(propertyName, out v) ? v : Vector4.zero; }
		public void SetColor(string propertyName, Color value) { SetVector(propertyName, value); }
		public Color GetColor(string propertyName) { Vector4 v; return m_vectors.TryGetValue(propertyName, out v) ? (Color)v : Color.white; }
		public void SetMatrix(string propertyName, Matrix4x4 value) { m_matrices[propertyName] = value; }
		public Matrix4x4 GetMatrix(string propertyName) { Matrix4x4 v; return m_matrices.TryGetValue(propertyName, out v) ? v : Matrix4x4.identity; }
		public void SetTexture(string propertyName, Texture value) { m_textures[propertyName] = value; }
		public Texture GetTexture(string propertyName) { Texture v; return m_textures.TryGetValue(propertyName, out v) ? v : null; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { m_offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return m_offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }

		public void EnableKeyword(string keyword) { m_keywords.Add(keyword); }
		public void DisableKeyword(string keyword) { m_keywords.Remove(keyword); }
		public bool IsKeywordEnabled(string keyword) { return m_keywords.Contains(keyword); }
	}
}
