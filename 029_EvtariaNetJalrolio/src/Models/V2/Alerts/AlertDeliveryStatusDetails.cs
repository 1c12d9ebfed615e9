/*
 * Delivery status that also names the alert it belongs to.
 */
using Newtonsoft.Json;

namespace Evtaria.Net.Jalrolio.Models.V2.Alerts
{
	[JsonObject]
	public class AlertDeliveryStatusDetails : AlertDeliveryStatusInfo
	{
		[JsonProperty("alertId")]
		public string AlertId { get; set; }
	}
}
