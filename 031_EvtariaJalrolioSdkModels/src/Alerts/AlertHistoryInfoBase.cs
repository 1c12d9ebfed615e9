/*
 * Root of the alert history types, holding a creation time and an optional acknowledgement time.
 */
using Newtonsoft.Json;
using System;

namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    [JsonObject]
    public class AlertHistoryInfoBase
    {
        [JsonProperty(PropertyName = "acknowledged")]
        public DateTime? Acknowledged { get; set; }

        /// <summary>
        /// Not nullable, unlike Acknowledged; a missing key yields DateTime.MinValue.
        /// </summary>
        [JsonProperty(PropertyName = "created")]
        public DateTime Created { get; set; }
    }
}
