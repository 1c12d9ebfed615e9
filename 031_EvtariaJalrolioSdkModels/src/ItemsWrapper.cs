/*
 * JSON envelope whose items array deserializes into a list of T.
 */
namespace Evtaria.Jalrolio.Sdk.Models
{
    using System.Collections.Generic;

    using Newtonsoft.Json;

    [JsonObject]
    public class ItemsWrapper<T>
    {
        [JsonProperty("items")]
        public List<T> Items { get; set; }
    }
}
