/*
 * A subscription profile holding only a name, read from the JSON key "name".
 */
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Subscriptions
{
    [JsonObject()]
    public class SubscriptionProfile
    {
        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
