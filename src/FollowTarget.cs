using UnityEngine;

/// <summary>
/// Keeps this object at its target's position plus an offset.
/// </summary>
public class FollowTarget : MonoBehaviour
{
    [SerializeField]
    private Transform m_target;

    [SerializeField]
    private Vector3 m_positionOffset;

    public Transform Target
    {
        set { m_target = value; }
    }

    public Vector3 PositionOffset
    {
        get { return m_positionOffset; }
        set { m_positionOffset = value; }
    }

    private void LateUpdate()
    {
        if (m_target != null)
        {
            transform.position = m_target.position + m_positionOffset;
        }
    }
}
