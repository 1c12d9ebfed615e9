/*
 * Adds an id and options, under JSON keys "id" and "options", to the V2 parameter fields.
 */
using Newtonsoft.Json;

namespace Evtaria.Net.Jalrolio.Events.V2
{
    public class EventParameterDetails : EventParameterInfo
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("options")]
        public EventParameterOptions Options { get; set; }
    }
}
