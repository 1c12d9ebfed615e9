using Newtonsoft.Json;
using Evtaria.Jalrolio.Sdk.Models.V2.Results;

namespace Evtaria.Jalrolio.Sdk.Models.V2.Duties
{
    /// <summary>
    /// Describes what happended to a teameam/user tuple while evaluating a duty change.
    /// <para>An instance of this type is contained within the errors array of the <see cref="MultiTeamResult{TResult, TError}"/></para>
    /// </summary>
    [JsonObject]
    public class DutyChangeError : ErrorResult
    {
        /// <summary>
        /// Gets or sets the user id.
        /// </summary>
        [JsonProperty("userId")]
        public string? UserId { get; set; }

        /// <summary>
        /// Gets or sets the team id.
        /// </summary>
        [JsonProperty("teamId")]
        public string? TeamId { get; set; }

        /// <summary>
        /// Parameter order is teamId then userId, which is the reverse of the order the members are
        /// assigned. Positional callers must follow the signature.
        /// </summary>
        public DutyChangeError(int errorCode, string errorDescription, string teamId, string userId)
            : base(errorCode, errorDescription)
        {
            UserId = userId;
            TeamId = teamId;
        }
    }
}
