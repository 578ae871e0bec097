/*
 * Holds a term plus right-to-left options and becomes its translated, parameter-filled text
 * whenever converted to string.
 */
namespace I2.Loc
{
	[System.Serializable]
	public struct LocalizedString
	{
		public string mTerm;
		public bool mRTL_IgnoreArabicFix;
		public int mRTL_MaxLineLength;
		public bool mRTL_ConvertNumbers;

		public static implicit operator string(LocalizedString s)
		{
			return s.ToString();
		}

		public static implicit operator LocalizedString( string term )
		{
			return new LocalizedString(){ mTerm = term };
		}

		public override string ToString ()
		{
			// Both flags are negated, so a default instance applies the Arabic fix, passes true
			// last and uses a line length of 0.
			string str = LocalizationManager.GetTermTranslation(mTerm, !mRTL_IgnoreArabicFix, mRTL_MaxLineLength, !mRTL_ConvertNumbers);
			LocalizationManager.ApplyLocalizationParams(ref str);
			return str;
		}
	}
}
