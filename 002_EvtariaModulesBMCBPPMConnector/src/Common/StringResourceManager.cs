using System;
using System.Globalization;
using System.Resources;
using System.Text;

namespace Evtaria.Modules.BMCBPPMConnector.Common
{
    public class StringResourceManager
    {
        /// <summary>
        /// Standard-Resources (en-US)
        /// Attention: "InvariantCulture" can not be used for getting resources,
        /// cause the ResourceManager would fail as INeutrual-Culture (reserved character)
        /// </summary>
        public static CultureInfo CULTURE_DEFAULT = System.Globalization.CultureInfo.GetCultureInfo("en-US");

        // German-Resources
        public static CultureInfo CULTURE_DE_DE = System.Globalization.CultureInfo.GetCultureInfo("de-DE");
    
     
        /// <summary>
        /// Holt die Resource-Spalte aus dem ResourceManager.
        /// Wird die gewünschte Spalte nicht gefunden, so wird die Default-Spalte (en-US) zurückgegeben.
        /// </summary>
        /// <param name="resourceManager"></param>
        /// <param name="strKey"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public static string GetString(ResourceManager resourceManager, string strKey, CultureInfo culture)
        {
            // Returns null when the key exists in no culture, and an empty string stays empty if
            // en-US is empty too.
            string strResult = resourceManager.GetString(strKey, culture);
            // Fallback, wenn nicht gefunden, nimm den Default (en-US) Text
            if (string.IsNullOrEmpty(strResult) && !CULTURE_DEFAULT.Equals(culture))
                strResult = resourceManager.GetString(strKey, CULTURE_DEFAULT);
            return strResult;
        }
    }
}
