/*
 * Describes an image by a GUID string, a MIME type and a size; AlertActionContent holds an array
 * of these. Size is a non-nullable int, so a missing key reads as 0.
 */
using Newtonsoft.Json;

namespace Evtaria.Models.Mobile.Alerts
{
    [JsonObject]
    public class ImageInfo
    {
        public class JsonPropertyNames
        {
            public const string GUID = "guid";
            public const string MimeType = "mimeType";
            public const string Size = "size";
        }

        [JsonProperty(JsonPropertyNames.GUID)]
        public string GUID { get; set; }

        [JsonProperty(JsonPropertyNames.MimeType)]
        public string MimeType { get; set; }

        [JsonProperty(JsonPropertyNames.Size)]
        public int Size { get; set; }
    }
}
