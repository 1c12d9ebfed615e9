/*
 * A JSON-bound pair of flags for connector modules: whether they run background jobs and whether
 * they pull events.
 */
using Newtonsoft.Json;
 
namespace Evtaria.Modules.Manifest
{
    [JsonObject]
    public class ConnectorModuleEventPattern
    {
        [JsonProperty(PropertyName = "backgroundJobs")]
        public bool BackgroundJobs { get; set; }

        [JsonProperty(PropertyName = "pullEvents")]
        public bool PullEvents { get; set; }

        public override string ToString()
        {
            return nameof(ConnectorModuleEventPattern);
        }
    }
}
