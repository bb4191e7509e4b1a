using UnityEngine;

/// <summary>
/// One jagged bolt of the boost-charge lightning, from this object to its end point, redrawn at random while active.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class LightningLineEffect : MonoBehaviour
{
    [SerializeField]
    private Vector3 m_endPoint = new Vector3(0f, 0f, -10f);

    [SerializeField]
    private int m_segments = 8;

    [SerializeField]
    private float m_jitter = 1.5f;

    [SerializeField]
    private float m_redrawInterval = 0.05f;

    private Vector3[] m_points;
    private LineRenderer m_line;
    private float m_redrawTimer;

    public void Initialise()
    {
        m_points = new Vector3[Mathf.Max(m_segments, 1) + 1];
        m_line = GetComponent<LineRenderer>();
        m_line.useWorldSpace = false;
        m_line.SetVertexCount(m_points.Length);
        Redraw();
    }

    private void Update()
    {
        if (m_points == null)
        {
            return;
        }

        m_redrawTimer -= Time.deltaTime;
        if (m_redrawTimer <= 0f)
        {
            Redraw();
        }
    }

    // Local points along the bolt, the inner ones pushed sideways at random; the ends stay fixed.
    private void Redraw()
    {
        m_redrawTimer = m_redrawInterval;
        int last = m_points.Length - 1;
        for (int i = 0; i <= last; ++i)
        {
            Vector3 point = Vector3.Lerp(Vector3.zero, m_endPoint, (float)i / last);
            if (i > 0 && i < last)
            {
                point += new Vector3(Random.Range(-m_jitter, m_jitter), Random.Range(-m_jitter, m_jitter), 0f);
            }
            m_points[i] = point;
        }
        m_line.SetPositions(m_points);
    }
}
