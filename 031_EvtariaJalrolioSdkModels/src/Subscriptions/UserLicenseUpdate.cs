/*
 * Extends LicenseUpdate with the requested number of licensed users.
 */
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Subscriptions
{
    [JsonObject()]
    public class UserLicenseUpdate : LicenseUpdate
    {
        [JsonProperty("licensedUsers")]
        public int LicensedUsers { get; set; }
    }
}
