using UnityEngine;
using System.Collections.Generic;

namespace PRIDALIN
{
	/// <summary>
	/// Translates texts into the device language. The table of a language is the text asset
	/// PRIDALINData/Localization/&lt;Language&gt; under Resources, one "text=translation" a line. A
	/// language with no table, or a text its table lacks, keeps the text as written.
	/// </summary>
	public class PRIDALINLocalizationController
	{
		private static PRIDALINLocalizationController instance;
		public static PRIDALINLocalizationController Instance
		{
			get
			{
				if (instance == null)
					instance = new PRIDALINLocalizationController();
				return instance;
			}
		}

		public delegate void LanguageChanged();
		public event LanguageChanged languageChanged;

		private Dictionary<string, string> table;

		private PRIDALINLocalizationController()
		{
			table = LoadTable(Application.systemLanguage.ToString());
		}

		private static Dictionary<string, string> LoadTable(string language)
		{
			Dictionary<string, string> translations = new Dictionary<string, string>();
			TextAsset asset = Resources.Load<TextAsset>("PRIDALINData/Localization/" + language);
			if (asset == null)
				return translations;
			foreach (string line in asset.text.Split('\n'))
			{
				int separator = line.IndexOf('=');
				if (separator > 0)
					translations[line.Substring(0, separator)] = line.Substring(separator + 1).TrimEnd('\r');
			}
			Resources.UnloadAsset(asset);
			return translations;
		}

		public string TranslateIfAvailable(string data)
		{
			string translated;
			if (data != null && table.TryGetValue(data, out translated))
				return translated;
			return data;
		}
	}
}
