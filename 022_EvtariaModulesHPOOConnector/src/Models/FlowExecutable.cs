/*
 * Request body for starting a run through the first API version. ApiClient posts it as JSON, and
 * ApiClientV2 converts it to FlowExecutableV2 first.
 */
namespace Evtaria.Modules.HPOOConnector.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Collections.Generic;

    // {
    // "uuid": "4028d1856014bc99016014bda8f40002",
    // "runName": "Test call from rest API",
    // "logLevel": "DEBUG",
    // "inputs": {
    // "aaa": "bbb",
    // "ccc": "ddd"
    // }
    // }

    internal class FlowExecutable
    {
        /// <summary>
        /// StringEnumConverter makes the level serialize by name, so DEBUG goes out as the text
        /// DEBUG rather than 0.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum LogLevels
        {
            DEBUG,
            INFO,
            ERROR
        }

        /// <summary>
        /// Sent under the uuid key; the newer body uses flowUuid instead.
        /// </summary>
        [JsonProperty("uuid")]
        public string Id { get; set; }

        [JsonProperty("runName")]
        public string RunName { get; set; }

        [JsonProperty("logLevel")]
        public LogLevels LogLevel { get; set; }

        [JsonProperty("inputs")]
        public Dictionary<string, string> Inputs { get; set; }
    }
}
