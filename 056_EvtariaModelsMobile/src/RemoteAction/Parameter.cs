/*
 * Defines one input that a remote action takes, as JSON: id, name, a parameter type enum and a
 * list of string values.
 */
using Newtonsoft.Json;

namespace Evtaria.Models.Mobile.RemoteAction
{
    [JsonObject]
    public class Parameter
    {
        #region Types

        public class JsonPropertyNames
        {
            public const string ID = "id";
            public const string Name = "name";
            public const string Type = "type";
            public const string Values = "values";
        }

        #endregion

        #region Properties

        [JsonProperty(JsonPropertyNames.ID)]
        public int ID { get; set; }

        [JsonProperty(JsonPropertyNames.Name)]
        public string Name { get; set; }

        [JsonProperty(JsonPropertyNames.Type)]
        public RemoteParameterTypes Type { get; set; }

        /// <summary>
        /// Values stay strings whatever Type says, so any conversion is left to callers. Null when
        /// the key is absent.
        /// </summary>
        [JsonProperty(JsonPropertyNames.Values)]
        public string[] Values { get; set; }
        #endregion
    }
}
