/*
 * Identity and environment data sent to the script under "runtimeInfo". ToJObject serializes the
 * marked properties, leaving out CallbackFunctions, then adds one property per callback holding
 * that callback's generated JavaScript.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Evtaria.Node.Models
{
    [JsonObject]
    public class ScriptRuntimeInfo
    {
        [JsonProperty]
        public string InstanceId { get; set; }

        [JsonProperty]
        public string ScriptId { get; set; }

        [JsonProperty]
        public string ScriptName { get; set; }

        [JsonIgnore]
        public List<ScriptCallbackFunction> CallbackFunctions { get; set; }

        [JsonProperty]
        public string SubscriptionId { get; set; }

        [JsonProperty("proxy")]
        public ProxySettings Proxy { get; set; }

        public JObject ToJObject()
        {
            var jObject = JObject.FromObject(this);

            foreach (var function in CallbackFunctions)
            {
                // A null name is keyed as "". A name that already exists as a key, such as a
                // second callback with the same name, makes JObject.Add throw.
                jObject.Add(function.Name ?? "", function.ToNodeJsExecuteString());
            }

            return jObject;
        }


    }
}
