/*
 * Pairs a user ID with that user's broadcast state, and Status is written under the key "state".
 * Because this class is in the Alerts namespace, Status uses the Alerts BroadcastMessageStatus,
 * not the three-value enum in RemoteAction.
 */
using Newtonsoft.Json;

namespace Evtaria.Models.Mobile.Alerts
{
    [JsonObject]
    public class BroadcastTarget
    {
        #region JsonPropertyNames
        public class JsonPropertyNames
        {
            public const string Status = "state";
            public const string UserID = "uid";
        }
        #endregion

        #region Attributes

        [JsonProperty(JsonPropertyNames.Status)]
        public BroadcastMessageStatus Status { get; set; }

        [JsonProperty(JsonPropertyNames.UserID)]
        public int UserID { get; set; }

        #endregion
    }
}
