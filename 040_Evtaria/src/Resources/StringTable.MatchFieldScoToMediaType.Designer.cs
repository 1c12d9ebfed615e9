namespace Resources {
    internal partial class StringTable {

        internal static string MATCHFIELD_SCO_WORKFLOW_SMS {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCO_WORKFLOW_SMS", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCO_WORKFLOW_TICKET {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCO_WORKFLOW_TICKET", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCO_WORKFLOW_USERORGROUP {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCO_WORKFLOW_USERORGROUP", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCO_WORKFLOW_VOICE {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCO_WORKFLOW_VOICE", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_ActualEndDate {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_ActualEndDate", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_ActualStartDate {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_ActualStartDate", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_AffectedItems {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_AffectedItems", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_AFFECTEDSERVICE_Classifications {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_AFFECTEDSERVICE_Classifications", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_AFFECTEDSERVICE_DisplayNames {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_AFFECTEDSERVICE_DisplayNames", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_AFFECTEDSERVICE_ObjectStatuses {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_AFFECTEDSERVICE_ObjectStatuses", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_AFFECTEDSERVICE_Owners {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_AFFECTEDSERVICE_Owners", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_AFFECTEDSERVICE_Priorities {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_AFFECTEDSERVICE_Priorities", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_AFFECTEDSERVICE_Statuses {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_AFFECTEDSERVICE_Statuses", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_AutomationTasks {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_AutomationTasks", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_CAUSEDSLOBREACHES {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_CAUSEDSLOBREACHES", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_CAUSEDSLOBREACHRECENTLY {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_CAUSEDSLOBREACHRECENTLY", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_CAUSEDSLOWARNINGRECENTLY {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_CAUSEDSLOWARNINGRECENTLY", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_CAUSEDSLOWARNINGS {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_CAUSEDSLOWARNINGS", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_Classification {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_Classification", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_ClosedDate {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_ClosedDate", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_ContactMethod {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_ContactMethod", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_CreatedDate {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_CreatedDate", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_Description {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_Description", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_DisplayName {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_DisplayName", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_EAWorkflowAnalystAssignment {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_EAWorkflowAnalystAssignment", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_EAWorkflowNotifyAffectedUser {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_EAWorkflowNotifyAffectedUser", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_EAWorkflowNotifyAssignedAnalyst {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_EAWorkflowNotifyAssignedAnalyst", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_EAWorkflowSimplyForward {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_EAWorkflowSimplyForward", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_Escalated {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_Escalated", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_HasCreatedKnowledgeArticle {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_HasCreatedKnowledgeArticle", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_Id {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_Id", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_Impact {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_Impact", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_INSERTSTATUS {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_INSERTSTATUS", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_INSERTSTATUS_DESCRIPTION {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_INSERTSTATUS_DESCRIPTION", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_IS_NEW_ALERT {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_IS_NEW_ALERT", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_IS_UPDATED_ALERT {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_IS_UPDATED_ALERT", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_LastModifiedSource {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_LastModifiedSource", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_NeedsKnowledgeArticle {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_NeedsKnowledgeArticle", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_Priority {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_Priority", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_ResolutionCategory {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_ResolutionCategory", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_ResolutionDescription {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_ResolutionDescription", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_ResolvedDate {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_ResolvedDate", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_ScheduledEndDate {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_ScheduledEndDate", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_ScheduledStartDate {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_ScheduledStartDate", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_Source {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_Source", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_Status {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_Status", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_SystemWorkItemAffectedUser {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_SystemWorkItemAffectedUser", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_SystemWorkItemAffectedUser_DisplayName {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_SystemWorkItemAffectedUser_DisplayName", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_SystemWorkItemAssignedToUser {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_SystemWorkItemAssignedToUser", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_SystemWorkItemAssignedToUser_DisplayName {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_SystemWorkItemAssignedToUser_DisplayName", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_SystemWorkItemCreatedByUser {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_SystemWorkItemCreatedByUser", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_TargetResolutionTime {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_TargetResolutionTime", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_TierQueue {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_TierQueue", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_Title {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_Title", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SCSM_Urgency {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCSM_Urgency", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_ESCALATED {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_ESCALATED", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_ASSIGNED_TO {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_ASSIGNED_TO", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_ASSIGNED_TO_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_ASSIGNED_TO_NAME", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_ASSIGNED_TO_USERNAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_ASSIGNED_TO_USERNAME", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_ASSIGNMENT_GROUP_CHANGED {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_ASSIGNMENT_GROUP_CHANGED", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_ASSIGNMENT_GROUP_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_ASSIGNMENT_GROUP_ID", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_ASSIGNMENT_GROUP_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_ASSIGNMENT_GROUP_NAME", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_CALLER_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_CALLER_ID", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_CALLER_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_CALLER_NAME", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_CALLER_USERNAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_CALLER_USERNAME", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_CATEGORY {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_CATEGORY", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_CLOSED_AT {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_CLOSED_AT", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_CLOSED_BY {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_CLOSED_BY", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_CLOSE_CODE {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_CLOSE_CODE", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_CONFIGURATION_ITEM_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_CONFIGURATION_ITEM_ID", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_CONFIGURATION_ITEM_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_CONFIGURATION_ITEM_NAME", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_CONTACT_TYPE {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_CONTACT_TYPE", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_CREATED_BY {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_CREATED_BY", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_CREATED_ON {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_CREATED_ON", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_DESCRIPTION {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_DESCRIPTION", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_IMPACT {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_IMPACT", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_IMPACT_DISPLAY {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_IMPACT_DISPLAY", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_INCIDENT_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_INCIDENT_ID", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_IS_NEW_ALERT {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_IS_NEW_ALERT", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_IS_UPDATED_ALERT {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_IS_UPDATED_ALERT", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_KNOWLEDGE {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_KNOWLEDGE", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_MODIFIED_COUNT {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_MODIFIED_COUNT", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_NUMBER {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_NUMBER", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_OPENED_AT {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_OPENED_AT", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_OPENED_BY {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_OPENED_BY", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_OPENED_BY_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_OPENED_BY_NAME", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_OPENED_BY_USERNAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_OPENED_BY_USERNAME", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_PRIORITY {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_PRIORITY", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_PRIORITY_DISPLAY {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_PRIORITY_DISPLAY", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_PROBLEM_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_PROBLEM_ID", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_REASSIGNMENT_COUNT {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_REASSIGNMENT_COUNT", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_REOPENED {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_REOPENED", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_RESOLVED_AT {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_RESOLVED_AT", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_RESOLVED_BY {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_RESOLVED_BY", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_SHORT_DESCRIPTION {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_SHORT_DESCRIPTION", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_STATE {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_STATE", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_STATE_DISPLAY {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_STATE_DISPLAY", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_UPDATED_BY {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_UPDATED_BY", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_UPDATED_ON {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_UPDATED_ON", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_URGENCY {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_URGENCY", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SERVICE_NOW_URGENCY_DISPLAY {
            get {
                return ResourceManager.GetString("MATCHFIELD_SERVICE_NOW_URGENCY_DISPLAY", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SNMP_AGENTADDRESS {
            get {
                return ResourceManager.GetString("MATCHFIELD_SNMP_AGENTADDRESS", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SNMP_COMMUNITY {
            get {
                return ResourceManager.GetString("MATCHFIELD_SNMP_COMMUNITY", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SNMP_ENTERPRISE {
            get {
                return ResourceManager.GetString("MATCHFIELD_SNMP_ENTERPRISE", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SNMP_TIMESTAMP {
            get {
                return ResourceManager.GetString("MATCHFIELD_SNMP_TIMESTAMP", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SNMP_TIMESTAMP_DISPLAY {
            get {
                return ResourceManager.GetString("MATCHFIELD_SNMP_TIMESTAMP_DISPLAY", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SNMP_V1_GENERICTYPE {
            get {
                return ResourceManager.GetString("MATCHFIELD_SNMP_V1_GENERICTYPE", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SNMP_V1_GENERICTYPE_DISPLAY {
            get {
                return ResourceManager.GetString("MATCHFIELD_SNMP_V1_GENERICTYPE_DISPLAY", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SNMP_V1_SPECIFICTYPE {
            get {
                return ResourceManager.GetString("MATCHFIELD_SNMP_V1_SPECIFICTYPE", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SNMP_V2_ERRORINDEX {
            get {
                return ResourceManager.GetString("MATCHFIELD_SNMP_V2_ERRORINDEX", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SNMP_V2_ERRORSTATUS {
            get {
                return ResourceManager.GetString("MATCHFIELD_SNMP_V2_ERRORSTATUS", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SNMP_V2_ERRORSTATUS_DISPLAY {
            get {
                return ResourceManager.GetString("MATCHFIELD_SNMP_V2_ERRORSTATUS_DISPLAY", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SNMP_V2_REQUESTID {
            get {
                return ResourceManager.GetString("MATCHFIELD_SNMP_V2_REQUESTID", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SNMP_V2_TRAPTYPE {
            get {
                return ResourceManager.GetString("MATCHFIELD_SNMP_V2_TRAPTYPE", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SNMP_V2_TRAPTYPE_DISPLAY {
            get {
                return ResourceManager.GetString("MATCHFIELD_SNMP_V2_TRAPTYPE_DISPLAY", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SNMP_VERSION {
            get {
                return ResourceManager.GetString("MATCHFIELD_SNMP_VERSION", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SPECIAL_CATEGORY_APPENDIXES {
            get {
                return ResourceManager.GetString("MATCHFIELD_SPECIAL_CATEGORY_APPENDIXES", resourceCulture);
            }
        }

        internal static string MATCHFIELD_SUBJECT {
            get {
                return ResourceManager.GetString("MATCHFIELD_SUBJECT", resourceCulture);
            }
        }

        internal static string MATCHFIELD_TICKET_EVENT_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_TICKET_EVENT_ID", resourceCulture);
            }
        }

        internal static string MATCHFIELD_USERNAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_USERNAME", resourceCulture);
            }
        }

        internal static string MAX_RECORDS_EXCEEDED {
            get {
                return ResourceManager.GetString("MAX_RECORDS_EXCEEDED", resourceCulture);
            }
        }

        internal static string MEDIA_CHAIN_POS_READONLY {
            get {
                return ResourceManager.GetString("MEDIA_CHAIN_POS_READONLY", resourceCulture);
            }
        }

        internal static string MEDIA_TYPES_AVAILABLE {
            get {
                return ResourceManager.GetString("MEDIA_TYPES_AVAILABLE", resourceCulture);
            }
        }

        internal static string MEDIA_TYPES_SELECTED_CHAIN {
            get {
                return ResourceManager.GetString("MEDIA_TYPES_SELECTED_CHAIN", resourceCulture);
            }
        }

        internal static string MEDIA_TYPE_CB {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_CB", resourceCulture);
            }
        }

        internal static string MEDIA_TYPE_CB_ABBR {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_CB_ABBR", resourceCulture);
            }
        }

        internal static string MEDIA_TYPE_CB_SHORT {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_CB_SHORT", resourceCulture);
            }
        }

        internal static string MEDIA_TYPE_DEFAULT {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_DEFAULT", resourceCulture);
            }
        }

        internal static string MEDIA_TYPE_DEFAULT_SHORT {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_DEFAULT_SHORT", resourceCulture);
            }
        }

        internal static string MEDIA_TYPE_DESCRIPTION_EMAIL {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_DESCRIPTION_EMAIL", resourceCulture);
            }
        }

        internal static string MEDIA_TYPE_DESCRIPTION_FAX {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_DESCRIPTION_FAX", resourceCulture);
            }
        }

        internal static string MEDIA_TYPE_DESCRIPTION_IM {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_DESCRIPTION_IM", resourceCulture);
            }
        }

        internal static string MEDIA_TYPE_DESCRIPTION_MMS {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_DESCRIPTION_MMS", resourceCulture);
            }
        }

        internal static string MEDIA_TYPE_DESCRIPTION_PAGING {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_DESCRIPTION_PAGING", resourceCulture);
            }
        }

        internal static string MEDIA_TYPE_DESCRIPTION_PUSH {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_DESCRIPTION_PUSH", resourceCulture);
            }
        }

        internal static string MEDIA_TYPE_DESCRIPTION_PUSH_IP {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_DESCRIPTION_PUSH_IP", resourceCulture);
            }
        }

        internal static string MEDIA_TYPE_DESCRIPTION_SMS {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_DESCRIPTION_SMS", resourceCulture);
            }
        }

        internal static string MEDIA_TYPE_DESCRIPTION_VOICE {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_DESCRIPTION_VOICE", resourceCulture);
            }
        }

        internal static string MEDIA_TYPE_DROPDOWN_ADD_CHANNEL {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_DROPDOWN_ADD_CHANNEL", resourceCulture);
            }
        }

        internal static string MEDIA_TYPE_DROPDOWN_NO_MORE_CHANNELS {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_DROPDOWN_NO_MORE_CHANNELS", resourceCulture);
            }
        }

        internal static string MEDIA_TYPE_FF {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_FF", resourceCulture);
            }
        }

        internal static string MEDIA_TYPE_FF_ABBR {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_FF_ABBR", resourceCulture);
            }
        }

        internal static string MEDIA_TYPE_FF_PUSH_ROUTE {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_FF_PUSH_ROUTE", resourceCulture);
            }
        }

        internal static string MEDIA_TYPE_FF_SHORT {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_FF_SHORT", resourceCulture);
            }
        }

        internal static string MEDIA_TYPE_FF_VOICE_ROUTE {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_FF_VOICE_ROUTE", resourceCulture);
            }
        }

        internal static string MEDIA_TYPE_FM {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_FM", resourceCulture);
            }
        }
    }
}
