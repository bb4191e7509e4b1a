/*
 * Slants a UI graphic in its mesh by moving one edge's vertices sideways. Each quad of six stream
 * vertices has three of them shifted along x by m_slant: indices 1, 2 and 3 by default, or 0, 4
 * and 5 when slanting from the bottom. The setters store the new values and call OnEnable to
 * rebuild the mesh.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// This is a CPU-side slant effect that allows for runtime slant.
/// </summary>
[AddComponentMenu("UI/Effects/Slant")]
public class UISlant : BaseMeshEffect
{
    [SerializeField]
    private bool m_slantFromBottom;
    [SerializeField]
    private float m_slant = 3f;

    public float GetSlant()
    {
        return m_slant;
    }

    public void SetSlant(float new_slant, bool from_bottom)
    {
        m_slant = new_slant;
        m_slantFromBottom = from_bottom;
        // The base OnEnable marks the graphic's vertices dirty, so ModifyMesh runs again with the
        // new slant.
        OnEnable();
    }

    public void SetSlant(float new_slant)
    {
        m_slant = new_slant;
        OnEnable();
    }

    public override void ModifyMesh(VertexHelper vertexHelper)
    {
        if (!IsActive())
            return;

        List<UIVertex> vertexList = new List<UIVertex>(4);
        vertexHelper.GetUIVertexStream(vertexList);

        // The stream is read as quads of six vertices. For the quad at i = 6 with the default
        // side, vertices 7, 8 and 9 move, each by 3 units when m_slant is 3.
        for (int i = 0; i < vertexList.Count; i += 6)
        {
            int index_a = i + (m_slantFromBottom ? 0 : 1);
            int index_b = i + (m_slantFromBottom ? 4 : 2);
            int index_c = i + (m_slantFromBottom ? 5 : 3);

            var a = vertexList[index_a];
            a.position.x += m_slant;
            vertexList[index_a] = a;

            var b = vertexList[index_b];
            b.position.x += m_slant;
            vertexList[index_b] = b;

            var c = vertexList[index_c];
            c.position.x += m_slant;
            vertexList[index_c] = c;
        }

        vertexHelper.Clear();
        vertexHelper.AddUIVertexTriangleStream(vertexList);
    }
}
