using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Evtaria.Net.Jalrolio.Models.V2.Alerts
{
	/// <summary>
	/// Lifecycle of an alert; acknowledgements lists the ids of the acknowledging users in order.
	/// </summary>
	[JsonObject]
	public class AlertHistoryInfo
	{
		[JsonProperty("acknowledgements")]
		public List<string> Acknowledgements { get; set; }

		[JsonProperty("acknowledgedAt")]
		public DateTime? AcknowledgedAt { get; set; }

		[JsonProperty("closedBy")]
		public string ClosedBy { get; set; }

		[JsonProperty("closedAt")]
		public DateTime? ClosedAt { get; set; }
	}
}
