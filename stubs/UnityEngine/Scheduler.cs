// Stand-in for the Unity engine (UnityEngine): Invoke/InvokeRepeating timers and coroutines with their yield instructions, not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal double resumeAt;
		internal int yieldFrame;
		internal bool done;
	}

	internal static class Scheduler
	{
		sealed class Timer { public MonoBehaviour target; public string method; public double due; public float repeat; }

		static readonly List<Timer> timers = new List<Timer>();
		static readonly List<Coroutine> routines = new List<Coroutine>();

		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
		{
			if (!Object.IsAlive(mb)) return;
			timers.Add(new Timer { target = mb, method = method, due = Time.Now + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string method)
		{
			timers.RemoveAll(t => t.target == (object)mb && (method == null || t.method == method));
		}

		// Timers that are due fire in the order they fall due; a repeating one is set again.
		internal static void RunInvokes()
		{
			List<Timer> due = timers.FindAll(t => Time.Reached(t.due));
			due.Sort((a, b) => a.due.CompareTo(b.due));
			foreach (Timer t in due)
			{
				if (!timers.Contains(t)) continue;
				if (!Object.IsAlive(t.target)) { timers.Remove(t); continue; }
				if (t.repeat > 0f) t.due += t.repeat; else timers.Remove(t);
				if (!Messages.Has(t.target, t.method))
				{
					Debug.LogError("Trying to Invoke method: " + t.target.GetType().Name + "." + t.method + " couldn't be called.");
					continue;
				}
				Messages.Call(t.target, t.method);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			// A null routine gives null here with no error, unlike Unity, which throws a
			// NullReferenceException.
			if (routine == null) return null;
			if (!Object.IsAlive(mb) || !mb.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb?.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = mb, root = routine };
			co.stack.Push(routine);
			routines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour mb, object which)
		{
			foreach (Coroutine co in routines.ToArray())
			{
				if (co.owner != (object)mb) continue;
				if (which == null || which == co || which == co.root) { co.done = true; routines.Remove(co); }
			}
		}

		// Resumes coroutines whose wait is over; endOfFrame picks those waiting for the frame's end.
		internal static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in routines.ToArray())
			{
				if (co.done) continue;
				if (!Object.IsAlive(co.owner)) { co.done = true; routines.Remove(co); continue; }
				if ((co.waitFor is WaitForEndOfFrame) != endOfFrame) continue;
				if (!Ready(co)) continue;
				Advance(co);
			}
		}

		static bool Ready(Coroutine co)
		{
			object w = co.waitFor;
			if (!(w is WaitForEndOfFrame) && co.yieldFrame == Time.frameCount) return false;
			if (w is WaitForSeconds) return Time.Reached(co.resumeAt);
			if (w is WWW www) return www.isDone;
			if (w is Coroutine other) return other.done;
			return true;
		}

		// Runs the coroutine up to its next yield, entering nested enumerators.
		static void Advance(Coroutine co)
		{
			co.waitFor = null;
			while (co.stack.Count > 0 && !co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				Runtime.Enter();
				try { more = top.MoveNext(); }
				catch (Exception e) { Messages.Report(e); more = false; co.stack.Clear(); break; }
				finally { Runtime.Leave(); }
				if (co.done) return;
				if (!more) { co.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.waitFor = y;
				co.yieldFrame = Time.frameCount;
				if (y is WaitForSeconds ws) co.resumeAt = Time.Now + ws.seconds;
				return;
			}
			co.done = true;
			routines.Remove(co);
		}

		internal static void Clear() { timers.Clear(); routines.Clear(); }
	}
}
