namespace Resources {
    internal partial class StringTable {
        
        internal static string PAGE_TABLEHEADERS_CLOSING_TIME {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_CLOSING_TIME", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_COMPONENT {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_COMPONENT", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_COM_SERVICE {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_COM_SERVICE", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_CREATION_TIME {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_CREATION_TIME", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_DATE {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_DATE", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_DEFAULT_SERVICE {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_DEFAULT_SERVICE", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_DESCRIPTION {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_DESTINATION {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_DESTINATION", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_ESCALATION_STEPS_LEFT {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_ESCALATION_STEPS_LEFT", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_EXECUTED_BY {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_EXECUTED_BY", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_EXECUTED_FROM {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_EXECUTED_FROM", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_FAIL_OVER_SERVICES {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_FAIL_OVER_SERVICES", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_HOSTNAME {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_HOSTNAME", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_INDEX {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_INDEX", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_IPADDRESS {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_IPADDRESS", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_LAST_ACTIVE {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_LAST_ACTIVE", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_LOGENTRY {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_LOGENTRY", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_MEDIA {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_MEDIA", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_MEMBERCOUNT {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_MEMBERCOUNT", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_MEMBER_CAN_PLAN {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_MEMBER_CAN_PLAN", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_MEMBER_EMAIL {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_MEMBER_EMAIL", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_MEMBER_FULLNAME {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_MEMBER_FULLNAME", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_MEMBER_MOBILE {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_MEMBER_MOBILE", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_MEMBER_STATUS {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_MEMBER_STATUS", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_MESSAGE {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_MESSAGE", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_MESSAGE_TYPE {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_MESSAGE_TYPE", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_NAME {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_NAME", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_NUMBER_OF_RECORDS {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_NUMBER_OF_RECORDS", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_OLDEST_RECORD {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_OLDEST_RECORD", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_ORIGINATOR {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_ORIGINATOR", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_OVERDUE_SINCE {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_OVERDUE_SINCE", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_PREFIXES {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_PREFIXES", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_PRIORITY {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_PRIORITY", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_PROPERTY {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_PROPERTY", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_RECORD_TYPE {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_RECORD_TYPE", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_REMOTE_ACTION {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_REMOTE_ACTION", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_ROLE {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_ROLE", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_ROLE_AD_SYNCHRONIZATION {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_ROLE_AD_SYNCHRONIZATION", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_SENDVIA {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_SENDVIA", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_SERVICE {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_SERVICE", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_SOURCE {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_SOURCE", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_STATUS {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_STATUS", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_SYSTEMSOURCE {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_SYSTEMSOURCE", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_TAG_ACTIONS {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_TAG_ACTIONS", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_TAG_DESCRIPTION {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_TAG_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_TAG_NAME {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_TAG_NAME", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_TAG_NUM_USERS {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_TAG_NUM_USERS", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_TAG_PATH {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_TAG_PATH", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_TICKET_ID_SHORT {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_TICKET_ID_SHORT", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_TICKET_ID_UNIQUE {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_TICKET_ID_UNIQUE", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_TICKET_TIMEOUT {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_TICKET_TIMEOUT", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_TIME {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_TIME", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_TIMESTAMP {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_TIMESTAMP", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_TIMES_AVAILABLE {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_TIMES_AVAILABLE", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_TIMES_DATETIMES {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_TIMES_DATETIMES", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_TYPE {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_TYPE", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_TYPEDEST {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_TYPEDEST", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_VALUE {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_VALUE", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLE_TITLE_CONFIGURE_ROUTE {
            get {
                return ResourceManager.GetString("PAGE_TABLE_TITLE_CONFIGURE_ROUTE", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLE_TITLE_NEW_MESSSAGE_ROUTE {
            get {
                return ResourceManager.GetString("PAGE_TABLE_TITLE_NEW_MESSSAGE_ROUTE", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLE_TITLE_SERVICES {
            get {
                return ResourceManager.GetString("PAGE_TABLE_TITLE_SERVICES", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLE_TITLE_USERS_CONTACT_ADDRESSES {
            get {
                return ResourceManager.GetString("PAGE_TABLE_TITLE_USERS_CONTACT_ADDRESSES", resourceCulture);
            }
        }
        
        internal static string PAGE_TEAMS_BUTTON_ONCALL {
            get {
                return ResourceManager.GetString("PAGE_TEAMS_BUTTON_ONCALL", resourceCulture);
            }
        }
        
        internal static string PAGE_TICKET_ACTION_ACKNOWLEDGE {
            get {
                return ResourceManager.GetString("PAGE_TICKET_ACTION_ACKNOWLEDGE", resourceCulture);
            }
        }
        
        internal static string PAGE_TICKET_ACTION_CLOSE {
            get {
                return ResourceManager.GetString("PAGE_TICKET_ACTION_CLOSE", resourceCulture);
            }
        }
        
        internal static string PAGE_TICKET_ACTION_DECLINE {
            get {
                return ResourceManager.GetString("PAGE_TICKET_ACTION_DECLINE", resourceCulture);
            }
        }
        
        internal static string PAGE_TICKET_ACTION_HEADER_ACKNOWLEDGE_FAILED {
            get {
                return ResourceManager.GetString("PAGE_TICKET_ACTION_HEADER_ACKNOWLEDGE_FAILED", resourceCulture);
            }
        }
        
        internal static string PAGE_TICKET_ACTION_HEADER_ACKNOWLEDGE_SUCCESS {
            get {
                return ResourceManager.GetString("PAGE_TICKET_ACTION_HEADER_ACKNOWLEDGE_SUCCESS", resourceCulture);
            }
        }
        
        internal static string PAGE_TICKET_ACTION_HEADER_CLOSE_FAILED {
            get {
                return ResourceManager.GetString("PAGE_TICKET_ACTION_HEADER_CLOSE_FAILED", resourceCulture);
            }
        }
        
        internal static string PAGE_TICKET_ACTION_HEADER_CLOSE_SUCCESS {
            get {
                return ResourceManager.GetString("PAGE_TICKET_ACTION_HEADER_CLOSE_SUCCESS", resourceCulture);
            }
        }
        
        internal static string PAGE_TICKET_ACTION_HEADER_DECLINE_FAILED {
            get {
                return ResourceManager.GetString("PAGE_TICKET_ACTION_HEADER_DECLINE_FAILED", resourceCulture);
            }
        }
        
        internal static string PAGE_TICKET_ACTION_HEADER_DECLINE_SUCCESS {
            get {
                return ResourceManager.GetString("PAGE_TICKET_ACTION_HEADER_DECLINE_SUCCESS", resourceCulture);
            }
        }
        
        internal static string PAGE_TICKET_ACTION_HEADER_DETAILS_SUCCESS {
            get {
                return ResourceManager.GetString("PAGE_TICKET_ACTION_HEADER_DETAILS_SUCCESS", resourceCulture);
            }
        }
        
        internal static string PAGE_TICKET_ACTION_HEADER_NO_SELECTION {
            get {
                return ResourceManager.GetString("PAGE_TICKET_ACTION_HEADER_NO_SELECTION", resourceCulture);
            }
        }
        
        internal static string PAGE_TICKET_ACTION_HEADER_SINGLE_ERROR {
            get {
                return ResourceManager.GetString("PAGE_TICKET_ACTION_HEADER_SINGLE_ERROR", resourceCulture);
            }
        }
        
        internal static string PAGE_TICKET_ACTION_HEADER_SINGLE_SUCCESS {
            get {
                return ResourceManager.GetString("PAGE_TICKET_ACTION_HEADER_SINGLE_SUCCESS", resourceCulture);
            }
        }
        
        internal static string PAGE_TICKET_ACTION_HEADER_SUCCESS_MULTI_ERROR {
            get {
                return ResourceManager.GetString("PAGE_TICKET_ACTION_HEADER_SUCCESS_MULTI_ERROR", resourceCulture);
            }
        }
        
        internal static string PAGE_TICKET_ACTION_HEADER_SUCCESS_SINGLE_ERROR {
            get {
                return ResourceManager.GetString("PAGE_TICKET_ACTION_HEADER_SUCCESS_SINGLE_ERROR", resourceCulture);
            }
        }
        
        internal static string PAGE_TITLE {
            get {
                return ResourceManager.GetString("PAGE_TITLE", resourceCulture);
            }
        }
        
        internal static string PAGE_TITLE_CONFIG {
            get {
                return ResourceManager.GetString("PAGE_TITLE_CONFIG", resourceCulture);
            }
        }
        
        internal static string PAGE_TITLE_CONFIG_FILE {
            get {
                return ResourceManager.GetString("PAGE_TITLE_CONFIG_FILE", resourceCulture);
            }
        }
        
        internal static string PAGE_TITLE_CONFIG_SMSC {
            get {
                return ResourceManager.GetString("PAGE_TITLE_CONFIG_SMSC", resourceCulture);
            }
        }
        
        internal static string PAGE_TITLE_ESC_MANAGERS_SELECTION {
            get {
                return ResourceManager.GetString("PAGE_TITLE_ESC_MANAGERS_SELECTION", resourceCulture);
            }
        }
        
        internal static string PAGE_TITLE_ESC_MEMBERS_SELECTION {
            get {
                return ResourceManager.GetString("PAGE_TITLE_ESC_MEMBERS_SELECTION", resourceCulture);
            }
        }
        
        internal static string PAGE_TITLE_GROUP_MANAGER_SELECTION {
            get {
                return ResourceManager.GetString("PAGE_TITLE_GROUP_MANAGER_SELECTION", resourceCulture);
            }
        }
        
        internal static string PAGE_TITLE_GROUP_MEMBERS_SELECTION {
            get {
                return ResourceManager.GetString("PAGE_TITLE_GROUP_MEMBERS_SELECTION", resourceCulture);
            }
        }
        
        internal static string PAGE_TITLE_MEDIA_CHAIN_SELECTION {
            get {
                return ResourceManager.GetString("PAGE_TITLE_MEDIA_CHAIN_SELECTION", resourceCulture);
            }
        }
        
        internal static string PAGE_TITLE_POPUP_ROUTING_SERVICES {
            get {
                return ResourceManager.GetString("PAGE_TITLE_POPUP_ROUTING_SERVICES", resourceCulture);
            }
        }
        
        internal static string PAGE_TITLE_POPUP_SINGLETICKETMESSAGE {
            get {
                return ResourceManager.GetString("PAGE_TITLE_POPUP_SINGLETICKETMESSAGE", resourceCulture);
            }
        }
        
        internal static string PAGE_TITLE_REMOTE_ACTIONS_PERMISSION_SELECTION {
            get {
                return ResourceManager.GetString("PAGE_TITLE_REMOTE_ACTIONS_PERMISSION_SELECTION", resourceCulture);
            }
        }
        
        internal static string PAGE_TITLE_SCHEDULE_MANAGERS_SELECTION {
            get {
                return ResourceManager.GetString("PAGE_TITLE_SCHEDULE_MANAGERS_SELECTION", resourceCulture);
            }
        }
        
        internal static string PAGE_TITLE_SUBSCRIPTION_TAG_SELECTION {
            get {
                return ResourceManager.GetString("PAGE_TITLE_SUBSCRIPTION_TAG_SELECTION", resourceCulture);
            }
        }
        
        internal static string PAGE_TITLE_TICKET_STATISTIC {
            get {
                return ResourceManager.GetString("PAGE_TITLE_TICKET_STATISTIC", resourceCulture);
            }
        }
        
        internal static string PAGE_UNSUBSCRIBE_All_FEEDS {
            get {
                return ResourceManager.GetString("PAGE_UNSUBSCRIBE_All_FEEDS", resourceCulture);
            }
        }
        
        internal static string PAGE_UNSUBSCRIBE_FILTERED_FEEDS {
            get {
                return ResourceManager.GetString("PAGE_UNSUBSCRIBE_FILTERED_FEEDS", resourceCulture);
            }
        }
        
        internal static string PAGING {
            get {
                return ResourceManager.GetString("PAGING", resourceCulture);
            }
        }
        
        internal static string PARAM_Parameters_DESCRIPTION {
            get {
                return ResourceManager.GetString("PARAM_Parameters_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string PARAM_Parameters_DISPLAY {
            get {
                return ResourceManager.GetString("PARAM_Parameters_DISPLAY", resourceCulture);
            }
        }
        
        internal static string PARAM_Parameters_LastValue_DESCRIPTION {
            get {
                return ResourceManager.GetString("PARAM_Parameters_LastValue_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string PARAM_Parameters_LastValue_DISPLAY {
            get {
                return ResourceManager.GetString("PARAM_Parameters_LastValue_DISPLAY", resourceCulture);
            }
        }
        
        internal static string PARAM_Parameters_Name_DESCRIPTION {
            get {
                return ResourceManager.GetString("PARAM_Parameters_Name_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string PARAM_Parameters_Name_DISPLAY {
            get {
                return ResourceManager.GetString("PARAM_Parameters_Name_DISPLAY", resourceCulture);
            }
        }
        
        internal static string PARAM_Parameters_Path_DESCRIPTION {
            get {
                return ResourceManager.GetString("PARAM_Parameters_Path_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string PARAM_Parameters_Path_DISPLAY {
            get {
                return ResourceManager.GetString("PARAM_Parameters_Path_DISPLAY", resourceCulture);
            }
        }
        
        internal static string POLICY_ALERT_COPY_FORMAT_STRING {
            get {
                return ResourceManager.GetString("POLICY_ALERT_COPY_FORMAT_STRING", resourceCulture);
            }
        }
        
        internal static string POLICY_ALERT_NONE_FOUND {
            get {
                return ResourceManager.GetString("POLICY_ALERT_NONE_FOUND", resourceCulture);
            }
        }
        
        internal static string POLICY_APPLY_ONCE_UNTIL_AUTO_RESET {
            get {
                return ResourceManager.GetString("POLICY_APPLY_ONCE_UNTIL_AUTO_RESET", resourceCulture);
            }
        }
        
        internal static string POLICY_APPLY_ONCE_UNTIL_AUTO_RESET_TOOLTIP {
            get {
                return ResourceManager.GetString("POLICY_APPLY_ONCE_UNTIL_AUTO_RESET_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string POLICY_DESTINATION_EVENT_PARAM {
            get {
                return ResourceManager.GetString("POLICY_DESTINATION_EVENT_PARAM", resourceCulture);
            }
        }
        
        internal static string POLICY_DESTINATION_REMOTE_ACTION {
            get {
                return ResourceManager.GetString("POLICY_DESTINATION_REMOTE_ACTION", resourceCulture);
            }
        }
        
        internal static string POLICY_DESTINATION_SCRIPT {
            get {
                return ResourceManager.GetString("POLICY_DESTINATION_SCRIPT", resourceCulture);
            }
        }
        
        internal static string POLICY_DESTINATION_UNAVAILABLE {
            get {
                return ResourceManager.GetString("POLICY_DESTINATION_UNAVAILABLE", resourceCulture);
            }
        }
        
        internal static string POLICY_DESTINATION_UNKNOWN {
            get {
                return ResourceManager.GetString("POLICY_DESTINATION_UNKNOWN", resourceCulture);
            }
        }
        
        internal static string POLICY_DUPLICATE_SUPPRESSION_GLOBAL {
            get {
                return ResourceManager.GetString("POLICY_DUPLICATE_SUPPRESSION_GLOBAL", resourceCulture);
            }
        }
        
        internal static string POLICY_DUPLICATE_SUPPRESSION_PERIOD_ERROR {
            get {
                return ResourceManager.GetString("POLICY_DUPLICATE_SUPPRESSION_PERIOD_ERROR", resourceCulture);
            }
        }
        
        internal static string POLICY_INACTIVE {
            get {
                return ResourceManager.GetString("POLICY_INACTIVE", resourceCulture);
            }
        }
        
        internal static string POLICY_PROPERTY_DESTINATION {
            get {
                return ResourceManager.GetString("POLICY_PROPERTY_DESTINATION", resourceCulture);
            }
        }
        
        internal static string POLICY_PROPERTY_EXECUTION_TIMESTAMP {
            get {
                return ResourceManager.GetString("POLICY_PROPERTY_EXECUTION_TIMESTAMP", resourceCulture);
            }
        }
        
        internal static string POLICY_PROPERTY_EXECUTION_TIMESTAMP_NONE {
            get {
                return ResourceManager.GetString("POLICY_PROPERTY_EXECUTION_TIMESTAMP_NONE", resourceCulture);
            }
        }
        
        internal static string POLICY_PROPERTY_EXECUTION_TOTAL {
            get {
                return ResourceManager.GetString("POLICY_PROPERTY_EXECUTION_TOTAL", resourceCulture);
            }
        }
        
        internal static string POLICY_PROPERTY_EXECUTON_LAST24 {
            get {
                return ResourceManager.GetString("POLICY_PROPERTY_EXECUTON_LAST24", resourceCulture);
            }
        }
        
        internal static string POLICY_PROPERTY_NAME {
            get {
                return ResourceManager.GetString("POLICY_PROPERTY_NAME", resourceCulture);
            }
        }
        
        internal static string POLICY_PROPERTY_SOURCE {
            get {
                return ResourceManager.GetString("POLICY_PROPERTY_SOURCE", resourceCulture);
            }
        }
        
        internal static string POLICY_RECOVERY {
            get {
                return ResourceManager.GetString("POLICY_RECOVERY", resourceCulture);
            }
        }
        
        internal static string POLICY_RECOVERY_FOR {
            get {
                return ResourceManager.GetString("POLICY_RECOVERY_FOR", resourceCulture);
            }
        }
        
        internal static string POLICY_SELECT_VALID_DESTINATION {
            get {
                return ResourceManager.GetString("POLICY_SELECT_VALID_DESTINATION", resourceCulture);
            }
        }
        
        internal static string POLICY_SOURCE_UNKNOWN {
            get {
                return ResourceManager.GetString("POLICY_SOURCE_UNKNOWN", resourceCulture);
            }
        }
        
        internal static string POLICY_TAGS_ALL {
            get {
                return ResourceManager.GetString("POLICY_TAGS_ALL", resourceCulture);
            }
        }
        
        internal static string POLICY_TAGS_ALL_SUBSCRIBED {
            get {
                return ResourceManager.GetString("POLICY_TAGS_ALL_SUBSCRIBED", resourceCulture);
            }
        }
        
        internal static string POPUP_BLOCKED {
            get {
                return ResourceManager.GetString("POPUP_BLOCKED", resourceCulture);
            }
        }
        
        internal static string POPUP_BLOCKED_TITLE {
            get {
                return ResourceManager.GetString("POPUP_BLOCKED_TITLE", resourceCulture);
            }
        }
        
        internal static string POPUP_DATASELECTION_CHOOSEPART1 {
            get {
                return ResourceManager.GetString("POPUP_DATASELECTION_CHOOSEPART1", resourceCulture);
            }
        }
        
        internal static string POPUP_DATASELECTION_CHOOSEPART2 {
            get {
                return ResourceManager.GetString("POPUP_DATASELECTION_CHOOSEPART2", resourceCulture);
            }
        }
        
        internal static string POPUP_DATASELECTION_CHOOSETYPE {
            get {
                return ResourceManager.GetString("POPUP_DATASELECTION_CHOOSETYPE", resourceCulture);
            }
        }
        
        internal static string POPUP_DATASELECTION_EVENTPARAM_DISPLAY_NAME {
            get {
                return ResourceManager.GetString("POPUP_DATASELECTION_EVENTPARAM_DISPLAY_NAME", resourceCulture);
            }
        }
        
        internal static string POPUP_DATASELECTION_EVENTPARAM_NAME {
            get {
                return ResourceManager.GetString("POPUP_DATASELECTION_EVENTPARAM_NAME", resourceCulture);
            }
        }
        
        internal static string POPUP_DATASELECTION_SAVE {
            get {
                return ResourceManager.GetString("POPUP_DATASELECTION_SAVE", resourceCulture);
            }
        }
        
        internal static string POPUP_DATASELECTION_TITLE {
            get {
                return ResourceManager.GetString("POPUP_DATASELECTION_TITLE", resourceCulture);
            }
        }
        
        internal static string POPUP_EDITXSLSELECTION_FIELD {
            get {
                return ResourceManager.GetString("POPUP_EDITXSLSELECTION_FIELD", resourceCulture);
            }
        }
        
        internal static string POPUP_EDITXSLSELECTION_OPERATION {
            get {
                return ResourceManager.GetString("POPUP_EDITXSLSELECTION_OPERATION", resourceCulture);
            }
        }
        
        internal static string POPUP_EDITXSLSELECTION_PARAMETER {
            get {
                return ResourceManager.GetString("POPUP_EDITXSLSELECTION_PARAMETER", resourceCulture);
            }
        }
        
        internal static string POPUP_EDITXSLSELECTION_TITLE {
            get {
                return ResourceManager.GetString("POPUP_EDITXSLSELECTION_TITLE", resourceCulture);
            }
        }
        
        internal static string POPUP_FILTEREDITOR_ADD_CONDITION {
            get {
                return ResourceManager.GetString("POPUP_FILTEREDITOR_ADD_CONDITION", resourceCulture);
            }
        }
        
        internal static string POPUP_FILTEREDITOR_GROUP_AND {
            get {
                return ResourceManager.GetString("POPUP_FILTEREDITOR_GROUP_AND", resourceCulture);
            }
        }
        
        internal static string POPUP_FILTEREDITOR_GROUP_OR {
            get {
                return ResourceManager.GetString("POPUP_FILTEREDITOR_GROUP_OR", resourceCulture);
            }
        }
        
        internal static string POPUP_FILTEREDITOR_TITLE {
            get {
                return ResourceManager.GetString("POPUP_FILTEREDITOR_TITLE", resourceCulture);
            }
        }
        
        internal static string POSTSHIFT_ACTION_SUBSCRIBE_ME {
            get {
                return ResourceManager.GetString("POSTSHIFT_ACTION_SUBSCRIBE_ME", resourceCulture);
            }
        }
        
        internal static string POSTSHIFT_ACTION_UNSUBSCIBE_ME {
            get {
                return ResourceManager.GetString("POSTSHIFT_ACTION_UNSUBSCIBE_ME", resourceCulture);
            }
        }
        
        internal static string POSTSHIFT_DESCRIPTION {
            get {
                return ResourceManager.GetString("POSTSHIFT_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string POSTSHIFT_GET_ERROR {
            get {
                return ResourceManager.GetString("POSTSHIFT_GET_ERROR", resourceCulture);
            }
        }
        
        internal static string POSTSHIFT_PLACEHOLDER_ADD_SUBSCRIBER {
            get {
                return ResourceManager.GetString("POSTSHIFT_PLACEHOLDER_ADD_SUBSCRIBER", resourceCulture);
            }
        }
        
        internal static string POSTSHIFT_SECTION_OPTIONS {
            get {
                return ResourceManager.GetString("POSTSHIFT_SECTION_OPTIONS", resourceCulture);
            }
        }
    }
}
