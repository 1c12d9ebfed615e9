namespace Evtaria.Jalrolio.Sdk.Models.Users
{
    using Newtonsoft.Json;

    /// <summary>
    /// One entry of UsersInvitation.Invites.
    /// </summary>
    [JsonObject]
    public class UserInvite
    {
        /// <summary>
        /// Email address of the user to invite.
        /// </summary>
        [JsonProperty("email")]
        public string Email { get; set; }

        /// <summary>
        /// role Id to assigning to invitation.
        /// </summary>
        [JsonProperty("roleId")]
        public string RoleId { get; set; }
    }
}
