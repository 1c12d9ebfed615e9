/*
 * Error tied to one team: it extends ErrorResult with the team ID and forwards the code and
 * description to the base constructor.
 */
namespace Evtaria.Net.Jalrolio.Models.V2.Teams
{
    #region Using Directives

    using Evtaria.Net.Jalrolio.Models.V2.Results;
    using Newtonsoft.Json;

    #endregion

    public class TeamUserError : ErrorResult
    {
        #region Properties

        [JsonProperty("teamId")]
        public string TeamId { get; set; }

        #endregion

        #region .Ctor

        /// <summary>
        /// The first two arguments go to ErrorResult unchanged, so the JSON names "errorCode" and
        /// "errorDescription" stay the same for this subtype.
        /// </summary>
        public TeamUserError(int errorCode, string errorDescription, string teamId) : base(
            errorCode, errorDescription)
        {
            TeamId = teamId;
        }
        #endregion
    }
}
