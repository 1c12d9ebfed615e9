/*
 * String keys for the incident fields that an Alert carries as event parameters in its XML
 * message. The values match the literal names that Alert.ConvertToXml writes and ParseFromXml
 * reads, so a key renamed here must also be renamed there.
 */
namespace Evtaria.Modules.ServiceNowConnector.Common
{
    /// <summary>
    /// Event Parameters
    /// Map from the INCIDENT_BASE table in ServiceNow
    /// </summary>
    public static class EventParameters
    {
        public const string INCIDENT_ID = "IncidentId";
        public const string NUMBER = "Number";
        public const string DESCRIPTION = "Description";
        public const string SHORT_DESCRIPTION = "ShortDescription";
        /// <summary>
        /// Written only when ModifiedCount has a value, and read back as a nullable int.
        /// </summary>
        public const string MODIFIED_COUNT = "ModifiedCount";
        public const string ASSIGNMENT_GROUP_ID = "AssignmentGroupId";
        public const string ASSIGNMENT_GROUP_NAME = "AssignmentGroupName";
        /// <summary>
        /// Written as "1" or "0" only when AssignmentGroupChanged has a value; ParseFromXml does
        /// not read it back.
        /// </summary>
        public const string ASSIGNMENT_GROUP_CHANGED = "AssignmentGroupChanged";
        public const string ASSIGNED_TO = "AssignedTo";
        public const string ASSIGNED_TO_USERNAME = "AssignedToUserName";
        public const string ASSIGNED_TO_NAME = "AssignedToName";
        public const string OPENED_BY = "OpenedBy";
        public const string OPENED_BY_USERNAME = "OpenedByUserName";
        public const string OPENED_BY_NAME = "OpenedByName";
        public const string CALLER_ID = "CallerId";
        public const string CALLER_USERNAME = "CallerUserName";
        public const string CALLER_NAME = "CallerName";
        public const string CONFIGURATION_ITEM_ID = "ConfigurationItemId";
        public const string CONFIGURATION_ITEM_NAME = "ConfigurationItemName";
        public const string CREATED_BY = "CreatedBy";
        public const string UPDATED_BY = "UpdatedBy";
        public const string RESOLVED_BY = "ResolvedBy";
        public const string CLOSED_BY = "ClosedBy";
        public const string REOPENED = "Reopened";
        public const string IMPACT = "Impact";
        /// <summary>
        /// Holds the Impact enum value for the numeric Impact code, for example 2 maps to Medium;
        /// the other Display keys pair with their codes in the same way.
        /// </summary>
        public const string IMPACT_DISPLAY = "ImpactDisplay";
        public const string URGENCY = "Urgency";
        public const string URGENCY_DISPLAY = "UrgencyDisplay";
        public const string PRIORITY = "Priority";
        public const string PRIORITY_DISPLAY = "PriorityDisplay";
        /// <summary>
        /// Always written, because State is a non-nullable enum; a missing State on input falls
        /// back to States.None.
        /// </summary>
        public const string STATE = "State";
        public const string STATE_DISPLAY = "StateDisplay";
        public const string REASSIGNMENT_COUNT = "ReassignmentCount";
        public const string ESCALATED = "Escalated";
        public const string CONTACT_TYPE = "ContactType";
        public const string PROBLEM_ID = "ProblemId";
        public const string CATEGORY = "Category";
        public const string CLOSE_CODE = "CloseCode";
        public const string KNOWLEDGE = "Knowledge";
        /// <summary>
        /// The date keys are written typed as DateTime; the message timestamp takes the first
        /// present of ClosedAt, UpdatedOn and CreatedOn, or else the current UTC time.
        /// </summary>
        public const string CREATED_ON = "CreatedOn";
        public const string OPENED_AT = "OpenedAt";
        public const string UPDATED_ON = "UpdatedOn";
        public const string RESOLVED_AT = "ResolvedAt";
        public const string CLOSED_AT = "ClosedAt";
    }
}
