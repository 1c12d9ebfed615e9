/*
 * Argument passed to the script's onConfigureApp export, holding configuration, runtime info and
 * saved state. RuntimeInfo is left out of the JSON and sent through RuntimeInfoAsJObject instead,
 * which adds the callbacks' JavaScript; a null RuntimeInfo serializes as null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evtaria.Node.Models
{
    [JsonObject]
    public class ScriptContext
    {
        [JsonProperty("config")]
        public JObject Config { get; set; }

        [JsonIgnore]
        public ScriptRuntimeInfo RuntimeInfo { get; set; } = new ScriptRuntimeInfo();

        [JsonProperty("runtimeInfo")]
        public JObject RuntimeInfoAsJObject
        {
            get
            {
                return RuntimeInfo?.ToJObject();
            }
        }

        [JsonProperty("state")]
        public ScriptState State { get; set; } = new ScriptState();
    }
}
