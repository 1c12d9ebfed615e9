/*
 * Extends AlertHistoryInfo with a list of history entries; AlertInfo.History uses this type.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    [JsonObject]
    public class AlertHistoryInfoDetailed : AlertHistoryInfo
    {
        /// <summary>
        /// Starts empty, so an absent key gives an empty list instead of null.
        /// </summary>
        [JsonProperty("alertHistoryEntries")]
        public List<AlertHistoryInfoEntry> HistoryEntries { get; set; } = new List<AlertHistoryInfoEntry>();
    }
}
