/*
 * Fades two trail particle systems by the object's local Z roll, brightening one trail as the
 * other dims.
 */
using UnityEngine;

public class ShipParticles : MonoBehaviour
{
    public ParticleSystem leftTrail;
    public ParticleSystem rightTrail;

    private float m_leftMin = -30;
    private float m_leftMax = 30;
    private float m_rightMin = 30;
    private float m_rightMax = -30;

    private void FixedUpdate()
    {
        var angle = transform.localRotation.eulerAngles.z;

        // Maps the 0–360 angle into -180..180, so a -30 to 30 roll interpolates linearly: left
        // alpha 0→1, right alpha 1→0.
        if (angle > 180)
            angle = transform.localRotation.eulerAngles.z - 360;

        var leftPercent = Mathf.Clamp01((angle - m_leftMin) / (m_leftMax - m_leftMin));
        var rightPercent = Mathf.Clamp01((angle - m_rightMin) / (m_rightMax - m_rightMin));

        leftTrail.startColor = new Color(1, 1, 1, leftPercent);
        rightTrail.startColor = new Color(1, 1, 1, rightPercent);
    }
}
