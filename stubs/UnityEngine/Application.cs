// Stand-in for the Unity engine (UnityEngine): Application and Screen, set through EngineDriver, not the real engine.
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, WP8Player }

	public enum SystemLanguage { French, Unknown }

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public static class Screen
	{
		internal static int w = 1280, h = 720;
		public static int width { get { return w; } }
		public static int height { get { return h; } }
	}

	public static class Application
	{
		internal static RuntimePlatform runPlatform = RuntimePlatform.LinuxPlayer;
		internal static bool editor, paused;
		internal static string dataPath = "";
		internal static NetworkReachability? reachability;
		internal static SystemLanguage? language;

		public static RuntimePlatform platform { get { return runPlatform; } }
		public static bool isEditor { get { return editor; } }
		public static bool isPlaying { get { return true; } }
		public static bool isPaused { get { return paused; } }
		public static string persistentDataPath { get { return dataPath; } }

		// As the host's network is, unless the driver set it.
		public static NetworkReachability internetReachability
		{
			get
			{
				if (reachability.HasValue) return reachability.Value;
				return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable()
					? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
			}
		}

		// The language of the host's UI culture, unless the driver set it.
		public static SystemLanguage systemLanguage
		{
			get
			{
				if (language.HasValue) return language.Value;
				System.Globalization.CultureInfo c = System.Globalization.CultureInfo.CurrentUICulture;
				while (!c.IsNeutralCulture && c.Parent != c && !string.IsNullOrEmpty(c.Parent.Name)) c = c.Parent;
				return System.Enum.TryParse(c.EnglishName, out SystemLanguage l) ? l : SystemLanguage.Unknown;
			}
		}

		public static void OpenURL(string url) { EngineDriver.LastOpenedURL = url; }
		public static void Quit() { EngineDriver.QuitRequested = true; }

		// No picture is drawn here: the file is a blank PNG of the screen's size (relative names go under persistentDataPath).
		public static void CaptureScreenshot(string filename)
		{
			string path = Path.IsPathRooted(filename) ? filename : Path.Combine(dataPath, filename);
			Texture2D shot = new Texture2D(Screen.width, Screen.height);
			File.WriteAllBytes(path, shot.EncodeToPNG());
		}
	}
}
