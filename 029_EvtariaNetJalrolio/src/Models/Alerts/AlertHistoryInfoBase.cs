/*
 * Root of the alert history chain: Created is always a value, and Acknowledged is null when the
 * JSON omits it.
 */
using Newtonsoft.Json;
using System;

namespace Evtaria.Net.Jalrolio.Models.Alerts
{
	[JsonObject]
	public class AlertHistoryInfoBase
	{
		[JsonProperty(PropertyName = "acknowledged")]
		public DateTime? Acknowledged { get; set; }

		[JsonProperty(PropertyName = "created")]
		public DateTime Created { get; set; }
	}
}
