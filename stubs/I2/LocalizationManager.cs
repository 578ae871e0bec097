// Stand-in for the I2 localization package's LocalizationManager: the current language, term
// translations from the language table (Resources/I2/Languages.csv), {[NAME]} parameters and the
// localize event. The chosen language is kept in PlayerPrefs under "I2 Language" (read each time,
// so a new prefs store starts again from the table's first language).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		public delegate void OnLocalizeCallback();
		public static event OnLocalizeCallback OnLocalizeEvent;

		public static List<LanguageSource> Sources = new List<LanguageSource>();
		public static List<ILocalizationParamsManager> ParamManagers = new List<ILocalizationParamsManager>();

		const string PrefsKey = "I2 Language";
		static bool changeCultureInfo;

		/// <summary>The language kept in PlayerPrefs, or the table's first one.</summary>
		public static string CurrentLanguage
		{
			get
			{
				string saved = FindLanguage(PlayerPrefs.GetString(PrefsKey, ""));
				if (saved != null) return saved;
				List<string> all = GetAllLanguages();
				return all.Count > 0 ? all[0] : null;
			}
			set
			{
				string name = FindLanguage(value);
				if (name == null || name == CurrentLanguage) return;
				PlayerPrefs.SetString(PrefsKey, name);
				if (changeCultureInfo) ApplyCultureInfo();
				LocalizeAll(true);
			}
		}

		public static string CurrentLanguageCode
		{
			get
			{
				string name = CurrentLanguage;
				foreach (var source in Sources)
				{
					int i = source.languages.IndexOf(name);
					if (i >= 0 && i < source.codes.Count) return source.codes[i];
				}
				return "";
			}
		}

		static void ApplyCultureInfo()
		{
			try { CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo(CurrentLanguageCode); }
			catch (CultureNotFoundException) { }
		}

		public static void EnableChangingCultureInfo(bool bEnable)
		{
			changeCultureInfo = bEnable;
			if (bEnable) ApplyCultureInfo();
		}

		/// <summary>Loads the language table when no source is registered yet.</summary>
		public static void UpdateSources()
		{
			if (Sources.Count > 0) return;
			string path = Path.Combine(AppContext.BaseDirectory, "Resources", "I2", "Languages.csv");
			if (File.Exists(path)) Sources.Add(LanguageSource.FromCsv(path));
		}

		public static List<string> GetAllLanguages()
		{
			UpdateSources();
			var all = new List<string>();
			foreach (var source in Sources)
				foreach (string name in source.languages)
					if (!all.Contains(name)) all.Add(name);
			return all;
		}

		/// <summary>The table's name for a language given by name or code; "English (Canada)" finds
		/// "English" when the region may be dropped.</summary>
		static string FindLanguage(string name, bool allowDiscardRegion = true)
		{
			UpdateSources();
			if (string.IsNullOrEmpty(name)) return null;
			foreach (var source in Sources)
				for (int i = 0; i < source.languages.Count; i++)
					if (source.languages[i] == name || (i < source.codes.Count && source.codes[i] == name))
						return source.languages[i];
			int paren = name.IndexOf(" (", StringComparison.Ordinal);
			return allowDiscardRegion && paren > 0 ? FindLanguage(name.Substring(0, paren), false) : null;
		}

		public static bool HasLanguage(string Language, bool AllowDiscardRegion = true, bool Initialize = true, bool SkipDisabled = true)
		{
			return FindLanguage(Language, AllowDiscardRegion) != null;
		}

		/// <summary>The term in the current language, or null when the table has none. The
		/// right-to-left arguments do nothing: the table holds no right-to-left language.</summary>
		public static string GetTermTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true)
		{
			string translation;
			return TryGetTranslation(Term, out translation) ? translation : null;
		}

		public static bool TryGetTranslation(string Term, out string Translation)
		{
			Translation = null;
			string current = CurrentLanguage;
			foreach (var source in Sources)
				if (source.TryGetTranslation(Term, current, out Translation)) return true;
			return false;
		}

		public static void ApplyLocalizationParams(ref string translation)
		{
			ApplyLocalizationParams(ref translation, null);
		}

		/// <summary>Replaces each {[NAME]} by the value of the first parameter manager that knows
		/// NAME: those on root first, then the global ones; unknown names stay as they are.</summary>
		public static void ApplyLocalizationParams(ref string translation, GameObject root)
		{
			if (string.IsNullOrEmpty(translation) || translation.IndexOf("{[", StringComparison.Ordinal) < 0) return;
			var managers = new List<ILocalizationParamsManager>();
			if (root != null)
				foreach (var c in root.GetComponents<MonoBehaviour>())
					if (c is ILocalizationParamsManager m) managers.Add(m);
			ParamManagers.RemoveAll(m => m is UnityEngine.Object o && o == null);
			managers.AddRange(ParamManagers);
			translation = Regex.Replace(translation, @"\{\[(.*?)\]\}", match =>
			{
				foreach (var m in managers)
				{
					string value = m.GetParameterValue(match.Groups[1].Value);
					if (value != null) return value;
				}
				return match.Value;
			});
		}

		/// <summary>Localizes every active Localize component, then raises OnLocalizeEvent.</summary>
		public static void LocalizeAll(bool Force = false)
		{
			foreach (var localize in UnityEngine.Object.FindObjectsOfType<Localize>())
				localize.OnLocalize(Force);
			if (OnLocalizeEvent == null) return;
			// Listeners whose object is gone (an engine reset skips OnDestroy) are dropped.
			foreach (OnLocalizeCallback listener in OnLocalizeEvent.GetInvocationList())
			{
				if (listener.Target is UnityEngine.Object o && o == null) OnLocalizeEvent -= listener;
				else listener();
			}
		}
	}
}
