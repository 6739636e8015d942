// Stand-in for the Unity engine (UnityEngine): GameObject (components, activation, tags, layers, SendMessage), not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	/// <summary>
	/// Only two primitives exist here, numbered 0 and 1; Unity's enum also has Sphere, Capsule,
	/// Cylinder and Plane, and gives Cube 3 and Quad 5.
	/// </summary>
	public enum PrimitiveType { Cube, Quad }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		bool selfActive = true;
		Transform tr;
		string objectTag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			tr = new Transform();
			Runtime.Attach(this, tr);
			Runtime.objects.Add(this);
		}

		// used by Instantiate: an object whose transform is made by the cloner
		internal GameObject(string name, Transform t)
		{
			this.name = name;
			tr = t;
			Runtime.Attach(this, tr);
			Runtime.objects.Add(this);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		/// <summary>
		/// Any string is taken as a tag in this stub, and null becomes "Untagged", whereas Unity
		/// throws when a tag is set that the project does not define.
		/// </summary>
		public string tag { get { return objectTag; } set { objectTag = value ?? "Untagged"; } }
		public bool CompareTag(string t) { return objectTag == t; }

		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = tr; t != null; t = t.parentInternal)
					if (!t.gameObject.selfActive) return false;
				return true;
			}
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		internal void SetActiveSilently(bool value) { selfActive = value; }

		public void SetActive(bool value)
		{
			if (destroyed || selfActive == value) return;
			selfActive = value;
			Runtime.RefreshTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return tr;
			Component c = Runtime.Create(type);
			Runtime.Attach(this, c);
			Runtime.Refresh(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		internal T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			Collect(tr, includeInactive, found);
			return found.ToArray();
		}
		static void Collect<T>(Transform t, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy) return;
			foreach (Component c in t.gameObject.components)
				if (c is T v && !c.destroyed) found.Add(v);
			foreach (Transform child in t.children) Collect(child, includeInactive, found);
		}

		public void SendMessage(string methodName) { Messages.Send(this, methodName, Messages.NoValue, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Messages.Send(this, methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, Messages.NoValue, options); }

		// A cube: mesh filter, renderer and a unit box collider, as the engine makes it.
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>().sharedMesh = Primitives.Get(type);
			go.AddComponent<MeshRenderer>();
			// Every primitive gets a box collider in this stub, the quad too, while Unity gives a
			// quad a mesh collider.
			go.AddComponent<BoxCollider>();
			return go;
		}

		// Active object by name, or by path "a/b" from a root object.
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject go in Runtime.objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy || go.name != parts[0]) continue;
				if (parts.Length == 1) { if (name.StartsWith("/") && go.tr.parentInternal != null) continue; return go; }
				if (go.tr.parentInternal != null && name.StartsWith("/")) continue;
				Transform t = go.tr.Find(parts[1]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		internal override void OnDestroyNow() { Runtime.DestroyGameObject(this); }
	}
}
