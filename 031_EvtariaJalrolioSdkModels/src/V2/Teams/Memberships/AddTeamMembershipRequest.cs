using Newtonsoft.Json;
#nullable enable
namespace Evtaria.Jalrolio.Sdk.Models.V2.Teams.Memberships
{
    /// <summary>
    /// Request body for adding a membership. Only the role is sent, so the team and user must be
    /// given elsewhere in the request.
    /// </summary>
    [JsonObject]
    public class AddTeamMembershipRequest
    {
        /// <summary>
        ///  The unique ID of team user role
        /// </summary>
        [JsonProperty("roleId")]
        public string? RoleId { get; set; }
    }
}
