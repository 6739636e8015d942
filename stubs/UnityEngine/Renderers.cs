// Stand-in for the Unity engine (UnityEngine): Renderer, MeshRenderer, MeshFilter, TextMesh and GUIText as plain state (nothing is drawn), not the real engine.
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		Material shared;
		bool ownCopy;

		public Material sharedMaterial { get { return shared; } set { shared = value; ownCopy = false; } }
		// The first read makes this renderer its own copy of the shared material, as the engine does.
		public Material material
		{
			get { return OwnCopy.Of(ref shared, ref ownCopy); }
			set { shared = value; ownCopy = true; }
		}

		// World bounds of what it shows: the text of a TextMesh, else the mesh of the MeshFilter.
		public Bounds bounds
		{
			get
			{
				TextMesh text = gameObject.GetComponent<TextMesh>();
				if (text != null) return Shapes.WorldBounds(transform, Vector3.zero, text.LocalSize());
				MeshFilter filter = gameObject.GetComponent<MeshFilter>();
				if (filter != null && Object.IsAlive(filter.sharedMesh))
				{
					Bounds m = Primitives.BoundsOf(filter.sharedMesh);
					return Shapes.WorldBounds(transform, m.center, m.size);
				}
				return new Bounds(transform.position, Vector3.zero);
			}
		}
	}

	public class MeshRenderer : Renderer { }

	static class OwnCopy
	{
		// The first read swaps the shared asset for a copy of its own, named "(Instance)" as the engine names it.
		internal static T Of<T>(ref T shared, ref bool ownCopy) where T : Object
		{
			if (!ownCopy && Object.IsAlive(shared))
			{
				shared = Object.Instantiate(shared);
				shared.name = shared.name.Replace("(Clone)", "(Instance)");
				ownCopy = true;
			}
			return shared;
		}
	}

	public class MeshFilter : Component
	{
		Mesh shared;
		bool ownCopy;

		public Mesh sharedMesh { get { return shared; } set { shared = value; ownCopy = false; } }
		// The first read makes this filter its own copy of the shared mesh, as the engine does.
		public Mesh mesh
		{
			get { return OwnCopy.Of(ref shared, ref ownCopy); }
			set { shared = value; ownCopy = true; }
		}
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;

		// No font is loaded here: glyphs are taken as monospaced, a line 1.6 units high (font size 16 x 0.1 at
		// character size 1) and each character half a line wide.
		internal Vector3 LocalSize()
		{
			const float line = 1.6f;
			string[] lines = (text ?? "").Split('\n');
			int widest = 0;
			foreach (string l in lines) if (l.Length > widest) widest = l.Length;
			return new Vector3(widest * line * 0.5f, lines.Length * line, 0f);
		}
	}

	public class GUIText : Behaviour
	{
		public string text { get; set; } = "";
	}
}
