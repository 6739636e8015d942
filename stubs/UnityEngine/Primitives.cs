// Stand-in for the Unity engine (UnityEngine): the built-in primitive meshes, given here by the corners of their bounds only
// (the quad by its four corners and their texture coordinates), not the real engine.
namespace UnityEngine
{
	internal static class Primitives
	{
		internal static Mesh Get(PrimitiveType type)
		{
			if (type == PrimitiveType.Quad)
			{
				// Corners from the bottom left, row by row, facing -z; uv (0,0) bottom left to (1,1) top right.
				Mesh q = new Mesh();
				q.name = type.ToString();
				q.vertices = new[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f) };
				q.uv = new[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f) };
				return q;
			}
			Vector3 h = Vector3.one * 0.5f;
			Vector3[] corners = new Vector3[8];
			for (int i = 0; i < 8; i++)
				corners[i] = new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
			Mesh m = new Mesh();
			m.name = type.ToString();
			m.vertices = corners;
			return m;
		}

		// The box around a mesh's vertices, as the engine computes a mesh's bounds.
		internal static Bounds BoundsOf(Mesh mesh)
		{
			Vector3[] v = mesh.vertices;
			if (v.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
			Bounds b = new Bounds(v[0], Vector3.zero);
			foreach (Vector3 p in v) Shapes.Encapsulate(ref b, p);
			return b;
		}
	}
}
