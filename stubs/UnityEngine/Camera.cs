// Stand-in for the Unity engine (UnityEngine): Camera projections (orthographic and perspective) between screen and world, not the real engine.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public RenderTexture targetTexture { get; set; }
		float? fixedAspect;

		internal int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		internal int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public float aspect { get { return fixedAspect ?? (pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight); } set { fixedAspect = value; } }

		// The first enabled camera tagged MainCamera on an active object.
		public static Camera main
		{
			get
			{
				foreach (Object o in Runtime.FindActive(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.enabled && c.CompareTag("MainCamera")) return c;
				}
				return null;
			}
		}

		// half sizes of the view at distance 1 (perspective) or of the view box (orthographic)
		void HalfExtent(float depth, out float hx, out float hy)
		{
			hy = orthographic ? orthographicSize : (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * depth;
			hx = hy * aspect;
		}

		// Screen x,y in pixels and z in world units in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float hx, hy;
			HalfExtent(position.z, out hx, out hy);
			Vector3 local = new Vector3((position.x / pixelWidth * 2f - 1f) * hx, (position.y / pixelHeight * 2f - 1f) * hy, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float hx, hy;
			HalfExtent(local.z, out hx, out hy);
			if (hx == 0f || hy == 0f) return new Vector3(0f, 0f, local.z);
			return new Vector3((local.x / hx + 1f) * 0.5f * pixelWidth, (local.y / hy + 1f) * 0.5f * pixelHeight, local.z);
		}

		// From the near plane through the screen point.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 dir = orthographic ? transform.forward : origin - transform.position;
			return new Ray(origin, dir);
		}

		// There is no renderer in the stand-in: the target keeps its pixels.
		public void Render() { }
	}
}
