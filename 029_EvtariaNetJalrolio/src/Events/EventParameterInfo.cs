/*
 * Holds one event parameter for Newtonsoft.Json: name, order, type and a string value.
 * RaiseAlertInfo sends a list of these.
 */
using Newtonsoft.Json;

namespace Evtaria.Net.Jalrolio.Events
{
    [JsonObject]
    public class EventParameterInfo
    {
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "order")]
        public int Order { get; set; }

        [JsonProperty(PropertyName = "type")]
        public EventParameterTypes Type { get; set; }

        [JsonProperty(PropertyName = "value")]
        public string Value { get; set; }
    }
}
