/*
 * Groups the detail collections of an alert into one Json.NET object keyed by the nested
 * constants: attachments, broadcast targets, event parameters, recommended remote actions and
 * timeline entries, plus a conference GUID string.
 */
using System;
using Newtonsoft.Json;
using Evtaria.Models.Mobile.RemoteAction;

namespace Evtaria.Models.Mobile.Alerts
{
    [JsonObject]
    public class AlertDetailInfo
    {
        #region JsonPropertyNames

        [Serializable]
        public class JsonPropertyNames
        {
            public const string Attachments = "atmts";
            public const string BroadcastTargets = "bctargets";
            public const string EventParameters = "params";
            public const string RecommendedActions = "ractions";
            public const string Timeline = "tmline";
            public const string ConferenceGuid = "conferenceGuid";
        }

        #endregion

        #region Attributes

        /// <summary>
        /// These arrays stay null when their key is missing from the JSON, so readers must check
        /// for null before iterating.
        /// </summary>
        [JsonProperty(JsonPropertyNames.Attachments)]
        public Attachment[] Attachments { get; set; }

        [JsonProperty(JsonPropertyNames.BroadcastTargets)]
        public BroadcastTarget[] BroadcastTargets { get; set; }

        [JsonProperty(JsonPropertyNames.EventParameters)]
        public EventParameter[] EventParameters { get; set; }

        [JsonProperty(JsonPropertyNames.RecommendedActions)]
        public RemoteActionRecommended[] RecommendedActions { get; set; }

        [JsonProperty(JsonPropertyNames.Timeline)]
        public AlertTimelineItem[] Timeline { get; set; }

        /// <summary>
        /// Kept as a plain string, so nothing checks the GUID format when it is read.
        /// </summary>
        [JsonProperty(JsonPropertyNames.ConferenceGuid)]
        public string ConferenceGuid {get; set;}

        #endregion
    }
}
