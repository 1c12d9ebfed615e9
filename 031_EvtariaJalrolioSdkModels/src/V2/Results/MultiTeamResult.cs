using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.V2.Results
{
    /// <summary>
    /// Wraps the result of a request that was executed for multiple teams at once.
    /// </summary>
    [JsonObject]
    public class MultiTeamResult<TResult, TError> where TError : ErrorResult
    {
        /// <summary>
        /// The result data for those teams, it worked fine for
        /// </summary>
        [JsonProperty("data")]
        public List<TResult> Data { get; set; }

        /// <summary>
        /// Details for the teams where errors occured (empty array if no errors occured).
        /// </summary>
        [JsonProperty("errors")]       
        public List<TError> Errors { get; set; }

        /// <summary>
        /// Newtonsoft.Json deserializes through this constructor by matching "data" and "errors".
        /// ToList throws ArgumentNullException if either sequence is null.
        /// </summary>
        public MultiTeamResult(IEnumerable<TResult> data, IEnumerable<TError> errors)
        {
            // Copies into new lists, so later changes to the source sequences do not show up here.
            Data = data.ToList();
            Errors = errors.ToList();
        }
    }
}
