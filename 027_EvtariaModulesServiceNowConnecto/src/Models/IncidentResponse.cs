/*
 * Incident record read from the ServiceNow Table API, adding incident fields to the sys_id,
 * __status and __error inherited from BaseResponseObject. ToIncident turns it into the connector's
 * Incident, renaming fields such as caller_id to Caller and turning the numeric impact and urgency
 * into strings. FromIncidentUpdate goes the other way for partial updates, building a response
 * that holds only what an IncidentUpdate carries. The IncidentUpdate constructor reverses that
 * copy.
 */
using Evtaria.Common.Conversion;
using Newtonsoft.Json;
using System;

namespace Evtaria.Modules.ServiceNowConnector.Models
{
    #region Public Enums

    #region Internal Classes

    // implements  https://developer.servicenow.com/app.do#!/reference/api/paris/rest/c_TableAPI#table-GET
    internal partial class IncidentResponse : BaseResponseObject
    {
        #region Public Methods

        /// <summary>
        /// Copies 28 fields. Description, State, ModifiedCount, UpdatedOn, UpdatedBy, CreatedOn,
        /// CreatedBy, Escalated and the inherited Id are not carried over. Impact and Urgency
        /// become text: null gives "" and an impact of 2 gives "2". Priority, Reopened and
        /// ReassignmentCount stay nullable ints.
        /// </summary>
        public Incident ToIncident()
        {
            return new Incident
            {
                AdditionalComments = Comments,
                AssignedTo = AssignedTo,
                AssignmentGroup = AssignmentGroupId,
                Caller = CallerId,
                Category = Category,
                CloseCode = CloseCode,
                ClosedAt = ClosedAt,
                ClosedBy = ClosedBy,
                CloseNotes = CloseNotes,
                ConfigurationItem = ConfigurationItemId,
                ContactType = ContactType,
                Impact = Impact is null ? "" : Impact.ToString(),
                IncidentState = IncidentState,
                Knowledge = Knowledge,
                Location = LocationId,
                Number = Number,
                OpenedAt = OpenedAt,
                OpenedBy = OpenedBy,
                Priority = Priority,
                ProblemId = ProblemId,
                ReassignmentCount = ReassignmentCount,
                Reopened = Reopened,
                ResolvedAt = ResolvedAt,
                ResolvedBy = ResolvedBy,
                ShortDescription = ShortDescription,
                Subcategory = Subcategory,
                Urgency = Urgency is null ? "" : Urgency.ToString(),
                WorkNotes = WorkNotes,
            };
        }

        /// <summary>
        /// We have to convert an incident to an incident response to
        /// allow a partial incident update
        /// </summary>
        /// <param name="incidentUpdate"></param>
        /// <returns></returns>
        public static IncidentResponse FromIncidentUpdate(IncidentUpdate incidentUpdate)
        {
            // A null update gives null instead of throwing.
            if (incidentUpdate is null)
            {
                return null;
            }

            // IncidentId becomes this response's sys_id, and only the nine listed properties are
            // set; every other property keeps its default of null.
            return new IncidentResponse
            {
                Id = incidentUpdate.IncidentId,
                AssignedTo = incidentUpdate.AssignedTo,
                State = incidentUpdate.State,
                CloseCode = incidentUpdate.CloseCode,
                CloseNotes = incidentUpdate.CloseNotes,
                Comments = incidentUpdate.Comments,
                WorkNotes = incidentUpdate.WorkNotes,
                Status = incidentUpdate.Status,
                Error = incidentUpdate.Error
            };
        }

        #endregion Public Methods

        #region Public Properties

        [JsonProperty(propertyName: "number")]
        public string Number { get; set; }

        [JsonProperty(propertyName: "description")]
        public string Description { get; set; }

        [JsonProperty(propertyName: "short_description")]
        public string ShortDescription { get; set; }

        /// <summary>
        /// Read as a nullable int, while IncidentNewResult reads the same key as a string.
        /// </summary>
        [JsonProperty(propertyName: "sys_mod_count")]
        public int? ModifiedCount { get; set; }

        [JsonProperty(propertyName: "sys_updated_on")]
        public DateTime? UpdatedOn { get; set; }

        [JsonProperty(propertyName: "sys_updated_by")]
        public string UpdatedBy { get; set; }

        [JsonProperty(propertyName: "assignment_group")]
        public string AssignmentGroupId { get; set; }

        [JsonProperty(propertyName: "assigned_to")]
        public string AssignedTo { get; set; }

        [JsonProperty(propertyName: "closed_at")]
        public DateTime? ClosedAt { get; set; }

        [JsonProperty(propertyName: "closed_by")]
        public string ClosedBy { get; set; }

        [JsonProperty(propertyName: "sys_created_on")]
        public DateTime? CreatedOn { get; set; }

        [JsonProperty(propertyName: "sys_created_by")]
        public string CreatedBy { get; set; }

        [JsonProperty(propertyName: "opened_by")]
        public string OpenedBy { get; set; }

        [JsonProperty(propertyName: "opened_at")]
        public DateTime? OpenedAt { get; set; }

        [JsonProperty(propertyName: "reopen_count")]
        public int? Reopened { get; set; }

        /// <summary>
        /// Numeric here; ToIncident hands Impact and Urgency on as strings.
        /// </summary>
        [JsonProperty(propertyName: "impact")]
        public int? Impact { get; set; }

        [JsonProperty(propertyName: "urgency")]
        public int? Urgency { get; set; }

        [JsonProperty(propertyName: "priority")]
        public int? Priority { get; set; }

        [JsonProperty(propertyName: "category")]
        public string Category { get; set; }

        [JsonProperty(propertyName: "subcategory")]
        public string Subcategory { get; set; }

        /// <summary>
        /// state and incident_state are separate keys, both strings. ToIncident copies only
        /// incident_state, while the update path copies only state.
        /// </summary>
        [JsonProperty(propertyName: "state")]
        public string State { get; set; }

        [JsonProperty(propertyName: "incident_state")]
        public string IncidentState { get; set; }

        [JsonProperty(propertyName: "escalation")]
        public int? Escalated { get; set; }

        [JsonProperty(propertyName: "contact_type")]
        public string ContactType { get; set; }

        [JsonProperty(propertyName: "problem_id")]
        public string ProblemId { get; set; }

        [JsonProperty(propertyName: "knowledge")]
        public bool? Knowledge { get; set; }

        [JsonProperty(propertyName: "reassignment_count")]
        public int? ReassignmentCount { get; set; }

        [JsonProperty(propertyName: "close_code")]
        public string CloseCode { get; set; }

        [JsonProperty(propertyName: "close_notes")]
        public string CloseNotes { get; set; }

        [JsonProperty(propertyName: "resolved_at")]
        public DateTime? ResolvedAt { get; set; }

        [JsonProperty(propertyName: "resolved_by")]
        public string ResolvedBy { get; set; }

        [JsonProperty(propertyName: "work_notes")]
        public string WorkNotes { get; set; }
      
        /// <summary>
        /// Read from cmdb_ci, the key IncidentNewDirect writes from Incident.ConfigurationItem.
        /// </summary>
        [JsonProperty(propertyName: "cmdb_ci")]
        public string ConfigurationItemId { get; set; }

        [JsonProperty(propertyName: "caller_id")]
        public string CallerId { get; set; }
        [JsonProperty(propertyName: "comments")]
        public string Comments { get; set; }

        /// <summary>
        /// Read from location_id, whereas IncidentNewDirect writes a location key; ToIncident puts
        /// this value into Incident.Location.
        /// </summary>
        [JsonProperty(propertyName: "location_id")]
        public string LocationId { get; set; }

        #endregion Public Properties
    }

    #region Result classes controlling the API actions

    #endregion Result classes controlling the API actions

    #endregion Internal Classes

    #endregion Public Enums
}
