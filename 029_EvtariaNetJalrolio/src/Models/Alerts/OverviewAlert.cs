/*
 * Summary form of an alert that adds delivery status, detailed history and a required
 * acknowledgement count to AlertBase.
 */
using Newtonsoft.Json;

namespace Evtaria.Net.Jalrolio.Models.Alerts
{
	[JsonObject]
	public class OverviewAlert : AlertBase
	{
		[JsonProperty(PropertyName = "alertDeliveryStatus")]
		public AlertDeliveryStatusInfo AlertDeliveryStatus { get; set; }

		[JsonProperty(PropertyName = "detailedHistory")]
		public AlertHistoryInfoDetailed HistoryDetailed { get; set; }

		[JsonProperty(PropertyName = "requiredAcknowledgements")]
		public int RequiredAcknowledgements { get; set; }

		/// <summary>
		/// Uses Id where AlertInfo uses EventId, so the two ToString results differ for the same
		/// alert.
		/// </summary>
		public override string ToString()
		{
			return $"{Id}: {Title}, {Text}";
		}
	}
}
