/*
 * Base model holding a string id, serialized to JSON as "id"; Json.NET rejects input where it is
 * missing or null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Evtaria.Node.Models.ToScript
{
    [JsonObject]
    public class EntityBase
    {
        [JsonProperty(PropertyName = "id", Required = Required.Always)]
        public string Id { get; set; }

        /// <summary>
        /// Json.NET can build instances through this, then set Id.
        /// </summary>
        public EntityBase()
        {

        }

        public EntityBase(string id)
        {
            Id = id;
        }
    }
}
