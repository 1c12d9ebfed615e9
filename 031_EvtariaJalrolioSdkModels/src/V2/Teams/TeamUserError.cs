using Newtonsoft.Json;
using Evtaria.Jalrolio.Sdk.Models.V2.Results;

namespace Evtaria.Jalrolio.Sdk.Models.V2.Teams
{
    /// <summary>
    /// Contained within a TeamUserError, describing what happended to a teameam/user tuple while a request was executed.
    /// </summary>
    public class TeamUserError : ErrorResult
    {
        /// <summary>
        /// Gets or sets the team id.
        /// </summary>
        [JsonProperty("teamId")]
        public string? TeamId { get; set; }

        /// <summary>
        /// Without a parameterless constructor, deserialization goes through this constructor. Its
        /// parameter names must keep matching the JSON names errorCode, errorDescription and
        /// teamId.
        /// </summary>
        public TeamUserError(int errorCode, string errorDescription, string teamId)
            : base(errorCode, errorDescription)
        {
            TeamId = teamId;
        }
    }
}
