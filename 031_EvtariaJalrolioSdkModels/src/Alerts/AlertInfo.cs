/*
 * The full alert as exchanged in JSON: the AlertBase fields plus category name, event source id
 * and type, and severity. It also carries attachments with content, event parameters and the
 * detailed history.
 */
using Evtaria.Jalrolio.Sdk.Models.Categories;
using Evtaria.Jalrolio.Sdk.Models.EventSources;
using Evtaria.Jalrolio.Sdk.Models.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    [JsonObject]
    public class AlertInfo : AlertBase
    {
        [JsonProperty(PropertyName = "category")]
        public string Category { get; set; }

        [JsonProperty(PropertyName = "eventSourceId")]
        public string EventSourceId { get; set; }

        [JsonProperty(PropertyName = "eventSourceType")]
        public EventSourceTypes EventSourceType { get; set; }

        /// <summary>
        /// Both lists start empty; a missing key keeps them empty, while an explicit null sets
        /// null.
        /// </summary>
        [JsonProperty(PropertyName = "attachments")]
        public List<AlertAttachment> Attachments { get; set; } = new List<AlertAttachment>();

        [JsonProperty(PropertyName = "parameters")]
        public List<EventParameterInfo> Parameters { get; set; } = new List<EventParameterInfo>();

        /// <summary>
        /// Has no initializer, so History is null unless the payload includes it.
        /// </summary>
        [JsonProperty(PropertyName = "history")]
        public AlertHistoryInfoDetailed History { get; set; }

        [JsonProperty(PropertyName = "severity")]
        public AlertSeverities Severity { get; set; }

        /// <summary>
        /// Builds "EventId: Title, Text". For EventId "E1", Title "Disk" and Text "Full", this
        /// gives "E1: Disk, Full"; null parts become empty text.
        /// </summary>
        public override string ToString()
        {
            return $"{EventId}: {Title}, {Text}";
        }
    }
}
