/*
 * Editable API key fields. Name and readOnly must appear in JSON, while a null expiry leaves the
 * expiry unset.
 */
using Newtonsoft.Json;
using System;

namespace Evtaria.Jalrolio.Sdk.Models.ApiKeys
{
    [JsonObject]
    public class KeyUpdateInfo
    {
        [JsonProperty("expires")]
        public DateTime? Expires { get; set; }

        [JsonProperty("name", Required = Required.Always)]
        public string Name { get; set; }

        /// <summary>
        /// Required even though a bool has a default, so omitting the key fails deserialization
        /// instead of reading false.
        /// </summary>
        [JsonProperty("readOnly", Required = Required.Always)]
        public bool ReadOnly { get; set; }
    }
}
