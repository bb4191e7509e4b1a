/*
 * Widens or narrows the camera's field of view with the ship's forward speed. Above the cruising
 * gear's top speed the target angle moves toward the boosted value, below it toward the slow
 * value, and the camera then steps toward the target at a set rate in degrees per second.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraFOVMotion : MonoBehaviour
{
	private Camera m_camera;
	private float m_targetFOV;
	[SerializeField] private float m_boostedFOV = 80f;
	[SerializeField] private float m_slowFOV = 40f;
	[SerializeField] private float m_speedOut = 5f;
	[SerializeField] private float m_speedIn = 10f;
	private float m_baseFOV = 60f;

	private void Awake()
	{
		m_camera = GetComponent<Camera>();
		// Awake sets the base to 60 regardless of the field's initializer.
		m_targetFOV = 60f;
		m_baseFOV = m_targetFOV;
	}

	private void OnEnable()
	{
		m_camera.fieldOfView = m_baseFOV;
	}

	private void Update()
	{
		float speedPower = 0;

		float velocityZ = Ship.Instance.Velocity.z;

		if (velocityZ >= Ship.Instance.Transmission.CruisingGear.MaxVelocityZ)
		{
			// Example: cruising max 100, top gear max 150 and speed 125 give a factor of 0.5 and a
			// target of 70 with the default angles; Lerp clamps the factor to 0..1. Widening uses
			// m_speedOut and narrowing uses m_speedIn.
			m_targetFOV = Mathf.Lerp(m_baseFOV, m_boostedFOV, (velocityZ - Ship.Instance.Transmission.CruisingGear.MaxVelocityZ) / (Ship.Instance.Transmission.MaxGear.MaxVelocityZ - Ship.Instance.Transmission.CruisingGear.MaxVelocityZ));
			if(m_camera.fieldOfView <= m_targetFOV)
			{
				speedPower = m_speedOut;
			}
			else
			{
				speedPower = m_speedIn;
			}
		}
		else if (velocityZ < Ship.Instance.Transmission.CruisingGear.MaxVelocityZ)
		{

			// Below cruising speed both differences are negative, so the factor stays positive:
			// with a first-gear max of 40 and speed 70, (70 − 100) / (40 − 100) = 0.5 gives a
			// target of 50.
			m_targetFOV = Mathf.Lerp(m_baseFOV, m_slowFOV, (velocityZ - Ship.Instance.Transmission.CruisingGear.MaxVelocityZ) / (Ship.Instance.Transmission.Gears[0].MaxVelocityZ - Ship.Instance.Transmission.CruisingGear.MaxVelocityZ));
			speedPower = m_speedOut;
		}
		if (m_camera.fieldOfView != m_targetFOV)
		{
			m_camera.fieldOfView = Mathf.MoveTowards(m_camera.fieldOfView, m_targetFOV, speedPower * Time.deltaTime);
		}
	}
}
