/*
 * Exercises Animation2D tweens and the InputX gate on bare objects, with no game scene. Each test
 * starts with Fresh.Engine, so no tween or input from another test carries over. Thing creates a
 * transform and runs one frame before returning it.
 */
using System.Linq;
using PRIDALIN;
using UnityEngine;
using Xunit;

// The game's own classes where no other test reaches their rules: stacked, repeating and pooled tweens, the input gate.
public class OwnClassesTests
{
	static Transform Thing()
	{
		Transform t = new GameObject("thing").transform;
		EngineDriver.Frame();
		return t;
	}

	[Fact]
	public void TweensOnOneTransformStackAndStopTogether()
	{
		Fresh.Engine();
		Transform t = Thing(), other = Thing();
		Animation2D.DoAnimate(t, new Vector3(0, 0, 90), Animation2D.AnimationMode.LocalEulerAngles, false, 0f, new PRIDALINAnimationCurve(), 1f, Vector3.one);
		Animation2D.DoAnimate(t, new Vector3(2, 2, 2), Animation2D.AnimationMode.LocalScale, false, 0f, new PRIDALINAnimationCurve(), 1f, Vector3.one);
		// This position tween has a 2 s delay, so stopping everything at 0.5 s leaves x at 0.
		Animation2D.DoAnimate(t, new Vector3(5, 0, 0), Animation2D.AnimationMode.Position, false, 2f, new PRIDALINAnimationCurve(), 1f, Vector3.one);
		Animation2D.DoAnimate(other, new Vector3(5, 0, 0), Animation2D.AnimationMode.Position, false, 0f, new PRIDALINAnimationCurve(), 1f, Vector3.one);
		EngineDriver.Step(0.5f);
		Assert.InRange(t.localEulerAngles.z, 20f, 70f);
		Assert.InRange(t.localScale.x, 1.2f, 1.8f);
		Animation2D.StopAndRemoveAllAnimations(t);
		Vector3 angles = t.localEulerAngles, scale = t.localScale;
		EngineDriver.Step(3f);
		Assert.Equal(angles, t.localEulerAngles);
		Assert.Equal(scale, t.localScale);
		Assert.Equal(0f, t.position.x);
		// Stopping the tweens on t leaves the tween on the other transform running to 5.
		Assert.Equal(5f, other.position.x);
	}

	[Fact]
	public void RepeatingTweenGoesBackAndForth()
	{
		Fresh.Engine();
		Transform t = Thing();
		Animation2D.DoAnimate(t, new Vector3(4, 0, 0), Animation2D.AnimationMode.LocalPosition, true, 0f, new PRIDALINAnimationCurve(), 1f, Vector3.one);
		// There are thirty samples, one every 0.1 s: the tween reaches 4 in about 1 s, is back
		// near 0 at 2 s, and rises again after that.
		float[] xs = Enumerable.Range(0, 30).Select(i => { EngineDriver.Step(0.1f); return t.localPosition.x; }).ToArray();
		Assert.True(xs[9] > 3.5f);
		Assert.True(xs[14] < xs[9]);
		Assert.True(xs[19] < 0.5f);
		Assert.True(xs[24] > xs[19]);
	}

	[Fact]
	public void PooledTweenStartsForwardAfterOneStoppedOnItsWayBack()
	{
		Fresh.Engine();
		Transform t = Thing();
		Animation2D.DoAnimate(t, new Vector3(3, 0, 0), Animation2D.AnimationMode.LocalPosition, true, 0f, new PRIDALINAnimationCurve(), 1f, Vector3.one);
		EngineDriver.Step(1.5f);
		// The tween is stopped at 1.5 s, halfway back on its return leg.
		Animation2D.StopAndRemoveAllAnimations(t);
		t.localPosition = Vector3.zero;
		Animation2D.DoAnimate(t, new Vector3(3, 0, 0), Animation2D.AnimationMode.LocalPosition, true, 0f, new PRIDALINAnimationCurve(), 1f, Vector3.one);
		float[] xs = Enumerable.Range(0, 3).Select(i => { EngineDriver.Step(1f); return t.localPosition.x; }).ToArray();
		// The new tween starts forward from 0, so after 1, 2 and 3 s it rounds to 3, 0 and 3.
		Assert.Equal(new[] { 3f, 0f, 3f }, xs.Select(x => (float)System.Math.Round(x)).ToArray());
	}

	[Fact]
	public void InputSwitchedOffHidesTapsAndKeysFromTheScripts()
	{
		Fresh.Engine();
		EngineDriver.KeyDown(KeyCode.Escape);
		EngineDriver.MouseDown(new Vector2(10, 10));
		InputX.enabled = false;
		EngineDriver.Frame();
		// Unity's Input still sees the held key and the mouse press, while every InputX query
		// reports nothing while InputX is disabled.
		Assert.True(Input.GetKey(KeyCode.Escape) && Input.GetMouseButtonDown(0));
		Assert.False(InputX.GetKey(KeyCode.Escape) || InputX.GetKeyDown(KeyCode.Escape) || InputX.GetMouseButtonDown(0) || InputX.GetMouseButton(0));
		Assert.Empty(InputX.touches);
		InputX.enabled = true;
		// Switching InputX back on shows the key and button that are still held.
		Assert.True(InputX.GetKey(KeyCode.Escape) && InputX.GetMouseButton(0));
	}
}
