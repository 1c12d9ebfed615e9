/*
 * Carries the configured default proxy address, serialized as "proxyAddress", into the runtime
 * info sent to the Node script.
 */
using Newtonsoft.Json;

namespace Evtaria.Node.Models
{
    [JsonObject]
    public class ProxySettings
    {
        [JsonProperty("proxyAddress")]
        public string ProxyAddress { get; set; }
    }
}
