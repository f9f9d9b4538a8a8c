// Stand-in for I2 Localization's LocalizedString (outside library, not served by NuGet): a term that reads as its translation.
namespace I2.Loc
{
    public struct LocalizedString
    {
        /// <summary>The term looked up.</summary>
        public string mTerm;

        public LocalizedString(string term)
        {
            mTerm = term;
        }

        public static implicit operator LocalizedString(string term) => new LocalizedString(term);

        /// <summary>The term's text in the current language (the term itself when it has none).</summary>
        public static implicit operator string(LocalizedString s) => s.ToString();

        public override string ToString() => LocalizationManager.GetTranslation(mTerm);
    }
}
