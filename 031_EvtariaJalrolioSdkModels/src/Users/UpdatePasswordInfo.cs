/*
 * Request body with the current and the new password; neither field is marked required.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Users
{
    using Newtonsoft.Json;

    [JsonObject]
    public class UpdatePasswordInfo
    {
        [JsonProperty(PropertyName = "currentPassword")]
        public string CurrentPassword { get; set; }

        [JsonProperty(PropertyName = "newPassword")]
        public string NewPassword { get; set; }
    }
}
