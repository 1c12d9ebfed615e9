using Newtonsoft.Json;
using Evtaria.Jalrolio.Sdk.Models.V2.Results;

namespace Evtaria.Jalrolio.Sdk.Models.V2.Users
{
    /// <summary>
    /// Contained at the "errors"-array inside TeamPermissionsResult.
    /// </summary>
    [JsonObject]
    public class PermissionError : ErrorResult
    {
        /// <summary>
        /// Gets or sets the team id.
        /// </summary>
        [JsonProperty("teamId")]
        public string? TeamId { get; set; }

        /// <summary>
        /// ErrorResult has no parameterless constructor, so Newtonsoft.Json builds this type
        /// through this constructor and matches the JSON names to the parameter names teamId,
        /// errorCode and errorDescription.
        /// </summary>
        public PermissionError(int errorCode, string errorDescription, string teamId)
            : base(errorCode, errorDescription)
        {
            TeamId = teamId;
        }
    }
}
