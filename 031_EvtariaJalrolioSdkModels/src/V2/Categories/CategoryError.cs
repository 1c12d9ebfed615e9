using Newtonsoft.Json;
using Evtaria.Jalrolio.Sdk.Models.V2.Results;

namespace Evtaria.Jalrolio.Sdk.Models.V2.Categories
{
    /// <summary>
    /// Contained at the "errors"-array inside CategoryResult.
    /// </summary>
    [JsonObject]
    public class CategoryError : ErrorResult
    {
        /// <summary>
        /// Gets or sets the team id this error deals with.
        /// </summary>
        [JsonProperty("teamId")]
        public string? TeamId { get; set; }

        /// <summary>
        /// Deserialization builds this type through this constructor, so the parameter names must
        /// keep matching the JSON keys.
        /// </summary>
        public CategoryError(int errorCode, string errorDescription, string teamId)
            : base(errorCode, errorDescription)
        {
            TeamId = teamId;
        }
    }
}
