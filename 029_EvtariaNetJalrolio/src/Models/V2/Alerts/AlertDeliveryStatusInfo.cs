/*
 * Overall delivery status code of an alert plus one UserDeliveryStatus per listed user; the list
 * is null unless supplied.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evtaria.Net.Jalrolio.Models.V2.Alerts
{
	[JsonObject]
	public class AlertDeliveryStatusInfo
	{
		[JsonProperty("userDeliveryStatus")]
		public List<UserDeliveryStatus> UsersDeliveryStatus { get; set; }
		[JsonProperty("statusCode")]
		public AlertDeliveryStatusCodes StatusCode { get; set; }
	}
}
