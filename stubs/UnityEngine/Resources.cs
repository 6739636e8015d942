// Stand-in for the Unity engine (UnityEngine): Resources.Load of text assets from the Resources folder beside the program and of objects the host registered, not the real engine.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
		static readonly Dictionary<string, TextAsset> loaded = new Dictionary<string, TextAsset>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		// A registered object of that path and type, else a file Resources/<path>.<any extension> as a TextAsset.
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (registered.TryGetValue(path, out Object obj) && Object.IsAlive(obj) && systemTypeInstance.IsInstanceOfType(obj)) return obj;
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
			if (loaded.TryGetValue(path, out TextAsset cached) && Object.IsAlive(cached)) return cached;
			string file = FindFile(path);
			if (file == null) return null;
			TextAsset asset = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
			loaded[path] = asset;
			return asset;
		}

		static string FindFile(string path)
		{
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			string stem = Path.GetFileName(full);
			foreach (string f in Directory.GetFiles(dir))
				if (Path.GetFileNameWithoutExtension(f) == stem && !f.EndsWith(".meta")) return f;
			return null;
		}

		// A loaded text asset is let go; the next Load reads its file again.
		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, TextAsset> p in new List<KeyValuePair<string, TextAsset>>(loaded))
				if (p.Value == (object)assetToUnload) loaded.Remove(p.Key);
		}

		public static void UnloadUnusedAssets() { loaded.Clear(); }

		internal static void Reset() { registered.Clear(); loaded.Clear(); }
	}
}
