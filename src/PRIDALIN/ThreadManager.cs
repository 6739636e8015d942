using System.Threading;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace PRIDALIN
{
	/// <summary>
	/// Use This class to run threads while on Android, this class use a Monobehaviour to know when threads are completed.
	/// One problem is that when running a thread in Android and some Unity 3d Method like Transform.position while 
	/// Application.isPaused, the project stack. But if the pause is done when the Monobehaviour isn't running, the error doesn't
	/// happens. This class resolve this problem by allowing to dispatch callbacks in the Update Function. 
	/// The monobehaviour Update always runs, no matter how much the Application pause.
	/// </summary>
	public class ThreadManager
	{
		public delegate void OnThreadCompleted();//Delegate called when thread has completed
		
		/// <summary>
		/// If you want to call some UnityMethod like Transform.position in the thread, 
		/// it is neccessary to dispatch the method instead, so that when Application.isPlaying=="Pause"
		/// the method isn't called solving the crash of the project.
		/// OBS : when the Application is Paused, the Unity crash, so is neccessary to dispatch the method and
		/// call just the dispatch method for the error not to occur. 
		/// </summary>
		/// <param name='action'>
		/// Action to be executed when the Application is not paused.
		/// </param>
		public static void RunThreadAndWait(Action action, OnThreadCompleted onThreadCompleted = null)
		{
			// The action runs on a new thread, so it must not touch Unity objects directly; such
			// calls go through DispatchUnityMethod.
			Thread thread = new Thread(action.Invoke);
			thread.Start();
			
			// Instance is read on the calling thread and may create a GameObject, so the first
			// call must come from the main thread.
			ThreadManagerMonobehaviour.Instance.WaitForThreadEnd(thread, delegate {
				if(onThreadCompleted != null) onThreadCompleted();
			});
		}
		
		/// <summary>
		/// If you want to call some Unity method like Transform.position in the thread, 
		/// it is neccessary to dispatch the method instead, so that when Application.isPlaying=="Pause"
		/// the method isn't called solving the crash of the project.
		/// OBS : when the Application is Paused, the Unity crash, so is neccessary to dispatch the method and
		/// call just the dispatch method for the error not to occur. 
		/// </summary>
		/// <param name='action'>
		/// Action which is to be called when Application.isPaused == false.
		/// </param>
		public static void DispatchUnityMethod(Action action)
		{
			// Added from worker threads while Update removes on the main thread, so both lock the
			// list.
			lock(ThreadManagerMonobehaviour.ListOfDispatchedMethods)
			{
				ThreadManagerMonobehaviour.ListOfDispatchedMethods.Add(action);
			}
		}
		
		public static bool isApplicationPaused{ get{ return ThreadManagerMonobehaviour.isApplicationPaused; } }
	}
	
	public class ThreadManagerMonobehaviour : MonoBehaviour
	{
		public static bool isApplicationPaused = false;
		private static ThreadManagerMonobehaviour instance = null;
		
		public static List<Action> ListOfDispatchedMethods = new List<Action>();
		
		
		private void OnApplicationPause(bool paused)
		{
			// Written on the main thread by Unity's pause callback and read by other threads
			// through ThreadManager.isApplicationPaused.
			isApplicationPaused = paused;
		}
		
		
		public delegate void ThreadCompleted();
		
		public static ThreadManagerMonobehaviour Instance 
		{
			get
			{
				// Lazily creates one persistent host object; DontDestroyOnLoad keeps coroutines
				// and Update alive across scene loads.
				if(instance == null)
				{
					GameObject tempGO = new GameObject("ThreadManagerMonobehaviour");
					instance = tempGO.AddComponent<ThreadManagerMonobehaviour>();
					DontDestroyOnLoad(instance.gameObject);
				}
				return instance;
			}
		}
		
		public void EmptyMethod()
		{
		}
		
		public void StringAssign(){
			string token = "dsfdf";
		}
		
		private void Update()
		{
			// RemoveAt(i--) steps i back as the later items shift down, so every queued action
			// runs in this frame, in the order it was dispatched.
			for(int i = 0; i < ListOfDispatchedMethods.Count; i++)
			{
				Action action;
				lock(ListOfDispatchedMethods)
				{
					action = ListOfDispatchedMethods[i];
					ListOfDispatchedMethods.RemoveAt(i--);
				}
				action();
			}
		}
		
		public void WaitForThreadEnd(Thread thread, ThreadCompleted threadCompleted)
		{	
			StartCoroutine(WaitForThreadEndActual(thread, threadCompleted));
		}
		
		IEnumerator WaitForThreadEndActual(Thread thread, ThreadCompleted threadCompleted)
		{	
			// Polled once per frame, so the callback runs on the main thread at least one frame
			// after the thread ends.
			while(thread.IsAlive)
			{
				yield return new WaitForEndOfFrame();
			}
			threadCompleted();
		}
		
	}
}
