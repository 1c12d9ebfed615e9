/*
 * Request to create an API key: the update fields plus a team id that must be present and
 * non-null.
 */
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.ApiKeys
{
    [JsonObject]
    public class KeyCreationInfo : KeyUpdateInfo
    {
        [JsonProperty("teamId", Required = Required.Always)]
        public string TeamId { get; set; }
    }
}
