/*
 * Paging filter pairing a continuation token with an optional status.
 */
namespace Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Jobs
{
    #region Using Directives

    using Evtaria.Net.Jalrolio.Models.Results;
    using Newtonsoft.Json;

    #endregion

    [JsonObject]
    public class RemoteJobsPagedFilter
    {
        #region Properties

        [JsonProperty("continuationToken")]
        public PagedResultsPublicContinuationToken ContinuationToken { get; set; }

        /// <summary>
        /// The property is named StatusCodes but serializes as "statusCode", so a rename must keep
        /// the JSON name.
        /// </summary>
        [JsonProperty("statusCode")]
        public RemoteJobStatusCodes? StatusCodes { get; set; }

        #endregion
    }
}
