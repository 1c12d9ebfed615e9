using Newtonsoft.Json;
using System;

namespace Evtaria.Net.Jalrolio.Models.V2.Teams
{
    /// <summary>
    /// Links one user to one team, with the role and status of that membership.
    /// </summary>
    [JsonObject]
    public class TeamMembershipDetails
    {
        #region Properties

        /// <summary>
        /// Gets or sets the mail address.
        /// </summary>
        [JsonProperty("mailAddress")]
        public string MailAddress { get; set; }

        /// <summary>
        /// Gets or sets the member since.
        /// </summary>
        [JsonProperty("memberSince")]
        public DateTime? MemberSince { get; set; }

        /// <summary>
        /// Gets or sets the role id.
        /// </summary>
        [JsonProperty("roleId")]
        public string RoleId { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        [JsonProperty("status")]
        public Users.UserStatus Status { get; set; }

        /// <summary>
        /// Gets or sets the team id.
        /// </summary>
        [JsonProperty("teamId")]
        public string TeamId { get; set; }

        /// <summary>
        /// Gets or sets the user id.
        /// </summary>
        [JsonProperty("userId")]
        public string UserId { get; set; }

        #endregion
    }
}
