/*
 * Request body for starting a run through ApiClientV2, which builds it from a FlowExecutable and
 * posts it as JSON.
 */
namespace Evtaria.Modules.HPOOConnector.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Collections.Generic;

    // {
    // "uuid": "4028d1856014bc99016014bda8f40002",
    // "runName": "Test call from rest API",
    // "logLevel": "EXTENDED",
    // "inputs": {
    // "aaa": "bbb",
    // "ccc": "ddd"
    // }
    // }

    internal class FlowExecutableV2
    {
        /// <summary>
        /// Serialized by name. ApiClientV2 maps DEBUG to EXTENDED, and it maps both INFO and ERROR
        /// to STANDARD.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum LogLevels
        {
            STANDARD,
            EXTENDED
        }

        /// <summary>
        /// Holds the same flow ID as FlowExecutable.Id, sent under the flowUuid key instead of
        /// uuid.
        /// </summary>
        [JsonProperty("flowUuid")]
        public string Id { get; set; }

        [JsonProperty("runName")]
        public string RunName { get; set; }

        [JsonProperty("logLevel")]
        public LogLevels LogLevel { get; set; }

        [JsonProperty("inputs")]
        public Dictionary<string, string> Inputs { get; set; }
    }
}
