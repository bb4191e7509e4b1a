// Stand-in for UnityEngine.Physics: plain tests against the active colliders' bounds, no physics engine. A raycast hits
// the nearest box in its layer mask that it enters (a ray that starts inside a box does not hit it). After each physics
// step one overlap check sends OnTriggerEnter to both sides when a trigger's bounds start to meet those of a rigidbody's
// collider, and OnCollisionEnter/Stay/Exit to both sides (to a collider's rigidbody object, if it has one) while a
// non-kinematic rigidbody's collider meets another non-trigger collider's bounds: one contact on the face of the other's
// box that the first crossed last (judged by their relative velocity), its normal pointing out of that box; the body is
// moved back out of the box along that normal and loses its velocity into that face, as a physics engine does.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		static readonly HashSet<long> s_touching = new HashSet<long>();
		static readonly Dictionary<long, Touch> s_colliding = new Dictionary<long, Touch>();
		// The scene's colliders for raycasts, gathered once a frame (each is checked again when a ray meets it).
		static Collider[] s_colliders = new Collider[0];
		static int s_collidersFrame = -1;

		static Physics()
		{
			PlayerLoop.Resetting += () => { s_touching.Clear(); s_colliding.Clear(); s_collidersFrame = -1; };
		}

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			direction = direction.normalized;
			bool hit = false;
			if (s_collidersFrame != Time.frameCount)
			{
				s_colliders = Object.FindObjectsOfType<Collider>();
				s_collidersFrame = Time.frameCount;
			}
			foreach (Collider c in s_colliders)
			{
				float distance;
				int axis;
				if (c == null || (layerMask & (1 << c.gameObject.layer)) == 0 || !c.enabled || !c.gameObject.activeInHierarchy || !Enter(c.bounds, origin, direction, out distance, out axis)
					|| distance > maxDistance || hit && distance >= hitInfo.distance)
					continue;
				Vector3 normal = Vector3.zero;
				normal[axis] = direction[axis] > 0f ? -1f : 1f;
				hitInfo = new RaycastHit { point = origin + direction * distance, normal = normal, distance = distance, collider = c };
				hit = true;
			}
			return hit;
		}

		// Slab test: how far along the ray it enters the box from outside, and across which axis.
		static bool Enter(Bounds box, Vector3 origin, Vector3 direction, out float enter, out int axis)
		{
			Vector3 min = box.min, max = box.max;
			float exit = float.PositiveInfinity;
			enter = 0f;
			axis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (direction[i] == 0f)
				{
					if (origin[i] < min[i] || origin[i] > max[i])
						return false;
					continue;
				}
				float near = (min[i] - origin[i]) / direction[i], far = (max[i] - origin[i]) / direction[i];
				if (near > far)
				{
					float t = near;
					near = far;
					far = t;
				}
				if (near > enter)
				{
					enter = near;
					axis = i;
				}
				exit = Mathf.Min(exit, far);
			}
			return axis >= 0 && enter <= exit;
		}

		internal static void SendTriggerEnters(Collider[] colliders)
		{
			List<Collider> triggers = new List<Collider>();
			List<KeyValuePair<Collider, Rigidbody>> bodies = new List<KeyValuePair<Collider, Rigidbody>>();
			foreach (Collider c in colliders)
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
					long pair = Pair(trigger, other.Key);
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

		// A rigidbody's collider touching another collider, and the other's face it met.
		class Touch
		{
			public Collider Body;
			public Collider Other;
			public Vector3 Normal;
		}

		internal static void SendCollisions(Collider[] colliders)
		{
			List<Collider> solids = new List<Collider>();
			foreach (Collider c in colliders)
				if (c.enabled && !c.isTrigger)
					solids.Add(c);
			Dictionary<long, Touch> colliding = new Dictionary<long, Touch>();
			foreach (Collider c in solids)
			{
				Rigidbody body = c.attachedRigidbody;
				if (body == null || body.isKinematic)
					continue;
				Bounds bounds = c.bounds;
				foreach (Collider other in solids)
				{
					long pair = Pair(c, other);
					if (other == c || other.attachedRigidbody == body || colliding.ContainsKey(pair) || !bounds.Intersects(other.bounds))
						continue;
					// The face met first is kept while they touch (a ship scraping along a wall).
					Touch touch;
					if (!s_colliding.TryGetValue(pair, out touch))
						touch = new Touch { Body = c, Other = other, Normal = Face(bounds, other.bounds, body.velocity - Velocity(other)) };
					colliding[pair] = touch;
					// Moved back out of the box along the normal by the overlap, its velocity into that face taken away.
					Bounds box = other.bounds, now = c.bounds;
					float depth = Vector3.Dot(touch.Normal, box.center - now.center) + Mathf.Abs(Vector3.Dot(touch.Normal, box.extents + now.extents));
					body.transform.position += touch.Normal * Mathf.Max(depth, 0f);
					body.velocity -= touch.Normal * Mathf.Min(Vector3.Dot(body.velocity, touch.Normal), 0f);
				}
			}
			List<KeyValuePair<Touch, string>> messages = new List<KeyValuePair<Touch, string>>();
			foreach (KeyValuePair<long, Touch> pair in colliding)
				messages.Add(new KeyValuePair<Touch, string>(pair.Value, s_colliding.ContainsKey(pair.Key) ? "OnCollisionStay" : "OnCollisionEnter"));
			foreach (KeyValuePair<long, Touch> pair in s_colliding)
				if (!colliding.ContainsKey(pair.Key))
					messages.Add(new KeyValuePair<Touch, string>(pair.Value, "OnCollisionExit"));
			s_colliding.Clear();
			foreach (KeyValuePair<long, Touch> pair in colliding)
				s_colliding[pair.Key] = pair.Value;
			foreach (KeyValuePair<Touch, string> message in messages)
			{
				Touch touch = message.Key;
				if (touch.Body == null || touch.Other == null)
					continue;
				ContactPoint[] contacts = new ContactPoint[0], back = contacts;
				if (message.Value != "OnCollisionExit")
				{
					Vector3 point = Contact(touch.Other.bounds, touch.Body.bounds.center, touch.Normal);
					contacts = new[] { new ContactPoint(point, touch.Normal) };
					back = new[] { new ContactPoint(point, -touch.Normal) };
				}
				SendCollision(touch.Body, message.Value, new Collision(touch.Other, contacts));
				SendCollision(touch.Other, message.Value, new Collision(touch.Body, back));
			}
		}

		static Vector3 Velocity(Collider c)
		{
			Rigidbody body = c.attachedRigidbody;
			return body != null ? body.velocity : Vector3.zero;
		}

		// The face of `other` that `mover` crossed last: on the one axis where, a physics step back, it did not yet
		// overlap the box; failing a single one, where their overlap is the shortest time of their relative velocity.
		// Against that velocity (or, with none, away from other's centre). Its outward normal.
		static Vector3 Face(Bounds mover, Bounds other, Vector3 velocity)
		{
			int axis = 0, crossed = 0;
			for (int i = 0; i < 3; i++)
			{
				float back = velocity[i] * Time.fixedDeltaTime;
				if (mover.max[i] - back <= other.min[i] || mover.min[i] - back >= other.max[i])
				{
					crossed++;
					axis = i;
				}
			}
			float soonest = float.PositiveInfinity;
			for (int i = 0; i < 3 && crossed != 1; i++)
			{
				float overlap = Mathf.Min(mover.max[i], other.max[i]) - Mathf.Max(mover.min[i], other.min[i]);
				float time = overlap / Mathf.Max(Mathf.Abs(velocity[i]), 0.0001f);
				if (time < soonest)
				{
					soonest = time;
					axis = i;
				}
			}
			Vector3 normal = Vector3.zero;
			normal[axis] = velocity[axis] != 0f ? -Mathf.Sign(velocity[axis]) : Mathf.Sign(mover.center[axis] - other.center[axis]);
			return normal;
		}

		// Where a body centred at `centre` touches the box's face with that normal: the nearest point of that face.
		static Vector3 Contact(Bounds box, Vector3 centre, Vector3 normal)
		{
			Vector3 point = box.ClosestPoint(centre);
			for (int i = 0; i < 3; i++)
				if (normal[i] != 0f)
					point[i] = normal[i] > 0f ? box.max[i] : box.min[i];
			return point;
		}

		static long Pair(Collider x, Collider y)
		{
			int a = x.GetInstanceID(), b = y.GetInstanceID();
			return a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a;
		}

		// A collision message goes to the rigidbody's object (the collider's own, without one), disabled scripts too.
		static void SendCollision(Collider receiver, string message, Collision collision)
		{
			if (receiver == null)
				return;
			Rigidbody body = receiver.attachedRigidbody;
			foreach (MonoBehaviour b in (body != null ? body.gameObject : receiver.gameObject).GetComponents<MonoBehaviour>())
				Messages.Send(b, message, collision);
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
