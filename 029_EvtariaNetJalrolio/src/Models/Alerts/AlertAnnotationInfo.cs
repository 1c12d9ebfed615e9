/*
 * One annotation on an alert, mapped to lowercase JSON keys; AlertBase keeps a list of these, and
 * here the type is a plain int.
 */
using Newtonsoft.Json;
using System;

namespace Evtaria.Net.Jalrolio.Models.Alerts
{
	[JsonObject]
	public class AlertAnnotationInfo
	{
		[JsonProperty("type")]
		public int AnnotationType { get; set; }

		[JsonProperty("text")]
		public string Text { get; set; }

		[JsonProperty("timestamp")]
		public DateTime Timestamp { get; set; }

		[JsonProperty("userId")]
		public string UserId { get; set; }

		[JsonProperty("id")]
		public string Id { get; set; }
	}
}
