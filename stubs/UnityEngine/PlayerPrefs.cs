// Stand-in for the Unity engine (UnityEngine): PlayerPrefs kept in memory and written to a JSON file under persistentDataPath by Save, not the real engine.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.json";
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value ?? ""; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }

		/// <summary>
		/// Values reach the file only through this call, while Unity also writes preferences to
		/// disk when the application quits.
		/// </summary>
		public static void Save()
		{
			if (string.IsNullOrEmpty(Application.persistentDataPath)) return;
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
		}

		// Forgets unsaved values and reads the file again (EngineDriver.Reset).
		internal static void Load()
		{
			values.Clear();
			if (string.IsNullOrEmpty(Application.persistentDataPath) || !File.Exists(FilePath)) return;
			JObject saved = JObject.Parse(File.ReadAllText(FilePath));
			foreach (KeyValuePair<string, JToken> p in saved)
			{
				if (p.Value.Type == JTokenType.Integer) values[p.Key] = (int)p.Value;
				else if (p.Value.Type == JTokenType.String) values[p.Key] = (string)p.Value;
			}
		}
	}
}
