using System.Collections.Generic;
using Newtonsoft.Json;

#nullable enable

namespace Evtaria.Jalrolio.Sdk.Models.V2.Teams.Memberships
{
    /// <summary>
    /// "invites" and "teamId" are marked Required.Always, so Newtonsoft.Json throws when either is
    /// missing or null in the JSON. InviterId may be absent.
    /// </summary>
    [JsonObject]
    public class UsersInvitationRequest
    {
        /// <summary>
        /// gets or sets the userid who triggers the invitation
        /// </summary>
        [JsonProperty("inviterId")]
        public string? InviterId { get; set; }

        /// <summary>
        /// Gets or sets the list with user invite details
        /// </summary>
        [JsonProperty("invites", Required = Required.Always)]
        public List<UserInviteRequest>? Invites { get; set; }

        /// <summary>
        /// Gets or sets the team id in which the users will be invited
        /// </summary>
        [JsonProperty("teamId", Required = Required.Always)]
        public string? TeamId { get; set; }
    }
}
