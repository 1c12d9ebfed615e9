/*
 * Stored API key record that inherits name, readOnly, expiry and teamId. Deserializing it
 * therefore also requires name, readOnly and teamId.
 */
using Newtonsoft.Json;
using System;

namespace Evtaria.Jalrolio.Sdk.Models.ApiKeys
{
    [JsonObject]
    public class KeyInfo : KeyCreationInfo
    {
        [JsonProperty("createdBy")]
        public string CreatedBy { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("subscriptionId")]
        public string SubscriptionId { get; set; }

        [JsonProperty("hint")]
        public string Hint { get; set; }

        /// <summary>
        /// Defaults to the construction time in UTC and keeps it when "created" is absent.
        /// </summary>
        [JsonProperty("created")]
        public DateTime Created { get; set; } = DateTime.UtcNow;
    }
}
