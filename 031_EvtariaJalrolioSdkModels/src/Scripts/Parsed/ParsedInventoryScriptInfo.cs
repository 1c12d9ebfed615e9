using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Scripts.Parsed
{
    /// <summary>
    /// Typed form of InventoryScriptInfo. The config key is read into a list of
    /// InventoryScriptParameter, so config JSON that is not an array fails to deserialize here.
    /// LicenseTags is null when absent.
    /// </summary>
    [JsonObject()]
    public class ParsedInventoryScriptInfo
    {
        /// <summary>
        ///  Config metadata describing the configuration the for in instance of the script.
        /// </summary>
        [JsonProperty(PropertyName = "config")]
        public List<InventoryScriptParameter> ConfigMetadata { get; set; }

        /// <summary>
        ///  The script description.
        /// </summary>
        [JsonProperty(PropertyName = "data")]
        public ScriptDescriptionData Data { get; set; }

        /// <summary>
        /// Event pattern.
        /// </summary>
        [JsonProperty(PropertyName = "eventPattern")]
        public object EventPattern { get; set; }

        /// <summary>
        /// Unique id for particular script.
        /// </summary>
        [JsonProperty(PropertyName = "scriptId")]
        public string ScriptId { get; set; }

        /// <summary>
        /// Script name.
        /// </summary>
        [JsonProperty(PropertyName = "scriptName")]
        public string ScriptName { get; set; }

        /// <summary>
        ///  The required license tags to use the script.
        /// </summary>
        [JsonProperty(PropertyName = "licenseTags")]
        public IEnumerable<string> LicenseTags { get; set; }

        /// <summary>
        /// Script visibility setting.
        /// </summary>
        [JsonProperty(PropertyName = "visibility")]
        public string Visibility { get; set; }
    }
}
