/*
 * Holds attachment metadata only: an id, a name and a content type. AlertAttachment derives from
 * it to add the content itself.
 */
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    [JsonObject]
    public class AlertAttachmentInfo
    {
        /// <summary>
        /// The JSON key is lowercase "id", while the C# property is ID.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string ID { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "contentType")]
        public string ContentType { get; set; }
       
    }
}
