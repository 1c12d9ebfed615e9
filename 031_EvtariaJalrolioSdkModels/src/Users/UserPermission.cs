namespace Evtaria.Jalrolio.Sdk.Models.Users
{
    using Newtonsoft.Json;

    [JsonObject]
    public class UserPermission
    {
        /// <summary>
        /// Indicates whether the permission is allowed for given user with two additional resources taken into account.
        /// </summary>
        [JsonProperty("allowed")]
        public bool IsAllowed { get; set; }

        [JsonProperty("permission")]
        public string Permission { get; set; }
    }
}
