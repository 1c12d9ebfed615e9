/*
 * Encodings for alert attachment content; None is 0 and Base64 is 1.
 */
namespace Evtaria.Net.Jalrolio.Models.V2.Alerts
{
    public enum AlertAttachmentEncoding
    {
        None = 0,
        Base64 = 1,
    }
}
