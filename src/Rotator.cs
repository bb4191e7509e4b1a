/*
 * Rotates this object by m_rotationPerSecond scaled by the frame time on each fixed physics step.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    [SerializeField]
    private Vector3 m_rotationPerSecond = Vector3.zero;
    public Vector3 RotationPerSecond
    {
        get
        {
            return m_rotationPerSecond;
        }
        set
        {
            m_rotationPerSecond = value;
        }
    }

    /// <summary>
    /// Unity FixedUpdate
    /// </summary>
    void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so the rotation stays per
        // second.
        transform.Rotate(m_rotationPerSecond * Time.deltaTime);
    }
}
