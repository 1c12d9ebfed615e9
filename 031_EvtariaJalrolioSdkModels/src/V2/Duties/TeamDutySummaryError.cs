using Newtonsoft.Json;
using Evtaria.Jalrolio.Sdk.Models.V2.Results;

namespace Evtaria.Jalrolio.Sdk.Models.V2.Duties
{
    /// <summary>
    /// Contained at the "errors"-array inside TeamDutySummaryResult.
    /// </summary>
    [JsonObject]
    public class TeamDutySummaryError : ErrorResult
    {
        /// <summary>
        /// Gets or sets the team id.
        /// </summary>
        [JsonProperty("teamId")]
        public string? TeamId { get; set; }

        /// <summary>
        /// Deserialization builds this type through this constructor, so the parameter names must
        /// keep matching the JSON keys.
        /// </summary>
        public TeamDutySummaryError(int errorCode, string errorDescription, string teamId)
            : base(errorCode, errorDescription)
        {
            TeamId = teamId;
        }
    }
}
