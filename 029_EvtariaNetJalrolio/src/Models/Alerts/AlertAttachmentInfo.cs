/*
 * An attachment's id, name and content type; AlertAttachment inherits these and adds the content
 * itself.
 */
using Newtonsoft.Json;

namespace Evtaria.Net.Jalrolio.Models.Alerts
{
	[JsonObject]
	public class AlertAttachmentInfo
	{
		[JsonProperty(PropertyName = "id")]
		public string ID { get; set; }

		[JsonProperty(PropertyName = "name")]
		public string Name { get; set; }

		[JsonProperty(PropertyName = "contentType")]
		public string ContentType { get; set; }
	}
}
