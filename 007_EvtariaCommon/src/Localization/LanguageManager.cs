/*
 * Maps culture names and TextLanguages values onto the two supported cultures, en-US and de-DE,
 * with caller-supplied fallbacks. Any name starting with "en" or "de", case-insensitively, folds
 * to those two cultures regardless of region.
 */
using System;
using System.Globalization;
using Evtaria.Common.Definitions;


namespace Evtaria.Common.Localization
{
    /// <summary>
    /// Provides static methods and static properties to get information about the supported cultures and the culture of the current user interface.
    /// </summary>
    public static class LanguageManager
    {
        /// <summary>
        /// The initializers call the property getters. Each getter call builds a new CultureInfo,
        /// so instances from different calls are never the same reference.
        /// </summary>
        public static readonly CultureInfo[] CulturesSupported = new CultureInfo[] { CultureInfoEN, CultureInfoDE };
        public static readonly TextLanguages[] LanguagesSupported = new TextLanguages[] { TextLanguages.English, TextLanguages.German };

        public static CultureInfo CultureInfoEN
        {
            get { return new CultureInfo("en-US"); }
        }
        public static CultureInfo CultureInfoDE
        {
            get { return new CultureInfo("de-DE"); }
        }

        /// <summary>
        /// Null or whitespace gives defaultCulture, "en-GB" gives en-US, and "fr-FR" is constructed
        /// directly. A name the CultureInfo constructor rejects throws, and the exception is caught
        /// so defaultCulture is returned.
        /// </summary>
        public static CultureInfo GetCulture(string name, CultureInfo defaultCulture = null)
        {
            if (String.IsNullOrWhiteSpace(name)) { return defaultCulture; }
            try
            {
                if (name.StartsWith ("en", StringComparison.CurrentCultureIgnoreCase)) { return CultureInfoEN; }
                if (name.StartsWith("de", StringComparison.CurrentCultureIgnoreCase)) { return CultureInfoDE; }
                return new CultureInfo(name);
            }
            catch
            {
                return defaultCulture;
            }
        }

        /// <summary>
        /// Only English and German are mapped; every other value returns defaultCulture.
        /// </summary>
        public static CultureInfo GetCulture(TextLanguages language, CultureInfo defaultCulture = null)
        {
            try
            {
                if (language == TextLanguages.English) { return CultureInfoEN; }
                if (language == TextLanguages.German) { return CultureInfoDE; }
            }
            catch
            {
            }
            return defaultCulture;
        }

        public static CultureInfo GetCurrentUICulture()
        {
            return CultureInfo.CurrentUICulture;
        }

        /// <summary>
        /// cultureName must not be null. "de-AT" gives German; an unmatched prefix gives
        /// defaultLang, which may be null.
        /// </summary>
        public static TextLanguages? GetLanguage(string cultureName, TextLanguages? defaultLang = null)
        {
            if (cultureName.StartsWith("en", StringComparison.CurrentCultureIgnoreCase)) { return TextLanguages.English; }
            if (cultureName.StartsWith("de", StringComparison.CurrentCultureIgnoreCase)) { return TextLanguages.German; }

            return defaultLang;
        }

        public static TextLanguages GetLanguage(string cultureName, TextLanguages defaultLang = TextLanguages.English)
        {
            // The explicit nullable null selects the nullable overload; its null result for an
            // unmatched name is replaced by defaultLang.
            return GetLanguage(cultureName, default(TextLanguages?)) ?? defaultLang;
        }

        public static TextLanguages GetCurrentUILanguage(TextLanguages defaultLang = TextLanguages.English)
        {
            return GetLanguage(CultureInfo.CurrentUICulture.Name, defaultLang);
        }
    }
}
