/*
 * Colours a UI graphic's mesh with a vertical gradient. ModifyMesh finds the lowest and highest
 * vertex y, then blends each vertex colour from the bottom colour to the top colour by its
 * relative height, replacing the existing vertex colours. Meshes with fewer than six stream
 * vertices are left unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Gradient")]
public class UIGradient : BaseMeshEffect
{
    [SerializeField]
    private Color m_topColor = Color.white;
    [SerializeField]
    private Color m_bottomColor = Color.black;

    public Color Top { get { return m_topColor; } set { m_topColor = value; } }
    public Color Bottom { get { return m_bottomColor; } set { m_bottomColor = value; } }

    protected override void OnDidApplyAnimationProperties()
    {
        // Animated property changes do not rebuild the mesh on their own. Marking the graphic
        // dirty makes ModifyMesh run again with the new colours.
        graphic.SetAllDirty();
        base.OnDidApplyAnimationProperties();
    }

    public override void ModifyMesh(VertexHelper vertexHelper)
    {
        var vertices = new List<UIVertex>();
        vertexHelper.GetUIVertexStream(vertices);

        int nCount = vertices.Count;
        // Six vertices is one quad, drawn as two triangles in the stream.
        if (nCount < 6)
        {
            return;
        }
        float bottomY = vertices[0].position.y;
        float topY = vertices[0].position.y;

        for (int i = 1; i < nCount; i++)
        {
            float y = vertices[i].position.y;
            if (y > topY)
            {
                topY = y;
            }
            else if (y < bottomY)
            {
                bottomY = y;
            }
        }

        float uiElementHeight = topY - bottomY;

        for (int i = nCount- 1; i >= 0; i--)
        {
            UIVertex uiVertex = vertices[i];
            // With the bottom at 0 and the top at 100, a vertex at y 25 gets a colour a quarter of
            // the way from the bottom colour to the top colour.
            uiVertex.color = Color.Lerp(m_bottomColor, m_topColor, (uiVertex.position.y - bottomY) / uiElementHeight);
            vertices[i] = uiVertex;
        }

        vertexHelper.Clear();
        vertexHelper.AddUIVertexTriangleStream(vertices);
    }
}
