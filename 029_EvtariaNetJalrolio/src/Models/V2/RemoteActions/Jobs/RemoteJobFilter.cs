using Newtonsoft.Json;
using System;

namespace Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Jobs
{
    /// <summary>
    /// Filter object used to retrieve remote action jobs from a remote action.
    /// </summary>
    [JsonObject]
    public class RemoteJobFilter
    {
        /// <summary>
        /// Gets or sets a list of remote job statuses to filter by.
        /// </summary>
        [JsonProperty("statusCodes")]
        public RemoteJobStatusCodes? StatusCodes { get; set; }

        /// <summary>
        /// Gets or sets a creation date for remote job entries to filter by.
        /// </summary>
        [JsonProperty("olderThan")]
        public DateTime? OlderThan { get; set; }
    }
}
