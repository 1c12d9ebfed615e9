/*
 * Combines an alert's status code with its delivery details, which include the alert id.
 */
using Newtonsoft.Json;

namespace Evtaria.Net.Jalrolio.Models.V2.Alerts
{
	[JsonObject]
	public class AlertStatusDetails
	{
		[JsonProperty("statusCode")]
		public AlertStatusCodes StatusCode { get; set; }
		[JsonProperty("alertDeliveryStatus")]
		public AlertDeliveryStatusDetails DeliveryStatus { get; set; }
	}
}
