using Newtonsoft.Json;
using Evtaria.Jalrolio.Sdk.Models.V2.Results;

namespace Evtaria.Jalrolio.Sdk.Models.V2.Duties
{
    /// <summary>
    /// Contained at the "errors"-array inside TeamDutySettingsResult.
    /// </summary>
    public class TeamDutySettingsError : ErrorResult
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
        public TeamDutySettingsError(int errorCode, string errorDescription, string teamId)
            : base(errorCode, errorDescription)
        {
            TeamId = teamId;
        }
    }
}
