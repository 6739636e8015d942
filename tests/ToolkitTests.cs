/*
 * Drives the toolkit's scene components through a scripted engine, one test method per behaviour.
 * The constructor resets the engine, screen and time scales, and Dispose undoes the log hook, so
 * each test starts from the same state. Input comes through Press, Release and Move, which each
 * post one mouse event and run one frame; Step then advances time. The static helpers Cam, Button,
 * Host and Scroll build the objects that most tests share, and messages logged by the code under
 * test collect in logs for later checks.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using PRIDALIN;
using UnityEngine;
using Xunit;
using static UnityEngine.EngineDriver;

// A scene script with 3D buttons: routes taps and takes their calls.
public class TkHost : MonoBehaviour
{
	/// <summary>
	/// When set, Update feeds each frame's input to the buttons through ProcessInput; scroll-view
	/// tests leave it null because the scroll view reads input through its own camera and uses this
	/// host only to receive calls.
	/// </summary>
	public Camera cam;
	/// <summary>
	/// Records each action the buttons invoke, in order, so tests can compare against exact
	/// sequences such as { "Play" }.
	/// </summary>
	public List<string> calls = new List<string>();
	void Update() { if (cam) this.ProcessInput(cam); }
	void Action_Play() { calls.Add("Play"); }
	void Action_Play_TouchDown() { calls.Add("Play_TouchDown"); }
	/// <summary>
	/// A button named "Element$2" with CallFunctionByIndex set reaches this method with 2, which
	/// records "Element2".
	/// </summary>
	void Action_Element(int i) { calls.Add("Element" + i); }
}

public class ToolkitTests : IDisposable
{
	/// <summary>
	/// Flags for reaching the private static fields that the constructor and some tests reset by
	/// reflection.
	/// </summary>
	const BindingFlags NS = BindingFlags.NonPublic | BindingFlags.Static;
	readonly List<string> logs = new List<string>();
	/// <summary>
	/// Kept in a field so Dispose removes the same handler from Logged that the constructor added.
	/// </summary>
	readonly Action<string> onLog;

	public ToolkitTests()
	{
		// Starts every test from a new engine state before the log hook, screen and time scales
		// are set on it.
		Fresh.Engine();
		onLog = logs.Add;
		Logged += onLog;
		// Portrait phone; UI caches screen figures once, so they are reset.
		SetScreen(720, 1280);
		// Each of the three cached figures is written back to zero, so the next UI use works from
		// 720x1280 and not from an earlier test's screen.
		foreach (string f in new[] { "_inverseScreenHeight", "_inverseScreenWidth", "_aspectRatio" })
			typeof(UI).GetField(f, NS).SetValue(null, 0f);
		// Dispose sets this flag back to true as well, so a test that turns input off leaves no
		// trace on later tests.
		InputX.enabled = true;
		// Zoom and animation tests depend on time running at normal speed on every channel.
		TimeX.NormalizeAllTimeScales();
	}

	public void Dispose() { Logged -= onLog; InputX.enabled = true; }

	/// <summary>
	/// With size 5 the view is 10 units tall. On 1280 px that is 128 px per unit, and on 720 px the
	/// view is 5.625 units wide, which are the figures behind most pixel offsets below.
	/// </summary>
	static Camera Cam(float size = 5f)
	{
		GameObject go = new GameObject("Cam");
		// Placed at z = -10 and looking along +z, so objects at z = 0 or -1 are in view and the
		// zoom tests can check that z stays at -10.
		go.transform.position = new Vector3(0, 0, -10);
		Camera c = go.AddComponent<Camera>();
		c.orthographic = true;
		c.orthographicSize = size;
		return c;
	}

	/// <summary>
	/// Converts a world point to the pixel position that a press must use to hit an object there.
	/// </summary>
	static Vector2 At(Camera cam, Vector3 world) { return cam.WorldToScreenPoint(world); }

	/// <summary>
	/// The frame that follows each event lets Update handlers see it, so one call is one complete
	/// input step.
	/// </summary>
	static void Press(Vector2 p) { MouseDown(p); Frame(); }
	static void Release(Vector2 p) { MouseUp(p); Frame(); }
	static void Move(Vector2 p) { MouseMove(p); Frame(); }

	/// <summary>
	/// Builds a 2x2 collider whose first child, named _AnimationChild, has the renderer. A press
	/// animates that child's scale toward Target's 0.8 over 0.1 s, and the tests read the scale
	/// back through GetChild(0).
	/// </summary>
	static ButtonX Button(string name, Vector3 pos, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.position = pos;
		// The 0.01 depth carries through: the editor anchor test expects a collider size of (2, 1,
		// 0.01).
		go.AddComponent<BoxCollider>().size = new Vector3(2, 2, 0.01f);
		GameObject child = new GameObject("_AnimationChild");
		child.transform.parent = go.transform;
		child.transform.localPosition = Vector3.zero;
		child.AddComponent<MeshRenderer>();
		ButtonX b = go.AddComponent<ButtonX>();
		b.Target = new Local_PositionEulersScale { LocalScale = Vector3.one * 0.8f };
		b.FromNormalToClickedAnimation = new PRIDALINAnimationCurve();
		b.AnimationLength = 0.1f;
		return b;
	}

	/// <summary>
	/// The host object receives the button actions by name, for example Action_Play for a button
	/// named "Play".
	/// </summary>
	static TkHost Host(Camera cam)
	{
		TkHost h = new GameObject("Host").AddComponent<TkHost>();
		h.cam = cam;
		return h;
	}

	// 2. ButtonX and ProcessInput

	[Fact]
	public void ButtonTapAnimatesPlaysClickAndCallsAction()
	{
		Camera cam = Cam();
		TkHost host = Host(cam);
		ButtonX b = Button("Play", Vector3.zero);
		Vector2 p = At(cam, Vector3.zero);

		Press(p);
		Step(0.2f);
		// After 0.2 s the 0.1 s press animation has ended, so the child sits at Target's 0.8
		// scale, and no action has run because the finger is still down.
		Assert.Equal(0.8f, b.transform.GetChild(0).localScale.x, 2);
		Assert.Empty(host.calls);
		Release(p);
		Step(0.2f);
		Assert.Equal(new[] { "Play" }, host.calls);
		Assert.Equal(1f, b.transform.GetChild(0).localScale.x, 2);
	}

	[Fact]
	public void ButtonDragOverTwoPercentCancelsClick()
	{
		Camera cam = Cam();
		TkHost host = Host(cam);
		Button("Play", Vector3.zero);
		Vector2 p = At(cam, Vector3.zero);
		// 20 px of 720 is 2.8%: no click; 10 px is 1.4%: a click; release off the button: none.
		Press(p); Move(p + new Vector2(20, 0)); Release(p + new Vector2(20, 0));
		Step(0.1f);
		Assert.Empty(host.calls);
		Press(p); Move(p + new Vector2(10, 0)); Release(p + new Vector2(10, 0));
		Step(0.1f);
		Assert.Equal(new[] { "Play" }, host.calls);
		// The release at (5, 5) is near the screen corner, far off the button at the centre, so
		// the count stays at one.
		Press(p); Release(new Vector2(5, 5));
		Step(0.1f);
		Assert.Single(host.calls);
	}

	[Fact]
	public void ButtonTouchDownVariantCallsOnPressOnly()
	{
		Camera cam = Cam();
		TkHost host = Host(cam);
		// With this flag set the host gets Action_Play_TouchDown at press time and nothing on
		// release.
		Button("Play", Vector3.zero).doGetEventOfTouchDown = true;
		Vector2 p = At(cam, Vector3.zero);
		Press(p);
		Step(0.1f);
		Assert.Equal(new[] { "Play_TouchDown" }, host.calls);
		Release(p);
		Step(0.1f);
		Assert.Single(host.calls);
	}

	[Fact]
	public void ButtonStartFitsPortraitScreen()
	{
		// Ideal 3:4 (GameOrientation 0) on a 720x1280 screen: scale x0.75, anchor Left moves 0.9375 right.
		ButtonX b = Button("Play", Vector3.zero);
		// The screen is 720/1280 = 0.5625 wide per unit of height against 0.75 for 3:4, so 0.5625
		// / 0.75 gives the 0.75 scale. At 10 units tall, 3:4 is 7.5 units wide against 5.625 on
		// screen, and half the difference, 3.75 - 2.8125, gives the 0.9375 shift.
		b.DoScalingAccordingToScreen = true;
		b.DoRepositionAccordingToScreen = true;
		b.horizontalAnchor = ButtonX.HorizontalAnchor.Left;
		ButtonX inScroll = Button("Other", Vector3.zero);
		inScroll.DoScalingAccordingToScreen = true;
		// A button tied to a scroll view keeps its scale of 1 even though it asks for scaling.
		inScroll.scrollViewAssigned = new GameObject("SV").AddComponent<PRIDALINScrollView>();
		Frame();
		Assert.Equal(0.75f, b.transform.localScale.x, 3);
		Assert.Equal(0.9375f, b.transform.position.x, 3);
		Assert.Equal(1f, inScroll.transform.localScale.x, 3);
		// The start-up work leaves a kinematic Rigidbody on the button, which the test reads back.
		Assert.True(b.GetComponent<Rigidbody>().isKinematic);
	}

	// 1. PRIDALINScrollView

	static PRIDALINScrollView Scroll(Camera cam, TkHost host, PRIDALINScrollView.Type type = PRIDALINScrollView.Type.SINGLE)
	{
		// Builds the hierarchy that the scroll view expects: ScrollView/FullParent holding BG,
		// ForeGround and AllElements. AllElements starts at x = -3.405421, which is the start
		// position that clamped scrolls return to.
		GameObject root = new GameObject("ScrollView");
		GameObject full = new GameObject("FullParent");
		full.transform.parent = root.transform;
		GameObject bg = new GameObject("BG");
		bg.transform.parent = full.transform;
		bg.transform.localScale = new Vector3(7.13749f, 1.624954f, 1f);
		bg.AddComponent<MeshRenderer>();
		GameObject fg = new GameObject("ForeGround");
		fg.transform.parent = full.transform;
		GameObject all = new GameObject("AllElements");
		all.transform.parent = full.transform;
		all.transform.localPosition = new Vector3(-3.405421f, 0, 0);
		PRIDALINScrollView sv = root.AddComponent<PRIDALINScrollView>();
		sv.currentScrollViewType = type;
		sv.BGRenderer = bg.GetComponent<Renderer>();
		sv._UICamera = cam;
		sv.AllElements = all.transform;
		sv.EventDelegate = host;
		// SINGLE scrolls on x toward -10, and BOX scrolls on y up to 4; the tests expect clamping
		// at these values.
		sv.endOfScrollX = type == PRIDALINScrollView.Type.BOX ? 4f : -10f;
		// One frame lets the scroll view start up and read its bounds before the test uses it.
		Frame();
		return sv;
	}

	[Fact]
	public void ScrollViewDragScrollsClampsAndEases()
	{
		Camera cam = Cam();
		PRIDALINScrollView sv = Scroll(cam, Host(null));
		Vector2 p = At(cam, Vector3.zero);
		// A tap is not a scroll.
		Press(p); Release(p);
		Step(1f);
		Assert.Equal(-3.405421f, sv.AllElements.localPosition.x, 2);
		// A sideways drag to the left scrolls toward the end and stops at endOfScrollX.
		Press(p);
		// Six 40 px steps make a 240 px drag to the left, well past what is needed to reach the
		// end at -10.
		for (int i = 1; i <= 6; i++) Move(p - new Vector2(40 * i, 0));
		Release(p - new Vector2(240, 0));
		Step(3f);
		Assert.Equal(-10f, sv.AllElements.localPosition.x, 1);
		// Dragging right past the start clamps there.
		Press(p);
		// Eight 40 px steps to the right push past the start, which the scroll view clamps back to
		// -3.405421.
		for (int i = 1; i <= 8; i++) Move(p + new Vector2(40 * i, 0));
		Release(p + new Vector2(320, 0));
		Step(3f);
		Assert.Equal(-3.405421f, sv.AllElements.localPosition.x, 1);
		// A move more across than along is not a scroll.
		Press(p); Move(p + new Vector2(-5, 60)); Release(p + new Vector2(-5, 60));
		// The -5 px along and 60 px across fail the scroll test, so the elements stay at the
		// start.
		Step(1f);
		Assert.Equal(-3.405421f, sv.AllElements.localPosition.x, 1);
	}

	[Fact]
	public void ScrollViewBounceFullAnimationAndBoxMode()
	{
		Camera cam = Cam();
		PRIDALINScrollView sv = Scroll(cam, Host(null));
		sv.BounceToEnd();
		Step(3f);
		Assert.Equal(-10f, sv.AllElements.localPosition.x, 1);
		sv.BounceToStart();
		Step(3f);
		Assert.Equal(-3.405421f, sv.AllElements.localPosition.x, 1);
		sv.FullScrollAnimation(0f);
		Step(2f);
		// Two seconds in, the full animation is near the end (below -9); by six seconds it has
		// come back to the start.
		Assert.True(sv.AllElements.localPosition.x < -9f);
		Step(4f);
		Assert.Equal(-3.405421f, sv.AllElements.localPosition.x, 1);

		PRIDALINScrollView box = Scroll(cam, Host(null), PRIDALINScrollView.Type.BOX);
		Vector2 p = At(cam, Vector3.zero);
		Press(p); Release(p);
		// Dragging up moves the grid up on y, clamped at endOfScrollX.
		p.y -= 90;
		// The drag starts 90 px lower, and twelve 15 px steps carry it 180 px up.
		Press(p);
		for (int i = 1; i <= 12; i++) Move(p + new Vector2(0, 15 * i));
		Release(p + new Vector2(0, 180));
		Step(3f);
		Assert.Equal(4f, box.AllElements.localPosition.y, 1);
		// In BOX mode, BounceToEnd brings the grid back to y = 0, not to endOfScrollX.
		box.BounceToEnd();
		Step(3f);
		Assert.Equal(0f, box.AllElements.localPosition.y, 1);
	}

	[Fact]
	public void ScrollViewLocksAndRecalculatedBounds()
	{
		Camera cam = Cam();
		PRIDALINScrollView sv = Scroll(cam, Host(null));
		Rect r = sv.ScrollRect;
		// 1.625 units of a 10-unit tall view on 1280 px.
		Assert.Equal(1.624954f / 10f * 1280f, r.height, 1);
		// The BG is 1.624954 units tall at 128 px per unit, about 208 px, and centred on the 720
		// px width. Moving it 1 unit right and recalculating moves the rect 128 px.
		Assert.Equal(360f - r.width / 2, r.x, 1);
		sv.BGRenderer.transform.position = new Vector3(1, 0, 0);
		sv.RecalulateBounds();
		Assert.Equal(r.x + 128f, sv.ScrollRect.x, 1);

		sv.ScrollElements = new GameObject[3];
		sv.ScrollLocks = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			sv.ScrollElements[i] = new GameObject("E" + i);
			sv.ScrollElements[i].AddComponent<BoxCollider>();
			sv.ScrollLocks[i] = new GameObject("L" + i);
		}
		// With locks on, lock 0 is hidden and element 0 keeps its collider, while locks 1 and 2
		// show and element 1 loses its collider.
		sv.Locks(true);
		Assert.False(sv.ScrollLocks[0].activeSelf);
		Assert.True(sv.ScrollLocks[2].activeSelf);
		Assert.True(sv.ScrollElements[0].GetComponent<Collider>().enabled);
		Assert.False(sv.ScrollElements[1].GetComponent<Collider>().enabled);
		sv.Locks(false);
		Assert.True(sv.ScrollElements[2].GetComponent<Collider>().enabled);
	}

	[Fact]
	public void ScrollViewButtonsReportByIndexAndTouchDown()
	{
		Camera cam = Cam();
		TkHost host = Host(null);
		PRIDALINScrollView sv = Scroll(cam, host);
		// Placed at z = -1 under AllElements, so the button sits in front of the scroll view and
		// is the one the press hits.
		ButtonX b = Button("Element$2", new Vector3(0, 0, -1), sv.AllElements);
		b.scrollViewAssigned = sv;
		b.CallFunctionByIndex = true;
		// This frame lets the button start up with its scroll view assigned before any press.
		Frame();
		Vector2 p = At(cam, b.transform.position);
		Press(p); Release(p);
		Step(0.1f);
		Assert.Equal(new[] { "Element2" }, host.calls);
		Assert.Equal(b.gameObject, sv.LastHittedScrollElement);
		Assert.Equal(b.transform.GetChild(0).GetComponent<Renderer>(), sv.LastHittedRenderer);

		b.doGetEventOfTouchDown = true;
		Press(p);
		// These flags are read right after the press, before the release, and Release clears
		// isBtnInDownState. The index 2 comes from the "$2" in the name.
		Assert.True(sv.isBtnInDownState);
		Assert.Equal(2, sv.indexOfLastBtnDown);
		Release(p);
		Step(0.1f);
		Assert.False(sv.isBtnInDownState);
	}

	[Fact]
	public void ScrollViewBuildersRefuseAWrongKey()
	{
		// This runs before Scroll builds its own object named "ScrollView", so the Find below can
		// only fail if the refused call made nothing.
		PRIDALINScrollView.CreateScrollView("wrong");
		Assert.Contains("You are not allowed to use CreateScrollView", logs);
		Assert.Null(GameObject.Find("ScrollView"));
		PRIDALINScrollView sv = Scroll(Cam(), Host(null));
		sv.ForeGround = sv.transform.Find("FullParent/ForeGround");
		sv.AddForeGroundColliders("wrong");
		Assert.Contains("You are not allowed to use AddForeGroundColliders", logs);
		Assert.Null(sv.ForeGround.GetComponent<BoxCollider>());
	}

	// 3. TouchDragManager

	[Fact]
	public void DragListenerFollowsPointerInsideRectAndRemovalEndsDrag()
	{
		Camera cam = Cam();
		GameObject box = GameObject.CreatePrimitive(PrimitiveType.Cube);
		TouchDragManager m = TouchDragManager.Instance;
		m.SetCamera(cam);
		// The listener takes presses on the cube; the 1x1 primitive at the origin is hit by a
		// press at the screen centre.
		box.transform.AddDragListener();
		Vector2 p = At(cam, Vector3.zero);
		Press(p);
		Assert.True(m.isDraggingSomething);
		// Four 36 px steps make 144 px, which at 128 px per unit is the 1.125 units that the cube
		// ends at after the 0.5 s step.
		for (int i = 1; i <= 4; i++) Move(p + new Vector2(0, 36 * i));
		Assert.True(TouchDragManager.LastFrameShakeSpeed > 0);
		Step(0.5f);
		Assert.Equal(1.125f, box.transform.position.y, 2);
		Release(p);
		Assert.False(m.isDraggingSomething);
		Assert.Equal(0f, TouchDragManager.LastFrameShakeSpeed);

		// A press outside the drag rect picks nothing.
		m.Drag2DRectNormalized = new Rect(0.6f, 0, 0.4f, 1);
		Press(At(cam, box.transform.position));
		Assert.False(m.isDraggingSomething);
		Release(p);
		m.Drag2DRectNormalized = new Rect(0, 0, 1, 1);

		Vector2 q = At(cam, box.transform.position);
		Press(q);
		// Removing the listener during the press ends the drag, so the later 100 px move leaves
		// the cube where it was.
		box.transform.RemoveDragListener();
		Move(q + new Vector2(100, 0));
		Step(0.5f);
		Assert.False(m.isDraggingSomething);
		Assert.Equal(1.125f, box.transform.position.y, 2);
		Assert.Equal(0f, box.transform.position.x, 3);
	}

	[Fact]
	public void AlwaysDragObjectFollowsWithoutPressOnIt()
	{
		Camera cam = Cam();
		GameObject ball = new GameObject("Ball");
		ball.transform.position = new Vector3(-2, 0, 0);
		TouchDragManager.Instance.SetCamera(cam);
		// This object follows the pointer without a press on it, but it stays put while no pointer
		// is down.
		ball.transform.AddToCurrentlyDraggingObject();
		Step(0.5f);
		Assert.Equal(-2f, ball.transform.position.x, 3);
		Vector2 p = At(cam, new Vector3(1, 1, 0));
		// 72 px is 0.5625 units, so starting from world x = 1 the ball ends at 1.5625, and y
		// follows the press point to 1.
		Press(p); Move(p + new Vector2(72, 0));
		Step(0.5f);
		Assert.Equal(1.5625f, ball.transform.position.x, 2);
		Assert.Equal(1f, ball.transform.position.y, 1);
	}

	[Fact]
	public void ObjectDraggingByDefaultStaysWhereItIsAfterAnEarlierDrag()
	{
		Camera cam = Cam();
		TouchDragManager.Instance.SetCamera(cam);
		GameObject box = GameObject.CreatePrimitive(PrimitiveType.Cube);
		box.transform.AddDragListener();
		// Taken off its centre, moved up and let go.
		Vector2 p = At(cam, new Vector3(0.3f, 0, 0));
		Press(p); Move(p + new Vector2(0, 144));
		Step(0.5f);
		Release(p + new Vector2(0, 144));
		GameObject ball = new GameObject("Ball");
		ball.transform.position = new Vector3(-2, -2, 0);
		ball.transform.AddListenerWithIsDraggingByDefault();
		Step(0.5f);
		// The new listener is dragging from the start, yet nothing moves it while no pointer
		// moves.
		Assert.True((ball.transform.position - new Vector3(-2, -2, 0)).magnitude < 1e-3f);
	}

	// 4. Zoom and TimeX

	[Fact]
	public void ZoomEasesSizeAndPositionThenStops()
	{
		Camera cam = Cam(10f);
		// Only x and y of the target are used; the test expects z to stay at -10. The size eases
		// from 10 to 4 over 2 s, reaching the halfway value 7 at 1 s.
		cam.DoZoom(4f, new Vector3(2, 3, 5), 2f);
		Step(1f);
		Assert.Equal(7f, cam.orthographicSize, 1);
		Step(1.2f);
		Assert.Equal(4f, cam.orthographicSize, 2);
		Assert.True((cam.transform.position - new Vector3(2, 3, -10)).magnitude < 1e-3f);
		// Once the zoom is done, the shared PRIDALINZoom instance turns itself off.
		Assert.False(PRIDALINZoom.Instance.enabled);

		cam.DoZoom(8f, Vector3.zero, 2f);
		Step(0.5f);
		// A frozen channel 0 holds the zoom still; StopZoom ends it.
		TimeX.FreezeAllTimeScales();
		// Starting from size 4 toward 8 over 2 s, the size is 5 after 0.5 s (a quarter of the
		// way), and it stays there while the time scales are frozen.
		Step(0.5f);
		Assert.Equal(5f, cam.orthographicSize, 1);
		TimeX.NormalizeAllTimeScales();
		cam.StopZoom();
		Step(1f);
		Assert.Equal(5f, cam.orthographicSize, 1);
	}

	[Fact]
	public void ZoomStartedAgainRunsItsWholeTime()
	{
		Camera cam = Cam(5f);
		cam.DoZoom(8f, Vector3.zero, 2f);
		Step(1f);
		// The first zoom's end falls in the middle of the second one.
		cam.DoZoom(3f, Vector3.zero, 2f);
		// The second zoom runs from its start, so 2.5 s covers its full 2 s and ends at 3, with
		// nothing left running.
		Step(2.5f);
		Assert.Equal(3f, cam.orthographicSize, 2);
		Assert.False(PRIDALINZoom.Instance.enabled);
	}

	// 5. Threads

	[Fact]
	public void ThreadRunsAndCompletesOnMainThreadAndDispatchRunsAll()
	{
		// The dispatch list is static, so it is cleared before the test to drop calls left by
		// other tests.
		ThreadManagerMonobehaviour.ListOfDispatchedMethods.Clear();
		int main = Thread.CurrentThread.ManagedThreadId, worker = 0, done = 0;
		ThreadManager.RunThreadAndWait(() => { worker = Thread.CurrentThread.ManagedThreadId; }, () => { done = Thread.CurrentThread.ManagedThreadId; });
		// Waits up to 200 frames of 5 ms (about a second) for the completion callback, which runs
		// only during a frame.
		for (int i = 0; i < 200 && done == 0; i++) { Thread.Sleep(5); Frame(); }
		Assert.Equal(main, done);
		Assert.NotEqual(main, worker);

		List<int> ran = new List<int>();
		// Each lambda captures its own k, so the list shows 0 to 3 in dispatch order; one frame
		// runs them all and empties the list.
		for (int i = 0; i < 4; i++) { int k = i; ThreadManager.DispatchUnityMethod(() => ran.Add(k)); }
		Frame();
		Assert.Equal(new[] { 0, 1, 2, 3 }, ran);
		Assert.Empty(ThreadManagerMonobehaviour.ListOfDispatchedMethods);
	}

	// Four threads that start together, each making the call that many times.
	static Task OnFourThreads(int times, Action call)
	{
		// The barrier holds the four workers until all have started, so their calls overlap as
		// much as possible.
		Barrier start = new Barrier(4);
		Task[] workers = new Task[4];
		for (int t = 0; t < 4; t++)
			workers[t] = Task.Factory.StartNew(() =>
			{
				// LongRunning asks for a thread of its own for each worker, so all four can reach
				// the barrier without waiting for pool threads.
				start.SignalAndWait();
				for (int i = 0; i < times; i++) call();
			}, TaskCreationOptions.LongRunning);
		return Task.WhenAll(workers);
	}

	[Fact]
	public void MethodsDispatchedFromManyThreadsAreAllKept()
	{
		ThreadManagerMonobehaviour.ListOfDispatchedMethods.Clear();
		OnFourThreads(500000, () => ThreadManager.DispatchUnityMethod(() => { })).Wait();
		// 4 threads times 500000 calls gives 2000000; any add lost to contention would show as a
		// smaller count.
		Assert.Equal(2000000, ThreadManagerMonobehaviour.ListOfDispatchedMethods.Count);
		ThreadManagerMonobehaviour.ListOfDispatchedMethods.Clear();

		ThreadManagerEditor.ListOfFunctionsToCall.Clear();
		OnFourThreads(500000, () => ThreadManagerEditor.DispatchThreadSafeFunction(() => { })).Wait();
		Assert.Equal(2000000, ThreadManagerEditor.ListOfFunctionsToCall.Count);
		ThreadManagerEditor.ListOfFunctionsToCall.Clear();
	}

	[Fact]
	public void ThreadManagerEditorIsEditorOnly()
	{
		ThreadManagerEditor.ListOfThreadCall.Clear();
		// Outside editor mode, RunThread logs a message and queues nothing.
		ThreadManagerEditor.RunThread(() => { }, null);
		Assert.Contains("ThreadManagerEditor is only for UnityEditor. Use ThreadManager Instead", logs);
		Assert.Empty(ThreadManagerEditor.ListOfThreadCall);
		EditorMode = true;
		int ran = 0;
		// The counter is raised on the worker thread, and Join waits for it before the count is
		// read.
		ThreadManagerEditor.RunThread(() => Interlocked.Increment(ref ran), null);
		ThreadManagerEditor.ListOfThreadCall[0].thread.Join();
		Assert.Equal(1, ran);
	}

	// 6. Shell, server check, feedback text

	[Fact]
	public void ShellReturnsProcessOutput()
	{
		Assert.Equal("hello\n", PRIDALINShell.Shell("echo", "hello"));
	}

	[Fact]
	public void ShellEndsForCommandsReadingInputOrWritingManyErrors()
	{
		Func<string, string, string> run = (file, arguments) =>
		{
			Task<string> shell = Task.Run(() => PRIDALINShell.Shell(file, arguments));
			// Each run gets 10 s to finish, so a shell that hangs fails the assert and does not
			// stall the test run.
			Assert.True(shell.Wait(10000));
			return shell.Result;
		};
		// With no arguments, cat reads standard input; the call must still finish and return empty
		// output.
		Assert.Equal("", run("cat", ""));
		// 100000 bytes go to standard error before "done" goes to standard output, and only the
		// standard output comes back.
		Assert.Equal("done\n", run("sh", "-c \"head -c 100000 /dev/zero >&2; echo done\""));
	}

	[Fact]
	public void ValidateSystemAnswersEmptyWhenServerPortAccepts()
	{
		string before = Environment.GetEnvironmentVariable("PRIDALIN_SERVER_IP");
		TcpListener server = new TcpListener(IPAddress.Loopback, 61000);
		try
		{
			// If the port is taken, whatever holds it accepts in its place.
			try { server.Start(); } catch (SocketException) { server = null; }
			// 61000 on the loopback address is the port that this test serves; an empty string
			// means the connection went through.
			Environment.SetEnvironmentVariable("PRIDALIN_SERVER_IP", "127.0.0.1");
			Assert.Equal(string.Empty, PRIDALINSecurityV2.ValidateSystem("pc"));
			// Nothing listens on 127.0.0.2 (this machine too): the connection is refused.
			Environment.SetEnvironmentVariable("PRIDALIN_SERVER_IP", "127.0.0.2");
			Assert.NotEqual(string.Empty, PRIDALINSecurityV2.ValidateSystem("pc"));
		}
		finally
		{
			server?.Stop();
			// Puts back the variable's earlier value, or removes it if it had none.
			Environment.SetEnvironmentVariable("PRIDALIN_SERVER_IP", before);
		}
	}

	[Fact]
	public void FeedBackHelpByPlatform()
	{
		SetPlatform(RuntimePlatform.Android);
		Assert.Contains("tap the screen with 4 fingers", Constants.FeedBackHelp);
		SetPlatform(RuntimePlatform.WindowsEditor);
		Assert.Contains("press 'End' Key", Constants.FeedBackHelp);
	}

	// 7. Encryption gate, Base64, GameData

	[Fact]
	public void EncryptionRefusesWrongKeyAndBase64RoundTrips()
	{
		// Both calls with the wrong key return empty and log which function refused.
		Assert.Equal(string.Empty, "text".Encrypt("wrong"));
		Assert.Contains("You are not authorized to use this function : StringEncryptEditor.Encrypt", logs);
		Assert.Equal(string.Empty, "dGV4dA==".Decrypt("wrong"));
		Assert.Contains("You are not authorized to use this function : StringEncryptEditor.Decrypt", logs);
		Assert.Equal("aGVsbG8=", "hello".EncodeTo64());
		Assert.Equal("hello", "aGVsbG8=".DecodeFrom64());
		// "%%" is not Base64, and the call throws.
		Assert.Throws<FormatException>(() => "%%".DecodeFrom64());
	}

	[Fact]
	public void GameDataNeedsTwoLinesAndLoadsOnce()
	{
		// GameData loads only once, so the static flag is cleared for this test to load again.
		typeof(GameData).GetField("loaded", NS).SetValue(null, false);
		// The test's own asset, made with Encrypt and a key that is not the access key: it is empty.
		RegisterResource("PRIDALINData/PlayConstants", new TextAsset("links".Encrypt("test-key")));
		GameData.CurrentPlatformData = GameData.PlatformData.ANDROID_GOOGLEPLAY;
		// The file decrypts to nothing, so reading the second line fails with an index error.
		Assert.Throws<IndexOutOfRangeException>(() => GameData.CallMoreLink());
		// The failed load is not retried.
		GameData.CallMoreLink();
		// The second call neither throws nor opens a link.
		Assert.Null(LastOpenedURL);
	}

	[Fact]
	public void GameDataWithoutAPlatformFileOpensNoLink()
	{
		typeof(GameData).GetField("loaded", NS).SetValue(null, false);
		GameData.CurrentPlatformData = GameData.PlatformData.NONE;
		// A value set beforehand shows that neither call replaces it.
		LastOpenedURL = "http://opened.before/";
		GameData.CallMoreLink();
		GameData.RedirectToDownloadURL();
		Assert.Equal("http://opened.before/", LastOpenedURL);
	}

	// 8. Localization

	[Fact]
	public void LocalizationTranslatesKeepsTagsAndWraps()
	{
		FieldInfo inst = typeof(PRIDALINLocalizationController).GetField("instance", NS);
		EngineDriver.SystemLanguage = UnityEngine.SystemLanguage.French;
		// Lines are key=value pairs split on CRLF.
		RegisterResource("PRIDALINData/Localization/French", new TextAsset("Play=Jouer\r\nShop=Boutique"));
		// The controller instance is cleared here so it reloads with French, and cleared again in
		// finally so French does not leak into other tests.
		inst.SetValue(null, null);
		try
		{
			Assert.Equal("Jouer", "Play".TranslateIfAvailable());
			Assert.Equal("Quit", "Quit".TranslateIfAvailable());

			GameObject go = new GameObject("Label");
			// The tags around the key are kept, and only "Shop" is replaced.
			go.AddComponent<TextMesh>().text = "<b>Shop</b>";
			go.AddComponent<PRIDALINLocalization>();
			Frame();
			Assert.Equal("<b>Boutique</b>", go.GetComponent<TextMesh>().text);

			GameObject wrap = new GameObject("Wrap");
			wrap.AddComponent<TextMesh>().text = "aa bb cc";
			wrap.AddComponent<MeshRenderer>();
			// The object is off while the component is added, so the wrap flag is already set when
			// it becomes active and starts up.
			wrap.SetActive(false);
			wrap.AddComponent<PRIDALINLocalization>().doArrangeTextByCanvasLength = true;
			wrap.SetActive(true);
			Frame();
			// Each glyph is 0.8 wide here, so two words (4.0) pass the 3-unit width.
			Assert.Equal("aa \nbb \ncc", wrap.GetComponent<TextMesh>().text);
		}
		finally { inst.SetValue(null, null); }
	}

	[Fact]
	public void ArrangeByMaxWidthWrapsAndStopsAtTooLongWord()
	{
		// "ab cd" is 5 characters and fits a width of 5, so the break comes before "ef".
		Assert.Equal("ab cd\nef", "ab cd ef".ArrangeByMaxWidth(5));
		// "toolongword" is 11 characters and cannot fit a width of 5, so wrapping stops there,
		// keeps only "ab\n" and logs the word.
		Assert.Equal("ab\n", "ab toolongword cd".ArrangeByMaxWidth(5));
		Assert.Contains(logs, l => l.Contains("The word : toolongword"));
	}

	// 9. Sound

	[Fact]
	public void ClickSoundAndSoundPlayer()
	{
		AudioClip a = new AudioClip(), b = new AudioClip();
		ButtonXExtension.SetButtonClickSound(a, 0.3f);
		ButtonXExtension.PlayButtonClickSound();
		// The click sound plays on its own object at the origin with the volume set above; one
		// frame later that object is gone.
		AudioSource s = GameObject.Find("One shot audio").GetComponent<AudioSource>();
		Assert.Equal(0.3f, s.volume);
		Assert.Equal(Vector3.zero, s.transform.position);
		Frame();
		Assert.Null(GameObject.Find("One shot audio"));
		// A different clip replaces and destroys the old one.
		ButtonXExtension.SetButtonClickSound(b, 1f);
		// A destroyed Unity object compares equal to null, which is what the check below relies
		// on.
		Frame();
		Assert.True(a == null);
		SoundPlayer.Play3DSound(b, new Vector3(1, 2, 3), 0.9f);
		Assert.Equal(new Vector3(1, 2, 3), GameObject.Find("One shot audio").transform.position);
	}

	[Fact]
	public void TwoDSoundPlaysWhereTheMainCameraHears()
	{
		Camera cam = Cam();
		// Play2DSound places its sound at the camera tagged MainCamera, which here stands 40 units
		// to the right.
		cam.gameObject.tag = "MainCamera";
		cam.transform.position = new Vector3(40, 0, -10);
		SoundPlayer.Play2DSound(new AudioClip(), 1f);
		Assert.Equal(cam.transform.position, GameObject.Find("One shot audio").transform.position);
	}

	[Fact]
	public void AudioLoopObjectPlaysPausesResumesAndStops()
	{
		AudioSource src = new GameObject("Loop").AddComponent<AudioSource>();
		AudioLoopObject loop = new AudioLoopObject(src);
		AudioClip clip = new AudioClip();
		loop.Play(clip);
		// Play sets the clip, turns looping on and starts it.
		Assert.True(src.isPlaying && src.loop && src.clip == clip);
		loop.Pause();
		Assert.False(src.isPlaying);
		loop.Resume();
		Assert.True(src.isPlaying);
		loop.StopAndDestroy();
		Assert.False(src.isPlaying);
	}

	// 10. Fish, lerp demo, delayed calls

	[Fact]
	public void FishSwimsInsideItsBounds()
	{
		GameObject tank = GameObject.CreatePrimitive(PrimitiveType.Cube);
		// The cube's bounds span ±2 on x and ±1 on y, and the fish must stay inside them after 20
		// s while keeping its z of 1.
		tank.transform.localScale = new Vector3(4, 2, 1);
		GameObject fish = new GameObject("Fish");
		fish.transform.position = new Vector3(0, 0, 1);
		fish.AddComponent<FishAI>().renderBounds = tank.GetComponent<Renderer>();
		Step(20f);
		Vector3 p = fish.transform.position;
		Assert.True(p.magnitude > 0.01f);
		Assert.True(Mathf.Abs(p.x) <= 2.001f && Mathf.Abs(p.y) <= 1.001f);
		Assert.Equal(1f, p.z);
	}

	[Fact]
	public void LerpDemoObjectFollowsParent()
	{
		GameObject parent = new GameObject("Dummy");
		GameObject child = new GameObject("Demo");
		child.transform.parent = parent.transform;
		child.transform.localPosition = new Vector3(2, 0, 0);
		// One frame brings the child from x = 2 to 1.8; after 3 s it has reached the parent's new
		// place at (0, 5, 0).
		child.AddComponent<LerpDemoObjects>();
		Frame();
		Assert.Equal(1.8f, child.transform.position.x, 3);
		parent.transform.position = new Vector3(0, 5, 0);
		Step(3f);
		Assert.Equal(5f, child.transform.position.y, 2);
		Assert.Equal(0f, child.transform.position.x, 2);
	}

	[Fact]
	public void WaitAndCallAndDoAnimateXCallBackAfterDelayPlusLength()
	{
		int waited = 0, animated = 0;
		DoAnimateExtended.Instance.WaitAndCall(0.5f, () => waited++);
		Transform t = new GameObject("Moving").transform;
		// The two times, 0.5 s and 1 s, add up to 1.5 s, so the callback has not run at 1.4 s and
		// has run by 1.6 s, with the object at x = 1.
		t.DoAnimateX(new Vector3(1, 0, 0), Animation2D.AnimationMode.LocalPosition, false, 0.5f, new PRIDALINAnimationCurve(), 1f, Vector3.one, () => animated++);
		Step(0.4f);
		Assert.Equal(0, waited);
		Step(0.2f);
		Assert.Equal(1, waited);
		Step(0.8f);
		Assert.Equal(0, animated);
		Step(0.2f);
		Assert.Equal(1, animated);
		Assert.Equal(1f, t.localPosition.x, 2);
	}

	// 11. Editor helpers

	[Fact]
	public void GetNameStripsControlCharFromLevelNames()
	{
		EditorMode = true;
		GameObject root = new GameObject("Levels");
		GetName g = root.AddComponent<GetName>();
		// Only the control character in the middle of the first name is removed; the trailing one
		// on the second name stays.
		foreach (string n in new[] { "Level\u00101", "Other\u0010" }) new GameObject(n).transform.parent = root.transform;
		g.Execute = true;
		// The gizmo pass does the work and then clears Execute.
		DrawGizmos();
		Assert.False(g.Execute);
		Assert.Equal("Level1", root.transform.GetChild(0).name);
		Assert.Equal("Other\u0010", root.transform.GetChild(1).name);
	}

	[Fact]
	public void ButtonAnchorsFollowTextureAspectInEditor()
	{
		EditorMode = true;
		SetPlatform(RuntimePlatform.WindowsEditor);
		ButtonX b = Button("Anchored", Vector3.zero);
		// A 256x128 texture has an aspect of 2, giving an IdealScale of (2, 1, 1). The Left anchor
		// shifts the child and the collider centre by half that width, 1.
		Material m = new Material((Shader)null) { mainTexture = new Texture2D(256, 128) };
		b.transform.GetChild(0).GetComponent<Renderer>().sharedMaterial = m;
		b.horizontalAnchor = ButtonX.HorizontalAnchor.Left;
		DrawGizmos();
		Assert.Equal(new Vector3(2, 1, 1), b.IdealScale);
		Assert.Equal(1f, b.transform.GetChild(0).localPosition.x);
		BoxCollider c = b.GetComponent<BoxCollider>();
		Assert.Equal(new Vector3(1, 0, 0), c.center);
		Assert.Equal(new Vector3(2, 1, 0.01f), c.size);
		Assert.Equal(c.center, b.Target.LocalPosition);
		// Outside the editor nothing changes.
		SetPlatform(RuntimePlatform.Android);
		// Off the editor platform the Up anchor has no effect, so the child's y stays at 0.
		b.verticalAnchor = ButtonX.VerticalAnchor.Up;
		DrawGizmos();
		Assert.Equal(0f, b.transform.GetChild(0).localPosition.y);
	}

	[Fact]
	public void SceneEditorFlagsFillTheirArrays()
	{
		EditorMode = true;
		GameObject p1 = new GameObject("p1"), p2 = new GameObject("p2");
		new GameObject("a").transform.position = new Vector3(-2.3f, 1, 0);
		GameObject.Find("a").transform.parent = p1.transform;
		new GameObject("b").transform.parent = p2.transform;
		GameObject.Find("b").transform.position = new Vector3(0.5f, 0, 0);
		BGLoader bg = new GameObject("BGLoader").AddComponent<BGLoader>();
		bg.p1 = p1; bg.p2 = p2;
		bg.position_p1 = new Vector3[1]; bg.position_p2 = new Vector3[1];
		bg.isExecute = true;
		bg.temp = new GameObject("PinSample");
		bg.InstantiateOff = true;

		LevelScreenScript ls = new GameObject("LevelScreen").AddComponent<LevelScreenScript>();
		ls.LevelParent = new GameObject("LevelParent").transform;
		for (int i = 0; i < 3; i++) new GameObject("L" + i).transform.parent = ls.LevelParent;
		ls.Levels = new Transform[3];
		ls.LevelsDone = true;

		GameObject sc = new GameObject("ScoreCounter");
		// The object is off while its fields are filled, so the component starts up only with
		// Rings and RingsPos set.
		sc.SetActive(false);
		ScoreCounter score = sc.AddComponent<ScoreCounter>();
		score.Rings = new[] { new GameObject("R0").transform, new GameObject("R1").transform };
		score.Rings[1].transform.position = new Vector3(3, 4, 5);
		score.RingsPos = new Vector3[2];
		score.RingPosStart = true;
		sc.SetActive(true);

		// A single gizmo pass fills all three components' arrays and clears their flags.
		DrawGizmos();
		Assert.Equal(new Vector3(-1.7f, 1, 0), bg.position_p1[0]);
		Assert.Equal(new Vector3(0.5f, 0, 0), bg.position_p2[0]);
		Assert.Equal(201, p1.transform.childCount);
		Assert.Equal(201, p2.transform.childCount);
		Assert.False(bg.isExecute || bg.InstantiateOff);
		Assert.Equal(ls.LevelParent.GetChild(2), ls.Levels[2]);
		Assert.False(ls.LevelsDone);
		Assert.Equal(new Vector3(3, 4, 5), score.RingsPos[1]);
		Assert.False(score.RingPosStart);
	}

	[Fact]
	public void AdsScreenAndScrollViewFillReferencesByName()
	{
		EditorMode = true;
		PRIDALINScrollView sv = Scroll(Cam(), Host(null));
		sv.BGRenderer = null;
		GameObject ads = new GameObject("AdsScreen");
		foreach (string n in new[] { "__PRIDALIN_AdScreenCamera", "1_TitleQuad", "2_AdsQuad", "3_OkCancelQuad" })
			new GameObject(n).transform.parent = ads.transform;
		// The ads screen finds its camera and quads by these names; the scroll view in the same
		// pass finds ForeGround and the BG renderer that was set to null.
		ads.transform.Find("__PRIDALIN_AdScreenCamera").gameObject.AddComponent<Camera>();
		PRIDALINAdsScreen screen = ads.AddComponent<PRIDALINAdsScreen>();
		DrawGizmos();
		Assert.Equal(ads.transform.Find("__PRIDALIN_AdScreenCamera").GetComponent<Camera>(), screen.assignedCamera);
		Assert.Equal("1_TitleQuad", screen.TitleMessageQuad.name);
		Assert.Equal("2_AdsQuad", screen.AdsQuad.name);
		Assert.Equal("3_OkCancelQuad", screen.OkCanelQuad.name);
		Assert.Equal("ForeGround", sv.ForeGround.name);
		Assert.Equal("BG", sv.BGRenderer.name);
	}
}
