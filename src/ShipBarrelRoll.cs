/*
 * Starts a 360-degree roll when steering is newly pressed against the current sideways drift.
 * HandleRoll then advances the z angle of the caller's euler angles on each call until the target
 * is reached. FixedUpdate detects fresh presses by comparing the input with the previous step, and
 * no roll is started while VR is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(ShipInput), typeof(ShipRotation), typeof(ShipMovement))]
public class ShipBarrelRoll : MonoBehaviour
{
    [SerializeField]
    private float m_triggerValue;
    [SerializeField]
    private float m_rollSpeed;

    private ShipInput m_input;
    private ShipMovement m_movement;

    private float m_targetRotation;
    private float m_currentRotation;

    private bool m_leftWasDown;
    private bool m_rightWasDown;

    public bool IsRolling { get; set; }

	private void Awake ()
    {
        m_input = GetComponent<ShipInput>();
        m_movement = GetComponent<ShipMovement>();
        m_targetRotation = 0f;
        m_leftWasDown = false;
        m_rightWasDown = false;
        IsRolling = false;
    }

    private void FixedUpdate()
    {
        if(!IsRolling)
        {
            Vector3 v = m_movement.Velocity;

            bool leftPressed = m_input.IsLeftDown && !m_leftWasDown;
            bool rightPressed = m_input.IsRightDown && !m_rightWasDown;
            
            // The threshold is a fraction of the maximum sideways speed. With MaxVelocity.x at 10
            // and m_triggerValue at 0.5, a left press starts a roll only while v.x exceeds 5.
            float triggerValue = m_movement.MaxVelocity.x * m_triggerValue;

            if (RollEnabled())
            {
                if (v.x > triggerValue && leftPressed)
                {
                    IsRolling = true;
                    m_targetRotation = 360f;
                    m_currentRotation = 0f;
                }
                else if (v.x < -triggerValue && rightPressed)
                {
                    IsRolling = true;
                    m_targetRotation = -360f;
                    m_currentRotation = 0f;
                }
            }  
        }

        // These flags are updated every step, including during a roll, so a key held through a
        // roll does not count as a fresh press afterwards.
        m_leftWasDown = m_input.IsLeftDown;
        m_rightWasDown = m_input.IsRightDown;
    }

    private bool RollEnabled()
    {
        return !Game.Instance.VRManager.IsVREnabled;
    }

    /// <summary>
    /// Modifies the provided euler angles to include the rotation required from the barrel roll.
    /// </summary>
    /// <param name="rotation">Vector3 Euler Angles to be modified</param>
    /// <param name="targetAngle">Target heading of the ship.</param>
    public void HandleRoll(ref Vector3 rotation, float targetAngle)
    {
        if (!IsRolling)
        {
            return;
        }

        // The target is offset by the heading, and each step uses unscaled time. Example: target
        // 360, heading 0, current 350, m_rollSpeed 720 and delta time 0.02 give a step of 14.4.
        // That exceeds the 10 remaining, so the step is clamped to 10 and the roll ends at 360.
        float adjTargetRotation = m_targetRotation + targetAngle;
        float rot = adjTargetRotation - m_currentRotation;
        float delta = Mathf.Sign(rot) * Time.unscaledDeltaTime * m_rollSpeed;

        if (Mathf.Abs(delta) > Mathf.Abs(rot))
        {
            IsRolling = false;
            delta = adjTargetRotation - m_currentRotation;
        }

        m_currentRotation += delta;

        rotation.z = m_currentRotation;
    }
}
