using System.Collections.Generic;
using Evtaria.Net.Jalrolio.Events;
using Newtonsoft.Json;

namespace Evtaria.Net.Jalrolio.Models.Alerts
{
    /// <summary>
    /// Request body for raising an alert. Text and Title are marked Required.Always, so serializing
    /// an instance with either left null throws a JsonSerializationException instead of sending the
    /// request.
    /// </summary>
    [JsonObject]
    public class RaiseAlertInfo
    {
        /// <summary>
        /// Serializes/Deserializes a list of <see cref="AlertAttachment"/>.
        /// </summary>
        [JsonProperty(PropertyName = "attachments")]
        public List<AlertAttachment> Attachments { get; set; }

        /// <summary>
        /// The category of the alert must not longer than 128 character.
        /// </summary>
        [JsonProperty(PropertyName = "category")]
        public string Category { get; set; }

        /// <summary>
        /// The id by which the alert can be accessed. This field is only necessary of future references of the alert or success feedback is required (<c> 202 Accepted </c> can be seem as success feedback).
        /// </summary>
        [JsonProperty(PropertyName = "externalId")]
        public string ExternalId { get; set; }

        /// <summary>
        /// An integer value defining whether the alert has special values or not (0 => not inbox relevant, 1 => inbox relevant, 3 => inbox relevant and closing).
        /// </summary>
        [JsonProperty(PropertyName = "flags")]
        public int Flags { get; set; }

        /// <summary>
        /// Serializes/Deserializes a list of event parameter <see cref="EventParameterInfo"/>.
        /// </summary>
        [JsonProperty(PropertyName = "parameters")]
        public List<EventParameterInfo> Parameters { get; set; }

        /// <summary>
        /// An int value defining the severity level of the alert. Note that if any non defined integer value will set it to <c>0</c>.
        /// <list type="bullet">
        /// <item>
        /// <c>0</c> = Informational.
        /// </item>
        /// <item>
        /// <c>1</c> = Warning.
        /// </item>
        /// <item>
        /// <c>2</c> = Critical.
        /// </item>
        /// <item>
        /// <c>3</c> = Resolved.
        /// </item>
        /// </list>
        /// </summary>
        [JsonProperty(PropertyName = "severity")]
        public AlertSeverities Severity { get; set; }

        /// <summary>
        /// The text of the alert, where we only accept alphanumerical characters (a-z, A-Z and 0-9) and it must not longer than 255 character. This field is required.
        /// </summary>
        [JsonProperty(PropertyName = "text", Required = Required.Always)]
        public string Text { get; set; }

        /// <summary>
        /// The title of the alert, where we only accept alphanumerical characters (a-z, A-Z and 0-9) and it must not longer than 64 character. This field is required.
        /// </summary>
        [JsonProperty(PropertyName = "title", Required = Required.Always)]
        public string Title { get; set; }

        /// <summary>
        /// Used for logging and display. Null members appear as empty text, so an alert without
        /// ExternalId renders as ": title, text".
        /// </summary>
        public override string ToString()
        {
            return $"{ExternalId}: {Title}, {Text}";
        }
    }
}
