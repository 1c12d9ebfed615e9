namespace Evtaria.Jalrolio.Sdk.Models.Scripts.Instance
{
    using Newtonsoft.Json;

    /// <summary>
    /// ScriptId is bound to the JSON key scriptName, so it carries whatever scriptName holds.
    /// </summary>
    public class ScriptInstanceCustomUserData
    {
        /// <summary>
        /// Id of script instance.
        /// </summary>
        [JsonProperty(PropertyName = "instanceId")]
        public string InstanceId { get; set; }

        /// <summary>
        /// Generic script name.
        /// </summary>
        [JsonProperty(PropertyName = "scriptName")]
        public string ScriptId { get; set; }

        /// <summary>
        /// Custom script name.
        /// </summary>
        [JsonProperty(PropertyName = "customScriptName")]
        public string CustomScriptName { get; set; }

        /// <summary>
        /// Custom script description.
        /// </summary>
        [JsonProperty(PropertyName = "customScriptDescription")]
        public string CustomScriptDescription { get; set; }
    }
}
