/*
 * Reports counts of acknowledged and unhandled alerts for a timeframe, with optional start and end
 * bounds and an order value.
 */
using Newtonsoft.Json;
using System;

namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    [JsonObject]
    public class AlertCountInfo
    {
        [JsonProperty(PropertyName = "acked")]
        public long Acked { get; set; }

        [JsonProperty(PropertyName = "end")]
        public DateTime? End { get; set; }

        /// <summary>
        /// A byte, so only 0 to 255 fit; a larger JSON number fails deserialization.
        /// </summary>
        [JsonProperty(PropertyName = "order")]
        public byte Order { get; set; }

        [JsonProperty(PropertyName = "start")]
        public DateTime? Start { get; set; }

        /// <summary>
        /// Serialized under the key "time".
        /// </summary>
        [JsonProperty(PropertyName = "time")]
        public AlertCountTimeframes Timeframe { get; set; }

        [JsonProperty(PropertyName = "unhandled")]
        public long Unhandled { get; set; }
    }
}
