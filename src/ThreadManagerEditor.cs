/*
 * Editor-only helper. It starts a worker thread for an action and records the thread with its
 * completion callback in ListOfThreadCall, and it queues actions in ListOfFunctionsToCall under a
 * lock. Outside the editor, RunThread logs an error and starts nothing.
 */
using System.Collections.Generic;
using System.Threading;
using System;
using UnityEngine;
public class ThreadManagerEditor
{
	
	public static List<Action> ListOfFunctionsToCall = new List<Action>();
	public static List<ThreadCall> ListOfThreadCall = new List<ThreadCall>();
	
	public static void RunThread(Action action, OnThreadCompleted onThreadCompleted)
	{
		if(Application.isEditor)
		{
			Thread thread = new Thread(action.Invoke);
			thread.Start();
			ThreadCall threadCall = new ThreadCall();
			threadCall.thread = thread;
			threadCall.onThreadCompleted = onThreadCompleted;
			ListOfThreadCall.Add(threadCall);
		}
		else
		{
			Debug.LogError("ThreadManagerEditor is only for UnityEditor. Use ThreadManager Instead");
		}
	}
	
	public static void DispatchThreadSafeFunction(Action action)
	{
		// Called from several threads at once, so each add locks the list.
		lock(ListOfFunctionsToCall)
		{
			ListOfFunctionsToCall.Add(action);
		}
	}
	
	public delegate void OnThreadCompleted();
	/// <summary>
	/// Pairs a started thread with the callback recorded for it.
	/// </summary>
	public struct ThreadCall
	{
		public Thread thread;
		public OnThreadCompleted onThreadCompleted;
	}
}
