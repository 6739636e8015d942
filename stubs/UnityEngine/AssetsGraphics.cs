// Stand-in for the Unity engine (UnityEngine): Graphics.Blit / Graphics.DrawTexture and the GL pixel
// matrix as plain nearest-neighbour pixel copies into render textures (no shaders, no blending), not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GL
	{
		// left, right, bottom, top of the loaded pixel matrix; null until one is loaded.
		internal static float[] matrix;
		static readonly Stack<float[]> saved = new Stack<float[]>();

		public static void PushMatrix() => saved.Push(matrix);
		public static void PopMatrix() => matrix = saved.Count > 0 ? saved.Pop() : null;

		// Maps x left..right across the target and y bottom..top up it; (0, w, h, 0) puts y = 0 at the top row.
		public static void LoadPixelMatrix(float left, float right, float bottom, float top) => matrix = new[] { left, right, bottom, top };

		// Back to the state at start: no matrix, nothing saved, the screen as target (for the driver's reset).
		internal static void Reset() { matrix = null; saved.Clear(); RenderTexture.active = null; }
	}

	public static class Graphics
	{
		// Stretches source over the whole of dest, nearest pixel; dest becomes the active render texture.
		public static void Blit(Texture source, RenderTexture dest)
		{
			RenderTexture.active = dest;
			if (dest == null || source == null || source.w == 0 || source.h == 0) return;
			for (int y = 0; y < dest.h; y++)
				for (int x = 0; x < dest.w; x++)
					dest.Put(x, y, source.Nearest((x + 0.5f) / dest.w, (y + 0.5f) / dest.h));
		}

		public static void DrawTexture(Rect screenRect, Texture texture) => DrawTexture(screenRect, texture, null);

		// Copies texture over screenRect of the active render texture (nearest pixel, replacing what was there).
		// screenRect is in the loaded GL pixel matrix, or with none in pixels with (0,0) at the top-left;
		// the texture's top row lands at screenRect.y. The material's shader is not run (there are no shaders here).
		// With no active render texture the screen is the target, and this stand-in keeps no screen image.
		public static void DrawTexture(Rect screenRect, Texture texture, Material mat)
		{
			RenderTexture t = RenderTexture.active;
			if (t == null || texture == null || texture.w == 0 || texture.h == 0) return;
			float[] m = GL.matrix ?? new float[] { 0, t.w, t.h, 0 };
			float l = m[0], r = m[1], b = m[2], tp = m[3];
			for (int y = 0; y < t.h; y++)
			{
				float py = b + (y + 0.5f) / t.h * (tp - b);
				if (py < screenRect.yMin || py >= screenRect.yMax) continue;
				float v = 1f - (py - screenRect.y) / screenRect.height;
				for (int x = 0; x < t.w; x++)
				{
					float pxl = l + (x + 0.5f) / t.w * (r - l);
					if (pxl < screenRect.xMin || pxl >= screenRect.xMax) continue;
					t.Put(x, y, texture.Nearest((pxl - screenRect.x) / screenRect.width, v));
				}
			}
		}
	}
}
