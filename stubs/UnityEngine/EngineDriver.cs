// Stand-in for the Unity engine (UnityEngine): the driver a host (example, tests) uses to run frames and feed input, not the real engine.
using System;
using System.IO;

namespace UnityEngine
{
	public static class EngineDriver
	{
		public static float FrameTime = 1f / 50f;
		public static bool TouchMode { get { return Input.touchMode; } set { Input.touchMode = value; } }
		public static bool EditorMode { get { return Application.editor; } set { Application.editor = value; } }
		public static bool LogToConsole;
		public static bool QuitRequested;
		public static string LastOpenedURL;
		// Application.internetReachability: null = as the host's network is.
		public static NetworkReachability? InternetReachability { get { return Application.reachability; } set { Application.reachability = value; } }
		// Application.systemLanguage: null = the host's UI culture.
		public static SystemLanguage? SystemLanguage { get { return Application.language; } set { Application.language = value; } }
		public static event Action<string> Logged;
		// When set, every Reset starts Random over from this seed (repeatable runs).
		public static int? RandomSeed;

		// Debug.Log/LogWarning/LogError land here.
		public static void WriteLog(string text)
		{
			if (LogToConsole) Console.Out.WriteLine(text);
			Logged?.Invoke(text);
		}

		public static void Reset(string persistentDataPath)
		{
			Runtime.Clear();
			Scheduler.Clear();
			Physics.Reset();
			GL.Reset();
			if (RandomSeed.HasValue) Random.Seed(RandomSeed.Value);
			Resources.Reset();
			Input.Reset();
			Time.Reset();
			Screen.w = 1280; Screen.h = 720;
			Application.runPlatform = RuntimePlatform.LinuxPlayer;
			Application.editor = Application.paused = false;
			Application.reachability = null;
			Application.language = null;
			QuitRequested = false;
			LastOpenedURL = null;
			Directory.CreateDirectory(persistentDataPath);
			Application.dataPath = persistentDataPath;
			PlayerPrefs.Load();
		}

		// One frame: waiting activation and Start, fixed steps with physics and triggers, Update,
		// coroutines and invokes, LateUpdate, end-of-frame coroutines, then the destroy queue.
		public static void Frame()
		{
			Runtime.Enter();
			try
			{
				Time.frameCount++;
				Time.frameDelta = FrameTime * Time.timeScale;
				Time.frameTime += Time.frameDelta;
				Time.unscaledTime += FrameTime;
				Input.BeginFrame();
				Runtime.RunPendingAndStart();
				while (Time.fixedTime + Time.fixedDeltaTime <= Time.frameTime + 1e-5)
				{
					Time.fixedTime += Time.fixedDeltaTime;
					Time.inFixedStep = true;
					try
					{
						Runtime.Broadcast("FixedUpdate", true);
						Physics.Step(Time.fixedDeltaTime);
					}
					finally { Time.inFixedStep = false; }
				}
				Runtime.Broadcast("Update", true);
				Scheduler.RunCoroutines(false);
				Scheduler.RunInvokes();
				Runtime.Broadcast("LateUpdate", true);
				Scheduler.RunCoroutines(true);
				Runtime.RunDestroyQueue();
			}
			finally { Runtime.Leave(); }
		}

		// Frames until that much unscaled time has passed.
		public static void Step(float seconds)
		{
			double end = Time.unscaledTime + seconds - FrameTime * 0.5;
			while (Time.unscaledTime < end) Frame();
		}

		public static void MouseDown(Vector2 screenPoint) { Input.queue.Add(new Input.Event { kind = Input.Kind.Down, point = screenPoint }); }
		public static void MouseMove(Vector2 screenPoint) { Input.queue.Add(new Input.Event { kind = Input.Kind.Move, point = screenPoint }); }
		public static void MouseUp(Vector2 screenPoint) { Input.queue.Add(new Input.Event { kind = Input.Kind.Up, point = screenPoint }); }
		public static void KeyDown(KeyCode key) { Input.queue.Add(new Input.Event { kind = Input.Kind.KeyDown, key = key }); }
		public static void KeyUp(KeyCode key) { Input.queue.Add(new Input.Event { kind = Input.Kind.KeyUp, key = key }); }
		public static void SetAcceleration(Vector3 a) { Input.accel = a; }
		public static void SetScreen(int width, int height) { Screen.w = width; Screen.h = height; }
		public static void SetPlatform(RuntimePlatform p) { Application.runPlatform = p; }

		// As the editor draws gizmos: every enabled script on an active object, whether or not it has started.
		public static void DrawGizmos()
		{
			Runtime.Enter();
			try
			{
				foreach (Component c in Runtime.components.ToArray())
					if (c is MonoBehaviour mb && mb.enabled && !c.destroyed && c.owner.activeInHierarchy)
						Messages.Call(c, "OnDrawGizmos");
			}
			finally { Runtime.Leave(); }
		}

		public static void Pause(bool paused)
		{
			Application.paused = paused;
			Runtime.Enter();
			try { Runtime.Broadcast("OnApplicationPause", false, paused); }
			finally { Runtime.Leave(); }
		}

		public static void RegisterResource(string path, Object asset) { Resources.registered[path] = asset; }

		// Every live object of the scene, inactive ones too, as the editor's hierarchy lists them.
		public static GameObject[] Objects { get { return Runtime.objects.ToArray(); } }
	}
}
