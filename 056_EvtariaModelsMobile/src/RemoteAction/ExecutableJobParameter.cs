/*
 * One named parameter value passed to a remote job as JSON, linked to its action parameter
 * definition by "apid". Value is always a string, whatever the parameter's type.
 */
using Newtonsoft.Json;

namespace Evtaria.Models.Mobile.RemoteAction
{
    [JsonObject]
    public class ExecutableJobParameter
    {
        #region Types

        public class JsonPropertyNames
        {
            public const string ActionParameterId = "apid";
            public const string Value = "value";
            public const string Name = "name";
        }

        #endregion

        #region Properties

        [JsonProperty(JsonPropertyNames.ActionParameterId)]
        public int ActionParameterId { get; set; }

        [JsonProperty(JsonPropertyNames.Value)]
        public string Value { get; set; }

        [JsonProperty(JsonPropertyNames.Name)]
        public string Name { get; set; }

        #endregion
    }
}
