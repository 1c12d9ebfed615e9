/*
 * Base timeline entry for an alert: who acted, when, on which alert, and what kind of reference it
 * is, serialized by Json.NET under short keys. AlertActionTimelineItem extends both this class and
 * its key constants. FromAlertTimelineItem reads ReferenceType to decide whether a copy is
 * allowed.
 */
using System;
using System.Runtime.Serialization;
using Evtaria.Models.Mobile.RemoteAction;
using Newtonsoft.Json;

namespace Evtaria.Models.Mobile.Alerts
{
    [JsonObject]
    [KnownType(typeof(AlertActionTimelineItem))]
    [KnownType(typeof(RemoteJobTimelineItem))]
    public class AlertTimelineItem
    {
        #region JsonPropertyNames

        [Serializable]
        public class JsonPropertyNames
        {
            public const string ID = "id";
            public const string AlertID = "aid";
            public const string Options = "opt";
            public const string ReferenceID = "refid";
            public const string ReferenceType = "reftype";
            public const string Timestamp = "tm";
            public const string UserDisplayName = "udisname";
            public const string UserID = "uid";
            public const string UserName = "uname";
        }

        #endregion

        #region Attributes

        [JsonProperty(JsonPropertyNames.ID)]
        public int ID { get; set; }

        [JsonProperty(JsonPropertyNames.AlertID)]
        public int AlertID { get; set; }

        [JsonProperty(JsonPropertyNames.Options)]
        public int Options { get; set; }

        [JsonProperty(JsonPropertyNames.ReferenceID)]
        public int? ReferenceID { get; set; }

        /// <summary>
        /// Nullable; a null value here makes FromAlertTimelineItem throw.
        /// </summary>
        [JsonProperty(JsonPropertyNames.ReferenceType)]
        public AlertTimelineItemType? ReferenceType { get; set; }

        /// <summary>
        /// DateTimeOffset keeps the offset of the recorded time along with the instant.
        /// </summary>
        [JsonProperty(JsonPropertyNames.Timestamp)]
        public DateTimeOffset Timestamp { get; set; }

        [JsonProperty(JsonPropertyNames.UserDisplayName)]
        public string UserDisplayName { get; set; }

        [JsonProperty(JsonPropertyNames.UserID)]
        public int? UserID { get; set; }

        [JsonProperty(JsonPropertyNames.UserName)]
        public string UserName { get; set; }

        #endregion
    }
}
