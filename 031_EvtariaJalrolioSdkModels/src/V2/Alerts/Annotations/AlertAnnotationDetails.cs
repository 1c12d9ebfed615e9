using Newtonsoft.Json;
using System;

namespace Evtaria.Jalrolio.Sdk.Models.V2.Alerts.Annotations
{
	/// <summary>
	/// Stored annotation, adding the id and timestamp assigned to it.
	/// </summary>
	[JsonObject]
	public class AlertAnnotationDetails : AlertAnnotationInfo
	{
		/// <summary>
		/// Gets or sets the id.
		/// </summary>
		/// <value>
		/// The id.
		/// </value>
		[JsonProperty("id")]
		public string Id { get; set; }

		/// <summary>
		/// Gets or sets the time stamp.
		/// </summary>
		/// <value>
		/// The time stamp.
		/// </value>
		[JsonProperty("timestamp")]
		public DateTime Timestamp { get; set; }
	}

	/// <summary>
	/// Annotation as written by a user; no JsonObject attribute, but Newtonsoft still serializes
	/// its public properties.
	/// </summary>
	public class AlertAnnotationInfo
	{
		/// <summary>
		/// Gets or sets the annotation type.
		/// </summary>
		/// <value>
		/// The annotation type.
		/// </value>
		[JsonProperty("type")]
		public AlertAnnotationTypes AnnotationType { get; set; }

		/// <summary>
		/// Gets or sets the text.
		/// </summary>
		/// <value>
		/// The text.
		/// </value>
		[JsonProperty("text")]
		public string Text { get; set; }

		/// <summary>
		/// Gets or sets the user identifier.
		/// </summary>
		/// <value>
		/// The user identifier.
		/// </value>
		[JsonProperty("userId")]
		public string UserId { get; set; }
	}
}
