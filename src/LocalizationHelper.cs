using System.Globalization;
using I2.Loc;

public static class LocalizationHelper
{
    /// <summary>
    /// The culture of the current language, for number formats ("N0" gives 12,345 in English and
    /// 12.345 in Portuguese). Invariant when the language code names no known culture.
    /// </summary>
    public static CultureInfo cultureInfo
    {
        get
        {
            string code = LocalizationManager.CurrentLanguageCode;
            if (string.IsNullOrEmpty(code))
            {
                return CultureInfo.InvariantCulture;
            }
            try
            {
                return CultureInfo.GetCultureInfo(code);
            }
            catch (CultureNotFoundException)
            {
                return CultureInfo.InvariantCulture;
            }
        }
    }

    /// <summary>
    /// The term's translation in the current language, changed as asked, with args filled into its
    /// {0}, {1}... places. A term with no translation gives the term itself.
    /// </summary>
    public static string GetTermTranslation(string term, Localize.TermModification modification, params object[] args)
    {
        string translation = LocalizationManager.GetTermTranslation(term);
        if (string.IsNullOrEmpty(translation))
        {
            translation = term;
        }

        CultureInfo culture = cultureInfo;
        switch (modification)
        {
            case Localize.TermModification.ToUpper:
                translation = translation.ToUpper(culture);
                break;
            case Localize.TermModification.ToLower:
                translation = translation.ToLower(culture);
                break;
            case Localize.TermModification.ToUpperFirst:
                translation = translation.Substring(0, 1).ToUpper(culture) + translation.Substring(1).ToLower(culture);
                break;
            case Localize.TermModification.ToTitle:
                translation = culture.TextInfo.ToTitleCase(translation.ToLower(culture));
                break;
        }

        if (args != null && args.Length > 0)
        {
            translation = string.Format(culture, translation, args);
        }
        return translation;
    }
}
