/*
 * Descriptive module metadata bound to JSON. The module type comes from the scriptType key, and
 * ToString joins type and description, for example "Connector: text".
 */
using Newtonsoft.Json;
 
namespace Evtaria.Modules.Manifest
{
    [JsonObject]
    public class ModuleDescriptionData
    {
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "scriptType")]
        public string ModuleType { get; set; }

        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "shortDescription")]
        public string ShortDescription { get; set; }

        [JsonProperty(PropertyName = "tags")]
        public string[] Tags { get; set; }

        public override string ToString()
        {
            return ModuleType + ": " + Description;
        }
    }
}
