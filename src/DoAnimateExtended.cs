/*
 * Runs an optional callback once a 2D animation has had time to finish. DoAnimateX starts the
 * animation through PRIDALIN.Animation2D. If a callback is given, it asks the lazily created
 * DoAnimateExtended object to run it after a coroutine wait equal to the delay plus the animation
 * length.
 */
using System;
using System.Collections;
using PRIDALIN;
using UnityEngine;

/// <summary>
/// Simple Singleton class which can call any action
/// </summary>
public class DoAnimateExtended : MonoBehaviour
{
	private static DoAnimateExtended instance;
	
	public static DoAnimateExtended Instance
	{
		get
		{
			// Unity's == null is also true for a destroyed component, so a fresh host object is
			// created on first use or after the old one is gone.
			if (instance == null)
			{
				GameObject go = new GameObject("DoAnimateExtended");
				instance =go .AddComponent< DoAnimateExtended>();
			}
			return instance;
		}
	}

	public void WaitAndCall(float waitTime, System.Action action)
	{
		StartCoroutine(WaitAndCallCoroutine(waitTime, action));	
	}

	private IEnumerator WaitAndCallCoroutine(float waitTime, System.Action action)
	{
		// WaitForSeconds counts scaled time, so a lower Time.timeScale stretches the wait.
		yield return new WaitForSeconds (waitTime);
		if(action != null)
		{
			action();
		}
	}



}
/// <summary>
/// Extended method of 2D animation
/// </summary>
public static class DoAnimateExtendedMethod
{

	public static void DoAnimateX
		(this Transform trans, 
		 Vector3 To, PRIDALIN.Animation2D.AnimationMode mode,
		 bool repeat, float Delay, PRIDALIN.PRIDALINAnimationCurve curve, 
		 float animationLength, Vector3 deviation, System.Action action)
	{
		PRIDALIN.Animation2D.DoAnimate(trans, To, mode, repeat, Delay, curve, animationLength, deviation);
		if(action != null)
		{
			// The callback is timed, not tied to the animation's end: with Delay 0.5 and
			// animationLength 1.5 the action runs 2 seconds later.
			DoAnimateExtended.Instance.WaitAndCall(Delay + animationLength, action);
		}
	}





}
