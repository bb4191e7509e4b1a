// Stand-in for UnityEngine.Physics: there is no collision world, so every cast answers "nothing hit". After each physics
// step one plain overlap check sends OnTriggerEnter to both sides when a trigger's bounds start to meet those of a
// rigidbody's collider.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		static readonly HashSet<long> s_touching = new HashSet<long>();

		static Physics()
		{
			PlayerLoop.Resetting += () => s_touching.Clear();
		}

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		internal static void SendTriggerEnters()
		{
			List<Collider> triggers = new List<Collider>();
			List<KeyValuePair<Collider, Rigidbody>> bodies = new List<KeyValuePair<Collider, Rigidbody>>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled)
					continue;
				if (c.isTrigger)
					triggers.Add(c);
				Rigidbody body = c.attachedRigidbody;
				if (body != null)
					bodies.Add(new KeyValuePair<Collider, Rigidbody>(c, body));
			}
			HashSet<long> touching = new HashSet<long>();
			List<KeyValuePair<Collider, Collider>> entering = new List<KeyValuePair<Collider, Collider>>();
			foreach (Collider trigger in triggers)
			{
				Rigidbody triggerBody = trigger.attachedRigidbody;
				Bounds bounds = trigger.bounds;
				foreach (KeyValuePair<Collider, Rigidbody> other in bodies)
				{
					if (other.Key == trigger || other.Value == triggerBody || !bounds.Intersects(other.Key.bounds))
						continue;
					int a = trigger.GetInstanceID(), b = other.Key.GetInstanceID();
					long pair = a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a;
					if (touching.Add(pair) && !s_touching.Contains(pair))
						entering.Add(new KeyValuePair<Collider, Collider>(trigger, other.Key));
				}
			}
			s_touching.Clear();
			s_touching.UnionWith(touching);
			foreach (KeyValuePair<Collider, Collider> pair in entering)
			{
				SendTo(pair.Key, pair.Value);
				SendTo(pair.Value, pair.Key);
			}
		}

		static void SendTo(Collider receiver, Collider other)
		{
			if (receiver == null || other == null)
				return;
			foreach (MonoBehaviour b in receiver.GetComponents<MonoBehaviour>())
				Messages.Send(b, "OnTriggerEnter", other);
		}
	}
}
