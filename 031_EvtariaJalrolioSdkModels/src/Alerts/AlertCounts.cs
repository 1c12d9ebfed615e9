using System;
using Newtonsoft.Json;
#nullable enable

namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    /// <summary>
    /// Alert Counts for a Team or User
    /// </summary>
    [JsonObject]
    public class AlertCounts
    {
        /// <summary>
        /// Number of acknowledged alert deliveries
        /// </summary>
        [JsonProperty(PropertyName = "acknowledged")]
        public long Acked { get; set; }

        /// <summary>
        /// end time of the filtered period
        /// </summary>
        [JsonProperty(PropertyName = "end")]
        public DateTime? End { get; set; }

        /// <summary>
        /// timestamp of last alert status change towards closing
        /// </summary>
        [JsonProperty(PropertyName = "lastModified")]
        public DateTime? LastModified { get; set; }

        /// <summary>
        /// start time of the filtered period
        /// </summary>
        [JsonProperty(PropertyName = "start")]
        public DateTime? Start { get; set; }

        /// <summary>
        /// Number of unhandled alert deliveries
        /// </summary>
        [JsonProperty(PropertyName = "unhandled")]
        public long Unhandled { get; set; }

        /// <summary>
        /// Number of closed alert deliveries
        /// </summary>
        [JsonProperty(PropertyName = "closed")]
        public long Closed { get; set; }
    }
}
