using Newtonsoft.Json;

#nullable enable

namespace Evtaria.Jalrolio.Sdk.Models.V2.Results
{
    /// <summary>
    /// Continuation point for paged reads. When both keys are null, there are no more pages.
    /// NextTableName is set only when the next page is in another table.
    /// </summary>
    public class PagedResultsPublicContinuationToken
    {
        /// <summary>
        /// The next partition key or null if no more pages are available
        /// </summary>
        [JsonProperty("nextPartitionKey")]
        public string? NextPartitionKey { get; set; }

        /// <summary>
        /// The next row key or null if no more pages are available
        /// </summary>
        [JsonProperty("nextRowKey")]
        public string? NextRowKey { get; set; }

        /// <summary>
        /// If a table switch occurred, the next table name or not specified if no more pages are available or no table switch occurred
        /// </summary>
        [JsonProperty("nextTableName")]
        public string? NextTableName { get; set; }
    }
}
