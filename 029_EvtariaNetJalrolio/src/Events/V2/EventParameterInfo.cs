/*
 * Has the same four JSON fields as the non-V2 parameter class, kept apart in the V2 namespace,
 * where EventParameterDetails builds on it.
 */
using Newtonsoft.Json;

namespace Evtaria.Net.Jalrolio.Events.V2
{
    [JsonObject]
    public class EventParameterInfo
    {
        [JsonProperty("name")]
        public string Name { get; set; }
        
        [JsonProperty("order")]
        public int Order { get; set; }
        
        [JsonProperty("type")]
        public EventParameterTypes Type { get; set; }
        
        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
