/*
 * Adds an acknowledgement list and closing time and user to AlertHistoryInfoBase. The JSON key
 * acknowledgedgements must be matched exactly as spelled.
 */
using Newtonsoft.Json;
using System;

namespace Evtaria.Net.Jalrolio.Models.Alerts
{
	[JsonObject]
	public class AlertHistoryInfo : AlertHistoryInfoBase
	{
		[JsonProperty(PropertyName = "acknowledgedgements")]
		public string[] Acknowledgedgements { get; set; }

		[JsonProperty(PropertyName = "closed")]
		public DateTime? Closed { get; set; }

		[JsonProperty(PropertyName = "closedBy")]
		public string ClosedBy { get; set; }
	}
}
