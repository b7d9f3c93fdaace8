// Stand-in for Unity's 2D physics, kept plain: no forces and no separation. Each fixed step every active
// Rigidbody2D's colliders are tested against every other active, enabled collider (circles and boxes in world
// space; solid pairs within Unity's contact offset) and the contacts that begin, last or end are sent as trigger
// or collision messages to both sides.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		internal bool m_HasMove;
		internal Vector2 m_MoveTarget;

		public float mass = 1f;
		public float drag;
		public float gravityScale = 1f;
		public float angularVelocity;
		/// <summary>
		/// Never applied at any physics step here, unlike Unity, which moves the body by it; only
		/// MovePosition moves a body.
		/// </summary>
		public Vector2 velocity;

		// applied at the next physics step, as in Unity
		public void MovePosition(Vector2 position)
		{
			m_MoveTarget = position;
			m_HasMove = true;
		}
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;

		public Vector2 center
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y);
			}
		}

		internal abstract Vector2 HalfSize { get; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		internal override Vector2 HalfSize
		{
			get
			{
				Vector3 s = transform.lossyScale;
				// The box stays axis aligned whatever the transform's rotation, unlike Unity,
				// where it turns with the object.
				return new Vector2(Mathf.Abs(size.x * s.x) / 2, Mathf.Abs(size.y * s.y) / 2);
			}
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
			}
		}

		internal override Vector2 HalfSize { get { return new Vector2(WorldRadius, WorldRadius); } }
	}

	public struct ContactPoint2D
	{
		public Vector2 point;
		public Vector2 normal;
		public Collider2D collider;
		public Collider2D otherCollider;
	}

	public class Collision2D
	{
		public Collider2D collider;
		public Collider2D otherCollider;
		public ContactPoint2D[] contacts;
		/// <summary>
		/// Never filled in, so it stays zero, where Unity gives the relative velocity of the two
		/// bodies.
		/// </summary>
		public Vector2 relativeVelocity;

		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody2D rigidbody { get { return collider.gameObject.FindComponent(typeof(Rigidbody2D)) as Rigidbody2D; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		struct Pair
		{
			public Collider2D a;
			public Collider2D b;
		}

		static List<Pair> s_Touching = new List<Pair>();

		internal static void Reset() { s_Touching.Clear(); }

		// the screen has no colliders of its own here: a ray hits nothing
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return new RaycastHit2D(); }

		internal static void Simulate()
		{
			List<Collider2D> colliders = new List<Collider2D>();
			List<Rigidbody2D> bodies = new List<Rigidbody2D>();
			foreach (GameObject go in Engine.AllObjects(false))
			{
				foreach (Component c in go.m_Components)
				{
					if (c.m_Destroyed) continue;
					if (c is Collider2D && ((Collider2D)c).enabled) colliders.Add((Collider2D)c);
					if (c is Rigidbody2D) bodies.Add((Rigidbody2D)c);
				}
			}

			foreach (Rigidbody2D body in bodies)
			{
				if (!body.m_HasMove) continue;
				body.m_HasMove = false;
				Vector3 p = body.transform.position;
				body.transform.position = new Vector3(body.m_MoveTarget.x, body.m_MoveTarget.y, p.z);
			}

			List<Pair> now = new List<Pair>();
			foreach (Rigidbody2D body in bodies)
			{
				foreach (Collider2D a in colliders)
				{
					if (a.gameObject != body.gameObject) continue;
					foreach (Collider2D b in colliders)
					{
						if (b.gameObject == a.gameObject || Contains(now, a, b)) continue;
						if (Overlaps(a, b, a.isTrigger || b.isTrigger ? 0 : ContactOffset)) now.Add(new Pair { a = a, b = b });
					}
				}
			}

			List<Pair> before = s_Touching;
			s_Touching = now;
			foreach (Pair p in now)
			{
				if (!Live(p.a) || !Live(p.b)) continue;
				bool trigger = p.a.isTrigger || p.b.isTrigger;
				if (Contains(before, p.a, p.b))
				{
					if (trigger)
					{
						Message(p.a, "OnTriggerStay2D", p.b);
						Message(p.b, "OnTriggerStay2D", p.a);
					}
				}
				else if (trigger)
				{
					Message(p.a, "OnTriggerEnter2D", p.b);
					Message(p.b, "OnTriggerEnter2D", p.a);
				}
				else
				{
					Vector2 point = ContactPoint(p.a, p.b);
					Message(p.a, "OnCollisionEnter2D", MakeCollision(p.a, p.b, point));
					Message(p.b, "OnCollisionEnter2D", MakeCollision(p.b, p.a, point));
				}
			}
			foreach (Pair p in before)
			{
				// Solid pairs send nothing while they stay touching or when they part, unlike
				// Unity, which sends OnCollisionStay2D and OnCollisionExit2D.
				if (Contains(now, p.a, p.b) || !(p.a.isTrigger || p.b.isTrigger)) continue;
				Message(p.a, "OnTriggerExit2D", p.b);
				Message(p.b, "OnTriggerExit2D", p.a);
			}
		}

		static bool Live(Collider2D c) { return c && c.enabled && c.gameObject.activeInHierarchy; }

		static void Message(Collider2D to, string name, object arg)
		{
			if (Live(to)) Engine.Send(to.gameObject, name, arg);
		}

		static bool Contains(List<Pair> list, Collider2D a, Collider2D b)
		{
			foreach (Pair p in list)
				if ((p.a == a && p.b == b) || (p.a == b && p.b == a)) return true;
			return false;
		}

		static Collision2D MakeCollision(Collider2D self, Collider2D other, Vector2 point)
		{
			Collision2D c = new Collision2D();
			c.collider = other;
			c.otherCollider = self;
			c.contacts = new ContactPoint2D[] { new ContactPoint2D { point = point, collider = other, otherCollider = self, normal = Normal(self, point) } };
			return c;
		}

		static Vector2 Normal(Collider2D self, Vector2 point)
		{
			Vector2 d = self.center - point;
			float m = d.magnitude;
			return m > 1e-5f ? d / m : Vector2.zero;
		}

		// solid shapes touch within Unity's default contact offset; triggers only when they overlap
		const float ContactOffset = 0.01f;

		internal static bool Overlaps(Collider2D a, Collider2D b, float margin)
		{
			CircleCollider2D ca = a as CircleCollider2D, cb = b as CircleCollider2D;
			if (ca != null && cb != null)
				return Vector2.Distance(ca.center, cb.center) < ca.WorldRadius + cb.WorldRadius + margin;
			if (ca != null || cb != null)
			{
				CircleCollider2D circle = ca ?? cb;
				Collider2D box = ca != null ? b : a;
				Vector2 nearest = Nearest(box, circle.center);
				return Vector2.Distance(nearest, circle.center) < circle.WorldRadius + margin;
			}
			Vector2 d = a.center - b.center, h = a.HalfSize + b.HalfSize;
			return Mathf.Abs(d.x) < h.x + margin && Mathf.Abs(d.y) < h.y + margin;
		}

		// the point on the box nearest the circle's centre; between two boxes the middle of their overlap
		static Vector2 ContactPoint(Collider2D a, Collider2D b)
		{
			CircleCollider2D ca = a as CircleCollider2D, cb = b as CircleCollider2D;
			if (ca != null && cb != null) return (ca.center * cb.WorldRadius + cb.center * ca.WorldRadius) / (ca.WorldRadius + cb.WorldRadius);
			if (ca != null) return Nearest(b, ca.center);
			if (cb != null) return Nearest(a, cb.center);
			Vector2 lo = new Vector2(Mathf.Max(a.center.x - a.HalfSize.x, b.center.x - b.HalfSize.x), Mathf.Max(a.center.y - a.HalfSize.y, b.center.y - b.HalfSize.y));
			Vector2 hi = new Vector2(Mathf.Min(a.center.x + a.HalfSize.x, b.center.x + b.HalfSize.x), Mathf.Min(a.center.y + a.HalfSize.y, b.center.y + b.HalfSize.y));
			return (lo + hi) / 2;
		}

		static Vector2 Nearest(Collider2D box, Vector2 p)
		{
			Vector2 c = box.center, h = box.HalfSize;
			return new Vector2(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y));
		}
	}
}
