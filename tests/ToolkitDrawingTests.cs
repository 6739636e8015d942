/*
 * Tests the toolkit's colour picker, trace-matching scorer, cream painter, texture atlas packer,
 * screen and quad measuring helpers, and colour maths. Most tests start the engine with
 * Fresh.Engine and build scenes from the Cam, Tex and Quad helpers. They drive input through
 * EngineDriver, where Tap is a press and a release with one frame after each. They then check
 * component fields or read pixels back with Px. Tap positions come from 72 pixels a unit around
 * (640, 360); for example, world x = -1 is screen x 568. Tests that read logs subscribe through
 * Logs and unsubscribe in finally, because Logged is a static event and a leftover handler would
 * keep collecting in later tests.
 */
using System;
using System.Collections.Generic;
using PRIDALIN;
using UnityEngine;
using Xunit;

// The drawing and texture toolkit of src/PRIDALIN/ set up as a scene holds it and driven
// through the engine stand-in (screen 1280x720; an orthographic camera of size 5 at z = -10 shows
// 72 pixels a world unit, the world origin at the screen centre (640, 360)).
public class ToolkitDrawingTests
{
	/// <summary>
	/// No orthographic size is set, so the camera keeps its default of 5, which gives the 72 pixels
	/// a unit that every tap position relies on.
	/// </summary>
	static Camera Cam()
	{
		var go = new GameObject("UICamera");
		go.transform.position = new Vector3(0, 0, -10);
		var cam = go.AddComponent<Camera>();
		cam.orthographic = true;
		return cam;
	}

	/// <summary>
	/// The colour function is called once for each pixel, with (0, 0) at the bottom row. Apply must
	/// run so that sampling and rendering see the new pixels.
	/// </summary>
	static Texture2D Tex(int w, int h, Func<int, int, Color> f)
	{
		var t = new Texture2D(w, h, TextureFormat.RGBA32, false);
		for (int y = 0; y < h; y++) for (int x = 0; x < w; x++) t.SetPixel(x, y, f(x, y));
		t.Apply();
		return t;
	}

	/// <summary>
	/// A textured quad primitive with uniform x/y scale, so a scale of s covers s x s world units
	/// centred on pos. A null texture yields a material with no texture, which is how the log tests
	/// get their "no texture" case.
	/// </summary>
	static GameObject Quad(string name, Texture2D tex, Vector3 pos, float scale)
	{
		var q = GameObject.CreatePrimitive(PrimitiveType.Quad);
		q.name = name;
		q.transform.position = pos;
		q.transform.localScale = new Vector3(scale, scale, 1);
		q.GetComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Unlit/Transparent")) { mainTexture = tex };
		return q;
	}

	// Reads a render texture back the way the scripts do (ReadPixels from the active target).
	static Color Px(RenderTexture rt, int x, int y)
	{
		var t = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, false);
		RenderTexture.active = rt;
		t.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
		RenderTexture.active = null;
		// Pixels come out row by row from the bottom row, so (x, y) is found at index y * width +
		// x.
		return t.GetPixels32()[y * t.width + x];
	}

	static void Tap(float x, float y)
	{
		EngineDriver.MouseDown(new Vector2(x, y)); EngineDriver.Frame();
		EngineDriver.MouseUp(new Vector2(x, y)); EngineDriver.Frame();
	}

	/// <summary>
	/// The returned list keeps receiving messages until the caller removes logs.Add from
	/// EngineDriver.Logged.
	/// </summary>
	static List<string> Logs()
	{
		var logs = new List<string>();
		EngineDriver.Logged += logs.Add;
		return logs;
	}

	static readonly Color Red = new Color(1, 0, 0, 1), Green = new Color(0, 1, 0, 1), Clear = new Color(0, 0, 0, 0);

	[Fact]
	public void ColorPickerPicksOpaquePaletteColourUnderPointer()
	{
		Fresh.Engine();
		var cam = Cam();
		// Palette 4 units wide at the centre: left half red, right half half-transparent blue.
		var palette = Quad("Palette", Tex(8, 8, (x, y) => x < 4 ? Red : new Color(0, 0, 1, 0.5f)), Vector3.zero, 4);
		var green = Quad("Green", Tex(4, 4, (x, y) => Green), new Vector3(5, 0, 0), 2);
		var picker = new GameObject("ColorPicker").AddComponent<ColorPickerManager>();
		picker.AssignedUICamera = cam;
		picker.ColorPickerSource = new List<Transform> { palette.transform };
		EngineDriver.Frame();
		// One frame is enough for the picker to register itself as the shared Instance, and it
		// starts at white before any pick.
		Assert.Equal(picker, ColorPickerManager.Instance);
		Assert.Equal(Color.white, picker.ColorOfLastValidHittedObject);

		// 72 pixels left of centre is world x = -1, inside the palette's left half (world -2..0),
		// which is red.
		Tap(640 - 72, 360);
		Assert.Equal(Red, picker.ColorOfLastValidHittedObject);
		Tap(640 + 72, 360); // transparent part: the last colour stays
		Assert.Equal(Red, picker.ColorOfLastValidHittedObject);
		// 360 pixels right is world x = 5, the centre of the green quad (world 4..6), which is not
		// yet a picker source.
		Tap(640 + 360, 360); // an unregistered quad is ignored
		Assert.Equal(Red, picker.ColorOfLastValidHittedObject);
		picker.AddNewPickerSource(green.transform);
		// Adding the same transform twice still leaves two sources (palette and green), so a
		// duplicate is not stored again.
		picker.AddNewPickerSource(green.transform);
		Assert.Equal(2, picker.ColorPickerSource.Count);
		Tap(640 + 360, 360);
		Assert.Equal(Green, picker.ColorOfLastValidHittedObject);
		picker.RemovePickerSource(palette.transform);
		// Once the palette is removed, tapping its red half no longer changes the colour.
		Tap(640 - 72, 360);
		Assert.Equal(Green, picker.ColorOfLastValidHittedObject);
		picker.SetDefaultColor();
		Assert.Equal(Color.white, picker.ColorOfLastValidHittedObject);
	}

	[Fact]
	public void ColorPickerLogsMissingCameraRendererOrTexture()
	{
		Fresh.Engine();
		var logs = Logs();
		try
		{
			var cam = Cam();
			var bare = new GameObject("Bare");
			bare.AddComponent<BoxCollider>();
			var blank = Quad("Blank", null, new Vector3(5, 0, 0), 2);
			var picker = new GameObject("ColorPicker").AddComponent<ColorPickerManager>();
			picker.ColorPickerSource = new List<Transform> { bare.transform, blank.transform };
			// With no camera assigned, the picker logs and picks nothing.
			Tap(640, 360);
			Assert.Contains("AssignedUICamera is null in ColorPickerManager!!!", logs);
			picker.AssignedUICamera = cam;
			Tap(640, 360);
			Assert.Contains("ColorPickerManager:: No Renderer in ColorSource 'Bare'", logs);
			// The tap at world x = 5 hits the quad with a renderer but no texture. Because no tap
			// found a texture, the colour is still the default white.
			Tap(640 + 360, 360);
			Assert.Contains("ColorPickerManager:: No Texture Assigned in ColorSource Renderer 'Blank'", logs);
			Assert.Equal(Color.white, picker.ColorOfLastValidHittedObject);
		}
		finally { EngineDriver.Logged -= logs.Add; }
	}

	[Fact]
	public void ImageDifferenceScoresTraceOverlapEveryTwoSeconds()
	{
		Fresh.Engine();
		var cam = Cam();
		// Target: a 36x36 opaque block in the middle of 200x200 (the brush is 15*200/50*0.6 = 36 pixels).
		var target = Tex(200, 200, (x, y) => x >= 82 && x < 118 && y >= 82 && y < 118 ? Red : Clear);
		var picture = Quad("Picture", target, Vector3.zero, 4);
		var tracer = Quad("Tracer", null, Vector3.zero, 4);
		// The object stays inactive until every field is filled in, so the component's start-up
		// code sees the textures, renderer, camera and material already assigned.
		picture.SetActive(false);
		var f = picture.AddComponent<FindImageDifferenceFactor>();
		f.Tex1 = target; f.tracer = tracer.GetComponent<Renderer>(); f.AssignedCamera = cam;
		f.drawTex = Tex(8, 8, (x, y) => Color.white); f.mat = new Material(Shader.Find("Tracer"));
		picture.SetActive(true);
		EngineDriver.Frame();
		// The tracer quad's material now shows the scorer's own render texture.
		Assert.Same(f.tracerRenTex, tracer.GetComponent<Renderer>().material.mainTexture);
		Assert.Equal("Tracer_RenderTexture", f.tracerRenTex.name);

		// A 2.1 second step passes the first two-second scoring tick.
		EngineDriver.Step(2.1f); // empty trace: all but the block agrees
		// 36 * 36 = 1296 of the 40000 pixels differ, so the score is (1 - 0.0324) * 100 = 96.76.
		Assert.Equal((1f - 36 * 36 / 40000f) * 100, f.match, 3);
		EngineDriver.MouseDown(new Vector2(640, 360)); // one dab on the block
		EngineDriver.Step(0.1f);
		EngineDriver.MouseUp(new Vector2(640, 360));
		// The screen centre maps to texture pixel (100, 100). A dab 36 pixels wide spans columns
		// 82 to 117, the block exactly, so column 60 stays clear.
		Assert.Equal(1f, Px(f.tracerRenTex, 100, 100).a);
		Assert.Equal(0f, Px(f.tracerRenTex, 60, 100).a);
		EngineDriver.Step(2f);
		// The trace now matches the target on every pixel, so the next tick scores 100.
		Assert.Equal(100f, f.match, 3);

		// Clear empties the trace and sets the score to 0 at once. The next tick scores the empty
		// trace again at 96.76.
		f.Clear();
		Assert.Equal(0f, f.match);
		Assert.Equal(0f, Px(f.tracerRenTex, 100, 100).a);
		EngineDriver.Step(2f);
		Assert.Equal((1f - 36 * 36 / 40000f) * 100, f.match, 3);
	}

	[Fact]
	public void WaxingPaintsCreamAlongPathAndRemovesWithKeyA()
	{
		Fresh.Engine();
		var go = new GameObject("Waxing");
		// The object stays inactive while the brushes, material and size are set, so the painter
		// starts up with them.
		go.SetActive(false);
		var w = go.AddComponent<WaxingLikePlugin>();
		w.DrawBrush = Tex(8, 8, (x, y) => Color.white);
		w.RemoveBrush = Tex(8, 8, (x, y) => Clear);
		w.RemovingCreamMat = new Material(Shader.Find("RemoveCream"));
		w.GetScreenRelativeRect = true; // texture x = screen x * 720/1280, y as on screen
		w._BrushSizeNormalizedToScreenHeight = 0.05f; // 36 pixels
		go.SetActive(true);
		EngineDriver.Frame();
		// The mask is 720 pixels wide, so screen x maps to texture x through 720/1280.
		RenderTexture mask = w.OtherMaskingTexture, hair = w.MainHairLikeTexture;
		Assert.Equal(720, mask.width);
		Assert.Same(mask, w.RemovingCreamMat.GetTexture("_MaskingTex"));
		w.AssignHairLikeTexture(Tex(4, 4, (x, y) => new Color(0.5f, 0.25f, 0, 1)));
		Assert.Equal(1f, Px(hair, 400, 400).a);

		// Cream: a stroke from (160, 300) to (480, 300) covers the way between.
		EngineDriver.MouseDown(new Vector2(160, 300)); EngineDriver.Frame();
		EngineDriver.MouseMove(new Vector2(480, 300)); EngineDriver.Frame();
		EngineDriver.MouseUp(new Vector2(480, 300)); EngineDriver.Frame();
		// Once the pointer is up, the stroke has no last point, so a later press does not join
		// onto the old stroke.
		Assert.False(w.LastPointExist);
		Assert.Equal(1f, Px(mask, 90, 300).r);
		Assert.Equal(1f, Px(mask, 180, 300).r);
		Assert.Equal(1f, Px(mask, 270, 300).r);
		// The stroke runs along texture row 300 from x 90 to 270. Row 400 is 100 pixels away and x
		// 400 is 130 past the end, both outside the 18-pixel brush radius.
		Assert.Equal(0f, Px(mask, 180, 400).r);
		Assert.Equal(0f, Px(mask, 400, 300).r);

		// Key A: removal wipes the mask and the hair under the pointer.
		EngineDriver.KeyDown(KeyCode.A); EngineDriver.Frame(); EngineDriver.KeyUp(KeyCode.A);
		Assert.False(w.DoApplyCreamLikeAnyThing);
		// Key A switches to removal, and the tap at screen x 320 (texture x 180) wipes both mask
		// and hair there. Texture x 90 is 90 pixels away, so the hair there stays.
		Tap(320, 300);
		Assert.Equal(0f, Px(mask, 180, 300).r);
		Assert.Equal(0f, Px(hair, 180, 300).a);
		Assert.Equal(1f, Px(hair, 90, 300).a);
		// justRemoveCream leaves the hair.
		w.justRemoveCream = true;
		Tap(160, 300);
		// With justRemoveCream set, the tap at screen x 160 (texture x 90) clears only the mask.
		// The hair stays, and so does the cream at x 270.
		Assert.Equal(0f, Px(mask, 90, 300).r);
		Assert.Equal(1f, Px(hair, 90, 300).a);
		Assert.Equal(1f, Px(mask, 270, 300).r);

		// ResetAll clears the remaining cream and also empties the hair texture that was assigned
		// earlier.
		w.ResetAll();
		Assert.Equal(0f, Px(mask, 270, 300).r);
		Assert.Equal(0f, Px(hair, 400, 400).a);
	}

	[Fact]
	public void TextureAtlasPacksTexturesAndRemapsEachMeshUVs()
	{
		Fresh.Engine();
		var redTex = Tex(64, 64, (x, y) => Red);
		var a = Quad("A", redTex, Vector3.zero, 1);
		var b = Quad("B", Tex(32, 32, (x, y) => Green), new Vector3(2, 0, 0), 1);
		var c = Quad("C", redTex, new Vector3(-2, 0, 0), 1);
		var parent = new GameObject("Panel").transform;
		parent.localScale = new Vector3(2, 2, 2);
		c.transform.SetParent(parent);
		c.transform.localScale = new Vector3(1.5f, 1, 1);
		// All quads share the one quad mesh, as the engine's primitives do.
		Mesh shared = a.GetComponent<MeshFilter>().sharedMesh;
		b.GetComponent<MeshFilter>().sharedMesh = shared;
		c.GetComponent<MeshFilter>().sharedMesh = shared;
		// The world size is taken before packing: quad C inherits the parent's scale of 2 and has
		// its own (1.5, 1, 1), so it is 3 x 2 units.
		Vector3 cSize = c.GetComponent<Renderer>().bounds.size;
		var atlas = new GameObject("Atlas").AddComponent<UITextureAtlas>();
		atlas.ListOfMeshFiltersToUnite = new[] { a.GetComponent<MeshFilter>(), b.GetComponent<MeshFilter>(), c.GetComponent<MeshFilter>() };
		EngineDriver.Frame();

		// Packing runs in the first frame and then clears the input list.
		Assert.Null(atlas.ListOfMeshFiltersToUnite);
		Material mat = a.GetComponent<Renderer>().sharedMaterial;
		Assert.Equal("AnotherUITextureAtlas", mat.name);
		Assert.Same(mat, b.GetComponent<Renderer>().sharedMaterial);
		Assert.Same(mat, c.GetComponent<Renderer>().sharedMaterial);
		var packed = (Texture2D)mat.mainTexture;
		Assert.True(packed.width <= 1024 && packed.height <= 1024);
		// Each mesh gets its own remapped copy of the mesh, and the shared quad keeps its corner
		// UV (1, 1).
		Assert.Equal(new Vector2(1, 1), shared.uv[3]); // the shared asset keeps its UVs
		Assert.True(redTex); // the source texture is left alone
		foreach (var (q, colour) in new[] { (a, Red), (b, Green), (c, Red) })
		{
			Vector2[] uv = q.GetComponent<MeshFilter>().sharedMesh.uv;
			Vector2 mid = (uv[0] + uv[3]) * 0.5f;
			Assert.Equal(colour, packed.GetPixelBilinear(mid.x, mid.y));
			// The UV span times the atlas width gives the texture's size in pixels: 32 for B, 64
			// for the two quads that use the 64-pixel red texture.
			Assert.Equal((uv[3].x - uv[0].x) * packed.width, q == b ? 32 : 64, 3);
		}
		// A and C use the same texture, so they share one place in the atlas and have equal UVs.
		Assert.Equal(a.GetComponent<MeshFilter>().sharedMesh.uv, c.GetComponent<MeshFilter>().sharedMesh.uv);
		// Scale is baked into the vertices: same world size, scale one in the world.
		Assert.Same(parent, c.transform.parent);
		// Local scale times the parent's 2 now gives one, so the 3 x 2 size lives in the vertices
		// while the parent link is kept.
		Assert.Equal(Vector3.one, c.transform.lossyScale);
		Assert.Equal(cSize, c.GetComponent<Renderer>().bounds.size);
	}

	[Fact]
	public void UIHelpersMeasureScreenQuadsAndTextures()
	{
		Fresh.Engine();
		var logs = Logs();
		try
		{
			var cam = Cam();
			// The screenshot is full-screen RGB24 and leaves the camera target and the active
			// render texture unset.
			Texture2D shot = UI.TakeScreenShot(cam);
			Assert.Equal((1280, 720, TextureFormat.RGB24), (shot.width, shot.height, shot.format));
			Assert.Null(cam.targetTexture);
			Assert.Null(RenderTexture.active);

			var q = Quad("Photo", new Texture2D(512, 256), new Vector3(1, 0, 0), 1);
			q.transform.PixelPerfectQuad(2);
			// A 512 x 256 texture with argument 2 gives a 4 x 2 quad, and z takes the argument.
			Assert.Equal(new Vector3(4, 2, 2), q.transform.localScale);
			// FindRectFromQuad: 4x2 units at (1, 0) -> 288x144 pixels around (712, 360); a quarter turn swaps them.
			Rect r = q.transform.FindRectFromQuad(cam);
			Assert.Equal(new Rect(568, 288, 288, 144), r);
			q.transform.eulerAngles = new Vector3(0, 0, 90);
			// Turned a quarter, the rect is 144 wide and 288 high around (712, 360): x = 712 - 72
			// = 640, y = 360 - 144 = 216.
			Assert.Equal(new Rect(640, 216, 144, 288), q.transform.FindRectFromQuad(cam));

			var noTex = Quad("NoTex", null, Vector3.zero, 1);
			// Each faulty case only logs and returns. The three cases log one line each, in call
			// order.
			noTex.transform.PixelPerfectQuad();
			noTex.GetComponent<Renderer>().sharedMaterial = null;
			noTex.transform.PixelPerfectQuad();
			new GameObject("Empty").transform.PixelPerfectQuad();
			Assert.Equal(new[] { "No Texture Attached in NoTex [from:PixelPerfectQuad] ",
				"No Material Attached in NoTex [from:PixelPerfectQuad] ", "No Renderer Attached in Empty [from:PixelPerfectQuad] " }, logs);

			// RectToUVVector: the middle quarter of the screen gives uv * 2 - 0.5.
			var mid = new Rect(0.25f / UI.inverseScreenWidth, 0.25f / UI.inverseScreenHeight, 0.5f / UI.inverseScreenWidth, 0.5f / UI.inverseScreenHeight);
			// The rect spans 0.25 to 0.75 of the screen, and 0.25 * 2 - 0.5 = 0 and 0.75 * 2 - 0.5
			// = 1, so it maps onto the full 0..1 range.
			Assert.Equal(new Vector4(2, 2, -0.5f, -0.5f), mid.RectToUVVector());

			// Aspect is cached at first read; the shipped orientation asset says portrait (3:4).
			float aspect = UI.aspectRatio;
			// A later screen change does not alter the cached value.
			EngineDriver.SetScreen(600, 1200);
			Assert.Equal(aspect, UI.aspectRatio);
			Assert.Equal(aspect >= 1, UI.isLandScape);
			Assert.Equal(0.75f, UI.idealAspectRatio);
		}
		finally { EngineDriver.Logged -= logs.Add; }
	}

	[Fact]
	public void PixelOperationColourMaths()
	{
		Color a = new Color(0.5f, 0.25f, 1, 0.5f), b = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		Assert.Equal(new Color(0.25f, 0.125f, 0.5f, 0.25f), PixelOperation.MultiplyRGBA(a, b));
		Assert.Equal(new Color(0.25f, 0.125f, 0.5f, 0.9f), PixelOperation.MultiplyRGB(a, b, 0.9f));
		// PowRGBA raises alpha as well (0.5² = 0.25), while PowRGB keeps alpha at 0.5.
		Assert.Equal(new Color(0.25f, 0.0625f, 1, 0.25f), a.PowRGBA(2));
		Assert.Equal(new Color(0.25f, 0.0625f, 1, 0.5f), a.PowRGB(2));
		Color g = new Color(0, 1, 0, 0.3f).GrayScale();
		Assert.Equal(0.859f, g.r, 3);
		Assert.Equal((g.r, g.r, 0.3f), (g.g, g.b, g.a));
		Assert.Equal(new Color(0, -0.25f, 0.5f, 0), PixelOperation.Subtract(a, b));
		// Each channel is divided: 0.25 / 0.5 = 0.5 and 1 / 0.5 = 2. The three-argument form sets
		// alpha to the value given.
		Assert.Equal(new Color(1, 0.5f, 2, 1), PixelOperation.Divide(a, b));
		Assert.Equal(new Color(1, 0.5f, 2, 0.7f), PixelOperation.Divide(a, b, 0.7f));
		// Dividing 0.5 by a zero channel gives positive infinity rather than an error.
		Assert.True(float.IsPositiveInfinity(PixelOperation.Divide(a, new Color(0, 1, 1, 1)).r));
		Assert.Equal(0.5f, 1f.ToneMap(1));
		// The expected values fit v / (v + k), for example 1 / (1 + 1) = 0.5 and 0.5 / 1.5 = 1/3.
		// For -2 with k = 2, v + k is zero and the input is returned.
		Assert.Equal(-2f, (-2f).ToneMap(2)); // zero denominator: input back
		Assert.Equal(new Color(0.5f, 1 / 3f, 2 / 3f, 0.5f), new Color(1, 0.5f, 2, 0.5f).ToneMapRGB(1));
		Assert.Equal(new Color(0.5f, 1 / 3f, 2 / 3f, 1 / 3f), new Color(1, 0.5f, 2, 0.5f).ToneMapRGBA(1));
	}
}
