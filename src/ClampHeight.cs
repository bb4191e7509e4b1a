/*
 * After each frame's movement, pins this object's world Y to m_depth and leaves X and Z untouched.
 */
using UnityEngine;

public class ClampHeight : MonoBehaviour
{
    public float m_depth;
    private Transform m_transform;

    void Start()
    {
        m_transform = transform;
    }

	void LateUpdate ()
	{
        Vector3 pos = m_transform.position;
        pos.y = m_depth;
        m_transform.position = pos;
	}
}
