/*
 * Common timeline entry fields; TimelineEntryConverter returns this type itself when none of its
 * subtype keys are found.
 */
using Newtonsoft.Json;
using System;

namespace Evtaria.Net.Jalrolio.Models.V2.Alerts
{
	[JsonObject]
	public class TimelineEntryBase
	{
		[JsonProperty(PropertyName = "id")]
		public string Id { get; set; }

		[JsonProperty(PropertyName = "timestamp")]
		public DateTime Timestamp { get; set; }

		[JsonProperty(PropertyName = "entrytype")]
		public TimelineEntryTypes Type { get; set; }

		[JsonProperty(PropertyName = "order")]
		public int Order { get; set; }
	}
}
