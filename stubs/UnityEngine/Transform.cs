// Stand-in for the Unity engine (UnityEngine): Transform (hierarchy, local/world position, rotation, scale), not the real engine.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentInternal;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos = Vector3.zero;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return parentInternal == null ? localPos : parentInternal.TransformPoint(localPos); }
			set { localPos = parentInternal == null ? value : parentInternal.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentInternal == null ? localRot : parentInternal.rotation * localRot; }
			set { localRot = parentInternal == null ? value : Quaternion.Inverse(parentInternal.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parentInternal == null ? localScl : Vector3.Scale(parentInternal.lossyScale, localScl); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 inParent = localPos + localRot * Vector3.Scale(localScl, p);
			return parentInternal == null ? inParent : parentInternal.TransformPoint(inParent);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = parentInternal == null ? p : parentInternal.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRot) * (inParent - localPos);
			return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		// Moves along the object's own axes.
		public void Translate(Vector3 translation) { position += rotation * translation; }

		// Turns about the object's own axes.
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 eulers) { localRot = localRot * Quaternion.Euler(eulers); }

		public Transform parent { get { return parentInternal; } set { SetParent(value, true); } }
		internal Transform root { get { Transform t = this; while (t.parentInternal != null) t = t.parentInternal; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		/// <summary>
		/// The enumerator walks a copy of the child list taken when it starts, so a foreach that
		/// reparents or destroys children still visits every one. Unity's enumerator reads children
		/// by index as it goes and can skip some when the list changes.
		/// </summary>
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
		internal bool IsChildOf(Transform other) { for (Transform t = this; t != null; t = t.parentInternal) if (t == other) return true; return false; }

		public void SetParent(Transform newParent) { SetParent(newParent, true); }
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == parentInternal) return;
			if (newParent != null && newParent.IsChildOf(this)) { Debug.LogError("A transform cannot be parented under itself."); return; }
			Vector3 pos = position; Quaternion rot = rotation; Vector3 scl = lossyScale;
			parentInternal?.children.Remove(this);
			parentInternal = newParent;
			newParent?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
				localScl = new Vector3(Div(scl.x, ps.x), Div(scl.y, ps.y), Div(scl.z, ps.z));
			}
			if (gameObject != null) Runtime.RefreshTree(gameObject);
		}

		internal void DetachFromParent()
		{
			parentInternal?.children.Remove(this);
			parentInternal = null;
		}

		// A direct child by name, or a path "a/b" down the hierarchy.
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }
	}
}
