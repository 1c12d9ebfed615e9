/*
 * Describes one flow run's state as returned by the summary request, which
 * ApiClient.GetFlowExecutionSummary reads as an array and reduces to its first element. All
 * fields, including times and counts, stay strings as the server sends them, so callers must parse
 * them themselves. The constants give the known values for Status and ResultStatusType.
 */
namespace Evtaria.Modules.HPOOConnector.Models
{
    using Newtonsoft.Json;

    internal class ExecutionSummary
    {

        /// <summary>
        /// Values expected in ResultStatusType. The text FAILURE also appears among the execution
        /// status values, so a comparison against it must know which field it is reading.
        /// </summary>
        public const string RESULT_STATUS_RESOLVED = "RESOLVED";
        public const string RESULT_STATUS_ERROR = "ERROR";
        public const string RESULT_STATUS_FAILURE = "FAILURE";

        /// <summary>
        /// Values expected in Status.
        /// </summary>
        public const string EXECUTION_STATUS_COMPLETED = "COMPLETED";
        public const string EXECUTION_STATUS_FAILURE = "FAILURE";
        public const string EXECUTION_STATUS_CANCELLED = "CANCELLED";
        public const string EXECUTION_STATUS_PAUSED = "PAUSED";
        public const string EXECUTION_STATUS_RESUMED = "RESUMED";

        [JsonProperty("executionId")]
        public string ExecutionId { get; set; }

        [JsonProperty("branchId")]
        public string BranchId { get; set; }

        [JsonProperty("startTime")]
        public string StartTime { get; set; }

        [JsonProperty("endTime")]
        public string EndTime { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("resultStatusType")]
        public string ResultStatusType { get; set; }

        [JsonProperty("resultStatusName")]
        public string ResultStatusName { get; set; }

        [JsonProperty("pauseReason")]
        public string PauseReason { get; set; }

        [JsonProperty("owner")]
        public string Owner { get; set; }

        [JsonProperty("triggeredBy")]
        public string TriggeredBy { get; set; }

        /// <summary>
        /// The JSON key is flowUuid, but the property is FlowId.
        /// </summary>
        [JsonProperty("flowUuid")]
        public string FlowId { get; set; }

        [JsonProperty("flowPath")]
        public string FlowPath { get; set; }

        [JsonProperty("executionName")]
        public string ExecutionName { get; set; }

        [JsonProperty("branchesCount")]
        public string BranchesCount { get; set; }

        [JsonProperty("roi")]
        public string ROI { get; set; }
    }
}
