// Stand-in for the Unity engine (UnityEngine): box geometry shared by colliders and renderers (world bounds, ray against a box), not the real engine.
namespace UnityEngine
{
	internal static class Shapes
	{
		internal static float At(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
		internal static Vector3 Axis(int i, float length) { return new Vector3(i == 0 ? length : 0f, i == 1 ? length : 0f, i == 2 ? length : 0f); }

		// Boxes that only touch do not overlap.
		internal static bool Overlap(Bounds a, Bounds b)
		{
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			return amin.x < bmax.x && amax.x > bmin.x && amin.y < bmax.y && amax.y > bmin.y && amin.z < bmax.z && amax.z > bmin.z;
		}

		internal static void Encapsulate(ref Bounds b, Vector3 p)
		{
			Vector3 lo = b.min, hi = b.max;
			lo = new Vector3(Mathf.Min(lo.x, p.x), Mathf.Min(lo.y, p.y), Mathf.Min(lo.z, p.z));
			hi = new Vector3(Mathf.Max(hi.x, p.x), Mathf.Max(hi.y, p.y), Mathf.Max(hi.z, p.z));
			b = new Bounds((lo + hi) * 0.5f, hi - lo);
		}

		// World axis-aligned bounds of a box given in the transform's space.
		internal static Bounds WorldBounds(Transform t, Vector3 center, Vector3 size)
		{
			Vector3 h = size * 0.5f;
			Bounds b = new Bounds(t.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
				Encapsulate(ref b, t.TransformPoint(corner));
			}
			return b;
		}

		// Slab test in the collider's own space; the hit comes back in world terms.
		internal static bool RayBox(Collider c, Ray ray, float maxDistance, Vector3 center, Vector3 size, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Transform t = c.transform;
			Vector3 o = t.InverseTransformPoint(ray.origin);
			Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
			Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
			float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
			int axis = -1; float side = 0f;
			for (int i = 0; i < 3; i++)
			{
				float di = At(d, i), oi = At(o, i), lo = At(min, i), hi = At(max, i);
				if (Mathf.Abs(di) < 1e-9f)
				{
					if (oi < lo || oi > hi) return false;
					continue;
				}
				float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
				float s = -1f;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; s = 1f; }
				if (t1 > tNear) { tNear = t1; axis = i; side = s; }
				if (t2 < tFar) tFar = t2;
				if (tNear > tFar) return false;
			}
			// a ray starting inside the box does not hit it, as in the engine
			if (tFar < 0f || tNear < 0f || axis < 0) return false;
			Vector3 point = ray.origin + (t.TransformPoint(o + d * tNear) - ray.origin);
			float dist = (point - ray.origin).magnitude;
			if (dist > maxDistance) return false;
			Vector3 n = Axis(axis, side);
			hit = new RaycastHit { point = point, normal = (t.rotation * n).normalized, distance = dist, collider = c };
			return true;
		}
	}
}
