/*
 * Each frame, casts a ray straight down from 2.5 units above the ship's body, against the masked
 * layers and up to 10000 units. On a hit, it sets this object's height to the hit point plus
 * m_heightOffset, keeping its x and z; without a hit, the object stays where it is.
 */
using UnityEngine;
using Audio;

public class StickToGround : MonoBehaviour
{
	public LayerMask m_mask;
	public float m_heightOffset;

	Transform m_transform;
	Transform m_playerTransform;

	void Start ()
	{
		m_transform = transform;
		m_playerTransform = Ship.Instance.BodyTransform;
	}

	void Update()
	{
		RaycastHit hit;
		if (Physics.Raycast(m_playerTransform.position + Vector3.up * 2.5f, -Vector3.up, out hit, 10000, m_mask.value))
		{
			Vector3 pos = m_transform.position;
			pos.y = hit.point.y + m_heightOffset;
			m_transform.position = pos;
		}
	}
}
