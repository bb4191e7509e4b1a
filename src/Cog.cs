/*
 * On Awake, sets up the sibling Rotator and Translator once: spin about the normalised axis at
 * m_rotateSpeed, and move along the normalised direction.
 */
using UnityEngine;

public class Cog : MonoBehaviour
{
    [SerializeField]
    Rotator m_rotator;
    [SerializeField]
    Translator m_translastor;

    [SerializeField]
    float m_rotateSpeed = 10f;
    [SerializeField]
    Vector3 m_moveDirection = Vector3.zero;
    [SerializeField]
    Vector3 m_rotationAxis = Vector3.zero;

    void Awake()
    {
        m_moveDirection.Normalize();
        m_rotationAxis.Normalize();

        float radius = transform.localScale.x * 0.5f;

        m_rotator.RotationPerSecond = m_rotationAxis * m_rotateSpeed;
        // For example, an X scale of 2 gives a radius of 1, so a speed of 10 gives 10 × 0.05 = 0.5
        // units per second.
        m_translastor.TranslationPerSecond = m_moveDirection * m_rotateSpeed * (radius * 0.05f);
    }
}
