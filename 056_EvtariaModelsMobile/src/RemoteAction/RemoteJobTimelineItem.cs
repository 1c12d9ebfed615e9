/*
 * Timeline entry for a remote job as JSON, extending AlertTimelineItem with the action name (key
 * "name") and job status (key "state"). FromAlertTimelineItem turns a base timeline entry into one
 * of these.
 */
using Evtaria.Models.Mobile.Alerts;
using Evtaria.Models.Mobile.RemoteAction.Enumerations;
using Newtonsoft.Json;
using System;

namespace Evtaria.Models.Mobile.RemoteAction
{
    [JsonObject]
    public class RemoteJobTimelineItem : AlertTimelineItem
    {
        #region Types

        public class JsonPropertyNames : AlertTimelineItem.JsonPropertyNames
        {
            public const string RemoteActionName = "name";
            public const string RemoteJobStatus = "state";
        }

        #endregion

        #region Properties

        [JsonProperty(JsonPropertyNames.RemoteActionName)]
        public string RemoteActionName { get; set; }

        [JsonProperty(JsonPropertyNames.RemoteJobStatus)]
        public RemoteJobStatus Status { get; set; }

        /// <summary>
        /// Copies the base fields listed below one by one and adds the given name and status. Any
        /// base field not listed stays at its default. Throws TypeAccessException when the item's
        /// ReferenceType is not RemoteAction, and a null item fails on that first check.
        /// </summary>
        public static RemoteJobTimelineItem FromAlertTimelineItem(AlertTimelineItem item, string actionName, RemoteJobStatus status)
        {
            if (item.ReferenceType != AlertTimelineItemType.RemoteAction)
                throw new TypeAccessException();

            // Builds a new object, so the source item is not changed. actionName is taken as
            // given, including null.
            return new RemoteJobTimelineItem()
            {
                AlertID = item.AlertID,
                Timestamp = item.Timestamp,
                UserID = item.UserID,
                UserName = item.UserName,
                UserDisplayName = item.UserDisplayName,
                ReferenceType = item.ReferenceType,
                ReferenceID = item.ReferenceID,
                Options = item.Options,
                Status = status,
                RemoteActionName = actionName
            };
        }
        #endregion
    }
}
