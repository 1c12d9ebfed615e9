namespace Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Jobs
{
    #region Using Directives

    using Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Actions;
    using Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Definitions;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;

    #endregion

    /// <summary>
    /// A job run of a remote action, with its creator, inputs and status history.
    /// </summary>
    [JsonObject]
    public class RemoteJob
    {
        /// <summary>
        /// Gets or sets the remote job id
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the remote action Id.
        /// </summary>
        [JsonProperty("actionId")]
        public string ActionId { get; set; }

        /// <summary>
        /// Gets or sets the remote definition Id.
        /// </summary>
        [JsonProperty("definitionId")]
        public string DefinitionId { get; set; }

        /// <summary>
        /// Gets or sets the creator of the remote job.
        /// </summary>
        [JsonProperty("creatorInfo")]
        public RemoteJobCreatorDetails Creator { get; set; }

        /// <summary>
        /// Gets or sets the options of the remote job.
        /// </summary>
        [JsonProperty("options")]
        public RemoteJobOptions Options { get; set; }

        /// <summary>
        /// Gets or sets the remote action parameters.
        /// </summary>
        [JsonProperty("parameters")]
        public List<RemoteJobParameter> Parameters { get; set; }

        /// <summary>
        /// Gets or sets the user definable external ID.
        /// </summary>
        [JsonProperty("externalId")]
        public string ExternalId { get; set; }

        /// <summary>
        /// Gets or sets the status code of the remote job.
        /// </summary>
        [JsonProperty("statusCode")]
        public RemoteJobStatusCodes StatusCode { get; set; }

        /// <summary>
        /// Gets or sets the status description of the remote  job.
        /// </summary>
        [JsonProperty("statusDescription")]
        public string StatusDescription { get; set; }

        /// <summary>
        /// Gets or sets the status details of the remote job.
        /// </summary>
        [JsonProperty("statusDetails")]
        public string StatusDetails { get; set; }

        /// <summary>
        /// Gets or sets the timestamp of the remote job when the status was last updated.
        /// </summary>
        [JsonProperty("lastUpdate")]
        public DateTime LastUpdate { get; set; }

        /// <summary>
        /// Gets or sets the timestamp of the remote job when its execution was activated.
        /// </summary>
        [JsonProperty("activatedAt")]
        public DateTime? ActivatedAt { get; set; }

        /// <summary>
        /// Gets or sets the timestamp of the remote job when it was created.
        /// </summary>
        [JsonProperty("createdAt")]
        public DateTime CreatedAt { get; set; }

        /// <summary>
        /// Gets or sets the timestamp of the remote job when its execution was started.
        /// </summary>
        [JsonProperty("startedAt")]
        public DateTime? StartedAt { get; set; }
    }
}
