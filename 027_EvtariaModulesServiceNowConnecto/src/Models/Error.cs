/*
 * Error detail read from the __error key of BaseResponseObject, holding a message text and a
 * reason text.
 */
namespace Evtaria.Modules.ServiceNowConnector.Models
{
    #region Public Enums

    #region Internal Classes

    internal partial class Error
    {
        #region Public Properties

        [Newtonsoft.Json.JsonProperty(propertyName: "message")]
        public string Message { get; set; }

        [Newtonsoft.Json.JsonProperty(propertyName: "reason")]
        public string Reason { get; set; }

        #endregion Public Properties
    }

    #region Result classes controlling the API actions

    #endregion Result classes controlling the API actions

    #endregion Internal Classes

    #endregion Public Enums
}
