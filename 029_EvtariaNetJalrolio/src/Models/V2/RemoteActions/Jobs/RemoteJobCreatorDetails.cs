using Newtonsoft.Json;

namespace Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Jobs
{
    /// <summary>
    /// Says who started a job.
    /// </summary>
    [JsonObject]
    public class RemoteJobCreatorDetails
    {
        /// <summary>
        /// Gets or sets the reference ID of the creator.
        /// </summary>
        [JsonProperty("referenceId")]
        public string ReferenceId { get; set; }

        /// <summary>
        /// Gets or sets the reference name of the creator.
        /// </summary>
        [JsonProperty("referenceName")]
        public string ReferenceName { get; set; }

        /// <summary>
        /// Gets or sets the type of the creator.
        /// </summary>
        [JsonProperty("type")]
        public RemoteJobCreatorType Type { get; set; }
    }
}
