/*
 * Rolls the camera about z toward an angle proportional to the ship's sideways velocity ratio,
 * leaning against the direction of travel. It eases toward that angle with a per-frame slerp that
 * is faster while the player is steering than when returning. For example, a ratio of 0.5 with the
 * default limit of 6 while moving in +x targets -3 degrees.
 */
using UnityEngine;

public class CameraTilt : MonoBehaviour
{
	private Transform m_transform;

	[SerializeField] [Tooltip ("Higher value brings to max rotation limit sooner.")] 
	private float m_outSpeed = 3.5f;

	[SerializeField] [Tooltip ("Higher value brings me back to 0 sooner.")]
	private float m_inSpeed = 5.0f;

	[SerializeField] 
	private float m_rotationLimitX = 6.0f;

	private void Awake ()
	{
		m_transform = transform;
	}
	
	private void Update ()
	{
		// Casting SteeringAxis to int truncates, so any input strictly between -1 and 1 counts as
		// not steering. Mathf.Sign returns 1 for a velocity of zero.
		Tilt ((int)Ship.Instance.SteeringAxis, (int)Mathf.Sign(Ship.Instance.Velocity.x), Ship.Instance.VelocityXRatio);
    }

	private void Tilt (int steerDirection, int movementDir, float velocityRatio)
	{
		float speed = TiltSpeed (steerDirection);
		float rotationAngle = velocityRatio * m_rotationLimitX * -movementDir;
		// The slerp fraction is the speed times deltaTime, e.g. 3.5 * 0.016 = 0.056 of the
		// remaining angle per frame, so the easing depends on frame rate.
		m_transform.localRotation = Quaternion.Slerp (m_transform.localRotation, Quaternion.Euler (new Vector3 (0, 0, rotationAngle)), speed);
	}

	private float TiltSpeed (float steerDirection)
	{
		bool moving = steerDirection != 0;
		if (moving)
		{
			return m_outSpeed * Time.deltaTime;
		}
		return m_inSpeed * Time.deltaTime;
	}
}
