// Stand-in for the Unity engine (UnityEngine): colliders, raycasts with layer masks, trigger enter/exit and the physics step, not the real engine.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider?.transform; } }
		public Rigidbody rigidbody { get { return collider?.attachedRigidbody; } }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parentInternal)
				{
					Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		// live: enabled and on an active object
		internal bool Live { get { return !destroyed && enabled && owner != null && owner.activeInHierarchy; } }

		// The shape as a box in the object's space (center, size); the world bounds hold its eight corners.
		internal virtual void LocalBox(out Vector3 center, out Vector3 size) { center = Vector3.zero; size = Vector3.zero; }

		public Bounds bounds
		{
			get
			{
				LocalBox(out Vector3 c, out Vector3 s);
				return Shapes.WorldBounds(transform, c, s);
			}
		}

		// Ray against the box in the object's own space (rotation and scale included).
		internal virtual bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
		{
			LocalBox(out Vector3 c, out Vector3 s);
			return Shapes.RayBox(this, ray, maxDistance, c, s, out hit);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;
		internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = size; }
	}

	public static class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2);
		internal static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }

		// The nearest hit among live colliders whose layer is in the mask.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool any = false;
			foreach (Object o in Runtime.FindActive(typeof(Collider)))
			{
				Collider c = (Collider)o;
				if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (c.Raycast(ray, maxDistance, out RaycastHit h) && (!any || h.distance < hitInfo.distance)) { hitInfo = h; any = true; }
			}
			return any;
		}

		static readonly HashSet<long> touching = new HashSet<long>();
		static readonly Dictionary<long, KeyValuePair<Collider, Collider>> pairs = new Dictionary<long, KeyValuePair<Collider, Collider>>();

		// One fixed step: move the bodies, push them out of solid colliders, then trigger enter/exit.
		// A body moves in steps no longer than half the thinnest solid collider, so none passes through one.
		internal static void Step(float dt)
		{
			List<Collider> live = new List<Collider>();
			foreach (Object o in Runtime.FindActive(typeof(Collider))) if (((Collider)o).Live) live.Add((Collider)o);
			List<Object> bodies = new List<Object>(Runtime.FindActive(typeof(Rigidbody)));
			foreach (Object o in bodies) ((Rigidbody)o).Integrate(dt);
			float thin = float.MaxValue;
			foreach (Collider c in live)
			{
				Vector3 s = c.bounds.size;
				float least = Mathf.Min(s.x, Mathf.Min(s.y, s.z));
				// a flat box overlaps nothing
				if (!c.isTrigger && least > 0f) thin = Mathf.Min(thin, least);
			}
			foreach (Object o in bodies)
			{
				Rigidbody rb = (Rigidbody)o;
				if (rb.isKinematic) continue;
				int n = 1 + (int)(rb.velocity.magnitude * dt / (thin * 0.5f));
				for (int i = 0; i < n; i++)
				{
					rb.transform.position += rb.velocity * (dt / n);
					PushOut(rb, live);
				}
			}
			Triggers(live);
		}

		static void PushOut(Rigidbody rb, List<Collider> live)
		{
			foreach (Collider mine in live)
			{
				if (mine.isTrigger || mine.attachedRigidbody != rb) continue;
				foreach (Collider other in live)
				{
					if (other.isTrigger || other.attachedRigidbody == rb) continue;
					Bounds a = mine.bounds, b = other.bounds;
					if (!Shapes.Overlap(a, b)) continue;
					int axis = -1; float best = float.MaxValue, sign = 0f;
					// bodies at one point part in opposite directions: the lower id goes up the axis
					for (int i = 0; i < 3; i++)
					{
						float up = Shapes.At(b.max, i) - Shapes.At(a.min, i), down = Shapes.At(a.max, i) - Shapes.At(b.min, i);
						float d = Mathf.Min(up, down);
						if (d < best) { best = d; axis = i; sign = up < down || (up == down && mine.GetInstanceID() < other.GetInstanceID()) ? 1f : -1f; }
					}
					if (best <= 0f) continue;
					// two moving bodies share the correction and stop only their closing speed
					Rigidbody them = other.attachedRigidbody;
					bool moving = them != null && !them.isKinematic;
					rb.transform.position += Shapes.Axis(axis, best * sign * (moving ? 0.5f : 1f));
					Vector3 v = rb.velocity;
					float closing = Shapes.At(v, axis) - (moving ? Shapes.At(them.velocity, axis) : 0f);
					if (closing * sign < 0f) rb.velocity = v - Shapes.Axis(axis, closing * (moving ? 0.5f : 1f));
				}
			}
		}

		static void Triggers(List<Collider> live)
		{
			HashSet<long> now = new HashSet<long>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider a = live[i], b = live[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					Rigidbody ra = a.attachedRigidbody, rbb = b.attachedRigidbody;
					if ((ra == null && rbb == null) || (ra != null && ra == rbb)) continue;
					if (!Shapes.Overlap(a.bounds, b.bounds)) continue;
					long key = Key(a, b);
					now.Add(key);
					if (touching.Add(key))
					{
						pairs[key] = new KeyValuePair<Collider, Collider>(a, b);
						Tell(a, "OnTriggerEnter", b); Tell(b, "OnTriggerEnter", a);
					}
				}
			foreach (long key in new List<long>(touching))
			{
				if (now.Contains(key)) continue;
				touching.Remove(key);
				KeyValuePair<Collider, Collider> p = pairs[key];
				pairs.Remove(key);
				// a collider switched off or gone inside the other leaves without an exit, as in the engine
				if (!p.Key.Live || !p.Value.Live) continue;
				Tell(p.Key, "OnTriggerExit", p.Value); Tell(p.Value, "OnTriggerExit", p.Key);
			}
		}

		static long Key(Collider a, Collider b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
		}

		// The collider's object and, if elsewhere, its rigidbody's object hear of the other collider.
		static void Tell(Collider self, string message, Collider other)
		{
			Deliver(self.gameObject, message, other);
			Rigidbody rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject) Deliver(rb.gameObject, message, other);
		}

		static void Deliver(GameObject go, string message, Collider other)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) Messages.Call(c, message, other);
		}

		internal static void Forget(Component c)
		{
			if (!(c is Collider)) return;
			foreach (KeyValuePair<long, KeyValuePair<Collider, Collider>> p in new List<KeyValuePair<long, KeyValuePair<Collider, Collider>>>(pairs))
				if (p.Value.Key == (object)c || p.Value.Value == (object)c) { pairs.Remove(p.Key); touching.Remove(p.Key); }
		}

		internal static void Reset() { touching.Clear(); pairs.Clear(); gravity = new Vector3(0f, -9.81f, 0f); }
	}
}
