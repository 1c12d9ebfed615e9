namespace Evtaria.Jalrolio.Sdk.Models.Scripts.Instance
{
    using Newtonsoft.Json;

    /// <summary>
    /// Defines runtime information.
    /// </summary>
    [JsonObject()]
    public class ScriptInstanceInfoRuntimeInformationModel
    {
        /// <summary>
        /// Runtime information.
        /// </summary>
        [JsonProperty(PropertyName = "runtimeStatus")]
        public ScriptInstanceInfoRuntimeStatus Status { get; set; }

        /// <summary>
        /// Runtime status message.
        /// </summary>
        [JsonProperty(PropertyName = "runtimeStatusMessage")]
        public string StatusMessage { get; set; }
    }
}
