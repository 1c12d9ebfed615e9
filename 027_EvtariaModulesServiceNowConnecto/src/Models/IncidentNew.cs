/*
 * Request body for creating an incident through the inbound web service described in the existing
 * comment. FromIncident copies an Incident into this shape, and each value is written under a
 * u_-prefixed key such as u_short_description. Unlike IncidentNewDirect, it carries Description.
 * IncidentNewResult reads the same u_ keys back.
 */
using Evtaria.Common.Conversion;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Evtaria.Modules.ServiceNowConnector.Models
{
    #region Public Enums

    #region Internal Classes

    internal partial class IncidentNew
    {
        #region Public Methods

        /// <summary>
        /// Copies sixteen fields by name. Only IncidentState changes type, going through
        /// Converter.GetInt into the nullable int sent as u_incident_state. A null incident throws
        /// NullReferenceException on the first property read.
        /// </summary>
        public static IncidentNew FromIncident(Incident incident)
        {
            return new IncidentNew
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
                Description = incident.Description,
                Subcategory = incident.Subcategory,
                Urgency = incident.Urgency,
                WorkNotes = incident.WorkNotes,
            };
        }

        #endregion Public Methods

        #region Public Properties

        // https://developer.servicenow.com/app.do#!/table/incident/v1_get_newrequest?navFilter=post%20%2Ftable%2F%7Btable_name%7D
        // The schema for this inbound web service is a compound field called data. This field is an array that is shaped like an incident record with the fields described below.
        [JsonProperty(propertyName: "u_short_description")]
        public string ShortDescription { get; set; }

        /// <summary>
        /// Filled by FromIncident here, while IncidentNewDirect has no matching field.
        /// </summary>
        [JsonProperty(propertyName: "u_description")]
        public string Description { get; set; }

        [JsonProperty(propertyName: "u_assignment_group")]
        public string AssignmentGroup { get; set; }

        [JsonProperty(propertyName: "u_assigned_to")]
        public string AssignedTo { get; set; }

        [JsonProperty(propertyName: "u_opened_by")]
        public string OpenedBy { get; set; }

        [JsonProperty(propertyName: "u_impact")]
        public string Impact { get; set; }

        [JsonProperty(propertyName: "u_urgency")]
        public string Urgency { get; set; }

        [JsonProperty(propertyName: "u_category")]
        public string Category { get; set; }

        [JsonProperty(propertyName: "u_subcategory")]
        public string Subcategory { get; set; }

        /// <summary>
        /// Numeric here, while IncidentNewResult reads the same u_incident_state key back as a
        /// string.
        /// </summary>
        [JsonProperty(propertyName: "u_incident_state")]
        public int? IncidentState { get; set; }

        [JsonProperty(propertyName: "u_work_notes")]
        public string WorkNotes { get; set; }

        [JsonProperty(propertyName: "u_configuration_item")]
        public string ConfigurationItem { get; set; }

        [JsonProperty(propertyName: "u_caller")]
        public string Caller { get; set; }

        [JsonProperty(propertyName: "u_location")]
        public string Location { get; set; }

        /// <summary>
        /// Sent as u_additional_comments, whereas IncidentNewDirect sends the same value under
        /// comments.
        /// </summary>
        [JsonProperty(propertyName: "u_additional_comments")]
        public string AdditionalComments { get; set; }

        [JsonProperty(propertyName: "u_contact_type")]
        public string ContactType { get; set; }

        #endregion Public Properties
    }

    #region Result classes controlling the API actions

    #endregion Result classes controlling the API actions

    #endregion Internal Classes

    #endregion Public Enums
}
