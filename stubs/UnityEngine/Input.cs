// Stand-in for the Unity engine (UnityEngine): Input (mouse, touches, keys, acceleration) fed by EngineDriver, not the real engine.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	/// <summary>
	/// Only four keys exist here, numbered 0 to 3, unlike Unity's KeyCode, where Escape is 27 and A
	/// is 97.
	/// </summary>
	public enum KeyCode { Escape, A, D, W }

	public struct Touch
	{
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public static class Input
	{
		internal enum Kind { Down, Move, Up, KeyDown, KeyUp }
		internal struct Event { public Kind kind; public Vector2 point; public KeyCode key; }

		internal static readonly List<Event> queue = new List<Event>();
		static Vector2 pointer, pointerAtFrameStart;
		static bool held, pressedNow, releasedNow;
		static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		static Touch[] touchList = new Touch[0];
		internal static bool touchMode;
		internal static Vector3 accel;

		public static Vector3 mousePosition { get { return new Vector3(pointer.x, pointer.y, 0f); } }
		/// <summary>
		/// Only button 0 is tracked, so buttons 1 and 2 always read false here, unlike Unity.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && pressedNow; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && releasedNow; }
		public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
		public static int touchCount { get { return touchList.Length; } }
		public static bool multiTouchEnabled { get; set; } = true;
		public static Vector3 acceleration { get { return accel; } }

		// Frame start: takes queued events up to the first one that would change a button or key a second time this frame.
		internal static void BeginFrame()
		{
			pressedNow = releasedNow = false;
			keysDown.Clear(); keysUp.Clear();
			pointerAtFrameStart = pointer;
			bool pointerChanged = false;
			int taken = 0;
			foreach (Event e in queue)
			{
				if (e.kind == Kind.KeyDown || e.kind == Kind.KeyUp)
				{
					if (keysDown.Contains(e.key) || keysUp.Contains(e.key)) break;
					if (e.kind == Kind.KeyDown) { if (keysHeld.Add(e.key)) keysDown.Add(e.key); }
					else if (keysHeld.Remove(e.key)) keysUp.Add(e.key);
				}
				else
				{
					if (pointerChanged) break;
					pointer = e.point;
					if (e.kind == Kind.Down && !held) { held = true; pressedNow = true; pointerChanged = true; }
					else if (e.kind == Kind.Up && held) { held = false; releasedNow = true; pointerChanged = true; }
				}
				taken++;
			}
			queue.RemoveRange(0, taken);
			UpdateTouches();
		}

		static void UpdateTouches()
		{
			// There is at most one touch here, made from the mouse pointer in touch mode, whatever
			// multiTouchEnabled says; Unity reports one touch per finger.
			if (!touchMode || !(held || releasedNow)) { touchList = new Touch[0]; return; }
			Vector2 delta = pressedNow ? new Vector2(0f, 0f) : pointer - pointerAtFrameStart;
			TouchPhase phase = pressedNow ? TouchPhase.Began : releasedNow ? TouchPhase.Ended
				: (delta.x != 0f || delta.y != 0f) ? TouchPhase.Moved : TouchPhase.Stationary;
			touchList = new[] { new Touch { position = pointer, phase = phase } };
		}

		internal static void Reset()
		{
			queue.Clear();
			pointer = pointerAtFrameStart = new Vector2(0f, 0f);
			held = pressedNow = releasedNow = false;
			keysHeld.Clear(); keysDown.Clear(); keysUp.Clear();
			touchList = new Touch[0];
			touchMode = false;
			accel = Vector3.zero;
			multiTouchEnabled = true;
		}
	}
}
