// Stand-in for UnityEngine.Collision: what an OnCollision message is given.
namespace UnityEngine
{
	public class Collision
	{
		public Collision(Collider collider, params ContactPoint[] contacts)
		{
			this.collider = collider;
			this.contacts = contacts;
		}

		public Collider collider { get; private set; }
		public ContactPoint[] contacts { get; private set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}
}
