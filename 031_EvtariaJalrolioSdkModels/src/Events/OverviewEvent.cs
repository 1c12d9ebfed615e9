using Evtaria.Jalrolio.Sdk.Models.EventSources;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Evtaria.Jalrolio.Sdk.Models.Events
{
    /// <summary>
    /// Model for event overview
    /// </summary>
    [JsonObject()]
    public class OverviewEvent
    {
        /// <summary>
        /// Id of team.
        /// </summary>
        [JsonProperty(PropertyName = "teamId")]
        public string TeamId { get; set; }

        /// <summary>
        /// Id of alert.
        /// </summary>
        [JsonProperty(PropertyName = "alertId")]
        public string AlertId { get; set; }

        /// <summary>
        /// Id of category.
        /// </summary>
        [JsonProperty(PropertyName = "categoryId")]
        public string CategoryId { get; set; }

        /// <summary>
        /// List of acknowledged alerts
        /// </summary>
        [JsonProperty(PropertyName = "acknowledgedAlerts")]
        public List<string> AcknowledgedAlerts { get; set; }

        /// <summary>
        /// List of closed alerts
        /// </summary>
        [JsonProperty(PropertyName = "closedAlerts")]
        public List<string> ClosedAlerts { get; set; }

        /// <summary>
        /// Time when event has been created.
        /// </summary>
        [JsonProperty(PropertyName = "creationTime")]
        public DateTime CreationTime { get; set; }

        /// <summary>
        /// Time when event was last updated.
        /// </summary>
        [JsonProperty(PropertyName = "lastModified")]
        public DateTime LastModified { get; set; } = DateTime.UtcNow;

        /// <summary>
        /// Event Source type.
        /// </summary>
        [JsonProperty(PropertyName = "eventSourceType")]
        public EventSourceTypes EventSourceType { get; set; }

        /// <summary>
        /// Status of event.
        /// </summary>
        [JsonProperty(PropertyName = "eventStatus")]
        public EventStatusCodes EventStatus { get; set; }

        /// <summary>
        /// Unique id of event.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// Severity of the event.
        /// </summary>
        [JsonProperty(PropertyName = "severity")]
        public EventSeverities Severity { get; set; }

        /// <summary>
        /// Event message.
        /// </summary>
        [JsonProperty(PropertyName = "text")]
        public string Text { get; set; }

        /// <summary>
        /// Event title.
        /// </summary>
        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }
    }
}
