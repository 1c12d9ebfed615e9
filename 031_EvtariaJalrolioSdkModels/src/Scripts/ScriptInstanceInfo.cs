using System;
using Evtaria.Jalrolio.Sdk.Models.Scripts.Instance;
using Evtaria.Jalrolio.Sdk.Models.Scripts.Parsed;
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Scripts
{
    /// <summary>
    /// Base of ScriptInstanceDetails, which adds only config. A missing enabled key reads as false,
    /// so an omitted flag means disabled. lastModified and runtimeInformation stay null when
    /// absent. eventPattern is untyped: a JSON object arrives as a JObject, and it is written back
    /// as it was read.
    /// </summary>
    [JsonObject()]
    public class ScriptInstanceInfo
    {
        /// <summary>
        /// Id of an existing script instance.
        /// </summary>
        [JsonProperty(PropertyName = "instanceId")]
        public string InstanceId { get; set; }

        /// <summary>
        /// Id of an existing script.
        /// </summary>
        [JsonProperty(PropertyName = "scriptId")]
        public string ScriptId { get; set; }

        /// <summary>
        /// Original script name
        /// </summary>
        [JsonProperty(PropertyName = "scriptName")]
        public string ScriptName { get; set; }

        /// <summary>
        /// Instance display name
        /// </summary>
        [JsonProperty(PropertyName = "customScriptName")]
        public string CustomScriptName { get; set; }

        /// <summary>
        /// Instance description
        /// </summary>
        [JsonProperty(PropertyName = "customScriptDescription")]
        public string CustomScriptDescription { get; set; }

        /// <summary>
        /// The subscription id
        /// </summary>
        [JsonProperty(PropertyName = "subscriptionId")]
        public string SubscriptionId { get; set; }

        /// <summary>
        /// The team id of the to be used team in your subscription.
        /// </summary>
        [JsonProperty(PropertyName = "teamId")]
        public string TeamId { get; set; }

        /// <summary>
        /// Event pattern
        /// </summary>
        [JsonProperty(PropertyName = "eventPattern")]
        public object EventPattern { get; set; }

        /// <summary>
        /// Last time instance had been changed
        /// </summary>
        [JsonProperty(PropertyName = "lastModified")]
        public DateTime? LastModified { get; set; }

        /// <summary>
        /// Is instance enabled
        /// </summary>
        [JsonProperty(PropertyName = "enabled")]
        public bool Enabled { get; set; }

        /// <summary>
        /// Optional runtime information.
        /// </summary>
        [JsonProperty(PropertyName = "runtimeInformation")]
        public ScriptInstanceInfoRuntimeInformationModel RuntimeInformation { get; set; }
    }
}
