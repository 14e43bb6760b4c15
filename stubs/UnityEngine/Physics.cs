// Stand-in for the Unity engine (UnityEngine): a small 2D physics of axis-aligned boxes, bodies with
// gravity, trigger and collision messages, and landing on top of solid colliders.
using System.Collections.Generic;

namespace UnityEngine {

	public abstract class Collider2D : Behaviour {
		public bool isTrigger;

		public Rigidbody2D attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody2D body = t.gameObject.GetComponent<Rigidbody2D>();
					if (body != null) return body;
				}
				return null;
			}
		}

		// the world centre and half size of the box
		internal abstract void Extents(out Vector3 center, out Vector3 half);

		public bool OverlapPoint(Vector2 point) {
			Vector3 c, h;
			Extents(out c, out h);
			return Mathf.Abs(point.x - c.x) <= h.x && Mathf.Abs(point.y - c.y) <= h.y;
		}
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2(1, 1);
		public Vector2 offset;

		internal override void Extents(out Vector3 center, out Vector3 half) {
			Vector3 s = transform.lossyScale;
			center = transform.TransformPoint(offset);
			// The box always stays aligned with the world axes, ignoring the transform's rotation,
			// unlike Unity's BoxCollider2D.
			half = new Vector3(Mathf.Abs(s.x * size.x) / 2, Mathf.Abs(s.y * size.y) / 2);
		}
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public bool isKinematic;
		public float gravityScale = 1;
		public float mass = 1;

		// a force applied for one physics step of 0.02 s, as Unity's ForceMode2D.Force
		public void AddForce(Vector2 force) { velocity = velocity + force * (0.02f / mass); }
	}

	public class Collision2D {
		public Collider2D collider { get; private set; }
		public GameObject gameObject { get { return collider.gameObject; } }

		internal Collision2D(Collider2D collider) { this.collider = collider; }
	}

	public struct RaycastHit2D {
		public Collider2D collider;
	}

	public static class Physics2D {
		public static Vector2 gravity = new Vector2(0, -9.81f);
		internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

		// The view looks along z: the hit is the first collider under the origin.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) {
			// The direction argument is ignored, and the result is the first active collider in
			// component order. Unity casts along the direction and reports the nearest hit.
			foreach (Collider2D c in Colliders()) {
				if (c.OverlapPoint(origin)) return new RaycastHit2D { collider = c };
			}
			return new RaycastHit2D();
		}

		internal static List<Collider2D> Colliders() {
			List<Collider2D> found = new List<Collider2D>();
			foreach (Component c in Engine.components) {
				Collider2D col = c as Collider2D;
				if (col != null && Active(col)) found.Add(col);
			}
			return found;
		}

		private static bool Active(Collider2D c) { return !c.destroyed && c.enabled && c.gameObject.activeInHierarchy; }

		internal static void Step() {
			Dictionary<Rigidbody2D, float> lastY = new Dictionary<Rigidbody2D, float>();
			foreach (Component c in Engine.components.ToArray()) {
				Rigidbody2D body = c as Rigidbody2D;
				if (body == null || body.destroyed || !body.gameObject.activeInHierarchy) continue;
				lastY[body] = body.transform.position.y;
				if (!body.isKinematic) body.velocity = body.velocity + gravity * (body.gravityScale * Time.deltaTime);
				if (body.velocity.x != 0 || body.velocity.y != 0) body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
			}
			List<Collider2D> cols = Colliders();
			HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < cols.Count; i++) {
				for (int j = i + 1; j < cols.Count; j++) {
					Collider2D a = cols[i], b = cols[j];
					Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if (ra == rb || !Active(a) || !Active(b) || !Overlap(a, b)) continue;
					bool isNew = !contacts.Contains((a, b));
					touching.Add((a, b));
					if (a.isTrigger || b.isTrigger) {
						if (isNew) Tell(a, b, "OnTriggerEnter2D", b, a);
						continue;
					}
					bool dynamicA = ra != null && !ra.isKinematic, dynamicB = rb != null && !rb.isKinematic;
					// Overlapping solid bodies are only pushed out upward, through Land. Sideways
					// or upward overlaps pass through, where Unity would separate them.
					if (!dynamicA && !dynamicB) continue;
					if (dynamicA) Land(ra, a, b, lastY);
					if (dynamicB) Land(rb, b, a, lastY);
					if (isNew) Tell(a, b, "OnCollisionEnter2D", new Collision2D(b), new Collision2D(a));
				}
			}
			// Pairs that stop touching are simply dropped, and no Exit or Stay messages are sent,
			// unlike Unity.
			contacts = touching;
		}

		private static void Tell(Collider2D a, Collider2D b, string message, object toA, object toB) {
			foreach (Component c in a.gameObject.components.ToArray()) Engine.Send(c, message, toA);
			foreach (Component c in b.gameObject.components.ToArray()) Engine.Send(c, message, toB);
		}

		// touching counts as overlapping, so a body resting on a floor stays in contact
		private static bool Overlap(Collider2D a, Collider2D b) {
			Vector3 ca, ha, cb, hb;
			a.Extents(out ca, out ha);
			b.Extents(out cb, out hb);
			return Mathf.Abs(ca.x - cb.x) <= ha.x + hb.x + 1e-3f && Mathf.Abs(ca.y - cb.y) <= ha.y + hb.y + 1e-3f;
		}

		// A body that comes down onto a solid collider from above stops on its top.
		private static void Land(Rigidbody2D body, Collider2D own, Collider2D other, Dictionary<Rigidbody2D, float> lastY) {
			if (body.velocity.y > 0 || !lastY.ContainsKey(body)) return;
			Vector3 c, h, oc, oh;
			own.Extents(out c, out h);
			other.Extents(out oc, out oh);
			float top = oc.y + oh.y, bottom = c.y - h.y;
			if (bottom + lastY[body] - body.transform.position.y < top - 0.05f) return;
			body.transform.position += new Vector3(0, top - bottom);
			body.velocity = new Vector2(body.velocity.x, 0);
		}
	}
}
