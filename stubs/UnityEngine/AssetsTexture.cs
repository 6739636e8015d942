// Stand-in for the Unity engine (UnityEngine): Texture, Texture2D and RenderTexture as plain pixel arrays
// held on the CPU (8 bits a channel), with PNG read/write through BigGustave, not the real engine.
// Pixels are stored row by row from the bottom row up, as the engine counts them (y = 0 at the bottom).
using System;
using System.Collections.Generic;
using System.IO;
using BigGustave;

namespace UnityEngine
{
	public enum TextureFormat { RGB24, RGBA32, ARGB32 }
	public enum RenderTextureFormat { ARGB32, R8 }

	public class Texture : Object
	{
		internal int w, h;
		internal Color32[] px = new Color32[0];

		public int width => w;
		public int height => h;

		internal void Allocate(int width, int height) { w = width; h = height; px = new Color32[Math.Max(0, width * height)]; }

		// What a pixel of this texture's format keeps of a colour (e.g. no alpha in RGB24).
		internal virtual Color32 Keep(Color32 c) => c;

		internal void Put(int x, int y, Color32 c) { if (x >= 0 && y >= 0 && x < w && y < h) px[y * w + x] = Keep(c); }

		// The pixel nearest to texture coordinates u, v in 0..1 (clamped at the edges).
		internal Color32 Nearest(float u, float v)
		{
			int x = Math.Clamp((int)Math.Floor(u * w), 0, w - 1), y = Math.Clamp((int)Math.Floor(v * h), 0, h - 1);
			return px[y * w + x];
		}
	}

	public class Texture2D : Texture
	{
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.format = format; Allocate(width, height); }

		internal override Color32 Keep(Color32 c) { if (format == TextureFormat.RGB24) c.a = 255; return c; }

		// Outside the texture the coordinates repeat (the default wrap mode).
		int Wrap(int i, int n) => ((i % n) + n) % n;

		Color GetPixel(int x, int y) => px[Wrap(y, h) * w + Wrap(x, w)];

		public void SetPixel(int x, int y, Color color) => Put(x, y, color);

		public Color32[] GetPixels32() => (Color32[])px.Clone();

		// Blends the four pixels around u, v (0..1 across the texture, pixel centres at (i + 0.5) / size), repeating past the edges.
		public Color GetPixelBilinear(float u, float v)
		{
			float fx = u * w - 0.5f, fy = v * h - 0.5f;
			int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
			float tx = fx - x0, ty = fy - y0;
			Color c00 = GetPixel(x0, y0), c10 = GetPixel(x0 + 1, y0), c01 = GetPixel(x0, y0 + 1), c11 = GetPixel(x0 + 1, y0 + 1);
			return Lerp(Lerp(c00, c10, tx), Lerp(c01, c11, tx), ty);
		}

		// a + (b - a) * t, so equal neighbours give exactly their own value.
		static Color Lerp(Color a, Color b, float t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);

		// The engine uploads to the graphics card here; this stand-in draws from the same array, so there is nothing to send.
		public void Apply() { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

		// Copies the source rect of the active render texture (pixels, bottom-left origin) to destX, destY of this texture.
		// With no active render texture there is no screen image to read here, and nothing is copied.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture src = RenderTexture.active;
			if (src == null) return;
			int sx0 = (int)source.x, sy0 = (int)source.y, rw = (int)source.width, rh = (int)source.height;
			for (int y = 0; y < rh; y++)
				for (int x = 0; x < rw; x++)
				{
					int sx = sx0 + x, sy = sy0 + y;
					if (sx >= 0 && sy >= 0 && sx < src.w && sy < src.h) Put(destX + x, destY + y, src.px[sy * src.w + sx]);
				}
		}

		// Replaces size and pixels with the PNG image in data (format becomes ARGB32); false when data is no PNG.
		public bool LoadImage(byte[] data)
		{
			Png png;
			try { png = Png.Open(new MemoryStream(data)); }
			catch (Exception) { return false; }
			format = TextureFormat.ARGB32;
			Allocate(png.Width, png.Height);
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
				{
					Pixel p = png.GetPixel(x, h - 1 - y);
					px[y * w + x] = new Color32(p.R, p.G, p.B, p.A);
				}
			return true;
		}

		public byte[] EncodeToPNG()
		{
			bool alpha = format != TextureFormat.RGB24;
			PngBuilder b = PngBuilder.Create(w, h, alpha);
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
				{
					Color32 c = px[y * w + x];
					b.SetPixel(new Pixel(c.r, c.g, c.b, c.a, false), x, h - 1 - y);
				}
			var ms = new MemoryStream();
			b.Save(ms);
			return ms.ToArray();
		}

		// Packs the textures side by side into this texture (resized to the smallest power-of-two size that
		// holds them, at most maximumAtlasSize a side; if they do not fit even then, they are halved until they
		// do) and returns each one's place as a rect in 0..1 texture coordinates, in the order given.
		public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize)
		{
			int n = textures.Length;
			int[] tw = new int[n], th = new int[n], px0 = new int[n], py0 = new int[n];
			for (int div = 1; ; div *= 2)
			{
				int biggest = 1;
				for (int i = 0; i < n; i++)
				{
					tw[i] = Math.Max(1, textures[i].w / div); th[i] = Math.Max(1, textures[i].h / div);
					biggest = Math.Max(biggest, Math.Max(tw[i], th[i]));
				}
				int W = 1, H = 1;
				while (W < biggest && W < maximumAtlasSize) W *= 2;
				while (H < biggest && H < maximumAtlasSize) H *= 2;
				while (true)
				{
					if (Shelf(tw, th, padding, W, H, px0, py0))
					{
						Allocate(W, H);
						var rects = new Rect[n];
						for (int i = 0; i < n; i++)
						{
							for (int y = 0; y < th[i]; y++)
								for (int x = 0; x < tw[i]; x++)
									Put(px0[i] + x, py0[i] + y, textures[i].Nearest((x + 0.5f) / tw[i], (y + 0.5f) / th[i]));
							rects[i] = new Rect(px0[i] / (float)W, py0[i] / (float)H, tw[i] / (float)W, th[i] / (float)H);
						}
						return rects;
					}
					if (W >= maximumAtlasSize && H >= maximumAtlasSize) break;
					if (W <= H && W < maximumAtlasSize) W *= 2; else H *= 2;
				}
			}
		}

		// Rows of textures, tallest first; false when they do not fit in W x H.
		static bool Shelf(int[] tw, int[] th, int padding, int W, int H, int[] px0, int[] py0)
		{
			var order = new List<int>();
			for (int i = 0; i < tw.Length; i++) order.Add(i);
			order.Sort((a, b) => th[b] != th[a] ? th[b].CompareTo(th[a]) : tw[b].CompareTo(tw[a]));
			int cx = 0, cy = 0, rowH = 0;
			foreach (int i in order)
			{
				if (tw[i] > W) return false;
				if (cx + tw[i] > W) { cy += rowH + padding; cx = 0; rowH = 0; }
				if (cy + th[i] > H) return false;
				px0[i] = cx; py0[i] = cy;
				cx += tw[i] + padding;
				rowH = Math.Max(rowH, th[i]);
			}
			return true;
		}
	}

	public class RenderTexture : Texture
	{
		// The target that Graphics.DrawTexture draws into and Texture2D.ReadPixels reads from; null is the screen.
		public static RenderTexture active;

		public RenderTextureFormat format { get; private set; }

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.ARGB32) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.format = format; Allocate(width, height); }

		// R8 keeps only the red channel; reading it gives (r, 0, 0, 1).
		internal override Color32 Keep(Color32 c) => format == RenderTextureFormat.R8 ? new Color32(c.r, 0, 0, 255) : c;
	}

	public static class SystemInfo
	{
		// Every render texture format this stand-in defines is one it stores (ARGB32 and single-channel R8).
		public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => Enum.IsDefined(typeof(RenderTextureFormat), format);
	}
}
