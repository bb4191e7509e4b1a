/*
 * Moves the object along its local forward axis at a steady speed, in a loop. Start shifts it by
 * the start position and each fixed step advances it. Once progress reaches the start-to-end
 * distance, it jumps back by that distance.
 */
using MelriLor.Core;
using UnityEngine;

public class TranslateOverTime : MonoBehaviour
{
    [SerializeField]
    private float m_startPosition;
    [SerializeField]
    private float m_endPosition;
    private Vector3 m_moveVector = Vector3.forward;
    [SerializeField]
    private float m_translateSpeed = 10f;

    private float m_distance;
    private float m_progress;

    /// <summary>
    /// Called on the first frame of the first scene
    /// </summary>
    void Start()
    {
        transform.Translate(m_moveVector * m_startPosition);
        m_distance = m_endPosition - m_startPosition;
        m_progress = 0f;
    }

    /// <summary>
    /// Called on every fixed update
    /// </summary>
    void FixedUpdate()
    {
        float translationAmount = m_translateSpeed * Time.deltaTime;

        transform.Translate(m_moveVector * translationAmount);
        
        m_progress += translationAmount;

        if(m_progress >= m_distance)
        {
            transform.Translate(-m_moveVector * m_distance);
            // Any overshoot is kept: with distance 5 and progress 5.2, the object moves back 5 and
            // progress becomes 0.2.
            m_progress -= m_distance;
        }
    }
}
