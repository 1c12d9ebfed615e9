#pragma warning disable 1591

namespace Resources {
    
    
    internal partial class StringTable {
        
        internal static string ENTITY_TYPE_CLOUD_TEAMS {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_CLOUD_TEAMS", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_EVENT_PARAMETER {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_EVENT_PARAMETER", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_EVENT_PARAMETERS {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_EVENT_PARAMETERS", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_EVENT_PROVIDER {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_EVENT_PROVIDER", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_EVENT_PROVIDERS {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_EVENT_PROVIDERS", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_EVENT_SOURCE {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_EVENT_SOURCE", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_EVENT_SOURCES {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_EVENT_SOURCES", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_FEED {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_FEED", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_FEEDS {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_FEEDS", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_IT_PROVIDER {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_IT_PROVIDER", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_IT_PROVIDERS {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_IT_PROVIDERS", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_MESSAGE_ROUTE {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_MESSAGE_ROUTE", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_MESSAGE_ROUTES {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_MESSAGE_ROUTES", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_MODULE {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_MODULE", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_MODULES {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_MODULES", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_MODULE_SERVICE {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_MODULE_SERVICE", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_MODULE_SERVICES {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_MODULE_SERVICES", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_ONCALL {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_ONCALL", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_ONCALLS {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_ONCALLS", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_OTHER {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_OTHER", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_POLICY {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_POLICY", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_POLICYS {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_POLICYS", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_REL_DESTINATION_CLOUD_TEAM {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_REL_DESTINATION_CLOUD_TEAM", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_REL_DESTINATION_FEED {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_REL_DESTINATION_FEED", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_REL_DESTINATION_SCHEDULE {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_REL_DESTINATION_SCHEDULE", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_REL_DESTINATION_SCRIPT {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_REL_DESTINATION_SCRIPT", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_REL_DESTINATION_TEAM {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_REL_DESTINATION_TEAM", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_REL_DESTINATION_USER {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_REL_DESTINATION_USER", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_REL_EVENT_SOURCE {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_REL_EVENT_SOURCE", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_REL_MANAGER {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_REL_MANAGER", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_REL_MEMBER {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_REL_MEMBER", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_REL_OWNER {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_REL_OWNER", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_REL_RA_PROVIDER {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_REL_RA_PROVIDER", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_REL_REMOTE_ACTION {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_REL_REMOTE_ACTION", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_REL_SCHEDULED_TEAM {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_REL_SCHEDULED_TEAM", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_REL_SCHEDULED_USER {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_REL_SCHEDULED_USER", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_REL_SUBSCRIBED_SUB_USER {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_REL_SUBSCRIBED_SUB_USER", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_REL_SUBSCRIBED_TEAM {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_REL_SUBSCRIBED_TEAM", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_REL_SUBSCRIBED_USER {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_REL_SUBSCRIBED_USER", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_REMOTE_ACTION {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_REMOTE_ACTION", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_REMOTE_ACTIONS {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_REMOTE_ACTIONS", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_SCHEDULE {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_SCHEDULE", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_SCHEDULES {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_SCHEDULES", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_SCRIPT {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_SCRIPT", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_SCRIPTS {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_SCRIPTS", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_SUBSCRIPTION_USER {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_SUBSCRIPTION_USER", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_SUBSCRIPTION_USERS {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_SUBSCRIPTION_USERS", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_TAG {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_TAG", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_TAGS {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_TAGS", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_TEAM {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_TEAM", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_TEAMS {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_TEAMS", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_USER {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_USER", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_USERS {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_USERS", resourceCulture);
            }
        }
        
        internal static string ERROR_ALERT_POLICY_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERROR_ALERT_POLICY_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERROR_AUTHMODE_NO_ADMINS {
            get {
                return ResourceManager.GetString("ERROR_AUTHMODE_NO_ADMINS", resourceCulture);
            }
        }
        
        internal static string ERROR_AUTHMODE_NO_ADMINS_LINK {
            get {
                return ResourceManager.GetString("ERROR_AUTHMODE_NO_ADMINS_LINK", resourceCulture);
            }
        }
        
        internal static string ERROR_AUTOREFRESH_DOMDOC {
            get {
                return ResourceManager.GetString("ERROR_AUTOREFRESH_DOMDOC", resourceCulture);
            }
        }
        
        internal static string ERROR_AUTOREFRESH_PARSING {
            get {
                return ResourceManager.GetString("ERROR_AUTOREFRESH_PARSING", resourceCulture);
            }
        }
        
        internal static string ERROR_DATABASE {
            get {
                return ResourceManager.GetString("ERROR_DATABASE", resourceCulture);
            }
        }
        
        internal static string ERROR_DB_TITLE {
            get {
                return ResourceManager.GetString("ERROR_DB_TITLE", resourceCulture);
            }
        }
        
        internal static string ERROR_EVENT_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERROR_EVENT_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERROR_FEED_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERROR_FEED_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERROR_HEADER {
            get {
                return ResourceManager.GetString("ERROR_HEADER", resourceCulture);
            }
        }
        
        internal static string ERROR_INCORRECT_DATETIME_FORMAT {
            get {
                return ResourceManager.GetString("ERROR_INCORRECT_DATETIME_FORMAT", resourceCulture);
            }
        }
        
        internal static string ERROR_INCORRECT_DATETIME_FORMAT2 {
            get {
                return ResourceManager.GetString("ERROR_INCORRECT_DATETIME_FORMAT2", resourceCulture);
            }
        }
        
        internal static string ERROR_INVALID_VALUES {
            get {
                return ResourceManager.GetString("ERROR_INVALID_VALUES", resourceCulture);
            }
        }
        
        internal static string ERROR_JOURNAL_SYSTEM_EVENT_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERROR_JOURNAL_SYSTEM_EVENT_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERROR_LOCK_SESSION {
            get {
                return ResourceManager.GetString("ERROR_LOCK_SESSION", resourceCulture);
            }
        }
        
        internal static string ERROR_LOGIN_TITLE_AUTH_FAILED {
            get {
                return ResourceManager.GetString("ERROR_LOGIN_TITLE_AUTH_FAILED", resourceCulture);
            }
        }
        
        internal static string ERROR_LOGIN_TITLE_FIELDS_REQUIRED {
            get {
                return ResourceManager.GetString("ERROR_LOGIN_TITLE_FIELDS_REQUIRED", resourceCulture);
            }
        }
        
        internal static string ERROR_MEMBERSHIP_PROVIDER_INACTIVE_USER {
            get {
                return ResourceManager.GetString("ERROR_MEMBERSHIP_PROVIDER_INACTIVE_USER", resourceCulture);
            }
        }
        
        internal static string ERROR_MEMBERSHIP_PROVIDER_PARSING_IDENTITY {
            get {
                return ResourceManager.GetString("ERROR_MEMBERSHIP_PROVIDER_PARSING_IDENTITY", resourceCulture);
            }
        }
        
        internal static string ERROR_MEMBERSHIP_PROVIDER_WRONG_CREDENTIALS {
            get {
                return ResourceManager.GetString("ERROR_MEMBERSHIP_PROVIDER_WRONG_CREDENTIALS", resourceCulture);
            }
        }
        
        internal static string ERROR_MEMBERSHIP_PROVIDER_WRONG_CREDENTIALS_SUBSCRIPTION_USERS {
            get {
                return ResourceManager.GetString("ERROR_MEMBERSHIP_PROVIDER_WRONG_CREDENTIALS_SUBSCRIPTION_USERS", resourceCulture);
            }
        }
        
        internal static string ERROR_MESSAGE_CONFIRM_DEL_VISIBLE {
            get {
                return ResourceManager.GetString("ERROR_MESSAGE_CONFIRM_DEL_VISIBLE", resourceCulture);
            }
        }
        
        internal static string ERROR_MESSAGE_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERROR_MESSAGE_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERROR_NAME_INVALID_CHARS {
            get {
                return ResourceManager.GetString("ERROR_NAME_INVALID_CHARS", resourceCulture);
            }
        }
        
        internal static string ERROR_NO_ALERT_TEXT {
            get {
                return ResourceManager.GetString("ERROR_NO_ALERT_TEXT", resourceCulture);
            }
        }
        
        internal static string ERROR_PAGE_TITLE_OOPS {
            get {
                return ResourceManager.GetString("ERROR_PAGE_TITLE_OOPS", resourceCulture);
            }
        }
        
        internal static string ERROR_PAGE_TITLE_PAGE_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERROR_PAGE_TITLE_PAGE_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERROR_REMOTEJOB_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERROR_REMOTEJOB_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERROR_REMOTEPOLICY_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERROR_REMOTEPOLICY_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERROR_ROUTING_INVALID_ROUTE {
            get {
                return ResourceManager.GetString("ERROR_ROUTING_INVALID_ROUTE", resourceCulture);
            }
        }
        
        internal static string ERROR_ROUTING_INVALID_ROUTE_FAIL_OVER {
            get {
                return ResourceManager.GetString("ERROR_ROUTING_INVALID_ROUTE_FAIL_OVER", resourceCulture);
            }
        }
        
        internal static string ERROR_ROUTING_MODULE_CAN_NOT_SEND {
            get {
                return ResourceManager.GetString("ERROR_ROUTING_MODULE_CAN_NOT_SEND", resourceCulture);
            }
        }
        
        internal static string ERROR_ROUTING_MODULE_NOT_A_SERVICE {
            get {
                return ResourceManager.GetString("ERROR_ROUTING_MODULE_NOT_A_SERVICE", resourceCulture);
            }
        }
        
        internal static string ERROR_ROUTING_MODULE_NOT_LICENSED {
            get {
                return ResourceManager.GetString("ERROR_ROUTING_MODULE_NOT_LICENSED", resourceCulture);
            }
        }
        
        internal static string ERROR_ROUTING_MODULE_SERVICE_REQUIRED {
            get {
                return ResourceManager.GetString("ERROR_ROUTING_MODULE_SERVICE_REQUIRED", resourceCulture);
            }
        }
        
        internal static string ERROR_ROUTING_NAMEEXISTS {
            get {
                return ResourceManager.GetString("ERROR_ROUTING_NAMEEXISTS", resourceCulture);
            }
        }
        
        internal static string ERROR_SCHEDULE_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERROR_SCHEDULE_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERROR_SERVER_INSTANCE_EXISTS {
            get {
                return ResourceManager.GetString("ERROR_SERVER_INSTANCE_EXISTS", resourceCulture);
            }
        }
        
        internal static string ERROR_SUBUSER_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERROR_SUBUSER_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERROR_TEAM_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERROR_TEAM_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERROR_TICKET_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERROR_TICKET_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERROR_USER_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERROR_USER_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERROR_VALIDATION_CONTACT_ADDRESS_REQUIRED {
            get {
                return ResourceManager.GetString("ERROR_VALIDATION_CONTACT_ADDRESS_REQUIRED", resourceCulture);
            }
        }
        
        internal static string ERROR_VALIDATION_FIELD {
            get {
                return ResourceManager.GetString("ERROR_VALIDATION_FIELD", resourceCulture);
            }
        }
        
        internal static string ERROR_VALIDATION_HEADER {
            get {
                return ResourceManager.GetString("ERROR_VALIDATION_HEADER", resourceCulture);
            }
        }
        
        internal static string ERROR_VALIDATION_HEADER_TITLE {
            get {
                return ResourceManager.GetString("ERROR_VALIDATION_HEADER_TITLE", resourceCulture);
            }
        }
        
        internal static string ESCALATION_ACCEPTED_TICKET_STATUS_TODO {
            get {
                return ResourceManager.GetString("ESCALATION_ACCEPTED_TICKET_STATUS_TODO", resourceCulture);
            }
        }
        
        internal static string ESCALATION_CLOSED_TICKET_DETAILS_TEMPLATE {
            get {
                return ResourceManager.GetString("ESCALATION_CLOSED_TICKET_DETAILS_TEMPLATE", resourceCulture);
            }
        }
        
        internal static string ESCALATION_CRITICAL_TICKET_STATUS_TODO {
            get {
                return ResourceManager.GetString("ESCALATION_CRITICAL_TICKET_STATUS_TODO", resourceCulture);
            }
        }
        
        internal static string ESCALATION_LOW_TICKET_STATUS_TODO {
            get {
                return ResourceManager.GetString("ESCALATION_LOW_TICKET_STATUS_TODO", resourceCulture);
            }
        }
        
        internal static string ESCALATION_MAJOR_TICKET_STATUS_TODO {
            get {
                return ResourceManager.GetString("ESCALATION_MAJOR_TICKET_STATUS_TODO", resourceCulture);
            }
        }
        
        internal static string ESCALATION_RUNNING_TICKET_DETAILS_TEMPLATE {
            get {
                return ResourceManager.GetString("ESCALATION_RUNNING_TICKET_DETAILS_TEMPLATE", resourceCulture);
            }
        }
        
        internal static string ESCGROUP_ESCMANAGERS_AVAILABLE {
            get {
                return ResourceManager.GetString("ESCGROUP_ESCMANAGERS_AVAILABLE", resourceCulture);
            }
        }
        
        internal static string ESCGROUP_ESCMANAGERS_SELECTED {
            get {
                return ResourceManager.GetString("ESCGROUP_ESCMANAGERS_SELECTED", resourceCulture);
            }
        }
        
        internal static string ESCGROUP_ESCMEMBERS_AVAILABLE {
            get {
                return ResourceManager.GetString("ESCGROUP_ESCMEMBERS_AVAILABLE", resourceCulture);
            }
        }
        
        internal static string ESCGROUP_ESCMEMBERS_SELECTED {
            get {
                return ResourceManager.GetString("ESCGROUP_ESCMEMBERS_SELECTED", resourceCulture);
            }
        }
        
        internal static string ESC_PROPERTY_ACTIVE {
            get {
                return ResourceManager.GetString("ESC_PROPERTY_ACTIVE", resourceCulture);
            }
        }
        
        internal static string ESC_PROPERTY_ADDESCRIPTION {
            get {
                return ResourceManager.GetString("ESC_PROPERTY_ADDESCRIPTION", resourceCulture);
            }
        }
        
        internal static string ESC_PROPERTY_ADNAME {
            get {
                return ResourceManager.GetString("ESC_PROPERTY_ADNAME", resourceCulture);
            }
        }
        
        internal static string ESC_PROPERTY_DESCRIPTION {
            get {
                return ResourceManager.GetString("ESC_PROPERTY_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string ESC_PROPERTY_NAME {
            get {
                return ResourceManager.GetString("ESC_PROPERTY_NAME", resourceCulture);
            }
        }
        
        internal static string ESC_PROPERTY_ONCALL_SHOW_ADDITIONAL {
            get {
                return ResourceManager.GetString("ESC_PROPERTY_ONCALL_SHOW_ADDITIONAL", resourceCulture);
            }
        }
        
        internal static string ESC_PROPERTY_ONCALL_SHOW_NONE {
            get {
                return ResourceManager.GetString("ESC_PROPERTY_ONCALL_SHOW_NONE", resourceCulture);
            }
        }
        
        internal static string ESC_PROPERTY_ONCALL_SHOW_TEAM_DESCRIPTION {
            get {
                return ResourceManager.GetString("ESC_PROPERTY_ONCALL_SHOW_TEAM_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string ESC_PROPERTY_ONCALL_SHOW_TEAM_TAGS {
            get {
                return ResourceManager.GetString("ESC_PROPERTY_ONCALL_SHOW_TEAM_TAGS", resourceCulture);
            }
        }
        
        internal static string ESC_PROPERTY_WOC_PUBLIC_ADDRESSES {
            get {
                return ResourceManager.GetString("ESC_PROPERTY_WOC_PUBLIC_ADDRESSES", resourceCulture);
            }
        }
        
        internal static string ESC_PROPERTY_WOC_PUBLIC_ADDRESSES_WATERMARK {
            get {
                return ResourceManager.GetString("ESC_PROPERTY_WOC_PUBLIC_ADDRESSES_WATERMARK", resourceCulture);
            }
        }
        
        internal static string ESC_PROPERTY_WOC_SHOW_ADDITIONAL {
            get {
                return ResourceManager.GetString("ESC_PROPERTY_WOC_SHOW_ADDITIONAL", resourceCulture);
            }
        }
        
        internal static string ESC_PROPERTY_WOC_SHOW_MANAGER {
            get {
                return ResourceManager.GetString("ESC_PROPERTY_WOC_SHOW_MANAGER", resourceCulture);
            }
        }
        
        internal static string ESC_PROPERTY_WOC_SHOW_NONE {
            get {
                return ResourceManager.GetString("ESC_PROPERTY_WOC_SHOW_NONE", resourceCulture);
            }
        }
        
        internal static string ESC_PROPERTY_WOC_SHOW_ONLY_IF_MTS_SCHEDULED {
            get {
                return ResourceManager.GetString("ESC_PROPERTY_WOC_SHOW_ONLY_IF_MTS_SCHEDULED", resourceCulture);
            }
        }
        
        internal static string ESC_PROPERTY_WOC_SHOW_USER_NAME {
            get {
                return ResourceManager.GetString("ESC_PROPERTY_WOC_SHOW_USER_NAME", resourceCulture);
            }
        }
        
        internal static string EVENTS_PROPERTY_NAME {
            get {
                return ResourceManager.GetString("EVENTS_PROPERTY_NAME", resourceCulture);
            }
        }
        
        internal static string EVENTS_PROPERTY_SOURCE {
            get {
                return ResourceManager.GetString("EVENTS_PROPERTY_SOURCE", resourceCulture);
            }
        }
        
        internal static string EVENTS_PROPERTY_TIMESTAMP {
            get {
                return ResourceManager.GetString("EVENTS_PROPERTY_TIMESTAMP", resourceCulture);
            }
        }
        
        internal static string EVENTS_PROPERTY_TRIGGERED_POLICIES {
            get {
                return ResourceManager.GetString("EVENTS_PROPERTY_TRIGGERED_POLICIES", resourceCulture);
            }
        }
        
        internal static string EVENTS_SEARCH_CLEAR {
            get {
                return ResourceManager.GetString("EVENTS_SEARCH_CLEAR", resourceCulture);
            }
        }
        
        internal static string EVENTS_SEARCH_DATE_TIME_FORMAT_STRING {
            get {
                return ResourceManager.GetString("EVENTS_SEARCH_DATE_TIME_FORMAT_STRING", resourceCulture);
            }
        }
        
        internal static string EVENTS_SEARCH_DATE_TIME_FORMAT_STRING_MAX {
            get {
                return ResourceManager.GetString("EVENTS_SEARCH_DATE_TIME_FORMAT_STRING_MAX", resourceCulture);
            }
        }
        
        internal static string EVENTS_SEARCH_HIDE {
            get {
                return ResourceManager.GetString("EVENTS_SEARCH_HIDE", resourceCulture);
            }
        }
        
        internal static string EVENTS_SEARCH_SEARCH {
            get {
                return ResourceManager.GetString("EVENTS_SEARCH_SEARCH", resourceCulture);
            }
        }
        
        internal static string EVENTS_SEARCH_SHOW {
            get {
                return ResourceManager.GetString("EVENTS_SEARCH_SHOW", resourceCulture);
            }
        }
        
        internal static string EVENTS_SEARCH_TITLE {
            get {
                return ResourceManager.GetString("EVENTS_SEARCH_TITLE", resourceCulture);
            }
        }
        
        internal static string EVENTS_SEARCH_TOOLTIP_SOURCE {
            get {
                return ResourceManager.GetString("EVENTS_SEARCH_TOOLTIP_SOURCE", resourceCulture);
            }
        }
        
        internal static string EVENTS_SEARCH_TOOLTIP_TIMESTAMP_MAX {
            get {
                return ResourceManager.GetString("EVENTS_SEARCH_TOOLTIP_TIMESTAMP_MAX", resourceCulture);
            }
        }
        
        internal static string EVENTS_SEARCH_TOOLTIP_TIMESTAMP_MIN {
            get {
                return ResourceManager.GetString("EVENTS_SEARCH_TOOLTIP_TIMESTAMP_MIN", resourceCulture);
            }
        }
        
        internal static string EVENTS_SEARCH_TOOLTIP_TRIGGERED_POLICIES {
            get {
                return ResourceManager.GetString("EVENTS_SEARCH_TOOLTIP_TRIGGERED_POLICIES", resourceCulture);
            }
        }
        
        internal static string EVENTS_SEARCH_WATERMARK_SOURCE {
            get {
                return ResourceManager.GetString("EVENTS_SEARCH_WATERMARK_SOURCE", resourceCulture);
            }
        }
        
        internal static string EVENTS_SEARCH_WATERMARK_TIMESTAMP_MAX {
            get {
                return ResourceManager.GetString("EVENTS_SEARCH_WATERMARK_TIMESTAMP_MAX", resourceCulture);
            }
        }
        
        internal static string EVENTS_SEARCH_WATERMARK_TIMESTAMP_MIN {
            get {
                return ResourceManager.GetString("EVENTS_SEARCH_WATERMARK_TIMESTAMP_MIN", resourceCulture);
            }
        }
        
        internal static string EVENTS_SEARCH_WATERMARK_TRIGGERED_POLICIES {
            get {
                return ResourceManager.GetString("EVENTS_SEARCH_WATERMARK_TRIGGERED_POLICIES", resourceCulture);
            }
        }
        
        internal static string EVENTS_TABLE_TITLE {
            get {
                return ResourceManager.GetString("EVENTS_TABLE_TITLE", resourceCulture);
            }
        }
        
        internal static string EVENTS_TYPE_ERROR {
            get {
                return ResourceManager.GetString("EVENTS_TYPE_ERROR", resourceCulture);
            }
        }
        
        internal static string EVENTS_TYPE_INFO {
            get {
                return ResourceManager.GetString("EVENTS_TYPE_INFO", resourceCulture);
            }
        }
        
        internal static string EVENTS_TYPE_WARNING {
            get {
                return ResourceManager.GetString("EVENTS_TYPE_WARNING", resourceCulture);
            }
        }
        
        internal static string EVENT_CREATE_POLICY {
            get {
                return ResourceManager.GetString("EVENT_CREATE_POLICY", resourceCulture);
            }
        }
        
        internal static string EVENT_NAME_DATA_READ {
            get {
                return ResourceManager.GetString("EVENT_NAME_DATA_READ", resourceCulture);
            }
        }
        
        internal static string EVENT_NAME_HEART_BEAT_REPLY {
            get {
                return ResourceManager.GetString("EVENT_NAME_HEART_BEAT_REPLY", resourceCulture);
            }
        }
        
        internal static string EVENT_NAME_REPLY_TO_EA {
            get {
                return ResourceManager.GetString("EVENT_NAME_REPLY_TO_EA", resourceCulture);
            }
        }
        
        internal static string EVENT_PARAMETER_CREATE_NEW {
            get {
                return ResourceManager.GetString("EVENT_PARAMETER_CREATE_NEW", resourceCulture);
            }
        }
        
        internal static string EVENT_PARAMETER_WATERMARK_ENTER {
            get {
                return ResourceManager.GetString("EVENT_PARAMETER_WATERMARK_ENTER", resourceCulture);
            }
        }
        
        internal static string EVENT_SOURCE_PROPERTY_TENANTS {
            get {
                return ResourceManager.GetString("EVENT_SOURCE_PROPERTY_TENANTS", resourceCulture);
            }
        }
        
        internal static string EVENT_TRIGGERED_AND_MORE {
            get {
                return ResourceManager.GetString("EVENT_TRIGGERED_AND_MORE", resourceCulture);
            }
        }
        
        internal static string EVENT_TYPE_HEARTBEAT {
            get {
                return ResourceManager.GetString("EVENT_TYPE_HEARTBEAT", resourceCulture);
            }
        }
    }
}

#pragma warning restore 1591
