/*
 * JSON shape that AlertInfo and OverviewAlert both inherit. Every property names its key
 * explicitly, so renaming a C# property leaves the wire format unchanged.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Evtaria.Net.Jalrolio.Models.Alerts
{
	[JsonObject]
	public abstract class AlertBase
	{
		[JsonProperty(PropertyName = "categoryId")]
		public string CategoryId { get; set; }

		/// <summary>
		/// The wire key is externalId, not eventId; AlertInfo.ToString prints this value.
		/// </summary>
		[JsonProperty(PropertyName = "externalId")]
		public string EventId { get; set; }

		[JsonProperty(PropertyName = "flags")]
		public int Flags { get; set; }

		[JsonProperty(PropertyName = "id")]
		public string Id { get; set; }

		[JsonProperty(PropertyName = "status")]
		public AlertStatusCodes Status { get; set; }

		[JsonProperty(PropertyName = "subscriptionId")]
		public string SubscriptionId { get; set; }

		[JsonProperty(PropertyName = "teamId")]
		public string TeamId { get; set; }

		[JsonProperty(PropertyName = "text")]
		public string Text { get; set; }

		[JsonProperty(PropertyName = "title")]
		public string Title { get; set; }

		/// <summary>
		/// Starts at construction time in UTC and keeps that value when the incoming JSON has no
		/// lastModified key.
		/// </summary>
		[JsonProperty(PropertyName = "lastModified")]
		public DateTime LastModified { get; set; } = DateTime.UtcNow;

		[JsonProperty(PropertyName = "annotations")]
		public List<AlertAnnotationInfo> Annotations { get; set; } = new List<AlertAnnotationInfo>();
	}
}
