using UnityEngine;

namespace PRIDALIN
{
	/// <summary>
	/// Saved values over PlayerPrefs, under the same key names and kept plain, so
	/// PlayerPrefs.HasKey answers for them. Each Get tells whether the key was found.
	/// </summary>
	public static class PlayerPrefsX
	{
		/// <summary>
		/// Values are kept plain in PlayerPrefs, which reads its own store, so there is nothing to
		/// prepare before the first Get.
		/// </summary>
		public static void Init()
		{
		}

		/// <summary>
		/// A missing key gives false and value 0.
		/// </summary>
		public static bool GetInt(string key, out int value)
		{
			bool found = PlayerPrefs.HasKey(key);
			value = found ? PlayerPrefs.GetInt(key) : 0;
			return found;
		}

		public static void SetInt(string key, int value)
		{
			PlayerPrefs.SetInt(key, value);
		}

		/// <summary>
		/// A missing key gives false and an empty value.
		/// </summary>
		public static bool GetString(string key, out string value)
		{
			bool found = PlayerPrefs.HasKey(key);
			value = found ? PlayerPrefs.GetString(key) : string.Empty;
			return found;
		}

		public static void SetString(string key, string value)
		{
			PlayerPrefs.SetString(key, value);
		}

		public static void Save()
		{
			PlayerPrefs.Save();
		}
	}
}
