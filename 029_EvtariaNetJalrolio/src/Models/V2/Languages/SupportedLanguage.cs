/*
 * Languages for localized messages; EN is implicitly 0, so it is the default, and DE is 1.
 */
namespace Evtaria.Net.Jalrolio.Models.V2.Languages
{
    public enum SupportedLanguage
    {
        EN,
        DE
    }
}
