// Stand-in for the I2 localization package's Localize component: shows its term, translated into
// the current language and modified, on the Text of its object (the Text's own text is the term when
// none is set).
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
	public class Localize : MonoBehaviour
	{
		public enum TermModification { DontModify, ToUpper, ToLower, ToUpperFirst, ToTitle }

		public string mTerm;
		public TermModification PrimaryTermModifier = TermModification.DontModify;

		/// <summary>The last translation a Localize component showed (null until one has).</summary>
		public static string MainTranslation;

		void OnEnable() { OnLocalize(); }

		public void OnLocalize(bool Force = false)
		{
			if (!enabled || !gameObject.activeInHierarchy) return;
			Text text = GetComponent<Text>();
			if (string.IsNullOrEmpty(mTerm) && text != null) mTerm = text.text;
			// A term the table does not know leaves the text as it is.
			string translation = LocalizationManager.GetTermTranslation(mTerm);
			if (translation == null) return;
			translation = ApplyModification(PrimaryTermModifier, translation);
			LocalizationManager.ApplyLocalizationParams(ref translation, gameObject);
			MainTranslation = translation;
			if (text != null) text.text = translation;
		}

		/// <summary>ToUpperFirst: "gold coin" gives "Gold coin"; ToTitle gives "Gold Coin".</summary>
		public static string ApplyModification(TermModification modification, string text)
		{
			if (string.IsNullOrEmpty(text)) return text;
			TextInfo info = CultureInfo.InvariantCulture.TextInfo;
			switch (modification)
			{
				case TermModification.ToUpper: return info.ToUpper(text);
				case TermModification.ToLower: return info.ToLower(text);
				case TermModification.ToTitle: return info.ToTitleCase(info.ToLower(text));
				case TermModification.ToUpperFirst:
					text = info.ToLower(text);
					for (int i = 0; i < text.Length; i++)
						if (char.IsLetter(text[i])) return text.Substring(0, i) + info.ToUpper(text[i]) + text.Substring(i + 1);
					return text;
				default: return text;
			}
		}
	}
}
