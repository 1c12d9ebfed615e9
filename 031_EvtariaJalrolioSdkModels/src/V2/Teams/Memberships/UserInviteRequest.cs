using Newtonsoft.Json;

#nullable enable

namespace Evtaria.Jalrolio.Sdk.Models.V2.Teams.Memberships
{
    /// <summary>
    /// A single invitee. Both members are optional at the JSON level, and any check that the email
    /// is present happens elsewhere.
    /// </summary>
    [JsonObject]
    public class UserInviteRequest
    {
        /// <summary>
        /// gets or sets the email of the user
        /// </summary>
        [JsonProperty("email")]
        public string? Email { get; set; }
        
        /// <summary>
        /// gets or sets the role id
        /// </summary>
        [JsonProperty("roleId")]
        public string? RoleId { get; set; }
    }
}
