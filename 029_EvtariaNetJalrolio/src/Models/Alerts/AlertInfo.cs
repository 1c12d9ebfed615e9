/*
 * Full alert that adds category, event source, severity, detailed history, attachments and
 * parameters to the fields shared through AlertBase.
 */
using Evtaria.Net.Jalrolio.EventSources;
using Evtaria.Net.Jalrolio.Events;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evtaria.Net.Jalrolio.Models.Alerts
{
	[JsonObject]
	public class AlertInfo : AlertBase
	{
		[JsonProperty(PropertyName = "category")]
		public string Category { get; set; }
		[JsonProperty(PropertyName = "eventSourceId")]
		public string EventSourceId { get; set; }
		[JsonProperty(PropertyName = "eventSourceType")]
		public EventSourceTypes EventSourceType { get; set; }
		[JsonProperty(PropertyName = "history")]
		public AlertHistoryInfoDetailed History { get; set; }
		[JsonProperty(PropertyName = "severity")]
		public AlertSeverities Severity { get; set; }

		/// <summary>
		/// Attachments and parameters start as empty lists, so a newly built alert has no null
		/// lists to guard against.
		/// </summary>
		[JsonProperty(PropertyName = "attachments")]
		public List<AlertAttachment> Attachments { get; set; } = new List<AlertAttachment>();

		[JsonProperty(PropertyName = "parameters")]
		public List<EventParameterInfo> Parameters { get; set; } = new List<EventParameterInfo>();

		/// <summary>
		/// Prints the external id, not Id: EventId "e1", Title "Disk", Text "full" gives "e1: Disk,
		/// full".
		/// </summary>
		public override string ToString()
		{
			return $"{EventId}: {Title}, {Text}";
		}
	}
}
