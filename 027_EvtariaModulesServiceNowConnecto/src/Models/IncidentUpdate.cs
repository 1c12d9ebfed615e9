/*
 * Body for a partial incident update: seven u_-prefixed fields plus the sys_id, __status and
 * __error inherited from BaseResponseObject. The second constructor builds it from an
 * IncidentResponse, and IncidentResponse.FromIncidentUpdate performs the reverse copy.
 * IncidentUpdateResult pairs an IncidentResponse with an InvalidRequestError.
 */
namespace Evtaria.Modules.ServiceNowConnector.Models
{
    #region Public Enums

    #region Internal Classes

    internal partial class IncidentUpdate : BaseResponseObject
    {
        #region Public Constructors

        public IncidentUpdate()
        {
            // nothing
        }

        /// <summary>
        /// The record's sys_id moves to IncidentId, which is sent as u_incident_id, and the
        /// inherited Id is set to an empty string. A null incident throws NullReferenceException.
        /// </summary>
        public IncidentUpdate(IncidentResponse incident)
        {
            Id = "";
            IncidentId = incident.Id;
            AssignedTo = incident.AssignedTo;
            State = incident.State;
            CloseCode = incident.CloseCode;
            CloseNotes = incident.CloseNotes;
            Comments = incident.Comments;
            WorkNotes = incident.WorkNotes;
            Status = incident.Status;
            Error = incident.Error;
        }

        #endregion Public Constructors

        #region Public Properties

        [Newtonsoft.Json.JsonProperty(propertyName: "u_incident_id")]
        public string IncidentId { get; set; }

        [Newtonsoft.Json.JsonProperty(propertyName: "u_assigned_to")]
        public string AssignedTo { get; set; }

        [Newtonsoft.Json.JsonProperty(propertyName: "u_state")]
        public string State { get; set; }

        [Newtonsoft.Json.JsonProperty(propertyName: "u_close_code")]
        public string CloseCode { get; set; }

        [Newtonsoft.Json.JsonProperty(propertyName: "u_close_notes")]
        public string CloseNotes { get; set; }

        [Newtonsoft.Json.JsonProperty(propertyName: "u_comments")]
        public string Comments { get; set; }

        [Newtonsoft.Json.JsonProperty(propertyName: "u_work_notes")]
        public string WorkNotes { get; set; }

        #endregion Public Properties
    }

    #region Result classes controlling the API actions

    /// <summary>
    /// Pairs an incident response with an InvalidRequestError; both properties are internal and
    /// have no JsonProperty attribute.
    /// </summary>
    internal class IncidentUpdateResult
    {
        #region Public Properties

        internal IncidentResponse Incident { get; set; }

        internal InvalidRequestError Error { get; set; }

        #endregion Public Properties
    }

    #endregion Result classes controlling the API actions

    #endregion Internal Classes

    #endregion Public Enums
}
