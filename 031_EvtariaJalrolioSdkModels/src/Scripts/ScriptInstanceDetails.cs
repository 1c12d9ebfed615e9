using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Scripts
{
    /// <summary>
    /// Defines the instance details of a script.
    /// </summary>
    [JsonObject()]
    public class ScriptInstanceDetails : ScriptInstanceInfo
    {
        /// <summary>
        /// Config is untyped, so a JSON object arrives as a JObject rather than a typed model.
        /// </summary>
        [JsonProperty(PropertyName = "config")]
        public object Config { get; set; }
    }
}
