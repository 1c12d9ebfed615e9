/*
 * Describes one alert as sent to a mobile client: its identity, subject and message, severity,
 * type, status, timing and the entities involved. Each member is bound by Json.NET to a short key
 * from the nested JsonPropertyNames constants. The nested AlertDetailInfo carries the attachments,
 * targets, parameters and timeline, and AllowedActions holds a combination of AlertActions flags.
 */
using System;
using Newtonsoft.Json;

namespace Evtaria.Models.Mobile.Alerts
{
    [JsonObject]
    public class AlertInfo
    {
        #region JsonPropertyNames
        public class JsonPropertyNames
        {
            public const string AllowedActions = "actions";
            public const string Created = "created";
            public const string CurrentlyNotifying = "curNotifying";
            public const string CurrentUserID = "cuid";
            public const string Destination = "dest";
            public const string Details = "dtls";
            public const string DisplayOverdueAsClosed = "closedoverdue";
            public const string EscalationDestinationIds = "edids";
            public const string Id = "id";
            public const string LastModified = "lastModified";
            public const string Message = "msg";
            public const string MessageStatus = "msgstat";
            public const string NextAlertDestinationUserID = "naduid";
            public const string RemainingAcks = "remainingacks";
            public const string ResponseTimeout = "rsptm";
            public const string Severity = "svrty";
            public const string ShortId = "shortId";
            public const string Status = "stat";
            public const string StatusChangeUser = "scuser";
            public const string StatusChangeUserID = "scuid";
            public const string Subject = "sub";
            public const string TimeOut = "timeout";
            public const string Type = "type";
            public const string Workflow = "workflow";
        }
        #endregion
        #region Attributes

        /// <summary>
        /// Holds a flag set. For example, AckDecline | Close gives 0x3, and None (0) means no bit
        /// is set.
        /// </summary>
        [JsonProperty(JsonPropertyNames.AllowedActions)]
        public AlertActions AllowedActions { get; set; }

        /// <summary>
        /// The property name and the key differ: CreatedDate is written as "created".
        /// </summary>
        [JsonProperty(JsonPropertyNames.Created)]
        public DateTime CreatedDate { get; set; }

        [JsonProperty(JsonPropertyNames.CurrentlyNotifying)]
        public Entity CurrentlyNotifying { get; set; }

        /// <summary>
        /// Nullable IDs are written as null when unset, while the plain int fields fall back to 0
        /// when their key is absent.
        /// </summary>
        [JsonProperty(JsonPropertyNames.CurrentUserID)]
        public int? CurrentUserID { get; set; }

        [JsonProperty(JsonPropertyNames.Destination)]
        public Entity Destination { get; set; }

        [JsonProperty(JsonPropertyNames.Details)]
        public AlertDetailInfo Details { get; set; }

        [JsonProperty(JsonPropertyNames.DisplayOverdueAsClosed)]
        public bool DisplayOverdueAsClosed {get; set;}

        [JsonProperty(JsonPropertyNames.EscalationDestinationIds)]
        public int[] EscalationDestinationIds { get; set; }

        [JsonProperty(JsonPropertyNames.Id)]
        public int Id { get; set; }

        [JsonProperty(JsonPropertyNames.LastModified)]
        public DateTime LastModified {get; set;}

        [JsonProperty(JsonPropertyNames.Message)]
        public string Message { get; set; }

        /// <summary>
        /// MessageStatus and Status use the same AlertStatus enum, but they are separate values
        /// under separate keys.
        /// </summary>
        [JsonProperty(JsonPropertyNames.MessageStatus)]
        public AlertStatus MessageStatus { get; set; }

        [JsonProperty(JsonPropertyNames.NextAlertDestinationUserID)]
        public int? NextAlertDestinationUserID { get; set; }

        [JsonProperty(JsonPropertyNames.RemainingAcks)]
        public int RemainingAcks { get; set; }

        /// <summary>
        /// ResponseTimeout and TimeOut are nullable. CreatedDate and LastModified are not, so they
        /// stay at DateTime.MinValue when their key is missing.
        /// </summary>
        [JsonProperty(JsonPropertyNames.ResponseTimeout)]
        public DateTime? ResponseTimeout { get; set; }

        [JsonProperty(JsonPropertyNames.Severity)]
        public AlertSeverity Severity { get; set; }

        [JsonProperty(JsonPropertyNames.ShortId)]
        public int ShortId {get; set;}

        [JsonProperty(JsonPropertyNames.Status)]
        public AlertStatus Status { get; set; }

        [JsonProperty(JsonPropertyNames.StatusChangeUser)]
        public Entity StatusChangeUser { get; set; }

        [JsonProperty(JsonPropertyNames.StatusChangeUserID)]
        public int? StatusChangeUserID { get; set; }

        [JsonProperty(JsonPropertyNames.Subject)]
        public string Subject { get; set; }

        [JsonProperty(JsonPropertyNames.TimeOut)]
        public DateTime? TimeOut { get; set; }

        [JsonProperty(JsonPropertyNames.Type)]
        public AlertType Type { get; set; }

        /// <summary>
        /// Kept as a plain int rather than an enum, so any number is written back exactly as it was
        /// read.
        /// </summary>
        [JsonProperty(JsonPropertyNames.Workflow)]
        public int Workflow { get; set; }

        #endregion
    }
}
