#nullable enable

using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.V2.Results
{

    /// <summary>
    /// Error details for a service request
    /// </summary>
    [JsonObject]
    public class ErrorResult
    {
        /// <summary>
        /// The error code identifies a specific error such as a 404 or 503.
        /// </summary>
        [JsonProperty("errorCode")]
        public int ErrorCode { get; set; }

        /// <summary>
        /// Optional error description.
        /// </summary>
        [JsonProperty("errorDescription")]
        public string? ErrorDescription { get; set; }

        /// <summary>
        /// Newtonsoft.Json also uses this constructor when deserializing, because the type has no
        /// parameterless one.
        /// </summary>
        public ErrorResult(int errorCode, string errorDescription)
        {
            ErrorCode = errorCode;
            ErrorDescription = errorDescription;
        }
    }
}
