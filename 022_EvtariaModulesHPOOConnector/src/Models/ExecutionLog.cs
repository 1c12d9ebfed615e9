/*
 * Holds the deserialized reply that ApiClient.GetFlowExecutionLog reads for one run. It combines
 * the run's summary, the inputs it received, its flow variables and the outputs it produced.
 */
namespace Evtaria.Modules.HPOOConnector.Models
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    internal class ExecutionLog
    {
        [JsonProperty("executionSummary")]
        public ExecutionSummary ExecutionSummary { get; set; }

        [JsonProperty("executionLogLevel")]
        public string ExecutionLogLevel { get; set; }

        /// <summary>
        /// Inputs arrive as a flat name-to-value map of strings.
        /// </summary>
        [JsonProperty("flowInputs")]
        public Dictionary<string, string> FlowInputs { get; set; }

        [JsonProperty("flowVars")]
        public FlowVar[] FlowVars { get; set; }

        [JsonProperty("flowOutput")]
        public FlowOutput FlowOutput { get; set; }
    }
}
