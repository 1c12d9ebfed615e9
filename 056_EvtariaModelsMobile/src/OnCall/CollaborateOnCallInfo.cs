/*
 * Pairs a team (id and name) with a user id and a hide flag, serialized under the short keys
 * "tid", "tname", "uid" and "hideUser".
 */
using Newtonsoft.Json;
using System;

namespace Evtaria.Models.Mobile.OnCall
{
    [JsonObject]
    public class CollaborateOnCallInfo
    {
        #region Types

        public class JsonPropertyNames
        {
            public const string TeamId = "tid";
            public const string TeamName = "tname";
            public const string UserId = "uid";
            public const string HideUser = "hideUser";
        }

        #endregion

        #region Properties

        [JsonProperty(JsonPropertyNames.TeamId)]
        public int TeamID { get; set; }

        [JsonProperty(JsonPropertyNames.TeamName)]
        public string TeamName { get; set; }

        [JsonProperty(JsonPropertyNames.UserId)]
        public int UserID { get; set; }

        /// <summary>
        /// Reads as false when "hideUser" is missing from incoming JSON.
        /// </summary>
        [JsonProperty(JsonPropertyNames.HideUser)]
        public Boolean HideUser { get; set; }

        #endregion
    }
}
