using UnityEngine;
using System.Collections.Generic;

namespace PRIDALIN
{
	/// <summary>
	/// Tweens of a transform's position, angles or scale, run by pooled TweenControllers. Tweens on
	/// one transform stack: a new one never stops the ones already running.
	/// </summary>
	public static class Animation2D
	{
		public enum AnimationMode{Position,LocalPosition,EulerAngles,LocalEulerAngles,LocalScale}

		private static GameObject poolHolder;
		private static List<TweenController> pool = new List<TweenController>();
		private static List<TweenController> running = new List<TweenController>();

		/// <summary>
		/// Starts a tween to To after Delay seconds, lasting animationLength seconds along the curve.
		/// With repeat it goes back and forth until stopped.
		/// </summary>
		public static void DoAnimate(Transform objTransform, Vector3 To, AnimationMode animationMode, bool repeat, float Delay, PRIDALINAnimationCurve curve, float animationLength, Vector3 deviation)
		{
			TweenController tween = TakeFromPool();
			tween.objTransform = objTransform;
			tween.To = To;
			tween.animationMode = animationMode;
			tween.Repeat = repeat;
			tween.Delay = Delay;
			tween.timeLength = animationLength;
			tween.DeviationOfEachCoordinate = deviation;
			tween.pridalinAnimationCurve = curve;
			running.Add(tween);
			tween.InitAnimation();
		}

		/// <summary>
		/// Stops every tween of the transform, the ones still waiting for their delay too.
		/// </summary>
		public static void StopAndRemoveAllAnimations(Transform objTransform)
		{
			for (int i = running.Count - 1; i >= 0; i--)
			{
				if (running[i] && running[i].objTransform == objTransform)
					DeactivateAndAddToPool(running[i]);
			}
		}

		public static void DeactivateAndAddToPool(TweenController tween)
		{
			running.Remove(tween);
			if (!tween)
				return;
			tween.CancelInvoke();
			tween.enabled = false;
			tween.objTransform = null;
			tween.pridalinAnimationCurve = null;
			tween.gameObject.SetActive(false);
			if (!pool.Contains(tween))
				pool.Add(tween);
		}

		private static TweenController TakeFromPool()
		{
			// Pooled objects destroyed with their scene are dropped.
			while (pool.Count > 0)
			{
				TweenController pooled = pool[pool.Count - 1];
				pool.RemoveAt(pool.Count - 1);
				if (pooled)
				{
					pooled.gameObject.SetActive(true);
					return pooled;
				}
			}
			if (!poolHolder)
			{
				poolHolder = new GameObject("Animation2D");
				Object.DontDestroyOnLoad(poolHolder);
			}
			GameObject go = new GameObject("TweenController");
			go.transform.parent = poolHolder.transform;
			TweenController tween = go.AddComponent<TweenController>();
			tween.enabled = false;
			return tween;
		}
	}
}
