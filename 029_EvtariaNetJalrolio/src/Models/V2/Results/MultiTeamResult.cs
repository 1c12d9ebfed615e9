namespace Evtaria.Net.Jalrolio.Models.V2.Results
{
#region Using Directives
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using System.Linq;
#endregion

    /// <summary>
    /// TError is bound to ErrorResult, so errors such as TeamUserError always carry a code and a
    /// description.
    /// </summary>
    [JsonObject]
    public class MultiTeamResult<TResult, TError> where TError : ErrorResult
    {
        #region Properties

        [JsonProperty("data")]
        public List<TResult> Data { get; set; }

        [JsonProperty("errors")]
        public List<TError> Errors { get; set; }

        #endregion

        #region .Ctor

        /// <summary>
        /// ToList copies both sequences, so later changes to the sources are not seen. A null
        /// argument makes ToList throw before anything is assigned.
        /// </summary>
        public MultiTeamResult(IEnumerable<TResult> data, IEnumerable<TError> errors)
        {
            Data = data.ToList();
            Errors = errors.ToList();
        }

        #endregion
    }
}
