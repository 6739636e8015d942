// Stand-in for the Unity engine (UnityEngine): Instantiate's deep copy of an object tree (components and their saved fields, references inside the tree pointed at the copies), not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original)
		{
			if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null) { Object copy = original.CloneAsset(); copy.name = original.name + "(Clone)"; return copy; }

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CopyTree(go.transform, null, map);
			root.name = go.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> p in new List<KeyValuePair<Object, Object>>(map))
				if (p.Key is Component src && !(src is Transform)) CopyFields(src, (Component)p.Value, map);
			Runtime.RefreshTree(root);
			return original is GameObject ? root : map[original];
		}

		// Objects and components first (so references can be mapped), fields afterwards.
		static GameObject CopyTree(Transform src, Transform parent, Dictionary<Object, Object> map)
		{
			Transform t = new Transform();
			GameObject go = new GameObject(src.gameObject.name, t);
			go.SetActiveSilently(src.gameObject.activeSelf);
			go.tag = src.gameObject.tag;
			go.layer = src.gameObject.layer;
			go.hideFlags = src.gameObject.hideFlags;
			if (parent != null) { t.parentInternal = parent; parent.children.Add(t); }
			t.localPosition = src.localPosition;
			t.localRotation = src.localRotation;
			t.localScale = src.localScale;
			map[src.gameObject] = go;
			map[src] = t;
			foreach (Component c in src.gameObject.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = Runtime.Create(c.GetType());
				copy.owner = go;
				go.components.Add(copy);
				Runtime.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.children) CopyTree(child, t, map);
			return go;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			bool engineType = src.GetType().Assembly == typeof(Object).Assembly;
			for (Type t = src.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (engineType) { object v = f.GetValue(src); f.SetValue(dst, v is Object o && map.TryGetValue(o, out Object m) ? m : v); }
					else if (Saved(f)) { object v = Copy(f.GetValue(src), map, 0); if (v != Skip) f.SetValue(dst, v); }
				}
			if (src is Behaviour b) ((Behaviour)dst).enabled = b.enabled;
		}

		// The fields the engine saves: public ones, not static, readonly, const or [NonSerialized].
		static bool Saved(FieldInfo f)
		{
			// Only public fields count as saved here; Unity also saves non-public fields marked
			// [SerializeField], which in a copy keep whatever the constructor gave them.
			if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral) return false;
			return f.IsPublic;
		}

		static readonly object Skip = new object();

		// A saved value copied: engine objects mapped into the copy, arrays, lists and [Serializable] classes
		// by value; values of other classes are not saved (Skip) and keep what the constructor gave.
		static object Copy(object value, Dictionary<Object, Object> map, int depth)
		{
			// A null saved value stays null in this stub, whereas Unity's serializer does not keep
			// null for arrays, lists or [Serializable] class fields and gives the copy an empty or
			// new one.
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			Type type = value.GetType();
			if (type.IsValueType || value is string) return value;
			if (depth > 10) return null;
			if (value is Array arr)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) { object v = Copy(arr.GetValue(i), map, depth + 1); copy.SetValue(v == Skip ? null : v, i); }
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) { object v = Copy(item, map, depth + 1); list.Add(v == Skip ? null : v); }
				return list;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(type))
			{
				object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(Fields))
						if (Saved(f)) { object v = Copy(f.GetValue(value), map, depth + 1); if (v != Skip) f.SetValue(copy, v); }
				return copy;
			}
			return Skip;
		}

		// Asset copies: arrays inside (pixels...) are copied, not shared.
		internal static void CopyArrays(Object copy)
		{
			for (Type t = copy.GetType(); t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
					if (f.GetValue(copy) is Array a && !f.IsInitOnly) f.SetValue(copy, a.Clone());
		}
	}
}
