/*
 * Extends the base alert timeline entry with a response text, an attachment array and a
 * server-action flag, and builds such an entry from an existing base entry. FromAlertTimelineItem
 * copies the base fields and adds the new values, but only for response-type reference types. The
 * nested key class adds three keys to the inherited set.
 */
using System;
using Newtonsoft.Json;

namespace Evtaria.Models.Mobile.Alerts
{
    [JsonObject]
    public class AlertActionTimelineItem : AlertTimelineItem
    {
        #region JsonPropertyNames

        /// <summary>
        /// Declared with new so the three added keys sit beside the inherited base constants, and
        /// the attributes in this class resolve JsonPropertyNames to this class.
        /// </summary>
        [Serializable]
        public new class JsonPropertyNames : AlertTimelineItem.JsonPropertyNames
        {
            public const string IsServerAction = "srvaction";
            public const string ResponseText = "rsptxt";
            public const string TimelineAttachments = "attmnts";            
        }

        #endregion

        #region Attributes

        [JsonProperty(JsonPropertyNames.IsServerAction)]
        public bool IsServerAction { get; set; }

        [JsonProperty(JsonPropertyNames.ResponseText)]
        public string ResponseText { get; set; }

        [JsonProperty(JsonPropertyNames.TimelineAttachments)]
        public TimelineAttachment[] TimelineAttachments { get; set; }

        #endregion
        #region Construction

        public AlertActionTimelineItem()
        {
        }

        #endregion
        #region Methods

        public static AlertActionTimelineItem FromAlertTimelineItem(
            AlertTimelineItem item, string strResponseText, 
            TimelineAttachment[] attachments = null, 
            bool isServerAction = false)
        {
            // Only Acknowledged, Declined, Closed, ClosedBySystem and Annotation pass. A null
            // ReferenceType differs from all five, so it also throws TypeAccessException, and a
            // null item throws NullReferenceException here.
            if (item.ReferenceType != AlertTimelineItemType.Acknowledged &&
                item.ReferenceType != AlertTimelineItemType.Declined &&
                item.ReferenceType != AlertTimelineItemType.Closed &&
                item.ReferenceType != AlertTimelineItemType.ClosedBySystem &&
                item.ReferenceType != AlertTimelineItemType.Annotation)
                throw new TypeAccessException();

            // Options and ReferenceID are copied unchanged, and TimelineAttachments stays null
            // when the caller omits attachments.
            return new AlertActionTimelineItem()
            {
                AlertID = item.AlertID,
                Timestamp = item.Timestamp,
                UserID = item.UserID,
                UserName = item.UserName,
                UserDisplayName = item.UserDisplayName,
                ReferenceType = item.ReferenceType,
                ReferenceID = item.ReferenceID,

                IsServerAction = isServerAction,
                Options = item.Options,

                ResponseText = strResponseText,
                TimelineAttachments = attachments,
            };
        }

        #endregion
    }
}
