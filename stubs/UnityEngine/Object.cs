// Stand-in for the Unity engine (UnityEngine): the base Object (name, flags, destroy, instantiate, find), not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public class Object
	{
		static int nextId;
		int instanceId = ++nextId;
		string objectName = "";
		internal bool destroyed;
		internal bool destroyQueued;
		internal bool keepOnLoad;

		public virtual string name { get { return objectName; } set { objectName = value ?? ""; } }
		public HideFlags hideFlags { get; set; }

		internal int GetInstanceID() { return instanceId; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override int GetHashCode() { return instanceId; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && !IsAlive(this); }

		internal static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = !IsAlive(a), bn = !IsAlive(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return IsAlive(o); }

		// Destroyed at the end of the running (or next) frame; obj stays non-null until then.
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!IsAlive(obj)) return;
			Runtime.QueueDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { if (IsAlive(obj)) Runtime.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			if (!IsAlive(target)) return;
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true; else target.keepOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Cloner.Clone(original); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original); }

		// Copy of an asset object (textures, materials...): array fields are copied, other fields shared.
		internal virtual Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			Cloner.CopyArrays(copy);
			copy.destroyed = false; copy.destroyQueued = false; copy.keepOnLoad = false;
			copy.instanceId = ++nextId;
			return copy;
		}

		// Destroys this object; GameObject and Component override to tear down their parts.
		internal virtual void OnDestroyNow() { destroyed = true; }

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Runtime.FindActive(type)) return o;
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
	}
}
