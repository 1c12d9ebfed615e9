using Newtonsoft.Json;
using System;

namespace Evtaria.Net.Jalrolio.Models.V2.Alerts
{
	[JsonObject]
	public class AlertAnnotationInfo
	{
		[JsonProperty("type")]
		public AlertAnnotationTypes AnnotationType { get; set; }

		[JsonProperty("text")]
		public string Text { get; set; }

		[JsonProperty("userId")]
		public string UserId { get; set; }
	}

	/// <summary>
	/// The annotation as stored, with the time the server recorded it.
	/// </summary>
	[JsonObject]
	public class AlertAnnotationDetails : AlertAnnotationInfo
	{
		[JsonProperty("timestamp")]
		public DateTime Timestamp { get; set; }
	}
}
