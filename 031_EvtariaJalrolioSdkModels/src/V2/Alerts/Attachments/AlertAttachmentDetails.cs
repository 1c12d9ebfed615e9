using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.V2.Alerts.Attachments
{
	/// <summary>
	/// Attachment metadata without content, as listed on alert details.
	/// </summary>
	[JsonObject]
	public class AlertAttachmentInfo
	{
		/// <summary>
		/// Gets or sets the attachment identifier.
		/// </summary>
		/// <value>
		/// The attachment ID.
		/// </value>
		[JsonProperty("id")]
		public string ID { get; set; }

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>
		/// The name.
		/// </value>
		[JsonProperty("name")]
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the type of the content.
		/// </summary>
		/// <value>
		/// The type of the content.
		/// </value>
		[JsonProperty("contentType")]
		public string ContentType { get; set; }
	}

	/// <summary>
	/// Adds the content; Encoding says how the Content string is to be decoded, so the two must be
	/// set together.
	/// </summary>
	[JsonObject]
	public class AlertAttachmentDetails : AlertAttachmentInfo
	{
		/// <summary>
		/// Gets or sets the content.
		/// </summary>
		/// <value>
		/// The content.
		/// </value>
		[JsonProperty("content")]
		public string Content { get; set; }

		/// <summary>
		/// Gets or sets the encoding.
		/// </summary>
		/// <value>
		/// The encoding.
		/// </value>
		[JsonProperty("encoding")]
		public AlertAttachmentEncoding Encoding { get; set; }
	}

}
