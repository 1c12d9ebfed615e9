namespace Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal partial class StringTable {

        internal static string TABLEHEADER_SHOW_LESS_OPTIONS {
            get {
                return ResourceManager.GetString("TABLEHEADER_SHOW_LESS_OPTIONS", resourceCulture);
            }
        }

        internal static string TABLEHEADER_SHOW_MORE_OPTIONS {
            get {
                return ResourceManager.GetString("TABLEHEADER_SHOW_MORE_OPTIONS", resourceCulture);
            }
        }

        internal static string TABLE_HEADER_SYNCHRONIZE {
            get {
                return ResourceManager.GetString("TABLE_HEADER_SYNCHRONIZE", resourceCulture);
            }
        }

        internal static string TABLE_HEADER_TEXT_EVENT_DETAILS {
            get {
                return ResourceManager.GetString("TABLE_HEADER_TEXT_EVENT_DETAILS", resourceCulture);
            }
        }

        internal static string TABLE_HEADER_TEXT_EVENT_NO_PROPERTIES {
            get {
                return ResourceManager.GetString("TABLE_HEADER_TEXT_EVENT_NO_PROPERTIES", resourceCulture);
            }
        }

        internal static string TABLE_HEADER_TEXT_TICKETS_CLOSED {
            get {
                return ResourceManager.GetString("TABLE_HEADER_TEXT_TICKETS_CLOSED", resourceCulture);
            }
        }

        internal static string TABLE_HEADER_TEXT_TICKETS_OVERDUE {
            get {
                return ResourceManager.GetString("TABLE_HEADER_TEXT_TICKETS_OVERDUE", resourceCulture);
            }
        }

        internal static string TABLE_HEADER_TEXT_TICKETS_PENDING {
            get {
                return ResourceManager.GetString("TABLE_HEADER_TEXT_TICKETS_PENDING", resourceCulture);
            }
        }

        internal static string TABLE_HEADER_TEXT_TICKETS_RUNNING {
            get {
                return ResourceManager.GetString("TABLE_HEADER_TEXT_TICKETS_RUNNING", resourceCulture);
            }
        }

        internal static string TABLE_HEADER_TEXT_TICKET_DETAILS {
            get {
                return ResourceManager.GetString("TABLE_HEADER_TEXT_TICKET_DETAILS", resourceCulture);
            }
        }

        internal static string TABLE_HEADER_TEXT_TRIGGERING_EVENT {
            get {
                return ResourceManager.GetString("TABLE_HEADER_TEXT_TRIGGERING_EVENT", resourceCulture);
            }
        }

        internal static string TABLE_HEADER_UI_LANGUAGE {
            get {
                return ResourceManager.GetString("TABLE_HEADER_UI_LANGUAGE", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_AUTOREFRESH_ENABLE {
            get {
                return ResourceManager.GetString("TABLE_TITLE_AUTOREFRESH_ENABLE", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_AUTOREFRESH_REFRESHING {
            get {
                return ResourceManager.GetString("TABLE_TITLE_AUTOREFRESH_REFRESHING", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_AUTOREFRESH_REFRESH_IN {
            get {
                return ResourceManager.GetString("TABLE_TITLE_AUTOREFRESH_REFRESH_IN", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_AUTOREFRESH_SECONDS {
            get {
                return ResourceManager.GetString("TABLE_TITLE_AUTOREFRESH_SECONDS", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_CALLOUTS {
            get {
                return ResourceManager.GetString("TABLE_TITLE_CALLOUTS", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_CHANGED_TEMPLATE {
            get {
                return ResourceManager.GetString("TABLE_TITLE_CHANGED_TEMPLATE", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_CONFIG_AD_AD_ITEMS {
            get {
                return ResourceManager.GetString("TABLE_TITLE_CONFIG_AD_AD_ITEMS", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_CONFIG_AD_CREDENTIALS {
            get {
                return ResourceManager.GetString("TABLE_TITLE_CONFIG_AD_CREDENTIALS", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_CONFIG_AD_DEFAULT_MEDIA_CHAIN {
            get {
                return ResourceManager.GetString("TABLE_TITLE_CONFIG_AD_DEFAULT_MEDIA_CHAIN", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_EVENTS {
            get {
                return ResourceManager.GetString("TABLE_TITLE_EVENTS", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_GLOBAL_SETTINGS {
            get {
                return ResourceManager.GetString("TABLE_TITLE_GLOBAL_SETTINGS", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_INBOUND_MESSAGES {
            get {
                return ResourceManager.GetString("TABLE_TITLE_INBOUND_MESSAGES", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_MAINTENACE {
            get {
                return ResourceManager.GetString("TABLE_TITLE_MAINTENACE", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_MESSAGE_DETAILS {
            get {
                return ResourceManager.GetString("TABLE_TITLE_MESSAGE_DETAILS", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_NOTIFICATION_NO_NEXT_EVENT {
            get {
                return ResourceManager.GetString("TABLE_TITLE_NOTIFICATION_NO_NEXT_EVENT", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_NOTIFICATION_NO_NEXT_MESSAGE {
            get {
                return ResourceManager.GetString("TABLE_TITLE_NOTIFICATION_NO_NEXT_MESSAGE", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_NOTIFICATION_NO_NEXT_REMOTE_ACTION {
            get {
                return ResourceManager.GetString("TABLE_TITLE_NOTIFICATION_NO_NEXT_REMOTE_ACTION", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_NOTIFICATION_NO_PREVIOUS_EVENT {
            get {
                return ResourceManager.GetString("TABLE_TITLE_NOTIFICATION_NO_PREVIOUS_EVENT", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_NOTIFICATION_NO_PREVIOUS_MESSAGE {
            get {
                return ResourceManager.GetString("TABLE_TITLE_NOTIFICATION_NO_PREVIOUS_MESSAGE", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_NOTIFICATION_NO_PREVIOUS_REMOTE_ACTION {
            get {
                return ResourceManager.GetString("TABLE_TITLE_NOTIFICATION_NO_PREVIOUS_REMOTE_ACTION", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_OUTBOUND_MESSAGES {
            get {
                return ResourceManager.GetString("TABLE_TITLE_OUTBOUND_MESSAGES", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_POLICIES_OVERVIEW {
            get {
                return ResourceManager.GetString("TABLE_TITLE_POLICIES_OVERVIEW", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_REDUNDANCY_OVERVIEW {
            get {
                return ResourceManager.GetString("TABLE_TITLE_REDUNDANCY_OVERVIEW", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_REMOTE_ACTIONS_OVERVIEW {
            get {
                return ResourceManager.GetString("TABLE_TITLE_REMOTE_ACTIONS_OVERVIEW", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_REMOTE_ACTION_HISTORY_DETAILS {
            get {
                return ResourceManager.GetString("TABLE_TITLE_REMOTE_ACTION_HISTORY_DETAILS", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_REMOTE_ACTION_PARAMS {
            get {
                return ResourceManager.GetString("TABLE_TITLE_REMOTE_ACTION_PARAMS", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_REMOTE_ACTION_PERMISSIONS {
            get {
                return ResourceManager.GetString("TABLE_TITLE_REMOTE_ACTION_PERMISSIONS", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_REMOTE_ACTION_PROPERTIES {
            get {
                return ResourceManager.GetString("TABLE_TITLE_REMOTE_ACTION_PROPERTIES", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_REMOTE_ACTION_SETUP {
            get {
                return ResourceManager.GetString("TABLE_TITLE_REMOTE_ACTION_SETUP", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_REMOTE_JOBS_OVERVIEW {
            get {
                return ResourceManager.GetString("TABLE_TITLE_REMOTE_JOBS_OVERVIEW", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_ROUTE_OVERVIEW {
            get {
                return ResourceManager.GetString("TABLE_TITLE_ROUTE_OVERVIEW", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_SCHEDULE_ALERTING {
            get {
                return ResourceManager.GetString("TABLE_TITLE_SCHEDULE_ALERTING", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_SCHEDULE_MANAGERS {
            get {
                return ResourceManager.GetString("TABLE_TITLE_SCHEDULE_MANAGERS", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_SCHEDULE_OVERVIEW {
            get {
                return ResourceManager.GetString("TABLE_TITLE_SCHEDULE_OVERVIEW", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_SCHEDULE_PROPERTIES {
            get {
                return ResourceManager.GetString("TABLE_TITLE_SCHEDULE_PROPERTIES", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_SERVER_PROPERTIES {
            get {
                return ResourceManager.GetString("TABLE_TITLE_SERVER_PROPERTIES", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_SERVER_STATUS_COMPONENTS {
            get {
                return ResourceManager.GetString("TABLE_TITLE_SERVER_STATUS_COMPONENTS", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_SERVER_STATUS_GENERAL {
            get {
                return ResourceManager.GetString("TABLE_TITLE_SERVER_STATUS_GENERAL", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_SUBSCRIPTION_TAGS {
            get {
                return ResourceManager.GetString("TABLE_TITLE_SUBSCRIPTION_TAGS", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_SUBSCRIPTION_TAGS_OVERVIEW {
            get {
                return ResourceManager.GetString("TABLE_TITLE_SUBSCRIPTION_TAGS_OVERVIEW", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_SUBSCRIPTION_USER_OVERVIEW {
            get {
                return ResourceManager.GetString("TABLE_TITLE_SUBSCRIPTION_USER_OVERVIEW", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_TAG_PROPERTIES {
            get {
                return ResourceManager.GetString("TABLE_TITLE_TAG_PROPERTIES", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_TEAM_MANAGERS {
            get {
                return ResourceManager.GetString("TABLE_TITLE_TEAM_MANAGERS", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_TEAM_MEMBERS {
            get {
                return ResourceManager.GetString("TABLE_TITLE_TEAM_MEMBERS", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_TEAM_OVERVIEW {
            get {
                return ResourceManager.GetString("TABLE_TITLE_TEAM_OVERVIEW", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_TEAM_PROPERTIES {
            get {
                return ResourceManager.GetString("TABLE_TITLE_TEAM_PROPERTIES", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_TEAM_TIMES {
            get {
                return ResourceManager.GetString("TABLE_TITLE_TEAM_TIMES", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_TICKET_MESSAGE_DETAILS {
            get {
                return ResourceManager.GetString("TABLE_TITLE_TICKET_MESSAGE_DETAILS", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_TOOLTIP_NEXT_EVENT {
            get {
                return ResourceManager.GetString("TABLE_TITLE_TOOLTIP_NEXT_EVENT", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_TOOLTIP_NEXT_MESSAGE {
            get {
                return ResourceManager.GetString("TABLE_TITLE_TOOLTIP_NEXT_MESSAGE", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_TOOLTIP_NEXT_REMOTE_ACTION {
            get {
                return ResourceManager.GetString("TABLE_TITLE_TOOLTIP_NEXT_REMOTE_ACTION", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_TOOLTIP_PREVIOUS_EVENT {
            get {
                return ResourceManager.GetString("TABLE_TITLE_TOOLTIP_PREVIOUS_EVENT", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_TOOLTIP_PREVIOUS_MESSAGE {
            get {
                return ResourceManager.GetString("TABLE_TITLE_TOOLTIP_PREVIOUS_MESSAGE", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_TOOLTIP_PREVIOUS_REMOTE_ACTION {
            get {
                return ResourceManager.GetString("TABLE_TITLE_TOOLTIP_PREVIOUS_REMOTE_ACTION", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_USER_MEDIA_CHAIN {
            get {
                return ResourceManager.GetString("TABLE_TITLE_USER_MEDIA_CHAIN", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_USER_MEMBERSHIPS {
            get {
                return ResourceManager.GetString("TABLE_TITLE_USER_MEMBERSHIPS", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_USER_MEMBERSHIPS_RESTRICTED {
            get {
                return ResourceManager.GetString("TABLE_TITLE_USER_MEMBERSHIPS_RESTRICTED", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_USER_OVERVIEW {
            get {
                return ResourceManager.GetString("TABLE_TITLE_USER_OVERVIEW", resourceCulture);
            }
        }

        internal static string TABLE_TITLE_USER_PROPERTIES {
            get {
                return ResourceManager.GetString("TABLE_TITLE_USER_PROPERTIES", resourceCulture);
            }
        }

        internal static string TAB_HEADER_ESCALATION_DETAILS {
            get {
                return ResourceManager.GetString("TAB_HEADER_ESCALATION_DETAILS", resourceCulture);
            }
        }

        internal static string TAB_HEADER_ESCALATION_MANAGERS {
            get {
                return ResourceManager.GetString("TAB_HEADER_ESCALATION_MANAGERS", resourceCulture);
            }
        }

        internal static string TAB_HEADER_ESCALATION_MEMBERS {
            get {
                return ResourceManager.GetString("TAB_HEADER_ESCALATION_MEMBERS", resourceCulture);
            }
        }

        internal static string TAB_HEADER_ESCALATION_TIMES {
            get {
                return ResourceManager.GetString("TAB_HEADER_ESCALATION_TIMES", resourceCulture);
            }
        }

        internal static string TAB_HEADER_GENERAL {
            get {
                return ResourceManager.GetString("TAB_HEADER_GENERAL", resourceCulture);
            }
        }

        internal static string TAB_HEADER_JOURNAL_ALERT {
            get {
                return ResourceManager.GetString("TAB_HEADER_JOURNAL_ALERT", resourceCulture);
            }
        }

        internal static string TAB_HEADER_JOURNAL_NOTIFICATION_MESSAGES {
            get {
                return ResourceManager.GetString("TAB_HEADER_JOURNAL_NOTIFICATION_MESSAGES", resourceCulture);
            }
        }

        internal static string TAB_HEADER_MEDIA_ADDRESS {
            get {
                return ResourceManager.GetString("TAB_HEADER_MEDIA_ADDRESS", resourceCulture);
            }
        }

        internal static string TAB_HEADER_MEDIA_CHAIN_POS {
            get {
                return ResourceManager.GetString("TAB_HEADER_MEDIA_CHAIN_POS", resourceCulture);
            }
        }

        internal static string TAB_HEADER_MEDIA_CHAIN_TYPE {
            get {
                return ResourceManager.GetString("TAB_HEADER_MEDIA_CHAIN_TYPE", resourceCulture);
            }
        }

        internal static string TAB_HEADER_MEDIA_NAG_CHANNEL {
            get {
                return ResourceManager.GetString("TAB_HEADER_MEDIA_NAG_CHANNEL", resourceCulture);
            }
        }

        internal static string TAB_HEADER_REMOTE_ACTIONS_ACTION {
            get {
                return ResourceManager.GetString("TAB_HEADER_REMOTE_ACTIONS_ACTION", resourceCulture);
            }
        }

        internal static string TAB_HEADER_REMOTE_ACTIONS_CONDITIONS {
            get {
                return ResourceManager.GetString("TAB_HEADER_REMOTE_ACTIONS_CONDITIONS", resourceCulture);
            }
        }

        internal static string TAB_HEADER_REMOTE_ACTIONS_DETAILS {
            get {
                return ResourceManager.GetString("TAB_HEADER_REMOTE_ACTIONS_DETAILS", resourceCulture);
            }
        }

        internal static string TAB_HEADER_REMOTE_ACTIONS_SECURITY {
            get {
                return ResourceManager.GetString("TAB_HEADER_REMOTE_ACTIONS_SECURITY", resourceCulture);
            }
        }

        internal static string TAB_HEADER_SCHEDULE_ALERTING {
            get {
                return ResourceManager.GetString("TAB_HEADER_SCHEDULE_ALERTING", resourceCulture);
            }
        }

        internal static string TAB_HEADER_SCHEDULE_DETAILS {
            get {
                return ResourceManager.GetString("TAB_HEADER_SCHEDULE_DETAILS", resourceCulture);
            }
        }

        internal static string TAB_HEADER_SCHEDULE_MEMBERS {
            get {
                return ResourceManager.GetString("TAB_HEADER_SCHEDULE_MEMBERS", resourceCulture);
            }
        }

        internal static string TAB_HEADER_SCHEDULE_OWNERSHIP {
            get {
                return ResourceManager.GetString("TAB_HEADER_SCHEDULE_OWNERSHIP", resourceCulture);
            }
        }

        internal static string TAB_HEADER_TENANT_ENTITIES {
            get {
                return ResourceManager.GetString("TAB_HEADER_TENANT_ENTITIES", resourceCulture);
            }
        }

        internal static string TAB_HEADER_USER_CONTACTS {
            get {
                return ResourceManager.GetString("TAB_HEADER_USER_CONTACTS", resourceCulture);
            }
        }

        internal static string TAB_HEADER_USER_MEMBERSHIPS {
            get {
                return ResourceManager.GetString("TAB_HEADER_USER_MEMBERSHIPS", resourceCulture);
            }
        }

        internal static string TAB_HEADER_USER_NOTIFICATION_PROFILES {
            get {
                return ResourceManager.GetString("TAB_HEADER_USER_NOTIFICATION_PROFILES", resourceCulture);
            }
        }

        internal static string TAB_MESSAGES_INBOUND {
            get {
                return ResourceManager.GetString("TAB_MESSAGES_INBOUND", resourceCulture);
            }
        }

        internal static string TAB_TICKETS_OVERDUE {
            get {
                return ResourceManager.GetString("TAB_TICKETS_OVERDUE", resourceCulture);
            }
        }

        internal static string TAB_TICKETS_PENDING {
            get {
                return ResourceManager.GetString("TAB_TICKETS_PENDING", resourceCulture);
            }
        }

        internal static string TAB_TICKETS_RUNNING {
            get {
                return ResourceManager.GetString("TAB_TICKETS_RUNNING", resourceCulture);
            }
        }

        internal static string TAB_TICKETS_TICKET_DETAILS {
            get {
                return ResourceManager.GetString("TAB_TICKETS_TICKET_DETAILS", resourceCulture);
            }
        }

        internal static string TAB_TICKETS_TICKET_MESSAGES {
            get {
                return ResourceManager.GetString("TAB_TICKETS_TICKET_MESSAGES", resourceCulture);
            }
        }

        internal static string TAB_TICKETS_TRIGGERING_EVENT {
            get {
                return ResourceManager.GetString("TAB_TICKETS_TRIGGERING_EVENT", resourceCulture);
            }
        }

        internal static string TAGS_ALL {
            get {
                return ResourceManager.GetString("TAGS_ALL", resourceCulture);
            }
        }

        internal static string TAG_PROPERTY_CATEGORY {
            get {
                return ResourceManager.GetString("TAG_PROPERTY_CATEGORY", resourceCulture);
            }
        }

        internal static string TAG_PROPERTY_DESCRIPTION {
            get {
                return ResourceManager.GetString("TAG_PROPERTY_DESCRIPTION", resourceCulture);
            }
        }

        internal static string TAG_PROPERTY_NAME {
            get {
                return ResourceManager.GetString("TAG_PROPERTY_NAME", resourceCulture);
            }
        }

        internal static string TAG_PROPERTY_PARENT_TAG {
            get {
                return ResourceManager.GetString("TAG_PROPERTY_PARENT_TAG", resourceCulture);
            }
        }

        internal static string TAG_PROPERTY_PRIVATE {
            get {
                return ResourceManager.GetString("TAG_PROPERTY_PRIVATE", resourceCulture);
            }
        }

        internal static string TAG_SELECT_PARENT_TAG {
            get {
                return ResourceManager.GetString("TAG_SELECT_PARENT_TAG", resourceCulture);
            }
        }

        internal static string TEAMS_ALL_TEAMS {
            get {
                return ResourceManager.GetString("TEAMS_ALL_TEAMS", resourceCulture);
            }
        }

        internal static string TEAMS_DETAILS_ERROR_PERMISSION {
            get {
                return ResourceManager.GetString("TEAMS_DETAILS_ERROR_PERMISSION", resourceCulture);
            }
        }

        internal static string TEAMS_DIALOG_BUSINESS_HOURS_HEADLINE {
            get {
                return ResourceManager.GetString("TEAMS_DIALOG_BUSINESS_HOURS_HEADLINE", resourceCulture);
            }
        }

        internal static string TEAMS_DIALOG_BUSINESS_HOURS_NO_TIMES {
            get {
                return ResourceManager.GetString("TEAMS_DIALOG_BUSINESS_HOURS_NO_TIMES", resourceCulture);
            }
        }

        internal static string TEAMS_DIALOG_ONCALL_HANDOVER_AT {
            get {
                return ResourceManager.GetString("TEAMS_DIALOG_ONCALL_HANDOVER_AT", resourceCulture);
            }
        }

        internal static string TEAMS_DIALOG_OUT_BUSINESS_HOURS_NO_TIMES {
            get {
                return ResourceManager.GetString("TEAMS_DIALOG_OUT_BUSINESS_HOURS_NO_TIMES", resourceCulture);
            }
        }

        internal static string TEAMS_PROPERTY_BUSINESS_HOURS {
            get {
                return ResourceManager.GetString("TEAMS_PROPERTY_BUSINESS_HOURS", resourceCulture);
            }
        }

        internal static string TEAMS_PROPERTY_ON_CALL_TIMES {
            get {
                return ResourceManager.GetString("TEAMS_PROPERTY_ON_CALL_TIMES", resourceCulture);
            }
        }

        internal static string TEAMS_PROPERTY_PUBLIC_HOLIDAYS {
            get {
                return ResourceManager.GetString("TEAMS_PROPERTY_PUBLIC_HOLIDAYS", resourceCulture);
            }
        }

        internal static string TEAMS_PROPERTY_TIMEZONE {
            get {
                return ResourceManager.GetString("TEAMS_PROPERTY_TIMEZONE", resourceCulture);
            }
        }

        internal static string TEAM_TAB_OWNERSHIP {
            get {
                return ResourceManager.GetString("TEAM_TAB_OWNERSHIP", resourceCulture);
            }
        }

        internal static string TEAM_TENANT_ASSIGNED_TO_USER {
            get {
                return ResourceManager.GetString("TEAM_TENANT_ASSIGNED_TO_USER", resourceCulture);
            }
        }

        internal static string TEAM_WARNING_TIMES_GAP {
            get {
                return ResourceManager.GetString("TEAM_WARNING_TIMES_GAP", resourceCulture);
            }
        }

        internal static string TENANTS_ALL {
            get {
                return ResourceManager.GetString("TENANTS_ALL", resourceCulture);
            }
        }

        internal static string TENANTS_BTN_START_INTEGRITY_CHECK {
            get {
                return ResourceManager.GetString("TENANTS_BTN_START_INTEGRITY_CHECK", resourceCulture);
            }
        }

        internal static string TENANTS_CONFIRM_DELETE {
            get {
                return ResourceManager.GetString("TENANTS_CONFIRM_DELETE", resourceCulture);
            }
        }

        internal static string TENANTS_COPY_FORMAT_STRING {
            get {
                return ResourceManager.GetString("TENANTS_COPY_FORMAT_STRING", resourceCulture);
            }
        }

        internal static string TENANTS_INCONSISTENCY_RECALCULATE {
            get {
                return ResourceManager.GetString("TENANTS_INCONSISTENCY_RECALCULATE", resourceCulture);
            }
        }

        internal static string TENANTS_INCONSISTENCY_RECALCULATE_FOR {
            get {
                return ResourceManager.GetString("TENANTS_INCONSISTENCY_RECALCULATE_FOR", resourceCulture);
            }
        }

        internal static string TENANTS_INCONSITENCIES_COUNT {
            get {
                return ResourceManager.GetString("TENANTS_INCONSITENCIES_COUNT", resourceCulture);
            }
        }

        internal static string TENANTS_INCONSITENCY {
            get {
                return ResourceManager.GetString("TENANTS_INCONSITENCY", resourceCulture);
            }
        }

        internal static string TENANTS_INTEGRITY_CHECKER {
            get {
                return ResourceManager.GetString("TENANTS_INTEGRITY_CHECKER", resourceCulture);
            }
        }

        internal static string TENANTS_INTEGRITY_CHECK_ALREADY_RUNNING {
            get {
                return ResourceManager.GetString("TENANTS_INTEGRITY_CHECK_ALREADY_RUNNING", resourceCulture);
            }
        }

        internal static string TENANTS_INTEGRITY_CHECK_COMPLETED {
            get {
                return ResourceManager.GetString("TENANTS_INTEGRITY_CHECK_COMPLETED", resourceCulture);
            }
        }

        internal static string TENANTS_INTEGRITY_CHECK_STARTED {
            get {
                return ResourceManager.GetString("TENANTS_INTEGRITY_CHECK_STARTED", resourceCulture);
            }
        }

        internal static string TENANTS_INTEGRITY_LAST_CHECK {
            get {
                return ResourceManager.GetString("TENANTS_INTEGRITY_LAST_CHECK", resourceCulture);
            }
        }

        internal static string TENANTS_NO_TENANT {
            get {
                return ResourceManager.GetString("TENANTS_NO_TENANT", resourceCulture);
            }
        }

        internal static string TENANTS_SEARCH_WATERMARK {
            get {
                return ResourceManager.GetString("TENANTS_SEARCH_WATERMARK", resourceCulture);
            }
        }

        internal static string TENANTS_SELECT_ANY_FOR_EACH_EVENT_PROVIDER {
            get {
                return ResourceManager.GetString("TENANTS_SELECT_ANY_FOR_EACH_EVENT_PROVIDER", resourceCulture);
            }
        }

        internal static string TENANTS_SELECT_ANY_FOR_ENTITY {
            get {
                return ResourceManager.GetString("TENANTS_SELECT_ANY_FOR_ENTITY", resourceCulture);
            }
        }

        internal static string TENANTS_SELECT_ONE {
            get {
                return ResourceManager.GetString("TENANTS_SELECT_ONE", resourceCulture);
            }
        }

        internal static string TENANTS_SELECT_ONE_FOR_EACH_TEAM {
            get {
                return ResourceManager.GetString("TENANTS_SELECT_ONE_FOR_EACH_TEAM", resourceCulture);
            }
        }

        internal static string TENANTS_SELECT_ONE_FOR_ENTITY {
            get {
                return ResourceManager.GetString("TENANTS_SELECT_ONE_FOR_ENTITY", resourceCulture);
            }
        }

        internal static string TENANTS_SELECT_ONE_OR_MORE {
            get {
                return ResourceManager.GetString("TENANTS_SELECT_ONE_OR_MORE", resourceCulture);
            }
        }

        internal static string TENANTS_TENANT {
            get {
                return ResourceManager.GetString("TENANTS_TENANT", resourceCulture);
            }
        }

        internal static string TENANTS_TENANT_MANAGEMANT {
            get {
                return ResourceManager.GetString("TENANTS_TENANT_MANAGEMANT", resourceCulture);
            }
        }

        internal static string TENANTS_UNASSIGNED_ENTITIES {
            get {
                return ResourceManager.GetString("TENANTS_UNASSIGNED_ENTITIES", resourceCulture);
            }
        }

        internal static string TENANT_CONFIRM_DELETE {
            get {
                return ResourceManager.GetString("TENANT_CONFIRM_DELETE", resourceCulture);
            }
        }

        internal static string TENANT_DETAILS_CONNECTORS {
            get {
                return ResourceManager.GetString("TENANT_DETAILS_CONNECTORS", resourceCulture);
            }
        }

        internal static string TENANT_DETAILS_DESCRIPTION {
            get {
                return ResourceManager.GetString("TENANT_DETAILS_DESCRIPTION", resourceCulture);
            }
        }

        internal static string TENANT_DETAILS_GENERAL {
            get {
                return ResourceManager.GetString("TENANT_DETAILS_GENERAL", resourceCulture);
            }
        }

        internal static string TENANT_DETAILS_HEADLINE {
            get {
                return ResourceManager.GetString("TENANT_DETAILS_HEADLINE", resourceCulture);
            }
        }

        internal static string TENANT_DETAILS_HEADLINE_CREATE_NEW {
            get {
                return ResourceManager.GetString("TENANT_DETAILS_HEADLINE_CREATE_NEW", resourceCulture);
            }
        }

        internal static string TENANT_DETAILS_INSERT_ERROR {
            get {
                return ResourceManager.GetString("TENANT_DETAILS_INSERT_ERROR", resourceCulture);
            }
        }

        internal static string TENANT_DETAILS_INSERT_SUCCESS_FORMAT {
            get {
                return ResourceManager.GetString("TENANT_DETAILS_INSERT_SUCCESS_FORMAT", resourceCulture);
            }
        }
    }
}
