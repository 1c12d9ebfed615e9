/*
 * Holds one page of results plus the token used to request the next page.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evtaria.Net.Jalrolio.Models.V2.Results
{
    [JsonObject]
    public class PagedResultsPublic<T>
    {
        #region Properties
        [JsonProperty("continuationToken")]
        public string ContinuationToken { get; set; }

        /// <summary>
        /// Computed, not stored: a null or empty token gives false, so the last page is marked by
        /// leaving the token out.
        /// </summary>
        [JsonProperty("hasMore")]
        public bool HasMore => !string.IsNullOrEmpty(ContinuationToken);

        [JsonProperty("results")]
        public List<T> Results { get; set; }
        #endregion
    }
}
