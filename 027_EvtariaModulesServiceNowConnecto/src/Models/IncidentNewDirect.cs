/*
 * Request body for creating an incident with the standard ServiceNow incident field names shown in
 * the example comment, instead of the u_-prefixed keys used by IncidentNew. FromIncident fills it
 * from an Incident. IncidentNewDirectResponse holds the reply: a list of IncidentResponse records,
 * an InvalidRequestError and a status text. The fields match IncidentNew except that Description
 * is absent, so an incident's long description does not travel in this shape.
 */
using Evtaria.Common.Conversion;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Evtaria.Modules.ServiceNowConnector.Models
{
    #region Public Enums

    #region Internal Classes

    internal partial class IncidentNewDirect
    {
        #region Public Methods

        /// <summary>
        /// Copies fifteen fields by name, all of IncidentNew's except Description. IncidentState
        /// goes through Converter.GetInt to a nullable int. A null incident throws
        /// NullReferenceException.
        /// </summary>
        public static IncidentNewDirect FromIncident(Incident incident)
        {
            return new IncidentNewDirect
            {
                AdditionalComments = incident.AdditionalComments,
                AssignedTo = incident.AssignedTo,
                AssignmentGroup = incident.AssignmentGroup,
                Caller = incident.Caller,
                Category = incident.Category,
                ConfigurationItem = incident.ConfigurationItem,
                ContactType = incident.ContactType,
                Impact = incident.Impact,
                IncidentState = Converter.GetInt(incident.IncidentState),
                Location = incident.Location,
                OpenedBy = incident.OpenedBy,
                ShortDescription = incident.ShortDescription,
                Subcategory = incident.Subcategory,
                Urgency = incident.Urgency,
                WorkNotes = incident.WorkNotes,
            };
        }

        #endregion Public Methods

        /*
        ==================================================
        Example

        {
            "caller_id": "caller_id",
                "category": "category_example",
                "assignment_group": "assignment_group",
                "service_offering": "service_offering",
                "impact": "impact",
                "urgency": "urgency",
                "assigned_to": "assigned_to",
                "comments": "comments",
                "contact_type": "contact_type",
                "location": "location",
                "business_service": "business_service",
                "cmdb_ci": "cmdb_ci"
        }
        ==
        Which parameter is which ...
        https://developer.servicenow.com/app.do#!/reference/api/paris/rest/c_TableAPI#location_table-POST
        */

        #region Public Properties

        [JsonProperty(propertyName: "category")]
        public string Category { get; set; }

        /// <summary>
        /// Sent as subcategory, although the example body above does not list it.
        /// </summary>
        [JsonProperty(propertyName: "subcategory")]
        public string Subcategory { get; set; }

        /// <summary>
        /// Incident.Caller goes out under caller_id.
        /// </summary>
        [JsonProperty(propertyName: "caller_id")]
        public string Caller { get; set; }

        [JsonProperty(propertyName: "contact_type")]
        public string ContactType { get; set; }

        /// <summary>
        /// Incident.ConfigurationItem goes out as cmdb_ci, the key IncidentResponse reads back into
        /// ConfigurationItemId.
        /// </summary>
        [JsonProperty(propertyName: "cmdb_ci")]
        public string ConfigurationItem { get; set; }

        /// <summary>
        /// Incident.AdditionalComments goes out as comments, and IncidentResponse.ToIncident maps
        /// comments back to AdditionalComments.
        /// </summary>
        [JsonProperty(propertyName: "comments")]
        public string AdditionalComments { get; set; }

        [JsonProperty(propertyName: "short_description")]
        public string ShortDescription { get; set; }

        [JsonProperty(propertyName: "assignment_group")]
        public string AssignmentGroup { get; set; }

        [JsonProperty(propertyName: "assigned_to")]
        public string AssignedTo { get; set; }

        [JsonProperty(propertyName: "opened_by")]
        public string OpenedBy { get; set; }

        [JsonProperty(propertyName: "impact")]
        public string Impact { get; set; }

        [JsonProperty(propertyName: "urgency")]
        public string Urgency { get; set; }

        /// <summary>
        /// Sent as a number, while IncidentResponse reads incident_state back as a string.
        /// </summary>
        [JsonProperty(propertyName: "incident_state")]
        public int? IncidentState { get; set; }

        [JsonProperty(propertyName: "work_notes")]
        public string WorkNotes { get; set; }

        [JsonProperty(propertyName: "location")]
        public string Location { get; set; }

        #endregion Public Properties
    }

    #region Result classes controlling the API actions

    internal partial class IncidentNewDirectResponse
    {
        #region Public Properties

        /// <summary>
        /// Has no JsonProperty attribute, so Newtonsoft matches it by property name, ignoring case;
        /// a "result" key fills it.
        /// </summary>
        public List<IncidentResponse> Result { get; set; }

        public InvalidRequestError Error { get; set; }

        /// <summary>
        /// Also mapped by its own property name.
        /// </summary>
        public string StatusResult { get; set; }

        #endregion Public Properties
    }

    #endregion Result classes controlling the API actions

    #endregion Internal Classes

    #endregion Public Enums
}
