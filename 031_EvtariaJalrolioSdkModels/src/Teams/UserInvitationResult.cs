/*
 * Outcome of one invitation: a success flag, an optional error code and message, and the invited
 * user's details.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Teams
{
    using Users;
    using Newtonsoft.Json;

    [JsonObject]
    public class UserInvitationResult
    {
        /// <summary>
        /// Nullable, so a missing errorCode stays null.
        /// </summary>
        [JsonProperty("errorCode")]
        public int? ErrorCode { get; set; }

        [JsonProperty("errorMessage")]
        public string ErrorMessage { get; set; }

        [JsonProperty("invitedUser")]
        public InvitedUserInfo InvitedUser { get; set; }

        [JsonProperty("success")]
        public bool Success { get; set; }
    }
}
