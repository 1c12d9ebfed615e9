/*
 * Error payload of a numeric code and a description, set only through the constructor. With no
 * parameterless constructor, Newtonsoft builds it by matching constructor parameters to JSON
 * names.
 */
#region Using Directives
using Newtonsoft.Json;
#endregion

namespace Evtaria.Net.Jalrolio.Models.V2.Results
{
    [JsonObject]
    public class ErrorResult
    {
        #region Properties

        [JsonProperty("errorCode")]
        public int ErrorCode { get; set; }

        [JsonProperty("errorDescription")]
        public string ErrorDescription { get; set; }

        #endregion

        #region .Ctor
        public ErrorResult(int errorCode, string errorDescription)
        {
            ErrorCode = errorCode;
            ErrorDescription = errorDescription;
        }
        #endregion
    }
}
