using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Evtaria.Net.Jalrolio.Models.V2.Alerts
{
	[JsonObject]
	public class AlertFilterRequestInfo
	{
		[JsonProperty("alertIds")]
		public List<string> AlertIds { get; set; }

		[JsonProperty("modifiedSince")]
		public DateTime? ModifiedSince { get; set; }
	}
}
