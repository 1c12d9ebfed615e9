/*
 * Delivery status code for one user, listed inside AlertDeliveryStatusInfo.
 */
using Newtonsoft.Json;

namespace Evtaria.Net.Jalrolio.Models.V2.Alerts
{
	public class UserDeliveryStatus
	{
		[JsonProperty("statusCode")]
		public UserDeliveryStatusCodes StatusCode { get; set; }
		[JsonProperty("userId")]
		public string UserId { get; set; }
	}
}
