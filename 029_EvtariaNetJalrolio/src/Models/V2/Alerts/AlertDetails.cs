using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evtaria.Net.Jalrolio.Models.V2.Alerts
{
	/// <summary>
	/// Full alert as returned in detail. The timeline entries are read with TimelineEntryConverter,
	/// which picks the subtype of each entry.
	/// </summary>
	[JsonObject]
	public class AlertDetails : AlertInfo
	{
		[JsonProperty("timelineEntries")]
		public List<TimelineEntryBase> TimelineEntries { get; set; }
	}
}
