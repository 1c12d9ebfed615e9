/*
 * A team and role pair; IsValid is true only when both are non-blank.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Users
{
    using Newtonsoft.Json;

    [JsonObject]
    public class UserMembership
    {
        [JsonProperty("teamId")]
        public string TeamId { get; set; }

        [JsonProperty("roleId")]
        public string RoleId { get; set; }

        /// <summary>
        /// Getter-only, so reading JSON never sets it.
        /// </summary>
        public bool IsValid => !string.IsNullOrWhiteSpace(TeamId) && !string.IsNullOrWhiteSpace(RoleId);
    }
}
