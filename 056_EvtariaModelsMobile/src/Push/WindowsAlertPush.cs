/*
 * Alert payload for a Windows push message as JSON. It extends WindowsPush, so the message text
 * and duty-reminder flag are serialized alongside the alert count, ids, subject, next user and
 * severity.
 */
using Newtonsoft.Json;
using System;

namespace Evtaria.Models.Mobile.Push
{
    [JsonObject]
    public class WindowsAlertPush : WindowsPush
    {
        #region Types

        /// <summary>
        /// Inherits the base key constants, so every key of this payload, base ones included, can
        /// be reached through this one class.
        /// </summary>
        public class JsonPropertyNames : WindowsPush.JsonPropertyNames
        {
            public const string AlertCount = "alrtcnt";
            public const string AlertId = "alrtid";
            public const string MessageIndex = "msgid";
            public const string MessageSubject = "msgsub";
            public const string NextUserId = "nxtid";
            public const string NextUserName = "nxtname";
            public const string Severity = "svrty";
        }

        #endregion

        #region Properties

        [JsonProperty(JsonPropertyNames.AlertCount)]
        public int AlertCount { get; set; }

        [JsonProperty(JsonPropertyNames.AlertId)]
        public int AlertId { get; set; }

        [JsonProperty(JsonPropertyNames.MessageIndex)]
        public int MessageIndex { get; set; }

        [JsonProperty(JsonPropertyNames.MessageSubject)]
        public string MessageSubject { get; set; }

        /// <summary>
        /// The key constant is named NextUserName while the property is NextUserDisplayName. Code
        /// that matches keys to properties must go by the attribute.
        /// </summary>
        [JsonProperty(JsonPropertyNames.NextUserName)]
        public string NextUserDisplayName { get; set; }

        /// <summary>
        /// Nullable, so a push with no next user sends null under "nxtid".
        /// </summary>
        [JsonProperty(JsonPropertyNames.NextUserId)]
        public Nullable<int> NextUserId { get; set; }

        [JsonProperty(JsonPropertyNames.Severity)]
        public int Severity { get; set; }

        #endregion
    }
}
