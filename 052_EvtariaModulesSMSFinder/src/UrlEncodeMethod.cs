/*
 * Offers five named encoding choices for callers to pick from.
 */
namespace Evtaria.Modules.SMSFinder
{

    /// <summary>
    /// URL-Kodierungsmethode modellieren
    /// </summary>
    public enum UrlEncodeMethod
    {
        /// <summary>
        /// As the first member, Raw is zero, so an unset value means Raw.
        /// </summary>
        Raw,
        UrlEncode,
        UrlPathEncode,
        EscapeDataString,
        EscapeUriString
    }
}
