/*
 * Camera shake that keeps rotating toward randomly chosen small rotations, picking a new one each
 * time the current target is reached. The size of each pick shrinks as the magnitude decays, and
 * the effect ends when its lifespan runs out.
 */
using UnityEngine;
public class NoisyCameraShakeEffect : CameraShakeEffect
{
    private float m_lifespan = 0;
    private float m_magnitude = 0;

    private float m_decay = 0.97f;
    private float m_speed = 100;

    private Vector3 m_noiseRotLimits = new Vector3(0.1f, 0.05f, 0.05f);
    private Quaternion m_initialQuaternion = Quaternion.identity;
    private Quaternion m_targetRotation = Quaternion.identity;

    public NoisyCameraShakeEffect(float lifespan, float magnitude)
    {
        m_lifespan = lifespan;
        m_magnitude = magnitude;
    }

    /// <summary>
    /// Calls to Shake are ignored, so the strength comes only from the constructor's magnitude.
    /// </summary>
    public override void Shake(float magnitude)
    {

    }

    public override bool Update(float delta_time)
    {
        // Decays once per call, whatever the frame time: after 10 calls the magnitude is 0.97^10 ≈
        // 0.74 of its start value.
        m_magnitude *= m_decay;

        m_lifespan -= Time.deltaTime;
        // Returning true signals that the effect has finished.
        if (m_lifespan < 0)
            return true;
        
        MoveTowardTarget();

        // RotateTowards lands exactly on the target once it is within one step, so this equality
        // check is reached and a new target follows.
        if (HasReachedTarget())
        {
            SetNewTarget();
        }

        return false;
    }

    void MoveTowardTarget()
    {
        shake_rotation = Quaternion.RotateTowards(shake_rotation, m_targetRotation, m_speed * Time.deltaTime);
    }

    void MoveToDefaultPosition()
    {
        shake_rotation = Quaternion.RotateTowards(shake_rotation, Quaternion.identity, m_speed * Time.deltaTime);
    }

    bool HasReachedTarget()
    {
        return shake_rotation == m_targetRotation;
    }

    void SetNewTarget()
    {
        m_initialQuaternion = shake_rotation;

        // Each axis range scales with the current magnitude: a magnitude of 20 allows ±2 degrees
        // on X and ±1 on Y and Z.
        float randomX = Random.Range(-m_noiseRotLimits.x * m_magnitude, m_noiseRotLimits.x * m_magnitude);
        float randomY = Random.Range(-m_noiseRotLimits.y * m_magnitude, m_noiseRotLimits.y * m_magnitude);
        float randomZ = Random.Range(-m_noiseRotLimits.z * m_magnitude, m_noiseRotLimits.z * m_magnitude);

        m_targetRotation = Quaternion.Euler(new Vector3(randomX, randomY, randomZ));
    }
}
