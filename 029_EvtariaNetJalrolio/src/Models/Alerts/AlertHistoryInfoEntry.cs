/*
 * One timestamped history record with its id, user and entry type; AlertHistoryInfoDetailed holds
 * these in a list.
 */
using Newtonsoft.Json;
using System;

namespace Evtaria.Net.Jalrolio.Models.Alerts
{
	public class AlertHistoryInfoEntry
	{
		[JsonProperty("id")]
		public string Id { get; set; }
		[JsonProperty("timestamp")]
		public DateTime Timestamp { get; set; }
		[JsonProperty("type")]
		public AlertHistoryInfoUserEntryType Type { get; set; }
		[JsonProperty("userId")]
		public string UserId { get; set; }
	}
}
