namespace Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Jobs
{
    #region Using Directives

    using Newtonsoft.Json;
    using System;

    #endregion

    /// <summary>
    /// A status report of the executing system for a job; ExternalId is the job id of that system.
    /// </summary>
    [JsonObject]
    public class RemoteJobStatus
    {
        [JsonProperty("externalId")]
        public string ExternalId { get; set; }

        [JsonProperty("statusCode")]
        public RemoteJobStatusCodes StatusCode { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("details")]
        public string Details { get; set; }

        [JsonProperty("timestamp")]
        public DateTime Timestamp { get; set; }
    }
}
