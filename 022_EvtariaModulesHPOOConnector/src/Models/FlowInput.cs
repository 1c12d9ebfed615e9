/*
 * Describes one declared input of a flow. ApiClient.GetFlow deserializes these as an array from
 * the flow's inputs request and attaches them to Flow.Inputs.
 */
namespace Evtaria.Modules.HPOOConnector.Models
{
    using Newtonsoft.Json;

    internal class FlowInput
    {
        [JsonProperty("uuid")]
        public string ID { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("valueDelimiter")]
        public string ValueDelimiter { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("encrypted")]
        public bool IsEncrypted { get; set; }

        [JsonProperty("multiValue")]
        public bool IsMultiValue { get; set; }

        [JsonProperty("mandatory")]
        public bool IsMandatory { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("sources")]
        public string[] Sources { get; set; }

        [JsonProperty("validationId")]
        public string ValidationID { get; set; }

        [JsonProperty("defaultValue")]
        public string DefaultValue { get; set; }

        /// <summary>
        /// Has no JsonProperty, so Json.NET binds it only from a key matching Inputs
        /// case-insensitively. GetFlow itself never sets it.
        /// </summary>
        public FlowInput[] Inputs { get; set; }
    }
}
