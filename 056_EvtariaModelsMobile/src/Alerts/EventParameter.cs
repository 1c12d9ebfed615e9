using System;
using Newtonsoft.Json;

namespace Evtaria.Models.Mobile.Alerts
{
    /// <summary>
    /// Value always travels as a string, and Type tells how to read it, for example Integer or
    /// DateTime.
    /// </summary>
    [JsonObject]
    public class EventParameter
    {
        #region JsonPropertyNames

        [Serializable]
        public class JsonPropertyNames
        {
            public const string Name = "name";
            /// <summary>
            /// Null when no index was sent, so the parameters cannot always be ordered by it.
            /// </summary>
            public const string Order = "order";
            public const string Type = "type";
            public const string Value = "value";
        }

        #endregion

        #region Attributes

        /// <summary>
        /// The name of the event Parameter as it was defined in the ea client
        /// </summary>
        [JsonProperty(JsonPropertyNames.Name)]
        public string Name { get; set; }

        /// <summary>
        /// The index number of the event Parameter as it was defined in the ea client
        /// </summary>
        [JsonProperty(JsonPropertyNames.Order)]
        public int? Order { get; set; }

        /// <summary>
        /// The EventParameterType of the event Parameter as it was defined in the ea client
        /// </summary>
        [JsonProperty(JsonPropertyNames.Type)]
        public EventParameterType Type { get; set; }

        /// <summary>
        /// The Value of the event Parameter as it was defined in the client
        /// </summary>
        [JsonProperty(JsonPropertyNames.Value)]
        public string Value { get; set; }

        #endregion
    }
}
