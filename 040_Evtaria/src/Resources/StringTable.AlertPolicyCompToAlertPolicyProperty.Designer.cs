namespace Resources {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    internal partial class StringTable {
        
        internal static string ALERT_POLICY_COMP_PARAMETER_EDIT_VALUE {
            get {
                return ResourceManager.GetString("ALERT_POLICY_COMP_PARAMETER_EDIT_VALUE", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_COMP_PARAMETER_EDIT_VALUE_AFTER {
            get {
                return ResourceManager.GetString("ALERT_POLICY_COMP_PARAMETER_EDIT_VALUE_AFTER", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_COMP_PARAMETER_EDIT_VALUE_AFTER_WATERMARK {
            get {
                return ResourceManager.GetString("ALERT_POLICY_COMP_PARAMETER_EDIT_VALUE_AFTER_WATERMARK", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_COMP_PARAMETER_EDIT_VALUE_BEFORE {
            get {
                return ResourceManager.GetString("ALERT_POLICY_COMP_PARAMETER_EDIT_VALUE_BEFORE", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_COMP_PARAMETER_EDIT_VALUE_BEFORE_WATERMARK {
            get {
                return ResourceManager.GetString("ALERT_POLICY_COMP_PARAMETER_EDIT_VALUE_BEFORE_WATERMARK", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_COMP_PARAMETER_EDIT_VALUE_LENGTH {
            get {
                return ResourceManager.GetString("ALERT_POLICY_COMP_PARAMETER_EDIT_VALUE_LENGTH", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_COMP_PARAMETER_EDIT_VALUE_LENGTH_WATERMARK {
            get {
                return ResourceManager.GetString("ALERT_POLICY_COMP_PARAMETER_EDIT_VALUE_LENGTH_WATERMARK", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_COMP_TAB_ATTACHMENT {
            get {
                return ResourceManager.GetString("ALERT_POLICY_COMP_TAB_ATTACHMENT", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_COMP_TAB_PARAM_INSERT {
            get {
                return ResourceManager.GetString("ALERT_POLICY_COMP_TAB_PARAM_INSERT", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_CONDITIONS_UNLINK {
            get {
                return ResourceManager.GetString("ALERT_POLICY_CONDITIONS_UNLINK", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_CONDITION_EDIT_INSTR {
            get {
                return ResourceManager.GetString("ALERT_POLICY_CONDITION_EDIT_INSTR", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_CONDITION_FORMAT {
            get {
                return ResourceManager.GetString("ALERT_POLICY_CONDITION_FORMAT", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_CONFIRM_REMOVE_DESTINATION {
            get {
                return ResourceManager.GetString("ALERT_POLICY_CONFIRM_REMOVE_DESTINATION", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_CREATE_FROM_EVENT {
            get {
                return ResourceManager.GetString("ALERT_POLICY_CREATE_FROM_EVENT", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_DESTINATIONS_ORDER_HEADER {
            get {
                return ResourceManager.GetString("ALERT_POLICY_DESTINATIONS_ORDER_HEADER", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_DESTINATION_SEARCH_WATERMARK {
            get {
                return ResourceManager.GetString("ALERT_POLICY_DESTINATION_SEARCH_WATERMARK", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_EDIT_CONDITION {
            get {
                return ResourceManager.GetString("ALERT_POLICY_EDIT_CONDITION", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_ERROR_ALREADY_AUGMENTED_BY_SCRIPT {
            get {
                return ResourceManager.GetString("ALERT_POLICY_ERROR_ALREADY_AUGMENTED_BY_SCRIPT", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_ERROR_ATTACHMENTS_PARSE {
            get {
                return ResourceManager.GetString("ALERT_POLICY_ERROR_ATTACHMENTS_PARSE", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_ERROR_BODY_PARSE {
            get {
                return ResourceManager.GetString("ALERT_POLICY_ERROR_BODY_PARSE", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_ERROR_INVALID_PROVIDER {
            get {
                return ResourceManager.GetString("ALERT_POLICY_ERROR_INVALID_PROVIDER", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_ERROR_NO_DESTINATION {
            get {
                return ResourceManager.GetString("ALERT_POLICY_ERROR_NO_DESTINATION", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_ERROR_SUBJECT_PARSE {
            get {
                return ResourceManager.GetString("ALERT_POLICY_ERROR_SUBJECT_PARSE", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_ERROR_UPLOAD_TIMEOUT {
            get {
                return ResourceManager.GetString("ALERT_POLICY_ERROR_UPLOAD_TIMEOUT", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_EVENTPARAMETER_EDIT_EXTRACT_FRAGMENT {
            get {
                return ResourceManager.GetString("ALERT_POLICY_EVENTPARAMETER_EDIT_EXTRACT_FRAGMENT", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_EVENTPARAMETER_EDIT_HEADER {
            get {
                return ResourceManager.GetString("ALERT_POLICY_EVENTPARAMETER_EDIT_HEADER", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_EVENTPARAMETER_EDIT_PREFIX {
            get {
                return ResourceManager.GetString("ALERT_POLICY_EVENTPARAMETER_EDIT_PREFIX", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_EVENTPARAMETER_EDIT_SEARCH_STRING {
            get {
                return ResourceManager.GetString("ALERT_POLICY_EVENTPARAMETER_EDIT_SEARCH_STRING", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_EVENTPARAMETER_EDIT_SUFFIX {
            get {
                return ResourceManager.GetString("ALERT_POLICY_EVENTPARAMETER_EDIT_SUFFIX", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_EVENT_PARAMETERS {
            get {
                return ResourceManager.GetString("ALERT_POLICY_EVENT_PARAMETERS", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_EVENT_PROVIDER_CHANGED_WARNING {
            get {
                return ResourceManager.GetString("ALERT_POLICY_EVENT_PROVIDER_CHANGED_WARNING", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_EVENT_SOURCES {
            get {
                return ResourceManager.GetString("ALERT_POLICY_EVENT_SOURCES", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_EVENT_SOURCES_REST_API {
            get {
                return ResourceManager.GetString("ALERT_POLICY_EVENT_SOURCES_REST_API", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_EVENT_SOURCES_WEB_SERVICE {
            get {
                return ResourceManager.GetString("ALERT_POLICY_EVENT_SOURCES_WEB_SERVICE", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_EVENT_TYPES {
            get {
                return ResourceManager.GetString("ALERT_POLICY_EVENT_TYPES", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_GENERAL_ALERT_MESSAGE {
            get {
                return ResourceManager.GetString("ALERT_POLICY_GENERAL_ALERT_MESSAGE", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_GENERAL_DEFAULT_LANGUAGE {
            get {
                return ResourceManager.GetString("ALERT_POLICY_GENERAL_DEFAULT_LANGUAGE", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_HEADERBAR_GENERAL {
            get {
                return ResourceManager.GetString("ALERT_POLICY_HEADERBAR_GENERAL", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_HEADER_ALERTOPTIONS {
            get {
                return ResourceManager.GetString("ALERT_POLICY_HEADER_ALERTOPTIONS", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_HEADER_CAN_CHANGE_POLICY {
            get {
                return ResourceManager.GetString("ALERT_POLICY_HEADER_CAN_CHANGE_POLICY", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_HEADER_CONDITIONS {
            get {
                return ResourceManager.GetString("ALERT_POLICY_HEADER_CONDITIONS", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_HEADER_GENERAL {
            get {
                return ResourceManager.GetString("ALERT_POLICY_HEADER_GENERAL", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_HEADER_MESSAGE_CONTENT {
            get {
                return ResourceManager.GetString("ALERT_POLICY_HEADER_MESSAGE_CONTENT", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_HEADER_OWNERSHIP {
            get {
                return ResourceManager.GetString("ALERT_POLICY_HEADER_OWNERSHIP", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_HEADER_SIMPLE_WORKFLOW_DETAILS {
            get {
                return ResourceManager.GetString("ALERT_POLICY_HEADER_SIMPLE_WORKFLOW_DETAILS", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_HEADER_TIME_DESTINATION {
            get {
                return ResourceManager.GetString("ALERT_POLICY_HEADER_TIME_DESTINATION", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_HEADER_WORKFLOW_DETAILS {
            get {
                return ResourceManager.GetString("ALERT_POLICY_HEADER_WORKFLOW_DETAILS", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_HEADER_WORKFLOW_TYPE {
            get {
                return ResourceManager.GetString("ALERT_POLICY_HEADER_WORKFLOW_TYPE", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_IN_MESSAGES {
            get {
                return ResourceManager.GetString("ALERT_POLICY_IN_MESSAGES", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_MESSAGE_PARAMETERS {
            get {
                return ResourceManager.GetString("ALERT_POLICY_MESSAGE_PARAMETERS", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_NOT_FOUND {
            get {
                return ResourceManager.GetString("ALERT_POLICY_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_NO_BUSINESS_HOURS_DEFINED {
            get {
                return ResourceManager.GetString("ALERT_POLICY_NO_BUSINESS_HOURS_DEFINED", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_ACK_TIMEOUT {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_ACK_TIMEOUT", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_ACK_TIMEOUT_SHORT {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_ACK_TIMEOUT_SHORT", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_ALERTREPEAT {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_ALERTREPEAT", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_ALERTREPEATNC {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_ALERTREPEATNC", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_ALERTREPEAT_NAG {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_ALERTREPEAT_NAG", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_ALERTSCRIPT {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_ALERTSCRIPT", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_ALERTTYPE {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_ALERTTYPE", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_ALERTTYPE_BASIC {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_ALERTTYPE_BASIC", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_ALERTTYPE_CUSTOM {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_ALERTTYPE_CUSTOM", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_ALERTTYPE_DEFAULT {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_ALERTTYPE_DEFAULT", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_BROADCAST_GLOBAL {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_BROADCAST_GLOBAL", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_BROADCAST_REQUIRED_ACK {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_BROADCAST_REQUIRED_ACK", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_BROADCAST_REQUIRED_DELIVERY {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_BROADCAST_REQUIRED_DELIVERY", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_BROADCAST_REQUIRED_TYPE_PERCENT {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_BROADCAST_REQUIRED_TYPE_PERCENT", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_BROADCAST_REQUIRED_TYPE_TOTAL_NUMBER {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_BROADCAST_REQUIRED_TYPE_TOTAL_NUMBER", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_CHANNEL {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_CHANNEL", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_DESTINATION {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_DESTINATION", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_DESTINATION_TYPE {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_DESTINATION_TYPE", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_DESTINATION_TYPE_CLOUD_TEAM {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_DESTINATION_TYPE_CLOUD_TEAM", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_DESTINATION_TYPE_CUSTOMADDRESS {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_DESTINATION_TYPE_CUSTOMADDRESS", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_DESTINATION_TYPE_FEED {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_DESTINATION_TYPE_FEED", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_DESTINATION_TYPE_SCHEDULE {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_DESTINATION_TYPE_SCHEDULE", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_DESTINATION_TYPE_TEAM {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_DESTINATION_TYPE_TEAM", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_DESTINATION_TYPE_USER {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_DESTINATION_TYPE_USER", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_ESCALATE_TO_MANAGER {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_ESCALATE_TO_MANAGER", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_ESC_TIMEOUT {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_ESC_TIMEOUT", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_ESC_TIMEOUT_FF {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_ESC_TIMEOUT_FF", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_ESC_TIMEOUT_SHORT {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_ESC_TIMEOUT_SHORT", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_FEED_REQUIRED_DELIVERY {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_FEED_REQUIRED_DELIVERY", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_FEED_REQUIRED_TYPE_PERCENT {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_FEED_REQUIRED_TYPE_PERCENT", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_FEED_REQUIRED_TYPE_TOTAL_NUMBER {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_FEED_REQUIRED_TYPE_TOTAL_NUMBER", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_IGNORE_FLOOD_PROTECTION {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_IGNORE_FLOOD_PROTECTION", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_MAXREITERATIONS {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_MAXREITERATIONS", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_MAXREITERATIONS_INFINITE {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_MAXREITERATIONS_INFINITE", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_NOTIFICATIONS {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_NOTIFICATIONS", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_NOTIFICATIONS_WATERMARK {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_NOTIFICATIONS_WATERMARK", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_ADDRESS {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_ADDRESS", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_BROADCAST {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_BROADCAST", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_CLOUD_TEAM {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_CLOUD_TEAM", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_ESCALATION {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_ESCALATION", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_ONCALL {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_ONCALL", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_ONCALL_ANALYST {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_ONCALL_ANALYST", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_ONCALL_SHORT {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_ONCALL_SHORT", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_SCH_BROADCAST {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_SCH_BROADCAST", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_SCH_ESCALATE {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_SCH_ESCALATE", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_SCH_ONCALL {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_SCH_ONCALL", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_USER {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_USER", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_VOICE_CONFERENCE {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_VOICE_CONFERENCE", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_ORIGINATOR {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_ORIGINATOR", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_ORIGINATOR_EMPTY {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_ORIGINATOR_EMPTY", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_PRIORITY {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_PRIORITY", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_RETAIN_ALERTS {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_RETAIN_ALERTS", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_RETAIN_ALERTS_UNTIL_NEXT_TEAM_IN_SCHEDULE {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_RETAIN_ALERTS_UNTIL_NEXT_TEAM_IN_SCHEDULE", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_SEVERITY {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_SEVERITY", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_JALROLIO_CATEGORY {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_JALROLIO_CATEGORY", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_JALROLIO_CATEGORY_AUTO {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_JALROLIO_CATEGORY_AUTO", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_TIMEOUT_GLOBAL {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_TIMEOUT_GLOBAL", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_USE_ONCALL_OUTSIDE_BUSINESS_HOURS {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_USE_ONCALL_OUTSIDE_BUSINESS_HOURS", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_OPTIONS_WORKFLOW {
            get {
                return ResourceManager.GetString("ALERT_POLICY_OPTIONS_WORKFLOW", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_PARMS_DISPLAYED_APPLY_FROM_POLICY {
            get {
                return ResourceManager.GetString("ALERT_POLICY_PARMS_DISPLAYED_APPLY_FROM_POLICY", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_PARMS_DISPLAYED_LAST_EVENT {
            get {
                return ResourceManager.GetString("ALERT_POLICY_PARMS_DISPLAYED_LAST_EVENT", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_PARMS_DISPLAYED_POSITION {
            get {
                return ResourceManager.GetString("ALERT_POLICY_PARMS_DISPLAYED_POSITION", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_PARMS_DISPLAYED_TITLE {
            get {
                return ResourceManager.GetString("ALERT_POLICY_PARMS_DISPLAYED_TITLE", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_PARMS_LOADING {
            get {
                return ResourceManager.GetString("ALERT_POLICY_PARMS_LOADING", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_PROPERTY_ACTIVATED {
            get {
                return ResourceManager.GetString("ALERT_POLICY_PROPERTY_ACTIVATED", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_PROPERTY_DESCRIPTION {
            get {
                return ResourceManager.GetString("ALERT_POLICY_PROPERTY_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_PROPERTY_DESTINATION_TYPE_LABEL {
            get {
                return ResourceManager.GetString("ALERT_POLICY_PROPERTY_DESTINATION_TYPE_LABEL", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_PROPERTY_DESTINATION_TYPE_VALUE_ESCALATION {
            get {
                return ResourceManager.GetString("ALERT_POLICY_PROPERTY_DESTINATION_TYPE_VALUE_ESCALATION", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_PROPERTY_DESTINATION_TYPE_VALUE_ONEWAY {
            get {
                return ResourceManager.GetString("ALERT_POLICY_PROPERTY_DESTINATION_TYPE_VALUE_ONEWAY", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_PROPERTY_DESTINATION_TYPE_VALUE_SCRIPT {
            get {
                return ResourceManager.GetString("ALERT_POLICY_PROPERTY_DESTINATION_TYPE_VALUE_SCRIPT", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_PROPERTY_NAME {
            get {
                return ResourceManager.GetString("ALERT_POLICY_PROPERTY_NAME", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_PROPERTY_TARGET_SCRIPT {
            get {
                return ResourceManager.GetString("ALERT_POLICY_PROPERTY_TARGET_SCRIPT", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_PROPERTY_TIME {
            get {
                return ResourceManager.GetString("ALERT_POLICY_PROPERTY_TIME", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_PROPERTY_TIME_VALUE_ALWAYS {
            get {
                return ResourceManager.GetString("ALERT_POLICY_PROPERTY_TIME_VALUE_ALWAYS", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_PROPERTY_TIME_VALUE_BUSINESS_HOURS {
            get {
                return ResourceManager.GetString("ALERT_POLICY_PROPERTY_TIME_VALUE_BUSINESS_HOURS", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_PROPERTY_TIME_VALUE_BUSINESS_HOURS_OUT {
            get {
                return ResourceManager.GetString("ALERT_POLICY_PROPERTY_TIME_VALUE_BUSINESS_HOURS_OUT", resourceCulture);
            }
        }
        
        internal static string ALERT_POLICY_PROPERTY_TIME_VALUE_ON_CALL {
            get {
                return ResourceManager.GetString("ALERT_POLICY_PROPERTY_TIME_VALUE_ON_CALL", resourceCulture);
            }
        }
    }
}
