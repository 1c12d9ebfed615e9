/*
 * Extends the attachment metadata in AlertAttachmentInfo with a Content string and its Encoding.
 * This forms the full attachment that AlertInfo lists.
 */
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    [JsonObject]
    public class AlertAttachment : AlertAttachmentInfo
    {
        [JsonProperty("encoding")]
        public Encoding Encoding { get; set; }

        [JsonProperty("content")]
        public string Content { get; set; }
    }
}
