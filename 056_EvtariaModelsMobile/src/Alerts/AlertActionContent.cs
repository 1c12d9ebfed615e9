/*
 * Holds a response text and an array of ImageInfo entries, which Json.NET writes under the short
 * keys "rsptxt" and "images" taken from the nested constants.
 */
using Newtonsoft.Json;

namespace Evtaria.Models.Mobile.Alerts
{
    [JsonObject]
    public class AlertActionContent
    {
        public class JsonPropertyNames
        {
            public const string ResponseText = "rsptxt";
            public const string Images = "images";
        }

        [JsonProperty(JsonPropertyNames.ResponseText)]
        public string ResponseText { get; set; }

        [JsonProperty(JsonPropertyNames.Images)]
        public ImageInfo[] Images { get; set; }
    }
}
