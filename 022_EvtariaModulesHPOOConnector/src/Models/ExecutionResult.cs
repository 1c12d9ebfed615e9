/*
 * Carries what starting a flow run returns. ApiClient fills it from the JSON reply, while
 * ApiClientV2 builds it by hand from the raw body and the status code.
 */
namespace Evtaria.Modules.HPOOConnector.Models
{
    using Newtonsoft.Json;

    internal class ExecutionResult
    {
        // "{"executionId":"a4a69951-2c48-46ff-b007-06b9a8ff0fe3","feedUrl":"http://<server-url>/events/execution-activitiy/a4a69951-2c48-46ff-b007-06b9a8ff0fe3","errorCode":"0"}"
        [JsonProperty("executionId")]
        public string ExecutionId { get; set; }

        [JsonProperty("feedUrl")]
        public string FeedUrl { get; set; }

        /// <summary>
        /// Kept as a string. On the ApiClientV2 path it holds the status name, such as Created.
        /// </summary>
        [JsonProperty("errorCode")]
        public string ErrorCode { get; set; }
    }
}
