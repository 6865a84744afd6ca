// Stand-in for the Unity engine's 2D physics: plain box colliders, gravity, pushing dynamic bodies out of
// static and kinematic colliders, OnCollisionEnter2D when a contact begins, and Physics2D.Raycast.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		/// <summary>
		/// Step never applies angularVelocity and moves only non-kinematic bodies, so a kinematic
		/// body keeps still whatever its velocity; in Unity both turn or move the body.
		/// </summary>
		public float angularVelocity, mass = 1, gravityScale = 1;
		public bool isKinematic;
		internal Vector2 force;

		// Unity's default ForceMode2D.Force: applied over the next fixed step.
		public void AddForce(Vector2 f) => force += f;
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset;
		internal virtual Vector2 extent => Vector2.one;

		/// <summary>
		/// The box ignores the transform's rotation and stays axis-aligned, unlike Unity, where a
		/// collider turns with its transform.
		/// </summary>
		internal Bounds box
		{
			get
			{
				var s = transform.lossyScale;
				return new Bounds(transform.position + new Vector3(offset.x * s.x, offset.y * s.y),
					new Vector3(Mathf.Abs(extent.x * s.x), Mathf.Abs(extent.y * s.y), 1));
			}
		}

		internal Rigidbody2D body
		{
			get
			{
				for (var t = transform; t is not null; t = t.p)
					if (t.GetComponent<Rigidbody2D>() is Rigidbody2D rb) return rb;
				return null;
			}
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal override Vector2 extent => size;
	}

	public class Collider : Behaviour
	{
		public Vector3 size = Vector3.one;
		internal Bounds box => new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale));
	}

	public class BoxCollider : Collider { }

	public class Collision2D
	{
		public Collider2D collider;
		public GameObject gameObject;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Transform transform;
		public float distance;
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
		internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

		internal static Bounds? Box(Behaviour b) => b is Collider2D c ? c.box : b is Collider d ? d.box : null;
		internal static bool Inside(Bounds b, Vector2 p) => p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y;

		static bool Touch(Bounds a, Bounds b, float skin) => a.min.x <= b.max.x + skin && b.min.x <= a.max.x + skin
			&& a.min.y <= b.max.y + skin && b.min.y <= a.max.y + skin;

		static List<Collider2D> Colliders() => Loop.objects.Where(o => o.activeInHierarchy)
			.SelectMany(o => o.GetComponents<Collider2D>()).Where(c => c.enabled).ToList();

		static bool Dynamic(Rigidbody2D rb) => rb is not null && !rb.isKinematic;

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = ~4)
		{
			// A miss returns distance as infinity, where Unity's miss is an empty hit with
			// distance 0.
			var hit = new RaycastHit2D { distance = float.PositiveInfinity };
			float len = direction.magnitude;
			foreach (var c in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
			{
				Bounds b = c.box;
				float near = 0, far = len == 0 ? 0 : distance;
				if (len == 0 && !Inside(b, origin)) continue;
				for (int axis = 0; axis < 2 && len > 0; axis++)
				{
					float o = axis == 0 ? origin.x : origin.y, d = (axis == 0 ? direction.x : direction.y) / len;
					float lo = axis == 0 ? b.min.x : b.min.y, hi = axis == 0 ? b.max.x : b.max.y;
					if (d == 0) { if (o < lo || o > hi) far = -1; continue; }
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					near = Mathf.Max(near, Mathf.Min(t1, t2));
					far = Mathf.Min(far, Mathf.Max(t1, t2));
				}
				if (near <= far && near < hit.distance) hit = new RaycastHit2D { collider = c, transform = c.transform, distance = near };
			}
			return hit;
		}

		internal static void Step(float dt)
		{
			var all = Colliders();
			// Each collider's body, found once a step rather than for every pair.
			var bodies = all.Select(c => c.body).ToList();
			foreach (var rb in Loop.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Rigidbody2D>()).Where(Dynamic).ToList())
			{
				rb.velocity += (gravity * rb.gravityScale + rb.force / rb.mass) * dt;
				rb.force = Vector2.zero;
				var t = rb.transform;
				t.position += (Vector3)(rb.velocity * dt);
				// Two dynamic bodies are never pushed apart here, unlike Unity, which separates
				// them.
				foreach (var a in all.Where((c, i) => bodies[i] == rb))
					foreach (var b in all.Where((c, i) => bodies[i] != rb && !Dynamic(bodies[i])))
					{
						Bounds A = a.box, B = b.box;
						float px = Mathf.Min(A.max.x - B.min.x, B.max.x - A.min.x), py = Mathf.Min(A.max.y - B.min.y, B.max.y - A.min.y);
						if (px <= 0 || py <= 0) continue;
						if (py <= px)
						{
							float d = A.center.y > B.center.y ? py : -py;
							t.position += new Vector3(0, d);
							if (rb.velocity.y * d < 0) rb.velocity.y = 0;
						}
						else
						{
							float d = A.center.x > B.center.x ? px : -px;
							t.position += new Vector3(d, 0);
							if (rb.velocity.x * d < 0) rb.velocity.x = 0;
						}
					}
			}

			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					if (!Dynamic(bodies[i]) && !Dynamic(bodies[j]) || bodies[i] is not null && bodies[i] == bodies[j]) continue;
					if (!Touch(all[i].box, all[j].box, 0.01f)) continue;
					var key = all[i].id < all[j].id ? (all[i], all[j]) : (all[j], all[i]);
					now.Add(key);
					if (contacts.Contains(key)) continue;
					Enter(key.Item1, key.Item2);
					Enter(key.Item2, key.Item1);
				}
			contacts = now;
		}

		static void Enter(Collider2D self, Collider2D other)
		{
			if (self.destroyed) return;
			var c = new Collision2D { collider = other, gameObject = (other.body ?? (Component)other).gameObject };
			foreach (var mb in self.gameObject.GetComponents<MonoBehaviour>()) Loop.Message(mb, "OnCollisionEnter2D", c);
		}
	}
}
