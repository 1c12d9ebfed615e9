/*
 * A JSON-bound settings object for channel modules that holds only whether background jobs are
 * used.
 */
using Newtonsoft.Json;
 
namespace Evtaria.Modules.Manifest
{
    [JsonObject]
    public class ChannelModuleMessagePattern
    {
        [JsonProperty(PropertyName = "backgroundJobs")]
        public bool BackgroundJobs { get; set; }

        public override string ToString()
        {
            return nameof(ChannelModuleMessagePattern);
        }
    }
}
