namespace Evtaria.Jalrolio.Sdk.Models.Users
{
    using Newtonsoft.Json;

    /// <summary>
    /// Editable part of a user's profile.
    /// </summary>
    [JsonObject]
    public class UserProfile
    {
        /// <summary>
        /// A user name to be displayed instead of IANA timeZones.
        /// Example: Berlin instead of Europe/Berlin.
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Time zone identifier stored alongside the display name.
        /// </summary>
        [JsonProperty("timeZone")]
        public string TimeZone { get; set; }
    }
}
