/*
 * Error body with error and reason texts, held by IncidentNewResponse, IncidentNewDirectResponse
 * and IncidentUpdateResult. It is separate from the message and reason Error carried by
 * BaseResponseObject.
 */
namespace Evtaria.Modules.ServiceNowConnector.Models
{
    #region Public Enums

    #region Internal Classes

    internal partial class InvalidRequestError
    {
        #region Public Properties

        [Newtonsoft.Json.JsonProperty(propertyName: "error")]
        public string Error { get; set; }

        [Newtonsoft.Json.JsonProperty(propertyName: "reason")]
        public string Reason { get; set; }

        #endregion Public Properties
    }

    #region Result classes controlling the API actions

    #endregion Result classes controlling the API actions

    #endregion Internal Classes

    #endregion Public Enums
}
