/*
 * Marks where a paged query resumes, by next partition key, row key and table name, and is sent
 * back through EventFilter.ContinuationToken to get the next page.
 */
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Results
{
    [JsonObject()]
    public class PagedResultsPublicContinuationToken
    {
        [JsonProperty(PropertyName = "nextPartitionKey")]
        public string NextPartitionKey { get; set; }

        [JsonProperty(PropertyName = "nextRowKey")]
        public string NextRowKey { get; set; }

        [JsonProperty(PropertyName = "nextTableName")]
        public string NextTableName { get; set; }
    }
}
