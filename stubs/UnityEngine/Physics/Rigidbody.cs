// Stand-in for UnityEngine.Rigidbody: integrates velocity, forces and gravity once per fixed step, then checks triggers
// and collisions.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		Vector3 m_force;
		Vector3 m_velocityChange;

		static Rigidbody()
		{
			PlayerLoop.FixedStep += () =>
			{
				foreach (Rigidbody body in FindObjectsOfType<Rigidbody>())
					body.Step(Time.fixedDeltaTime);
				Collider[] colliders = FindObjectsOfType<Collider>();
				Physics.SendTriggerEnters(colliders);
				Physics.SendCollisions(colliders);
			};
		}

		[SerializeField] float m_Mass = 1f;
		[SerializeField] bool m_UseGravity = true;
		[SerializeField] bool m_IsKinematic;

		public Vector3 velocity { get; set; }
		public float mass { get { return m_Mass; } set { m_Mass = value; } }
		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: m_force += force; break;
				case ForceMode.Acceleration: m_force += force * mass; break;
				case ForceMode.Impulse: m_velocityChange += force / mass; break;
				case ForceMode.VelocityChange: m_velocityChange += force; break;
			}
		}

		// A push away from the centre, fading linearly to nothing at the radius.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
		{
			Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
			Vector3 direction = transform.position - from;
			float distance = (transform.position - explosionPosition).magnitude;
			if (explosionRadius > 0f && distance > explosionRadius)
				return;
			float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
			AddForce(direction.normalized * explosionForce * falloff, mode);
		}

		internal void Step(float deltaTime)
		{
			if (isKinematic)
			{
				m_force = m_velocityChange = Vector3.zero;
				return;
			}
			Vector3 v = velocity + m_velocityChange + m_force / mass * deltaTime;
			if (useGravity)
				v += Physics.gravity * deltaTime;
			velocity = v;
			m_force = m_velocityChange = Vector3.zero;
			transform.position += v * deltaTime;
		}
	}
}
