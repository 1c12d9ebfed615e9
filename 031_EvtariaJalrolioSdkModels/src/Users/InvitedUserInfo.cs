/*
 * Id, name, mail, roleId and an isInvite flag for a user; UserInfo extends it, so these keys also
 * appear in full user JSON.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Users
{
    using Newtonsoft.Json;

    [JsonObject]
    public class InvitedUserInfo
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "isInvite")]
        public bool IsInvite { get; set; }

        [JsonProperty(PropertyName = "mail")]
        public string Mail { get; set; }

        [JsonProperty(PropertyName = "roleId")]
        public string RoleId { get; set; }
    }
}
