using System;
using Evtaria.Jalrolio.Sdk.Models.V2.Users;
using Newtonsoft.Json;
#nullable enable
namespace Evtaria.Jalrolio.Sdk.Models.V2.Teams.Memberships
{
    /// <summary>
    /// A membership of one user in one team. MailAddress is present for invited users too, and
    /// MemberSince may be null.
    /// </summary>
    [JsonObject]
    public class TeamMembershipDetails
    {
        /// <summary>
        ///  The mail address of the user (regardless of state, which can also be invited)
        /// </summary>
        [JsonProperty("mailAddress")]
        public string? MailAddress { get; set; }

        /// <summary>
        ///  The membership start date
        /// </summary>
        [JsonProperty("memberSince")]
        public DateTime? MemberSince { get; set; }

        /// <summary>
        ///  The unique ID of team user role
        /// </summary>
        [JsonProperty("roleId")]
        public string? RoleId { get; set; }

        /// <summary>
        ///  The membership state (Active, Invited, Revoked, None)
        /// </summary>
        [JsonProperty("status")]
        public UserStatus Status { get; set; }

        /// <summary>
        ///  The unique ID of team
        /// </summary>
        [JsonProperty("teamId")]
        public string? TeamId { get; set; }

        /// <summary>
        ///  The unique ID of user
        /// </summary>
        [JsonProperty("userId")]
        public string? UserId { get; set; }
    }
}
