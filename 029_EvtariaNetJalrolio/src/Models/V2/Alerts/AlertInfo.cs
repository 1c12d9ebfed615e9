using Newtonsoft.Json;
using System;

namespace Evtaria.Net.Jalrolio.Models.V2.Alerts
{
	/// <summary>
	/// Summary view of an alert, shared as the base of AlertDetails.
	/// </summary>
	[JsonObject]
	public class AlertInfo
	{
		[JsonProperty("history")]
		public AlertHistoryInfo History { get; set; }

		[JsonProperty("id")]
		public string Id { get; set; }

		[JsonProperty("lastModified")]
		public DateTime LastModified { get; set; }

		[JsonProperty("requiredAcknowledgements")]
		public int RequiredAcknowledgements { get; set; }

		[JsonProperty("status")]
		public AlertStatusDetails Status { get; set; }
	}
}
