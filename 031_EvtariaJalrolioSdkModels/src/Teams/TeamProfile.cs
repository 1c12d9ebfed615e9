namespace Evtaria.Jalrolio.Sdk.Models.Teams
{
    using Newtonsoft.Json;

    /// <summary>
    /// Editable part of a team's profile.
    /// </summary>
    [JsonObject]
    public class TeamProfile
    {
        /// <summary>
        /// Name of the Team
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
