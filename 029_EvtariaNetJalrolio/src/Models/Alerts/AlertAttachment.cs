/*
 * Extends the attachment metadata with the content as a string, plus the Encoding that goes with
 * it.
 */
using Newtonsoft.Json;
using System.Text;

namespace Evtaria.Net.Jalrolio.Models.Alerts
{
	[JsonObject]
	public class AlertAttachment : AlertAttachmentInfo
	{
		[JsonProperty("encoding")]
		public Encoding Encoding { get; set; }
		[JsonProperty("content")]
		public string Content { get; set; }
	}
}
