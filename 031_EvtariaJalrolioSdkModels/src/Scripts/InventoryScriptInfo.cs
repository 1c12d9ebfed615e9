using System.Collections.Generic;
using Evtaria.Jalrolio.Sdk.Models.Scripts.Instance;
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Scripts
{
    /// <summary>
    /// Config and eventPattern stay untyped here. ParsedInventoryScriptInfo reads the same config
    /// key as a list of InventoryScriptParameter. ScriptLocalizationDetails is bound to the key
    /// localizationDetails. There is no JsonObject attribute, but Newtonsoft still maps the
    /// properties by their JsonProperty names.
    /// </summary>
    public class InventoryScriptInfo
    {
        /// <summary>
        /// Script configuration.
        /// </summary>
        [JsonProperty(PropertyName = "config")]
        public object Config { get; set; }

        /// <summary>
        /// Filter rules for particular script.
        /// </summary>
        [JsonProperty(PropertyName = "eventPattern")]
        public object EventPattern { get; set; }

        /// <summary>
        /// Script title and description.
        /// </summary>
        [JsonProperty(PropertyName = "data")]
        public ScriptDescriptionData Data { get; set; }

        /// <summary>
        /// Script title and description for different languages.
        /// </summary>
        [JsonProperty(PropertyName = "localizationDetails")]
        public IEnumerable<ScriptLocalizationDetail> ScriptLocalizationDetails { get; set; }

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
        /// Script visibility.
        /// </summary>
        [JsonProperty(PropertyName = "visibility")]
        public string Visibility { get; set; }
    }
}
