/*
 * Encodings for alert content; None is 0 and Base64 is 1.
 */
namespace Evtaria.Net.Jalrolio.Models.Alerts
{
    public enum Encoding
    {
        None = 0,
        Base64 = 1,
    }
}
