namespace Resources
{
    internal partial class StringTable {

        internal static string MENU_SYSTEM {
            get {
                return ResourceManager.GetString("MENU_SYSTEM", resourceCulture);
            }
        }
        
        internal static string MENU_SYSTEM_EVENTS {
            get {
                return ResourceManager.GetString("MENU_SYSTEM_EVENTS", resourceCulture);
            }
        }
        
        internal static string MENU_SYSTEM_MAINTENANCE {
            get {
                return ResourceManager.GetString("MENU_SYSTEM_MAINTENANCE", resourceCulture);
            }
        }
        
        internal static string MENU_SYSTEM_STATUS {
            get {
                return ResourceManager.GetString("MENU_SYSTEM_STATUS", resourceCulture);
            }
        }
        
        internal static string MENU_TENANTS {
            get {
                return ResourceManager.GetString("MENU_TENANTS", resourceCulture);
            }
        }
        
        internal static string MENU_TICKETS {
            get {
                return ResourceManager.GetString("MENU_TICKETS", resourceCulture);
            }
        }
        
        internal static string MENU_TICKETS_ALERT_CENTER {
            get {
                return ResourceManager.GetString("MENU_TICKETS_ALERT_CENTER", resourceCulture);
            }
        }
        
        internal static string MENU_TICKETS_REPORTS {
            get {
                return ResourceManager.GetString("MENU_TICKETS_REPORTS", resourceCulture);
            }
        }
        
        internal static string MENU_TICKET_SETTING_COMMON {
            get {
                return ResourceManager.GetString("MENU_TICKET_SETTING_COMMON", resourceCulture);
            }
        }
        
        internal static string MENU_TICKET_SETTING_NOTIFICATIONS {
            get {
                return ResourceManager.GetString("MENU_TICKET_SETTING_NOTIFICATIONS", resourceCulture);
            }
        }
        
        internal static string MENU_TICKET_SETTING_PRIOCOND {
            get {
                return ResourceManager.GetString("MENU_TICKET_SETTING_PRIOCOND", resourceCulture);
            }
        }
        
        internal static string MENU_USER_AUTHENTICATION {
            get {
                return ResourceManager.GetString("MENU_USER_AUTHENTICATION", resourceCulture);
            }
        }
        
        internal static string MENU_USER_AUTHENTICATION_MENU {
            get {
                return ResourceManager.GetString("MENU_USER_AUTHENTICATION_MENU", resourceCulture);
            }
        }
        
        internal static string MENU_USER_ROLES {
            get {
                return ResourceManager.GetString("MENU_USER_ROLES", resourceCulture);
            }
        }
        
        internal static string MENU_WHOS_ON_CALL {
            get {
                return ResourceManager.GetString("MENU_WHOS_ON_CALL", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_ACCOUNTS {
            get {
                return ResourceManager.GetString("MENU_WIDTH_ACCOUNTS", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_ADDFIELD {
            get {
                return ResourceManager.GetString("MENU_WIDTH_ADDFIELD", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_ADDFIELD_AFTER {
            get {
                return ResourceManager.GetString("MENU_WIDTH_ADDFIELD_AFTER", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_ADDFIELD_BEFORE {
            get {
                return ResourceManager.GetString("MENU_WIDTH_ADDFIELD_BEFORE", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_ADD_MSG_FIELD {
            get {
                return ResourceManager.GetString("MENU_WIDTH_ADD_MSG_FIELD", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_ADD_TEXT_FIELD {
            get {
                return ResourceManager.GetString("MENU_WIDTH_ADD_TEXT_FIELD", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_CONDITION_LINK {
            get {
                return ResourceManager.GetString("MENU_WIDTH_CONDITION_LINK", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_HELP {
            get {
                return ResourceManager.GetString("MENU_WIDTH_HELP", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_HELP_SYSINFO {
            get {
                return ResourceManager.GetString("MENU_WIDTH_HELP_SYSINFO", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_JOURNAL {
            get {
                return ResourceManager.GetString("MENU_WIDTH_JOURNAL", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_MESSAGES {
            get {
                return ResourceManager.GetString("MENU_WIDTH_MESSAGES", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_MSGREPORTS_BCASE_ANALYSIS {
            get {
                return ResourceManager.GetString("MENU_WIDTH_MSGREPORTS_BCASE_ANALYSIS", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_MSGREPORTS_BCASE_BASIC_REPORTS {
            get {
                return ResourceManager.GetString("MENU_WIDTH_MSGREPORTS_BCASE_BASIC_REPORTS", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_MSGREPORTS_BCASE_EXTENDET_ANALYSES_ACTIVE {
            get {
                return ResourceManager.GetString("MENU_WIDTH_MSGREPORTS_BCASE_EXTENDET_ANALYSES_ACTIVE", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_MSGREPORTS_BCASE_EXTENDET_REPORTS {
            get {
                return ResourceManager.GetString("MENU_WIDTH_MSGREPORTS_BCASE_EXTENDET_REPORTS", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_PERSONAL {
            get {
                return ResourceManager.GetString("MENU_WIDTH_PERSONAL", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_PROPERTYFIELD {
            get {
                return ResourceManager.GetString("MENU_WIDTH_PROPERTYFIELD", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_REPORTS_FILTER {
            get {
                return ResourceManager.GetString("MENU_WIDTH_REPORTS_FILTER", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_REPORTS_INTERVAL {
            get {
                return ResourceManager.GetString("MENU_WIDTH_REPORTS_INTERVAL", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_REPORTS_PERIODE {
            get {
                return ResourceManager.GetString("MENU_WIDTH_REPORTS_PERIODE", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_SETUP {
            get {
                return ResourceManager.GetString("MENU_WIDTH_SETUP", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_SETUP_COMMUNICATION {
            get {
                return ResourceManager.GetString("MENU_WIDTH_SETUP_COMMUNICATION", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_SETUP_GENERAL {
            get {
                return ResourceManager.GetString("MENU_WIDTH_SETUP_GENERAL", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_SETUP_IT_AUTOMATION {
            get {
                return ResourceManager.GetString("MENU_WIDTH_SETUP_IT_AUTOMATION", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_SETUP_THIRDRDPARTY {
            get {
                return ResourceManager.GetString("MENU_WIDTH_SETUP_THIRDRDPARTY", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_SINGLE_CONDITION {
            get {
                return ResourceManager.GetString("MENU_WIDTH_SINGLE_CONDITION", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_TICKETREPORTS_BCASE_BASIC_REPORTS {
            get {
                return ResourceManager.GetString("MENU_WIDTH_TICKETREPORTS_BCASE_BASIC_REPORTS", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_TICKETREPORTS_BCASE_EXTENDET_REPORTS {
            get {
                return ResourceManager.GetString("MENU_WIDTH_TICKETREPORTS_BCASE_EXTENDET_REPORTS", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_TICKETREPORTS_BCASE_EXTENDET_REPORTS_MEDIAACTIVE {
            get {
                return ResourceManager.GetString("MENU_WIDTH_TICKETREPORTS_BCASE_EXTENDET_REPORTS_MEDIAACTIVE", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_TICKETREPORTS_BSCASE_GENERATED_TICKETS {
            get {
                return ResourceManager.GetString("MENU_WIDTH_TICKETREPORTS_BSCASE_GENERATED_TICKETS", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_TICKETREPORTS_BSCASE_PERFORMANCE_MEDIA {
            get {
                return ResourceManager.GetString("MENU_WIDTH_TICKETREPORTS_BSCASE_PERFORMANCE_MEDIA", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_TICKETREPORTS_BSCASE_PERFORMANCE_USER {
            get {
                return ResourceManager.GetString("MENU_WIDTH_TICKETREPORTS_BSCASE_PERFORMANCE_USER", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_TICKETREPORTS_BSCASE_WORKLOAD {
            get {
                return ResourceManager.GetString("MENU_WIDTH_TICKETREPORTS_BSCASE_WORKLOAD", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_TICKETS {
            get {
                return ResourceManager.GetString("MENU_WIDTH_TICKETS", resourceCulture);
            }
        }
        
        internal static string MENU_WIDTH_WORKFLOWS {
            get {
                return ResourceManager.GetString("MENU_WIDTH_WORKFLOWS", resourceCulture);
            }
        }
        
        internal static string MENU_WORKFLOWS {
            get {
                return ResourceManager.GetString("MENU_WORKFLOWS", resourceCulture);
            }
        }
        
        internal static string MESSAGEBOX_MENU_BACK {
            get {
                return ResourceManager.GetString("MESSAGEBOX_MENU_BACK", resourceCulture);
            }
        }
        
        internal static string MESSAGEBOX_MENU_HIDEXML {
            get {
                return ResourceManager.GetString("MESSAGEBOX_MENU_HIDEXML", resourceCulture);
            }
        }
        
        internal static string MESSAGEBOX_MENU_PREVIOUS {
            get {
                return ResourceManager.GetString("MESSAGEBOX_MENU_PREVIOUS", resourceCulture);
            }
        }
        
        internal static string MESSAGEBOX_MENU_VIEWXML {
            get {
                return ResourceManager.GetString("MESSAGEBOX_MENU_VIEWXML", resourceCulture);
            }
        }
        
        internal static string MESSAGEBOX_OUTBOUND_EMPTY {
            get {
                return ResourceManager.GetString("MESSAGEBOX_OUTBOUND_EMPTY", resourceCulture);
            }
        }
        
        internal static string MESSAGES_SEARCH_CLEAR {
            get {
                return ResourceManager.GetString("MESSAGES_SEARCH_CLEAR", resourceCulture);
            }
        }
        
        internal static string MESSAGES_SEARCH_DATE_TIME_FORMAT_STRING {
            get {
                return ResourceManager.GetString("MESSAGES_SEARCH_DATE_TIME_FORMAT_STRING", resourceCulture);
            }
        }
        
        internal static string MESSAGES_SEARCH_HIDE {
            get {
                return ResourceManager.GetString("MESSAGES_SEARCH_HIDE", resourceCulture);
            }
        }
        
        internal static string MESSAGES_SEARCH_SEARCH {
            get {
                return ResourceManager.GetString("MESSAGES_SEARCH_SEARCH", resourceCulture);
            }
        }
        
        internal static string MESSAGES_SEARCH_SHOW {
            get {
                return ResourceManager.GetString("MESSAGES_SEARCH_SHOW", resourceCulture);
            }
        }
        
        internal static string MESSAGES_SEARCH_TITLE {
            get {
                return ResourceManager.GetString("MESSAGES_SEARCH_TITLE", resourceCulture);
            }
        }
        
        internal static string MESSAGES_SEARCH_TOOLTIP_DESTINATION {
            get {
                return ResourceManager.GetString("MESSAGES_SEARCH_TOOLTIP_DESTINATION", resourceCulture);
            }
        }
        
        internal static string MESSAGES_SEARCH_TOOLTIP_ORIGINATOR {
            get {
                return ResourceManager.GetString("MESSAGES_SEARCH_TOOLTIP_ORIGINATOR", resourceCulture);
            }
        }
        
        internal static string MESSAGES_SEARCH_TOOLTIP_SERVICE {
            get {
                return ResourceManager.GetString("MESSAGES_SEARCH_TOOLTIP_SERVICE", resourceCulture);
            }
        }
        
        internal static string MESSAGES_SEARCH_TOOLTIP_TEXT {
            get {
                return ResourceManager.GetString("MESSAGES_SEARCH_TOOLTIP_TEXT", resourceCulture);
            }
        }
        
        internal static string MESSAGES_SEARCH_TOOLTIP_TIMESTAMP_RECEIVED_MAX {
            get {
                return ResourceManager.GetString("MESSAGES_SEARCH_TOOLTIP_TIMESTAMP_RECEIVED_MAX", resourceCulture);
            }
        }
        
        internal static string MESSAGES_SEARCH_TOOLTIP_TIMESTAMP_RECEIVED_MIN {
            get {
                return ResourceManager.GetString("MESSAGES_SEARCH_TOOLTIP_TIMESTAMP_RECEIVED_MIN", resourceCulture);
            }
        }
        
        internal static string MESSAGES_SEARCH_TOOLTIP_TIMESTAMP_SENT_MAX {
            get {
                return ResourceManager.GetString("MESSAGES_SEARCH_TOOLTIP_TIMESTAMP_SENT_MAX", resourceCulture);
            }
        }
        
        internal static string MESSAGES_SEARCH_TOOLTIP_TIMESTAMP_SENT_MIN {
            get {
                return ResourceManager.GetString("MESSAGES_SEARCH_TOOLTIP_TIMESTAMP_SENT_MIN", resourceCulture);
            }
        }
        
        internal static string MESSAGES_SEARCH_TOOLTIP_TRIGGERED_POLICIES {
            get {
                return ResourceManager.GetString("MESSAGES_SEARCH_TOOLTIP_TRIGGERED_POLICIES", resourceCulture);
            }
        }
        
        internal static string MESSAGES_SEARCH_WATERMARK_DESTINATION {
            get {
                return ResourceManager.GetString("MESSAGES_SEARCH_WATERMARK_DESTINATION", resourceCulture);
            }
        }
        
        internal static string MESSAGES_SEARCH_WATERMARK_MEDIA {
            get {
                return ResourceManager.GetString("MESSAGES_SEARCH_WATERMARK_MEDIA", resourceCulture);
            }
        }
        
        internal static string MESSAGES_SEARCH_WATERMARK_ORIGINATOR {
            get {
                return ResourceManager.GetString("MESSAGES_SEARCH_WATERMARK_ORIGINATOR", resourceCulture);
            }
        }
        
        internal static string MESSAGES_SEARCH_WATERMARK_SERVICE {
            get {
                return ResourceManager.GetString("MESSAGES_SEARCH_WATERMARK_SERVICE", resourceCulture);
            }
        }
        
        internal static string MESSAGES_SEARCH_WATERMARK_STATUS {
            get {
                return ResourceManager.GetString("MESSAGES_SEARCH_WATERMARK_STATUS", resourceCulture);
            }
        }
        
        internal static string MESSAGES_SEARCH_WATERMARK_TEXT {
            get {
                return ResourceManager.GetString("MESSAGES_SEARCH_WATERMARK_TEXT", resourceCulture);
            }
        }
        
        internal static string MESSAGES_SEARCH_WATERMARK_TIMESTAMP_MAX {
            get {
                return ResourceManager.GetString("MESSAGES_SEARCH_WATERMARK_TIMESTAMP_MAX", resourceCulture);
            }
        }
        
        internal static string MESSAGES_SEARCH_WATERMARK_TIMESTAMP_MIN {
            get {
                return ResourceManager.GetString("MESSAGES_SEARCH_WATERMARK_TIMESTAMP_MIN", resourceCulture);
            }
        }
        
        internal static string MESSAGES_SEARCH_WATERMARK_TRIGGERED_POLICIES {
            get {
                return ResourceManager.GetString("MESSAGES_SEARCH_WATERMARK_TRIGGERED_POLICIES", resourceCulture);
            }
        }
        
        internal static string MESSAGE_ATTACHMENTS_MIME {
            get {
                return ResourceManager.GetString("MESSAGE_ATTACHMENTS_MIME", resourceCulture);
            }
        }
        
        internal static string MESSAGE_OPTIONS_BINARY {
            get {
                return ResourceManager.GetString("MESSAGE_OPTIONS_BINARY", resourceCulture);
            }
        }
        
        internal static string MESSAGE_OPTIONS_DELREQ {
            get {
                return ResourceManager.GetString("MESSAGE_OPTIONS_DELREQ", resourceCulture);
            }
        }
        
        internal static string MESSAGE_OPTIONS_DIRDISPLAY {
            get {
                return ResourceManager.GetString("MESSAGE_OPTIONS_DIRDISPLAY", resourceCulture);
            }
        }
        
        internal static string MESSAGE_OPTIONS_EMS {
            get {
                return ResourceManager.GetString("MESSAGE_OPTIONS_EMS", resourceCulture);
            }
        }
        
        internal static string MESSAGE_OPTIONS_MMS {
            get {
                return ResourceManager.GetString("MESSAGE_OPTIONS_MMS", resourceCulture);
            }
        }
        
        internal static string MESSAGE_OPTIONS_READ {
            get {
                return ResourceManager.GetString("MESSAGE_OPTIONS_READ", resourceCulture);
            }
        }
        
        internal static string MESSAGE_OPTIONS_UDH {
            get {
                return ResourceManager.GetString("MESSAGE_OPTIONS_UDH", resourceCulture);
            }
        }
        
        internal static string MESSAGE_OPTIONS_UNICODE {
            get {
                return ResourceManager.GetString("MESSAGE_OPTIONS_UNICODE", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_ACCEPTED_BY {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_ACCEPTED_BY", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_ACCEPTED_TIME {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_ACCEPTED_TIME", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_ALERT_SOURCE_SERVICE {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_ALERT_SOURCE_SERVICE", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_ALERT_SOURCE_USER {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_ALERT_SOURCE_USER", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_ALERT_TEXT {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_ALERT_TEXT", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_ATTACHMENTS {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_ATTACHMENTS", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_CANCELED_BY {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_CANCELED_BY", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_CANCEL_TIME {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_CANCEL_TIME", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_CLOSED_BY {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_CLOSED_BY", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_CLOSING_TIME {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_CLOSING_TIME", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_CREATION_TIME {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_CREATION_TIME", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_ERROR_CODE {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_ERROR_CODE", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_ERROR_DESCRIPTION {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_ERROR_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_EXTERNALTICKETID {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_EXTERNALTICKETID", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_FROM {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_FROM", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_INDEX {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_INDEX", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_LAST_STATUS_UPDATE {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_LAST_STATUS_UPDATE", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_MEDIA_TYPE {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_MEDIA_TYPE", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_NOTIFY_ESCMEMBERS {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_NOTIFY_ESCMEMBERS", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_NOTIFY_MANAGERS {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_NOTIFY_MANAGERS", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_NOTIFY_NOBODY {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_NOTIFY_NOBODY", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_NOTIFY_ON_STATUS_CHANGES {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_NOTIFY_ON_STATUS_CHANGES", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_NOTIFY_ORIGINATOR {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_NOTIFY_ORIGINATOR", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_OPTIONS {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_OPTIONS", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_OUTBOUND_MSG_DETAILS {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_OUTBOUND_MSG_DETAILS", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_PRIORITY {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_PRIORITY", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_REINITIATE_TICKET {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_REINITIATE_TICKET", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_REPLYMEDIA {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_REPLYMEDIA", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_REPLYTEXT {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_REPLYTEXT", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_REPLYTIME {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_REPLYTIME", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_RESPONSE_DEVICE {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_RESPONSE_DEVICE", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_RESPONSE_TEXT {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_RESPONSE_TEXT", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_RESPONSE_TIMEOUT {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_RESPONSE_TIMEOUT", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_RESPONSE_USERID {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_RESPONSE_USERID", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_SENDBY {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_SENDBY", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_SENDINGMEDIA {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_SENDINGMEDIA", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_SENDINGTIME {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_SENDINGTIME", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_SERVICE_FROM {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_SERVICE_FROM", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_SERVICE_TO {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_SERVICE_TO", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_SHORT_ID {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_SHORT_ID", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_STATUS {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_STATUS", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_SUBJECT {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_SUBJECT", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_TEXT {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_TEXT", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_TICKET_MSG_DETAILS {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_TICKET_MSG_DETAILS", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_TIMECREATED {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_TIMECREATED", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_TIMESTAMP {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_TIMESTAMP", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_TO {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_TO", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_TRIGGERED_POLICIES {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_TRIGGERED_POLICIES", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_TRIGGERED_RULE {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_TRIGGERED_RULE", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_TYPE {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_TYPE", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_UNIQUE_ID {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_UNIQUE_ID", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROPERTY_WORKSTATIONID {
            get {
                return ResourceManager.GetString("MESSAGE_PROPERTY_WORKSTATIONID", resourceCulture);
            }
        }
        
        internal static string MESSAGE_ROUTING_MSG_DISTRIBUTION_FAILOVER {
            get {
                return ResourceManager.GetString("MESSAGE_ROUTING_MSG_DISTRIBUTION_FAILOVER", resourceCulture);
            }
        }
        
        internal static string MESSAGE_ROUTING_MSG_DISTRIBUTION_LOAD_BALANCING {
            get {
                return ResourceManager.GetString("MESSAGE_ROUTING_MSG_DISTRIBUTION_LOAD_BALANCING", resourceCulture);
            }
        }
        
        internal static string MESSAGE_ROUTING_MSG_DISTRIBUTION_ROUND_ROBIN {
            get {
                return ResourceManager.GetString("MESSAGE_ROUTING_MSG_DISTRIBUTION_ROUND_ROBIN", resourceCulture);
            }
        }
        
        internal static string MESSAGE_STATUS_ACCEPTED {
            get {
                return ResourceManager.GetString("MESSAGE_STATUS_ACCEPTED", resourceCulture);
            }
        }
        
        internal static string MESSAGE_STATUS_BUFFERED {
            get {
                return ResourceManager.GetString("MESSAGE_STATUS_BUFFERED", resourceCulture);
            }
        }
        
        internal static string MESSAGE_STATUS_DELIVERED {
            get {
                return ResourceManager.GetString("MESSAGE_STATUS_DELIVERED", resourceCulture);
            }
        }
        
        internal static string MESSAGE_STATUS_DELIVERED_READ {
            get {
                return ResourceManager.GetString("MESSAGE_STATUS_DELIVERED_READ", resourceCulture);
            }
        }
        
        internal static string MESSAGE_STATUS_FAILED {
            get {
                return ResourceManager.GetString("MESSAGE_STATUS_FAILED", resourceCulture);
            }
        }
        
        internal static string MESSAGE_STATUS_FLOOD_PROTECTED {
            get {
                return ResourceManager.GetString("MESSAGE_STATUS_FLOOD_PROTECTED", resourceCulture);
            }
        }
        
        internal static string MESSAGE_STATUS_NOT_DELIVERED {
            get {
                return ResourceManager.GetString("MESSAGE_STATUS_NOT_DELIVERED", resourceCulture);
            }
        }
        
        internal static string MESSAGE_STATUS_REJECTED {
            get {
                return ResourceManager.GetString("MESSAGE_STATUS_REJECTED", resourceCulture);
            }
        }
        
        internal static string MESSAGE_STATUS_STORED {
            get {
                return ResourceManager.GetString("MESSAGE_STATUS_STORED", resourceCulture);
            }
        }
    }
}
