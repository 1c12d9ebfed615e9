/*
 * Adds the individual history entries to the summary fields of AlertHistoryInfo; the list starts
 * empty.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evtaria.Net.Jalrolio.Models.Alerts
{
	[JsonObject]
	public class AlertHistoryInfoDetailed : AlertHistoryInfo
	{
		[JsonProperty("alertHistoryEntries")]
		public List<AlertHistoryInfoEntry> HistoryEntries { get; set; } = new List<AlertHistoryInfoEntry>();
	}
}
