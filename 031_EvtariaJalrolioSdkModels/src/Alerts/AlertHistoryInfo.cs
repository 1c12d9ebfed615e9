/*
 * Adds acknowledgements, close time and closing user to the created and acknowledged times from
 * AlertHistoryInfoBase.
 */
using Newtonsoft.Json;
using System;

namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    [JsonObject]
    public class AlertHistoryInfo : AlertHistoryInfoBase
    {
        /// <summary>
        /// The key is fixed by this attribute, so payloads depend on its exact spelling, whatever
        /// the property is called.
        /// </summary>
        [JsonProperty(PropertyName = "acknowledgedgements")]
        public string[] Acknowledgedgements { get; set; }

        [JsonProperty(PropertyName = "closed")]
        public DateTime? Closed { get; set; }

        [JsonProperty(PropertyName = "closedBy")]
        public string ClosedBy { get; set; }
    }
}
