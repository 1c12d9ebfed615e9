/*
 * Server version details, read by ApiClient.GetVersion.
 */
namespace Evtaria.Modules.HPOOConnector.Models
{
    using Newtonsoft.Json;

    internal class VersionInfo
    {
        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("revision")]
        public string Revision { get; set; }

        /// <summary>
        /// The JSON key contains a space, so it needs this explicit name.
        /// </summary>
        [JsonProperty("build number")]
        public string Build { get; set; }
    }
}
