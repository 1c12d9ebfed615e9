/*
 * One named variable from an execution log, with its value kept as a string. ExecutionLog carries
 * these as an array.
 */
namespace Evtaria.Modules.HPOOConnector.Models
{
    using Newtonsoft.Json;

    internal class FlowVar
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("termName")]
        public string TermName { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
