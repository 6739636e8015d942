// Stand-in for the Unity engine (UnityEngine): the scene registry and lifecycle (Awake/OnEnable/Start/OnDisable/OnDestroy, destroy queue), not the real engine.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Runtime
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		static readonly List<Component> pending = new List<Component>();
		static readonly HashSet<Component> pendingSet = new HashSet<Component>();
		static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		static int scriptDepth;

		// Scripts run inside a frame (or a driver call); outside, activation waits for the next frame.
		internal static bool Running { get { return scriptDepth > 0; } }
		internal static void Enter() { scriptDepth++; }
		internal static void Leave() { scriptDepth--; }

		internal static Component Create(Type type)
		{
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
				throw new ArgumentException("AddComponent: " + type + " is not a concrete component type");
			return (Component)Activator.CreateInstance(type, true);
		}

		internal static void Attach(GameObject go, Component c)
		{
			foreach (RequireComponent req in c.GetType().GetCustomAttributes(typeof(RequireComponent), true))
				foreach (FieldInfo f in typeof(RequireComponent).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (f.FieldType == typeof(Type) && f.GetValue(req) is Type t && go.GetComponent(t) == null)
						go.AddComponent(t);
			c.owner = go;
			go.components.Add(c);
			components.Add(c);
		}

		internal static void RefreshTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) Refresh(c);
			foreach (Transform child in go.transform.children.ToArray()) RefreshTree(child.gameObject);
		}

		internal static void Refresh(Component c)
		{
			// Outside a frame or driver call, Awake and OnEnable wait in the pending list until
			// the next frame start. Unity calls them during AddComponent or activation instead.
			if (!Running) { if (pendingSet.Add(c)) pending.Add(c); return; }
			Apply(c);
		}

		static void Apply(Component c)
		{
			if (c.destroyed || c.owner == null) return;
			bool act = c.owner.activeInHierarchy;
			if (act && !c.awoken)
			{
				c.awoken = true;
				Messages.Call(c, "Awake");
				if (c.destroyed) return;
				act = c.owner.activeInHierarchy;
			}
			bool on = act && c.awoken && c.SwitchedOn;
			if (on && !c.onState) { c.onState = true; Messages.Call(c, "OnEnable"); }
			else if (!on && c.onState) { c.onState = false; Messages.Call(c, "OnDisable"); }
			if (!act && c is MonoBehaviour mb) Scheduler.StopCoroutines(mb, null);
		}

		// Frame start: activation that waited, then Start of every switched-on script not yet started.
		internal static void RunPendingAndStart()
		{
			while (pending.Count > 0)
			{
				Component[] list = pending.ToArray();
				pending.Clear();
				pendingSet.Clear();
				foreach (Component c in list) Apply(c);
			}
			foreach (Component c in components.ToArray())
			{
				if (c.started || !c.onState || c.destroyed || !(c is MonoBehaviour mb)) continue;
				c.started = true;
				Messages.CallStart(mb);
			}
		}

		// Calls a message (Update, LateUpdate, FixedUpdate, OnDrawGizmos...) on every started, switched-on script.
		internal static void Broadcast(string method, bool needStarted, params object[] args)
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && c.onState && !c.destroyed && (c.started || !needStarted))
					Messages.Call(c, method, args);
		}

		internal static IEnumerable<Object> FindActive(Type type)
		{
			if (type == typeof(GameObject))
			{
				foreach (GameObject go in objects.ToArray()) if (!go.destroyed && go.activeInHierarchy) yield return go;
				yield break;
			}
			foreach (Component c in components.ToArray())
				if (type.IsInstanceOfType(c) && !c.destroyed && c.owner.activeInHierarchy) yield return c;
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			if (obj.destroyQueued && delay <= 0f) return;
			if (delay <= 0f) obj.destroyQueued = true;
			destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.Now + delay));
		}

		internal static void RunDestroyQueue()
		{
			List<KeyValuePair<Object, double>> due = destroyQueue.FindAll(e => Time.Reached(e.Value));
			destroyQueue.RemoveAll(e => Time.Reached(e.Value));
			foreach (KeyValuePair<Object, double> e in due) if (Object.IsAlive(e.Key)) DestroyNow(e.Key);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed (destroy the game object instead)."); return; }
			Enter();
			try { obj.OnDestroyNow(); }
			finally { Leave(); }
		}

		internal static void DestroyGameObject(GameObject go)
		{
			List<GameObject> tree = new List<GameObject>();
			CollectTree(go.transform, tree);
			foreach (GameObject g in tree)
				foreach (Component c in g.components.ToArray())
					if (c.onState) { c.onState = false; Messages.Call(c, "OnDisable"); }
			foreach (GameObject g in tree)
				foreach (Component c in g.components.ToArray())
					if (c.awoken && !c.destroyed) Messages.Call(c, "OnDestroy");
			go.transform.DetachFromParent();
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.components) EndComponent(c);
				g.components.Clear();
				g.destroyed = true;
				objects.Remove(g);
			}
		}

		internal static void DestroyComponent(Component c)
		{
			// A component that another component on the same object needs through RequireComponent
			// is still destroyed here. Unity refuses to remove it and logs that the other
			// component depends on it.
			if (c.onState) { c.onState = false; Messages.Call(c, "OnDisable"); }
			if (c.awoken) Messages.Call(c, "OnDestroy");
			c.owner?.components.Remove(c);
			EndComponent(c);
		}

		static void EndComponent(Component c)
		{
			c.destroyed = true;
			components.Remove(c);
			if (pendingSet.Remove(c)) pending.Remove(c);
			if (c is MonoBehaviour mb) { Scheduler.StopCoroutines(mb, null); Scheduler.CancelInvoke(mb, null); }
			Physics.Forget(c);
		}

		static void CollectTree(Transform t, List<GameObject> into)
		{
			into.Add(t.gameObject);
			foreach (Transform child in t.children) CollectTree(child, into);
		}

		// Everything goes: used by EngineDriver.Reset (no OnDisable/OnDestroy calls).
		internal static void Clear()
		{
			foreach (Component c in components) c.destroyed = true;
			foreach (GameObject go in objects) go.destroyed = true;
			components.Clear();
			objects.Clear();
			pending.Clear();
			pendingSet.Clear();
			destroyQueue.Clear();
			scriptDepth = 0;
		}
	}
}
