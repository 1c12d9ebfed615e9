using Newtonsoft.Json;

namespace Evtaria.Net.Jalrolio.Models.Alerts
{
    /// <summary>
    /// One entry of the per-user delivery list. UserId can stay null when the alert targeted a team
    /// or domain rather than a specific user.
    /// </summary>
    [JsonObject]
    public class UserDeliveryStatusInfo
    {
        /// <summary>
        /// The status of the delivery process of the exact duty schedule user.
        /// </summary>
        [JsonProperty("statusCode")]
        public UserDeliveryStatusInfoCodes StatusCode { get; set; }

        /// <summary>
        /// The user id. This is only set ifthe alert is targeted to the specific user. If a team or domain id was addressed as target, this property may not been set.
        /// </summary>
        [JsonProperty("userId")]
        public string UserId { get; set; }
    }
}
