/*
 * Abstract JSON shape shared by alerts: category, subscription and team ids, status, flags, title,
 * text, modification time and annotations. AlertInfo derives from it to add source, severity,
 * attachments and history.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    [JsonObject]
    public abstract class AlertBase
    {
        [JsonProperty(PropertyName = "categoryId")]
        public string CategoryId { get; set; }

        /// <summary>
        /// Mapped to "externalId", so the C# name and the JSON key differ; look for the key when
        /// reading payloads.
        /// </summary>
        [JsonProperty(PropertyName = "externalId")]
        public string EventId { get; set; }

        [JsonProperty(PropertyName = "flags")]
        public int Flags { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "status")]
        public AlertStatusCodes Status { get; set; }

        [JsonProperty(PropertyName = "subscriptionId")]
        public string SubscriptionId { get; set; }

        [JsonProperty(PropertyName = "teamId")]
        public string TeamId { get; set; }

        [JsonProperty(PropertyName = "text")]
        public string Text { get; set; }

        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        /// <summary>
        /// Set to the construction time; when deserialized JSON lacks "lastModified", that
        /// construction time stays.
        /// </summary>
        [JsonProperty(PropertyName = "lastModified")]
        public DateTime LastModified { get; set; } = DateTime.UtcNow;

        /// <summary>
        /// Starts empty, so an absent key leaves an empty list, but an explicit JSON null replaces
        /// it with null.
        /// </summary>
        [JsonProperty(PropertyName = "annotations")]
        public List<AlertAnnotationInfo> Annotations { get; set; } = new List<AlertAnnotationInfo>();
    }
}
