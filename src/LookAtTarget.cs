using UnityEngine;

/// <summary>
/// Turns this object to face a point offset from its target.
/// </summary>
public class LookAtTarget : MonoBehaviour
{
    private Transform m_target;
    private Vector3 m_offset;

    public Transform Target
    {
        set { m_target = value; }
    }

    public Vector3 Offset
    {
        get { return m_offset; }
        set { m_offset = value; }
    }

    private void LateUpdate()
    {
        if (m_target == null)
        {
            return;
        }

        Vector3 direction = m_target.position + m_offset - transform.position;
        if (direction.sqrMagnitude > 0.0001f)
        {
            transform.rotation = Quaternion.LookRotation(direction);
        }
    }
}
