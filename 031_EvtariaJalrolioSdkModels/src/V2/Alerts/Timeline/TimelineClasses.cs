/*
 * JSON shapes for entries on an alert's timeline: a base with id, timestamp and entry type, and
 * subclasses adding annotation details or the user behind a status change.
 */
using Evtaria.Jalrolio.Sdk.Models.V2.Alerts.Annotations;
using Newtonsoft.Json;
using System;

namespace Evtaria.Jalrolio.Sdk.Models.V2.Alerts.Timeline
{
    public class TimelineEntryAnnotation : TimelineEntryBase
    {
        /// <summary>
        /// Serialized as "annotationtype", unlike the "type" key AlertAnnotationInfo uses, so the
        /// two annotation shapes differ in JSON.
        /// </summary>
        [JsonProperty("annotationtype")]
        public AlertAnnotationTypes AnnotationType { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }

        [JsonProperty("userId")]
        public string UserId { get; set; }
    }

    [JsonObject]
    public class TimelineEntryBase
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "timestamp")]
        public DateTime Timestamp { get; set; }

        [JsonProperty(PropertyName = "entrytype")]
        public TimelineEntryTypes Type { get; set; }
    }

    public class TimelineEntryStatusChange : TimelineEntryBase
    {
        [JsonProperty(PropertyName = "userId")]
        public string UserId { get; set; }
    }
}
