using Evtaria.Jalrolio.Sdk.Models.V2.Users;
using Newtonsoft.Json;
#nullable enable
namespace Evtaria.Jalrolio.Sdk.Models.V2.Teams.Memberships
{
    /// <summary>
    /// Per-invite outcome. ErrorCode and ErrorMessage are nullable and are read together with
    /// Success. A missing "success" reads as false.
    /// </summary>
    [JsonObject]
    public class InvitationResult
    {
        /// <summary>
        /// If success is false, an error code is provided.
        /// </summary>
        [JsonProperty("errorCode")]
        public int? ErrorCode { get; set; }
        
        /// <summary>
        /// If success is false, an error message is provided.
        /// </summary>
        [JsonProperty("errorMessage")]
        public string? ErrorMessage { get; set; }
        
        /// <summary>
        /// Holds additional details for the invitation request and team status if available.
        /// </summary>
        [JsonProperty("invitedUser")]
        public InvitedUserInfo? InvitedUser { get; set; }

        /// <summary>
        /// Indicates wheter the invitation is successful.
        /// </summary>
        [JsonProperty("success")]
        public bool Success { get; set; }
    }
    
    /// <summary>
    /// This type carries no JsonObject attribute, but the JsonProperty names still drive its
    /// mapping. Status uses the fully qualified UserStatus type from Models.V2.Users.
    /// </summary>
    public class InvitedUserInfo
    {
        /// <summary>
        /// Unique JALROLIO ID of on-duty user
        /// </summary>
        [JsonProperty("userId")]
        public string? UserId { get; set; }

        /// <summary>
        /// Mail address of the invitation email
        /// </summary>
        [JsonProperty("mailAddress")]
        public string? MailAddress { get; set; }

        /// <summary>
        /// Unique JALROLIO Role ID to be assigned to the user
        /// </summary>
        [JsonProperty("roleId")]
        public string? RoleId { get; set; }
        
        /// <summary>
        /// Is the user still in status "invited" or active
        /// </summary>
        [JsonProperty("status")]
        public Evtaria.Jalrolio.Sdk.Models.V2.Users.UserStatus Status { get; set; }
    }
}
