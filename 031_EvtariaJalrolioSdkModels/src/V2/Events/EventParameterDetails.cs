/*
 * Extends EventParameterInfo's name, order, type and value with an ID and options.
 */
using Newtonsoft.Json;

#nullable enable

namespace Evtaria.Jalrolio.Sdk.Models.V2.Events
{
    public class EventParameterDetails : EventParameterInfo
    {
        [JsonProperty("id")]
        public string? Id { get; set; }
        
        [JsonProperty("options")]
        public EventParameterOptions Options { get; set; }
    }
}
