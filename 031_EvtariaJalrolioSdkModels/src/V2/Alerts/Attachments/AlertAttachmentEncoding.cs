/*
 * Attachment encodings with the same numbers as the Alerts Encoding enum.
 */
namespace Evtaria.Jalrolio.Sdk.Models.V2.Alerts.Attachments
{
    public enum AlertAttachmentEncoding
    {
        None                        = 0,
        Base64                      = 1
    }
}
