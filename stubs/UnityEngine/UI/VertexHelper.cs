// Stand-in for UnityEngine.UI.VertexHelper: a UI mesh as vertices and triangle indices.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class VertexHelper
	{
		readonly List<UIVertex> m_vertices = new List<UIVertex>();
		readonly List<int> m_indices = new List<int>();

		public void Clear()
		{
			m_vertices.Clear();
			m_indices.Clear();
		}

		// Three vertices per triangle.
		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			foreach (int i in m_indices)
				stream.Add(m_vertices[i]);
		}

		public void AddUIVertexTriangleStream(List<UIVertex> verts)
		{
			int start = m_vertices.Count;
			m_vertices.AddRange(verts);
			for (int i = 0; i < verts.Count; i++)
				m_indices.Add(start + i);
		}
	}
}
