/*
 * Pairs a parameter id with a value as JSON under "id" and "value". The value is kept as a string
 * whatever the parameter's type.
 */
using Newtonsoft.Json;

namespace Evtaria.Models.Mobile.RemoteAction
{
    [JsonObject]
    public class ParameterResolved
    {
        #region Types

        public class JsonPropertyNames
        {
            public const string ID = "id";
            public const string Value = "value";
        }

        #endregion

        #region Properties

        [JsonProperty(JsonPropertyNames.ID)]
        public int ID { get; set; }

        [JsonProperty(JsonPropertyNames.Value)]
        public string Value { get; set; }

        #endregion
    }
}
