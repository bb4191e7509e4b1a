/*
 * Makes its object drift in x and y by following two Perlin noise curves, each sampled along its
 * own time axis. The target point lies within plus or minus m_magnitude on each axis, and the
 * object moves toward it by at most m_speed units per second.
 */
using UnityEngine;

public class CameraNoise : MonoBehaviour
{
	[SerializeField] [Range (0.0f, 5.0f)] [Tooltip ("Higher values give me more noise.")]
	private float m_magnitude = 0.1f;

	[SerializeField] [Range (0.0f, 5.0f)] [Tooltip ("Higher values make me move faster.")]
	private float m_speed = 1.0f;

	private float m_timeX;
	private float m_timeY;

	private void Awake ()
	{
		// Dividing by float.MaxValue gives a starting offset between -1 and 1, so separate
		// instances sample different parts of the noise.
		m_timeX = Random.Range (float.MinValue, float.MaxValue) / float.MaxValue;
		m_timeY = Random.Range (float.MinValue, float.MaxValue) / float.MaxValue;
	}

	private void Update ()
	{
		m_timeX += Time.deltaTime;
		m_timeY += Time.deltaTime;

		// PerlinNoise returns roughly 0 to 1; doubling and subtracting 1 centres it, e.g. 0.75
		// becomes 0.5, which with magnitude 0.1 gives an offset of 0.05.
		float randX = Mathf.PerlinNoise (m_timeX, 0.0f) * 2 - 1;
		float randY = Mathf.PerlinNoise (0.0f, m_timeY) * 2 - 1;

		Vector3 randomOrbit = new Vector3 (randX * m_magnitude, randY * m_magnitude, 0.0f);
		// MoveTowards caps each step, e.g. speed 1 at 0.016 s per frame moves at most 0.016 units.
		transform.localPosition = Vector3.MoveTowards (transform.localPosition, randomOrbit, m_speed * Time.deltaTime);
	}
}
