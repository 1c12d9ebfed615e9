/*
 * JSON body for a new team with language, name and timezone; none of them is marked required.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Teams
{
    using Newtonsoft.Json;

    [JsonObject]
    public class NewTeamInfo
    {
        [JsonProperty("language")]
        public string Language { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("timezone")]
        public string Timezone { get; set; }
    }
}
