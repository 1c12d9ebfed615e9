using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evtaria.Jalrolio.Sdk.Models.V2.Alerts.Status
{
	/// <summary>
	/// Delivery status tied to a specific alert by alertId.
	/// </summary>
	[JsonObject]
	public class AlertDeliveryStatusDetails : AlertDeliveryStatusInfo
	{
		[JsonProperty("alertId")]
		public string AlertId { get; set; }

	}

	[JsonObject]
	public class AlertDeliveryStatusInfo
	{
		[JsonProperty("userDeliveryStatus")]
		public List<UserDeliveryStatus> UsersDeliveryStatus { get; set; }

		/// <summary>
		/// Gets or sets the alert delivery status code.
		/// </summary>
		/// <value>
		/// The alert delivery status code.
		/// </value>
		[JsonProperty("statusCode")]
		public AlertDeliveryStatusCodes StatusCode { get; set; } = AlertDeliveryStatusCodes.None;
	}

	[JsonObject]
	public class AlertStatusDetails
	{
		/// <summary>
		/// Gets or sets the alert status code.
		/// </summary>
		/// <value>
		/// The alert status code.
		/// </value>
		[JsonProperty("statusCode")]
		public AlertStatusCodes StatusCode { get; set; }

		/// <summary>
		/// Nested delivery status of the alert; null when the response leaves it out.
		/// </summary>
		[JsonProperty("alertDeliveryStatus")]
		public AlertDeliveryStatusDetails DeliveryStatus { get; set; }
	}

	public class UserDeliveryStatus
	{
		[JsonProperty("userId")]
		public string UserId { get; set; }

		/// <summary>
		/// Defaults to None for the same reason as the alert level status code.
		/// </summary>
		[JsonProperty("statusCode")]
		public UserDeliveryStatusCodes StatusCode { get; set; } = UserDeliveryStatusCodes.None;
	}
}
