/*
 * Describes one on-call shift for a team as JSON: its id, start and end, a hierarchy number and a
 * shift type. The "tid" and "tname" keys match those in CollaborateOnCallInfo and UserOnCallInfo.
 */
using Newtonsoft.Json;
using System;

namespace Evtaria.Models.Mobile.OnCall
{
    [JsonObject]
    public class OnCallShift
    {
        #region Types

        public class JsonPropertyNames
        {
            public const string End = "end";
            public const string Hierarchy = "hierarchy";
            public const string Id = "id";
            public const string Start = "start";
            public const string TeamId = "tid";
            public const string TeamName = "tname";
            public const string Type = "type";
        }

        #endregion

        #region Properties

        /// <summary>
        /// A non-nullable DateTime with no forced DateTimeKind. The kind depends on the serializer
        /// settings, unlike UserOnCallInfo, which labels its times Utc.
        /// </summary>
        [JsonProperty(JsonPropertyNames.End)]
        public DateTime End { get; set; }

        /// <summary>
        /// No range is checked, so any int is accepted.
        /// </summary>
        [JsonProperty(JsonPropertyNames.Hierarchy)]
        public int Hierarchy { get; set; }

        [JsonProperty(JsonPropertyNames.Id)]
        public int ID { get; set; }

        [JsonProperty(JsonPropertyNames.Start)]
        public DateTime Start { get; set; }

        [JsonProperty(JsonPropertyNames.TeamId)]
        public int TeamID { get; set; }

        [JsonProperty(JsonPropertyNames.TeamName)]
        public string TeamName { get; set; }

        [JsonProperty(JsonPropertyNames.Type)]
        public OnCallShiftType Type { get; set; }

        #endregion
    }
}
