// Stand-in for the Unity engine (UnityEngine): calling script methods by name (messages, SendMessage), private ones included, not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		internal static readonly object NoValue = new object();
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, Dictionary<string, List<MethodInfo>>> cache = new Dictionary<Type, Dictionary<string, List<MethodInfo>>>();

		// Methods of that name on the type and its bases (derived first), any visibility.
		internal static List<MethodInfo> Find(Type type, string name)
		{
			if (!cache.TryGetValue(type, out Dictionary<string, List<MethodInfo>> byName))
				cache[type] = byName = new Dictionary<string, List<MethodInfo>>();
			if (!byName.TryGetValue(name, out List<MethodInfo> list))
			{
				list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(All))
						if (m.Name == name && !m.IsGenericMethodDefinition && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
							list.Add(m);
				byName[name] = list;
			}
			return list;
		}

		internal static bool Has(object target, string name) { return Find(target.GetType(), name).Count > 0; }

		// Calls the method with these arguments (or, failing that, with none); returns what it returned.
		internal static object Call(object target, string name, params object[] args)
		{
			List<MethodInfo> list = Find(target.GetType(), name);
			if (list.Count == 0) return null;
			MethodInfo m = Pick(list, args.Length) ?? Pick(list, 0);
			if (m == null) return null;
			return Invoke(target, m, m.GetParameters().Length == 0 ? null : args);
		}

		static MethodInfo Pick(List<MethodInfo> list, int count)
		{
			foreach (MethodInfo m in list) if (m.GetParameters().Length == count) return m;
			return null;
		}

		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			Runtime.Enter();
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Report(e.InnerException ?? e); return null; }
			catch (ArgumentException e) { Debug.LogError("Failed to call function " + m.Name + " of class " + target.GetType().Name + ": " + e.Message); return null; }
			finally { Runtime.Leave(); }
		}

		// A script's exception is logged and the engine goes on, as the engine does.
		internal static void Report(Exception e) { Debug.LogError(e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace); }

		internal static void CallStart(MonoBehaviour mb)
		{
			if (Call(mb, "Start") is IEnumerator routine) Scheduler.StartCoroutine(mb, routine);
		}

		// SendMessage: every component of the object with such a method gets the call (inactive objects get none).
		internal static void Send(GameObject go, string name, object value, SendMessageOptions options)
		{
			bool received = false;
			if (go.activeInHierarchy)
			{
				foreach (Component c in go.components.ToArray())
				{
					if (c.destroyed) continue;
					List<MethodInfo> list = Find(c.GetType(), name);
					if (list.Count == 0) continue;
					MethodInfo m = value == NoValue ? Pick(list, 0) : (Pick(list, 1) ?? Pick(list, 0));
					if (m == null)
					{
						Debug.LogError("Failed to call function " + name + " of class " + c.GetType().Name + "\nCalling function " + name + " with no parameters but the function requires 1.");
						received = true;
						continue;
					}
					received = true;
					object ret = Invoke(c, m, m.GetParameters().Length == 0 ? null : new[] { value == NoValue ? null : value });
					if (ret is IEnumerator routine && c is MonoBehaviour mb) Scheduler.StartCoroutine(mb, routine);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}
	}
}
