// Stand-in for the localization plug-in (namespace I2.Loc): languages and term translations read
// from Resources/I2Languages.json, the chosen language kept in PlayerPrefs, and a Localize component
// that puts a term's translation in its Text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		private const string PREF_LANGUAGE = "I2 Language";

		private static List<string> s_Names;
		private static List<string> s_Codes;
		private static Dictionary<string, Dictionary<string, string>> s_Terms;
		private static int s_Current;

		/// <summary>
		/// Raised after the current language changes.
		/// </summary>
		public static event Action OnLocalizeEvent;

		public static string CurrentLanguage
		{
			get { Load(); return s_Current < 0 ? string.Empty : s_Names[s_Current]; }
			set { Load(); SetLanguage(s_Names.IndexOf(value)); }
		}

		public static string CurrentLanguageCode
		{
			get { Load(); return s_Current < 0 ? string.Empty : s_Codes[s_Current]; }
			set { Load(); SetLanguage(s_Codes.IndexOf(value)); }
		}

		public static bool HasLanguage(string aLanguage)
		{
			Load();
			return s_Names.Contains(aLanguage);
		}

		/// <summary>
		/// The term in the current language; an unknown term, or one with no text in this language,
		/// gives an empty string. aFixForRTL only matters for right-to-left languages, which the data
		/// does not hold.
		/// </summary>
		public static string GetTermTranslation(string aTerm, bool aFixForRTL = true)
		{
			Load();
			Dictionary<string, string> translations;
			string translation;
			if (aTerm != null && s_Current >= 0 && s_Terms.TryGetValue(aTerm, out translations)
				&& translations.TryGetValue(s_Codes[s_Current], out translation))
			{
				return translation;
			}
			return string.Empty;
		}

		/// <summary>
		/// Unknown languages are ignored and the current one is kept.
		/// </summary>
		private static void SetLanguage(int aIndex)
		{
			if (aIndex < 0 || aIndex == s_Current)
			{
				return;
			}
			s_Current = aIndex;
			PlayerPrefs.SetString(PREF_LANGUAGE, s_Names[aIndex]);
			PlayerPrefs.Save();
			if (OnLocalizeEvent != null)
			{
				OnLocalizeEvent();
			}
		}

		/// <summary>
		/// Reads the data once: {"Languages": [{"Name", "Code"}], "Terms": {term: {code: text}}}. The
		/// language saved in PlayerPrefs is restored, otherwise the first one is used.
		/// </summary>
		private static void Load()
		{
			if (s_Names != null)
			{
				return;
			}
			s_Names = new List<string>();
			s_Codes = new List<string>();
			s_Terms = new Dictionary<string, Dictionary<string, string>>();
			string path = Path.Combine(EngineHost.ResourcesPath, "I2Languages.json");
			if (!File.Exists(path))
			{
				Debug.LogWarning("I2.Loc: no language data at " + path);
				s_Current = -1;
				return;
			}
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
			{
				foreach (JsonElement language in doc.RootElement.GetProperty("Languages").EnumerateArray())
				{
					s_Names.Add(language.GetProperty("Name").GetString());
					s_Codes.Add(language.GetProperty("Code").GetString());
				}
				foreach (JsonProperty term in doc.RootElement.GetProperty("Terms").EnumerateObject())
				{
					Dictionary<string, string> translations = new Dictionary<string, string>();
					foreach (JsonProperty translation in term.Value.EnumerateObject())
					{
						translations[translation.Name] = translation.Value.GetString();
					}
					s_Terms[term.Name] = translations;
				}
			}
			s_Current = s_Names.Count == 0 ? -1 : Math.Max(0, s_Names.IndexOf(PlayerPrefs.GetString(PREF_LANGUAGE, string.Empty)));
		}
	}

	/// <summary>
	/// Shows the translation of Term in the Text on the same object, again on every language change.
	/// </summary>
	public class Localize : MonoBehaviour
	{
		public string Term;

		private void OnEnable()
		{
			LocalizationManager.OnLocalizeEvent += OnLocalize;
			OnLocalize();
		}

		private void OnDisable()
		{
			LocalizationManager.OnLocalizeEvent -= OnLocalize;
		}

		public void OnLocalize()
		{
			UnityEngine.UI.Text text = GetComponent<UnityEngine.UI.Text>();
			if (text != null)
			{
				text.text = LocalizationManager.GetTermTranslation(Term);
			}
		}
	}
}
