using Evtaria.Jalrolio.Sdk.Models.V2.Alerts.Attachments;
using Evtaria.Jalrolio.Sdk.Models.Events;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Evtaria.Jalrolio.Sdk.Models.V2.Alerts.Requests
{
	/// <summary>
	/// Body for raising an alert; teamId, title and text must not be null, or serialization throws.
	/// </summary>
	[JsonObject]
	public class RaiseAlertRequestInfo
	{
		/// <summary>
		/// Gets or sets the attachments.
		/// </summary>
		/// <value>
		/// The attachments.
		/// </value>
		[JsonProperty("attachments")]
		public List<AlertAttachmentDetails> Attachments { get; set; }

		/// <summary>
		/// Gets or sets the category.
		/// </summary>
		/// <value>
		/// The category.
		/// </value>
		[JsonProperty("category")]
		public string Category { get; set; }

		/// <summary>
		/// Gets or sets the external identifier.
		/// </summary>
		/// <value>
		/// The external identifier.
		/// </value>
		[JsonProperty("externalId")]
		public string ExternalId { get; set; }

		/// <summary>
		/// Gets or sets the flags.
		/// </summary>
		/// <value>
		/// The flags.
		/// </value>
		[JsonProperty("flags")]
		public AlertFlags Flags { get; set; }

		/// <summary>
		/// Gets or sets the parameters.
		/// </summary>
		/// <value>
		/// The parameters.
		/// </value>
		[JsonProperty("parameters")]
		public List<EventParameterInfo> Parameters { get; set; }

		/// <summary>
		/// Gets or sets the severity.
		/// </summary>
		/// <value>
		/// The severity.
		/// </value>
		[JsonProperty("severity")]
		public AlertSeverities Severity { get; set; }

		/// <summary>
		/// Gets or sets the team ID.
		/// </summary>
		/// <value>
		/// The team ID.
		/// </value>
		[JsonProperty("teamId", Required = Required.Always)]
		public string TeamId { get; set; }

		/// <summary>
		/// Gets or sets the text.
		/// </summary>
		/// <value>
		/// The text.
		/// </value>
		[JsonProperty("text", Required = Required.Always)]
		public string Text { get; set; }

		/// <summary>
		/// Gets or sets the title.
		/// </summary>
		/// <value>
		/// The title.
		/// </value>
		[JsonProperty("title", Required = Required.Always)]
		public string Title { get; set; }

		/// <summary>
		/// Returns a <see cref="string" /> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="string" /> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			// Null members concatenate as empty strings, so an alert with only a title yields ":
			// Title, ".
			return ExternalId + ": " + Title + ", " + Text;
		}
	}
}
