/*
 * A name/value pair describing one plan feature, with the value kept as a string whatever its
 * kind.
 */
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Plans
{
    [JsonObject()]
    public class PlanFeature
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
