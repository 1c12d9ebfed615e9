/*
 * Shape of one result row in IncidentNewResponse. It holds sys_-prefixed bookkeeping of the
 * import, a target record id, a status, a message and a reason, and the same u_-prefixed incident
 * fields that IncidentNew sends. Every property is a string, including sys_mod_count and
 * u_incident_state, which other models read as integers. __status is kept as plain text here,
 * whereas BaseResponseObject reads that key into the BaseResponseStatus enum.
 */
using Evtaria.Common.Conversion;
using Newtonsoft.Json;

namespace Evtaria.Modules.ServiceNowConnector.Models
{
    #region Public Enums

    #region Internal Classes

    internal partial class IncidentNewResult
    {
        #region Public Properties

        /// <summary>
        /// Kept as raw text; this class does not parse it into an Error object.
        /// </summary>
        [JsonProperty(propertyName: "sys_row_error")]
        public string SysRowError { get; set; }

        [JsonProperty(propertyName: "sys_created_on")]
        public string SysCreatedOn { get; set; }

        [JsonProperty(propertyName: "sys_import_state")]
        public string SysImportState { get; set; }

        [JsonProperty(propertyName: "sys_import_state_comment")]
        public string SysImportStateComment { get; set; }

        [JsonProperty(propertyName: "sys_tags")]
        public string SysTags { get; set; }

        [JsonProperty(propertyName: "sys_transform_map")]
        public string SysTransformMap { get; set; }

        [JsonProperty(propertyName: "sys_updated_by")]
        public string SysUpdatedBy { get; set; }

        [JsonProperty(propertyName: "template_import_log")]
        public string TemplateImportLog { get; set; }

        /// <summary>
        /// A string here, while IncidentResponse reads sys_mod_count as a nullable int.
        /// </summary>
        [JsonProperty(propertyName: "sys_mod_count")]
        public string SysModCount { get; set; }

        [JsonProperty(propertyName: "sys_target_table")]
        public string SysTargetTable { get; set; }

        [JsonProperty(propertyName: "sys_import_set")]
        public string SysImportSet { get; set; }

        // Important
        [JsonProperty(propertyName: "__status")]
        public string Status { get; set; }

        // Important
        [JsonProperty(propertyName: "sys_target_sys_id")]
        public string SysTargetSysId { get; set; }

        /// <summary>
        /// Declared here because this class does not derive from BaseResponseObject, which maps
        /// sys_id to Id.
        /// </summary>
        [JsonProperty(propertyName: "sys_id")]
        public string SysId { get; set; }

        [JsonProperty(propertyName: "sys_updated_on")]
        public string SysUpdatedOn { get; set; }

        [JsonProperty(propertyName: "sys_created_by")]
        public string SysCreatedBy { get; set; }

        [JsonProperty(propertyName: "sys_import_row")]
        public string SysImportRow { get; set; }

        [JsonProperty(propertyName: "sys_class_name")]
        public string SysClassName { get; set; }

        // Important
        [JsonProperty(propertyName: "message")]
        public string Message { get; set; }

        // Important
        [JsonProperty(propertyName: "reason")]
        public string Reason { get; set; }

        /// <summary>
        /// The u_ properties from here on use the same keys as IncidentNew, but all as strings.
        /// </summary>
        [JsonProperty(propertyName: "u_opened_by")]
        public string OpenedBy { get; set; }

        /// <summary>
        /// A string, unlike IncidentNew.IncidentState, which sends this key as a nullable int.
        /// </summary>
        [JsonProperty(propertyName: "u_incident_state")]
        public string IncidentState { get; set; }

        [JsonProperty(propertyName: "u_short_description")]
        public string ShortDescription { get; set; }

        [JsonProperty(propertyName: "u_assigned_to")]
        public string AssignedTo { get; set; }

        [JsonProperty(propertyName: "u_configuration_item")]
        public string ConfigurationItem { get; set; }

        [JsonProperty(propertyName: "u_assignment_group")]
        public string AssignmentGroup { get; set; }

        [JsonProperty(propertyName: "u_additional_comments")]
        public string AdditionalComments { get; set; }
        
        [JsonProperty(propertyName: "u_contact_type")]
        public string ContactType { get; set; }

        [JsonProperty(propertyName: "u_urgency")]
        public string Urgency { get; set; }

        [JsonProperty(propertyName: "u_subcategory")]
        public string Subcategory { get; set; }

        [JsonProperty(propertyName: "u_impact")]
        public string Impact { get; set; }

        [JsonProperty(propertyName: "u_category")]
        public string Category { get; set; }

        [JsonProperty(propertyName: "u_location")]
        public string Location { get; set; }

        [JsonProperty(propertyName: "u_caller")]
        public string Caller { get; set; }

        [JsonProperty(propertyName: "u_work_notes")]
        public string WorkNotes { get; set; }

        #endregion Public Properties
    }

    #region Result classes controlling the API actions

    #endregion Result classes controlling the API actions

    #endregion Internal Classes

    #endregion Public Enums
}
