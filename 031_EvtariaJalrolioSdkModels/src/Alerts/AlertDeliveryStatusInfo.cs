/*
 * Pairs an overall delivery status code with per-user delivery entries.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    [JsonObject]
    public class AlertDeliveryStatusInfo
    {
        [JsonProperty(PropertyName = "alertDeliveryStatusCode")]
        public AlertDeliveryStatusCodes StatusCode { get; set; }

        /// <summary>
        /// Has no initializer, so it stays null when the key is absent.
        /// </summary>
        [JsonProperty(PropertyName = "userDeliveryStatusInfos")]
        public List<UserDeliveryStatusInfo> Users { get; set; }
    }
}
