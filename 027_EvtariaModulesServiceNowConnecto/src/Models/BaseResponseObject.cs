/*
 * Base of the ServiceNow record shapes, holding the sys_id, the __status outcome and the __error
 * detail that every derived model shares.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Evtaria.Modules.ServiceNowConnector.Models
{
    #region Public Enums

    /// <summary>
    /// StringEnumConverter maps these by name, so JSON "Success" reads as 1 and "Failure" as 2.
    /// </summary>
    internal enum BaseResponseStatus
    {
        Success = 1,

        Failure = 2
    }

    #region Internal Classes

    internal partial class BaseResponseObject
    {
        #region Public Properties

        [JsonProperty(propertyName: "sys_id")]
        public string Id { get; set; }

        [JsonProperty(propertyName: "__status")]
        [JsonConverter(typeof(StringEnumConverter))]
        public BaseResponseStatus Status { get; set; }
         
        [JsonProperty(propertyName: "__error")]
        public Error Error { get; set; }

        #endregion Public Properties
    }

    #region Result classes controlling the API actions

    #endregion Result classes controlling the API actions

    #endregion Internal Classes

    #endregion Public Enums
}
