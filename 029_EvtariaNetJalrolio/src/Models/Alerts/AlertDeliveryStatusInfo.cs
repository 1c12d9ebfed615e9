using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evtaria.Net.Jalrolio.Models.Alerts
{
    /// <summary>
    /// Response model for an alert's delivery state. It pairs one aggregated code with per-user
    /// details, and either may be absent depending on the targets involved.
    /// </summary>
    [JsonObject]
    public class AlertDeliveryStatusInfo
    {
        /// <summary>
        /// A code indicating the aggregated delivery status of the alert. More detailed information for individual users is provided in <see cref="UserDeliveryStatusInfo"/>
        /// </summary>
        [JsonProperty(PropertyName = "alertDeliveryStatusCode")]
        public AlertDeliveryStatusCodes StatusCode { get; set; }

        /// <summary>
        /// Serializes/Deserializes a list of <see cref="UserDeliveryStatusInfo"/> that provides more detailed information on the indivuidual delivery subscribers. Wehter this list is empty depends on the amount the involved duty schedule users.
        /// </summary>
        [JsonProperty(PropertyName = "userDeliveryStatusInfos")]
        public List<UserDeliveryStatusInfo> Users { get; set; }
    }
}
