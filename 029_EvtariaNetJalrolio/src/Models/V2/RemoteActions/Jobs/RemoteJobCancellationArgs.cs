/*
 * Body that CancelAllRemoteJobs posts: a free-text description plus a timestamp, which stays
 * DateTime.MinValue if never set.
 */
using Newtonsoft.Json;
using System;

namespace Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Jobs
{
    [JsonObject]
    public class RemoteJobCancellationArgs
    {
        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("timestamp")]
        public DateTime Timestamp { get; set; }
    }
}
