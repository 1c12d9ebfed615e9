using System.Collections.Generic;
using Evtaria.Jalrolio.Sdk.Models.Events;
using Newtonsoft.Json;
#nullable enable

namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{

    /// <summary>
    /// Alert that is received with a POST request to /alerts
    /// </summary>
    [JsonObject]
    public class RaiseAlertInfo
    {
        /// <summary>
        /// One or more file attachments with a maximum size of 64k bytes in Base64 encoded format
        /// </summary>
        [JsonProperty(PropertyName = "attachments")]
        public List<AlertAttachment>? Attachments { get; set; }

        /// <summary>
        /// Assignes the alert to a category. Category will be heritated by the elastic Teams app for statistical and escalation purpose
        /// </summary>
        [JsonProperty(PropertyName = "category")]
        public string? Category { get; set; }

        /// <summary>
        ///  Custom ID of the alert
        /// </summary>
        [JsonProperty(PropertyName = "externalId")]
        public string? ExternalId { get; set; }

        /// <summary>
        /// Combination of alert flags in integer format
        /// </summary>
        [JsonProperty(PropertyName = "flags")]
        public int Flags { get; set; }

        /// <summary>
        /// Additional Default Values
        /// </summary>
        [JsonProperty(PropertyName = "parameters")]
        public List<EventParameterInfo>? Parameters { get; set; }

        /// <summary>
        /// Color coding of alerts for display purpose
        /// </summary>
        [JsonProperty(PropertyName = "severity")]
        public AlertSeverities Severity { get; set; }

        /// <summary>
        /// Additional SMS information
        /// </summary>
        [JsonProperty(PropertyName = "text", Required = Required.Always)]
        public string Text { get; set; } = null!;

        /// <summary>
        /// Title of the alert
        /// </summary>
        [JsonProperty(PropertyName = "title", Required = Required.Always)]
        public string Title { get; set; } = null!;

        /// <summary>
        /// Returns the string representation of the current object
        /// </summary>
        /// <returns>A string representation</returns>
        public override string ToString()
        {
            // ExternalId is optional, so an alert raised without one prints with a leading ": ",
            // for example ": Disk full, Server 3 is at 98%".
            return $"{ExternalId}: {Title}, {Text}";
        }
    }
}
