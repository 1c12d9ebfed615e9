/*
 * Base webhook fields: an optional teamId plus the required extUrl and name.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Webhooks.Models.Webhooks
{
    using Newtonsoft.Json;

    [JsonObject]
    public class WebhookBaseInfo
    {
        [JsonProperty(PropertyName = "teamId")]
        public string TeamId { get; set; }

        /// <summary>
        /// Required.Always here and JsonRequired on Name both make the value mandatory when reading
        /// and when writing.
        /// </summary>
        [JsonProperty(PropertyName = "extUrl", Required = Required.Always)]
        public string ExternalAddress { get; set; }

        [JsonProperty(PropertyName = "name")]
        [JsonRequired]
        public string Name { get; set; }
    }
}
