// Stand-in for UnityEngine.LineRenderer: keeps its points; draws nothing.
namespace UnityEngine
{
	public class LineRenderer : Renderer
	{
		[SerializeField] bool m_UseWorldSpace = true;
		[SerializeField] Vector3[] m_Positions = new Vector3[0];

		public bool useWorldSpace { get { return m_UseWorldSpace; } set { m_UseWorldSpace = value; } }

		public void SetVertexCount(int count) { System.Array.Resize(ref m_Positions, count); }

		// As Unity: sets as many points as the vertex count holds.
		public void SetPositions(Vector3[] positions) { System.Array.Copy(positions, m_Positions, Mathf.Min(positions.Length, m_Positions.Length)); }

		public Vector3 GetPosition(int index) { return m_Positions[index]; }
	}
}
