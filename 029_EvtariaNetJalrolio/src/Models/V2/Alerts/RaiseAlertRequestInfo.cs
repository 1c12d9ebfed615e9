/*
 * Request body for raising an alert: team, title and text are required when reading, and the other
 * fields are optional.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evtaria.Net.Jalrolio.Models.V2.Alerts
{
	[JsonObject]
	public class RaiseAlertRequestInfo
	{
		[JsonProperty("attachments")]
		public List<AlertAttachmentDetails> Attachments { get; set; }
		[JsonProperty("category")]
		public string Category { get; set; }
		[JsonProperty("externalId")]
		public string ExternalId { get; set; }
		/// <summary>
		/// Flags uses the AlertFlags type here, while AlertBase holds flags as a plain int.
		/// </summary>
		[JsonProperty("flags")]
		public AlertFlags Flags { get; set; }
		[JsonProperty("parameters")]
		public List<Events.EventParameterInfo> Parameters { get; set; }
		[JsonProperty("severity")]
		public AlertSeverities Severity { get; set; }
		[JsonProperty("teamId", Required = Required.Always)]
		public string TeamId { get; set; }
		[JsonProperty("text", Required = Required.Always)]
		public string Text { get; set; }
		[JsonProperty("title", Required = Required.Always)]
		public string Title { get; set; }

		/// <summary>
		/// Same format as AlertInfo.ToString: ExternalId "x", Title "T", Text "b" gives "x: T, b".
		/// </summary>
		public override string ToString()
		{
			return $"{ExternalId}: {Title}, {Text}";
		}
	}
}
