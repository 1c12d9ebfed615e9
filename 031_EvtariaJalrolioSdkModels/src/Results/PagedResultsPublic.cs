/*
 * Wraps one page of results of type T together with the token used to fetch the next page.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Results
{
    [JsonObject()]
    public class PagedResultsPublic<T>
    {
        [JsonProperty("continuationToken")]
        public PagedResultsPublicContinuationToken ContinuationToken { get; set; }

        /// <summary>
        /// This is computed from the token and has no setter, so any "hasMore" value in incoming
        /// JSON is not stored.
        /// </summary>
        [JsonProperty("hasMore")]
        public bool HasMore => ContinuationToken != null;

        [JsonProperty("results")]
        public List<T> Results { get; set; }
    }
}
