/*
 * Reports user licensing for a plan: current users against licensed users, plus trial and free
 * flags.
 */
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Subscriptions
{
    [JsonObject()]
    public class UserLicenseInfo
    {
        /// <summary>
        /// No check ties CurrentUsers to LicensedUsers, so either one may exceed the other.
        /// </summary>
        [JsonProperty("currentUsers")]
        public int CurrentUsers { get; set; }

        [JsonProperty("licensedUsers")]
        public int LicensedUsers { get; set; }

        [JsonProperty("planCode")]
        public string PlanCode { get; set; }

        [JsonProperty("isTrial")]
        public bool IsTrial { get; set; }

        [JsonProperty("isFree")]
        public bool IsFree { get; set; }
    }
}
