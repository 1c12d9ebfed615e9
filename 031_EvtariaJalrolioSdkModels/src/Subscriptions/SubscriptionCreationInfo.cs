/*
 * Request body for creating a subscription; the name and owner e-mail must be given, while
 * language and time zone are optional strings.
 */
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Subscriptions
{
    [JsonObject()]
    public class SubscriptionCreationInfo
    {
        [JsonProperty("language")]
        public string Language { get; set; }

        /// <summary>
        /// With Required.Always, Newtonsoft.Json throws when this key is missing or null, both when
        /// serializing and when deserializing.
        /// </summary>
        [JsonProperty("name", Required = Required.Always)]
        public string Name { get; set; }

        [JsonProperty("ownerEmail", Required = Required.Always)]
        public string OwnerEmail { get; set; }

        [JsonProperty("timezone")]
        public string Timezone { get; set; }
    }
}
