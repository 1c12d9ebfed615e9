using Newtonsoft.Json;
#nullable enable
namespace Evtaria.Jalrolio.Sdk.Models.V2.Events
{
    /// <summary>
    /// One named parameter. Order and Type are value types and read as 0 or the enum default when
    /// the JSON omits them.
    /// </summary>
    [JsonObject]
    public class EventParameterInfo
    {
        /// <summary>
        /// gets or sets the name of the parameter
        /// </summary>
        [JsonProperty("name")]
        public string? Name { get; set; }
        
        /// <summary>
        /// gets or sets the order of the parameter
        /// </summary>
        [JsonProperty("order")]
        public int Order { get; set; }
        
        /// <summary>
        /// gets or sets the type of the parameter
        /// </summary>
        [JsonProperty("type")]
        public EventParameterTypes Type { get; set; }
        
        /// <summary>
        /// gets or sets the value of the parameter
        /// </summary>
        [JsonProperty("value")]
        public string? Value { get; set; }
    }
}
