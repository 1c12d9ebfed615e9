/*
 * Describes one flow fetched by ApiClient.GetFlow. Its metadata comes from the flow request, and
 * Inputs is filled afterwards from a separate inputs request.
 */
namespace Evtaria.Modules.HPOOConnector.Models
{
    using Newtonsoft.Json;

    internal class Flow
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("path")]
        public string Path { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("cpName")]
        public string ContentPackName { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }

        /// <summary>
        /// Has no JsonProperty and stays null when GetFlow is called with bIncludeInputs set to
        /// false.
        /// </summary>
        public FlowInput[] Inputs { get; set; }
    }
}
