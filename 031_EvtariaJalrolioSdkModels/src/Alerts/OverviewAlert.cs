#nullable enable

using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    /// <summary>
    /// An Alert item with user-specifc information, e.g. delivery status, id, creation time, alert status etc.
    /// </summary>
    [JsonObject]
    public class OverviewAlert : AlertBase
    {
        /// <summary>
        /// Delivery status information of the current user for this alert.
        /// </summary>
        [JsonProperty(PropertyName = "alertDeliveryStatus")]
        public AlertDeliveryStatusInfo? AlertDeliveryStatus { get; set; }

        /// <summary>
        /// Alert History details - see AlertHistoryInfoDetailed for additional information.
        /// </summary>
        [JsonProperty(PropertyName = "detailedHistory")]
        public AlertHistoryInfoDetailed? HistoryDetailed { get; set; }

        /// <summary>
        /// Minimum number of acknowledgements for closed-loop alerts required before alert closing. This property is set to 0 for regular alerts.
        /// </summary>
        [JsonProperty(PropertyName = "requiredAcknowledgements")]
        public int RequiredAcknowledgements { get; set; }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            // Id, Title and Text come from AlertBase; a null member shows as empty text, so a bare
            // alert still prints as ": , ".
            return $"{Id}: {Title}, {Text}";
        }
    }
}
