/*
 * Holds references to a follow target, a cannon and a sky object, and resets this object to the
 * world origin with the sky at a fixed local offset.
 */
using UnityEngine;

public class RelativeOrigin : MonoBehaviour
{
    [SerializeField]
    private FollowTarget m_follow;

    [SerializeField]
    private IonCannon m_cannon;

    [SerializeField]
    private GameObject m_sky;

    public FollowTarget FollowTarget
    {
        get { return m_follow; }
        set { m_follow = value; }
    }

    public IonCannon IonCannon
    {
        get { return m_cannon; }
    }

    public GameObject Sky
    {
        get { return m_sky; }
    }

    public void Reset()
    {
        transform.position = Vector3.zero;
        SetDefaultSkyOffset();
    }

    public void SetDefaultSkyOffset()
    {
        m_sky.transform.localPosition = new Vector3(0.0f, -30.0f, 0.0f);
        m_sky.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
    }

    public void SetDeathSkyOffset(Quaternion rotation)
    {
        // Both sky methods use the same local offset; only the rotation differs.
        m_sky.transform.localPosition = new Vector3(0.0f, -30.0f, 0.0f);

        Vector3 euler = rotation.eulerAngles;

        // Keeps only the yaw of the given rotation, so the sky turns to match the heading but
        // stays level.
        euler.x = 0f;
        euler.z = 0f;

        m_sky.transform.localRotation = Quaternion.Euler(euler);
    }
}
