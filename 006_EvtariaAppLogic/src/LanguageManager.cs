/*
 * Maps a language code onto one of the two cultures the application supports and applies a culture
 * to the current thread. The string overload of SetThreadCulture first normalizes the code through
 * ConvertToSupportedLanguage, so it only ever builds the English or the German culture.
 */
using System;
using System.Threading;
using System.Globalization;

namespace Evtaria.AppLogic
{
    public class LanguageManager
    {
        public static string ConvertToSupportedLanguage(string strLanguageCode)
        {
            // Only the leading two letters are tested, case-insensitively: "de-AT" becomes
            // "DE-de", while null, empty or any other code such as "fr-FR" falls back to "EN-us".
            if(string.IsNullOrEmpty(strLanguageCode))
                strLanguageCode = "EN-us";
            else if(strLanguageCode.StartsWith("en", StringComparison.InvariantCultureIgnoreCase))
                strLanguageCode = "EN-us";
            else if(strLanguageCode.StartsWith("de", StringComparison.InvariantCultureIgnoreCase))
                strLanguageCode = "DE-de";
            else
                strLanguageCode = "EN-us";

            return strLanguageCode;            
        }

        public static void SetThreadCulture(CultureInfo culture)
        {
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = culture;
        }

        public static void SetThreadCulture(string strLanguageCode)
        {
            // Any exception while building or assigning the culture is caught and discarded, so
            // this overload never throws.
            try
            {
                strLanguageCode = ConvertToSupportedLanguage(strLanguageCode);

                CultureInfo culture = new CultureInfo(strLanguageCode);
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = culture;
            }
            catch {}
        }
    }
}
