using System;
using Evtaria.Jalrolio.Sdk.Models.Results;
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Events
{
    /// <summary>
    /// Order gives the position in the parameter list. Value is text whatever Type says.
    /// </summary>
    [JsonObject()]
    public class EventParameterInfo
    {
        /// <summary>
        /// Full name for parameter.
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// Order value in list of parameters.
        /// </summary>
        [JsonProperty(PropertyName = "order")]
        public int Order { get; set; }

        /// <summary>
        /// Type of the parameter value.
        /// </summary>
        [JsonProperty(PropertyName = "type")]
        public EventParameterTypes Type { get; set; }

        /// <summary>
        /// Actual parameter value.
        /// </summary>
        [JsonProperty(PropertyName = "value")]
        public string Value { get; set; }
    }
}
