/*
 * Invitation request body; userMail is required when reading and writing, while inviterId is
 * optional.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Teams
{
    using Newtonsoft.Json;

    [JsonObject]
    public class UserInvitationInfo
    {
        [JsonProperty("inviterId")]
        public string InviterId { get; set; }

        [JsonProperty("userMail", Required = Required.Always)]
        public string UserMail { get; set; }
    }
}
