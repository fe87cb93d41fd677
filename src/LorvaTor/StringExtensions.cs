using I2.Loc;

namespace LorvaTor
{
    public static class StringExtensions
    {
        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// The translation of the term, as App.Localization.Localize gives it.
        /// </summary>
        public static string Localize(this string term)
        {
            return LocalizationManager.GetTermTranslation(term).Replace("<br>", "\r\n");
        }
    }
}
