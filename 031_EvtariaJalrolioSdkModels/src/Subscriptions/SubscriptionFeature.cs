/*
 * Holds one subscription feature's name, integer type and string value; unlike PlanFeature, it
 * carries a type.
 */
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Subscriptions
{
    [JsonObject()]
    public class SubscriptionFeature
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("type")]
        public int Type { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
