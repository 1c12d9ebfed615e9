namespace Resources {
    internal partial class StringTable {
        
        internal static string RECURRENCE_OPTION_SECOND {
            get {
                return ResourceManager.GetString("RECURRENCE_OPTION_SECOND", resourceCulture);
            }
        }
        
        internal static string RECURRENCE_OPTION_THIRD {
            get {
                return ResourceManager.GetString("RECURRENCE_OPTION_THIRD", resourceCulture);
            }
        }
        
        internal static string RECURRENCE_OPTION_WEEKLY {
            get {
                return ResourceManager.GetString("RECURRENCE_OPTION_WEEKLY", resourceCulture);
            }
        }
        
        internal static string RECURRENCE_TEXT_DAY {
            get {
                return ResourceManager.GetString("RECURRENCE_TEXT_DAY", resourceCulture);
            }
        }
        
        internal static string RECURRENCE_TEXT_DAYS {
            get {
                return ResourceManager.GetString("RECURRENCE_TEXT_DAYS", resourceCulture);
            }
        }
        
        internal static string RECURRENCE_TEXT_END_AFTER {
            get {
                return ResourceManager.GetString("RECURRENCE_TEXT_END_AFTER", resourceCulture);
            }
        }
        
        internal static string RECURRENCE_TEXT_END_BY {
            get {
                return ResourceManager.GetString("RECURRENCE_TEXT_END_BY", resourceCulture);
            }
        }
        
        internal static string RECURRENCE_TEXT_MONTH {
            get {
                return ResourceManager.GetString("RECURRENCE_TEXT_MONTH", resourceCulture);
            }
        }
        
        internal static string RECURRENCE_TEXT_OCCURRENCES {
            get {
                return ResourceManager.GetString("RECURRENCE_TEXT_OCCURRENCES", resourceCulture);
            }
        }
        
        internal static string RECURRENCE_TEXT_OF_EVERY {
            get {
                return ResourceManager.GetString("RECURRENCE_TEXT_OF_EVERY", resourceCulture);
            }
        }
        
        internal static string RECURRENCE_TEXT_RECUR_EVERY {
            get {
                return ResourceManager.GetString("RECURRENCE_TEXT_RECUR_EVERY", resourceCulture);
            }
        }
        
        internal static string RECURRENCE_TEXT_THE {
            get {
                return ResourceManager.GetString("RECURRENCE_TEXT_THE", resourceCulture);
            }
        }
        
        internal static string RECURRENCE_TEXT_WEEKS_ON {
            get {
                return ResourceManager.GetString("RECURRENCE_TEXT_WEEKS_ON", resourceCulture);
            }
        }
        
        internal static string REDUNDANCY_ACTIVE_ACTIVE {
            get {
                return ResourceManager.GetString("REDUNDANCY_ACTIVE_ACTIVE", resourceCulture);
            }
        }
        
        internal static string REDUNDANCY_BEHAVIOR {
            get {
                return ResourceManager.GetString("REDUNDANCY_BEHAVIOR", resourceCulture);
            }
        }
        
        internal static string REDUNDANCY_BEHAVIOR_IGNORE {
            get {
                return ResourceManager.GetString("REDUNDANCY_BEHAVIOR_IGNORE", resourceCulture);
            }
        }
        
        internal static string REDUNDANCY_BEHAVIOR_PRIORITY {
            get {
                return ResourceManager.GetString("REDUNDANCY_BEHAVIOR_PRIORITY", resourceCulture);
            }
        }
        
        internal static string REDUNDANCY_BEHAVIOR_TOOLTIP {
            get {
                return ResourceManager.GetString("REDUNDANCY_BEHAVIOR_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string REDUNDANCY_HOSTNAME {
            get {
                return ResourceManager.GetString("REDUNDANCY_HOSTNAME", resourceCulture);
            }
        }
        
        internal static string REDUNDANCY_ONSUSPEND {
            get {
                return ResourceManager.GetString("REDUNDANCY_ONSUSPEND", resourceCulture);
            }
        }
        
        internal static string REDUNDANCY_ONSUSPEND_DROP {
            get {
                return ResourceManager.GetString("REDUNDANCY_ONSUSPEND_DROP", resourceCulture);
            }
        }
        
        internal static string REDUNDANCY_ONSUSPEND_KEEP {
            get {
                return ResourceManager.GetString("REDUNDANCY_ONSUSPEND_KEEP", resourceCulture);
            }
        }
        
        internal static string REDUNDANCY_ON_SUSPEND_TOOLTIP {
            get {
                return ResourceManager.GetString("REDUNDANCY_ON_SUSPEND_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string REDUNDANCY_RESUME {
            get {
                return ResourceManager.GetString("REDUNDANCY_RESUME", resourceCulture);
            }
        }
        
        internal static string REDUNDANCY_STATUS {
            get {
                return ResourceManager.GetString("REDUNDANCY_STATUS", resourceCulture);
            }
        }
        
        internal static string REDUNDANCY_UNMANAGED_MODE {
            get {
                return ResourceManager.GetString("REDUNDANCY_UNMANAGED_MODE", resourceCulture);
            }
        }
        
        internal static string REG_SMARTPHONE_CONFIRM_PASSWORD {
            get {
                return ResourceManager.GetString("REG_SMARTPHONE_CONFIRM_PASSWORD", resourceCulture);
            }
        }
        
        internal static string REG_SMARTPHONE_CONTACT_ADDRESS_LINK {
            get {
                return ResourceManager.GetString("REG_SMARTPHONE_CONTACT_ADDRESS_LINK", resourceCulture);
            }
        }
        
        internal static string REG_SMARTPHONE_DEVICE_TYPE {
            get {
                return ResourceManager.GetString("REG_SMARTPHONE_DEVICE_TYPE", resourceCulture);
            }
        }
        
        internal static string REG_SMARTPHONE_DEVICE_TYPE_ANDROID {
            get {
                return ResourceManager.GetString("REG_SMARTPHONE_DEVICE_TYPE_ANDROID", resourceCulture);
            }
        }
        
        internal static string REG_SMARTPHONE_DEVICE_TYPE_BB {
            get {
                return ResourceManager.GetString("REG_SMARTPHONE_DEVICE_TYPE_BB", resourceCulture);
            }
        }
        
        internal static string REG_SMARTPHONE_DEVICE_TYPE_IPHONE {
            get {
                return ResourceManager.GetString("REG_SMARTPHONE_DEVICE_TYPE_IPHONE", resourceCulture);
            }
        }
        
        internal static string REG_SMARTPHONE_DEVICE_TYPE_WP {
            get {
                return ResourceManager.GetString("REG_SMARTPHONE_DEVICE_TYPE_WP", resourceCulture);
            }
        }
        
        internal static string REG_SMARTPHONE_EMAIL {
            get {
                return ResourceManager.GetString("REG_SMARTPHONE_EMAIL", resourceCulture);
            }
        }
        
        internal static string REG_SMARTPHONE_ENTER_PASSWORD {
            get {
                return ResourceManager.GetString("REG_SMARTPHONE_ENTER_PASSWORD", resourceCulture);
            }
        }
        
        internal static string REG_SMARTPHONE_INTRO {
            get {
                return ResourceManager.GetString("REG_SMARTPHONE_INTRO", resourceCulture);
            }
        }
        
        internal static string REG_SMARTPHONE_SUBMIT {
            get {
                return ResourceManager.GetString("REG_SMARTPHONE_SUBMIT", resourceCulture);
            }
        }
        
        internal static string REG_SMARTPHONE_SUCCESS {
            get {
                return ResourceManager.GetString("REG_SMARTPHONE_SUCCESS", resourceCulture);
            }
        }
        
        internal static string REG_SMARTPHONE_TITLE {
            get {
                return ResourceManager.GetString("REG_SMARTPHONE_TITLE", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_ACTIVE {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_ACTIVE", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_COPY_FORMAT_STRING {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_COPY_FORMAT_STRING", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_DEFINITION {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_DEFINITION", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_DEFINITION_HPOO {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_DEFINITION_HPOO", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_DEFINITION_HPSM {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_DEFINITION_HPSM", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_DEFINITION_INACTIVE {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_DEFINITION_INACTIVE", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_DEFINITION_INVALID {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_DEFINITION_INVALID", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_DEFINITION_ORCHESTRATOR {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_DEFINITION_ORCHESTRATOR", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_DEFINITION_SCHEDULER {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_DEFINITION_SCHEDULER", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_DESCRIPTION {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_INACTIVE {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_INACTIVE", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_INTRO {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_INTRO", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_NAME {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_NAME", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_NO_ITEMS_FOUND {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_NO_ITEMS_FOUND", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_PARAM_DISPLAY_NAME {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_PARAM_DISPLAY_NAME", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_PARAM_NAME {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_PARAM_NAME", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_PERMISSIONS_AVAILABLE {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_PERMISSIONS_AVAILABLE", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_PERMISSIONS_SELECTED {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_PERMISSIONS_SELECTED", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_PERMISSION_EXECUTION_COUNT {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_PERMISSION_EXECUTION_COUNT", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_PERMISSION_EXECUTION_DATE {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_PERMISSION_EXECUTION_DATE", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_PROFILE_ACTION_CREATED {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_PROFILE_ACTION_CREATED", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_PROFILE_ACTION_EXECUTED {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_PROFILE_ACTION_EXECUTED", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_PROFILE_ACTION_UNKNOWN {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_PROFILE_ACTION_UNKNOWN", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_REFRESH_FROM_SOURCE {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_REFRESH_FROM_SOURCE", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_TAGS {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_TAGS", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_TYPE {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_TYPE", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_TYPE_BMCR {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_TYPE_BMCR", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_TYPE_HPOO {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_TYPE_HPOO", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_TYPE_HPSM {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_TYPE_HPSM", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_TYPE_ORCHESTRATOR {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_TYPE_ORCHESTRATOR", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_TYPE_SCHEDULER {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_TYPE_SCHEDULER", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_TYPE_SERVICENOW {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_TYPE_SERVICENOW", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_WATERMARK_SMARTAPP_VALUE {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_WATERMARK_SMARTAPP_VALUE", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTIONS_WATERMARK_VALUE {
            get {
                return ResourceManager.GetString("REMOTE_ACTIONS_WATERMARK_VALUE", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTION_CONNECTION_NO_ACTIONS {
            get {
                return ResourceManager.GetString("REMOTE_ACTION_CONNECTION_NO_ACTIONS", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTION_CONNECTION_STATUS_ERROR {
            get {
                return ResourceManager.GetString("REMOTE_ACTION_CONNECTION_STATUS_ERROR", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTION_CONNECTION_STATUS_OK {
            get {
                return ResourceManager.GetString("REMOTE_ACTION_CONNECTION_STATUS_OK", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTION_CONNECTION_STATUS_REFRESHING {
            get {
                return ResourceManager.GetString("REMOTE_ACTION_CONNECTION_STATUS_REFRESHING", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTION_ERROR_INVALID_EXECUTE_FROM {
            get {
                return ResourceManager.GetString("REMOTE_ACTION_ERROR_INVALID_EXECUTE_FROM", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTION_ERROR_INVALID_EXECUTE_IN {
            get {
                return ResourceManager.GetString("REMOTE_ACTION_ERROR_INVALID_EXECUTE_IN", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTION_EXECUTION_DATA {
            get {
                return ResourceManager.GetString("REMOTE_ACTION_EXECUTION_DATA", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTION_EXECUTION_DATA_EXECUTOR {
            get {
                return ResourceManager.GetString("REMOTE_ACTION_EXECUTION_DATA_EXECUTOR", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTION_EXECUTOR_TYPE_APP {
            get {
                return ResourceManager.GetString("REMOTE_ACTION_EXECUTOR_TYPE_APP", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTION_EXECUTOR_TYPE_JALROLIO {
            get {
                return ResourceManager.GetString("REMOTE_ACTION_EXECUTOR_TYPE_JALROLIO", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTION_EXECUTOR_TYPE_UNKNOWN {
            get {
                return ResourceManager.GetString("REMOTE_ACTION_EXECUTOR_TYPE_UNKNOWN", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTION_HEADER_CAN_CHANGE_POLICY {
            get {
                return ResourceManager.GetString("REMOTE_ACTION_HEADER_CAN_CHANGE_POLICY", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTION_PROPERTY_ACTION_FROM {
            get {
                return ResourceManager.GetString("REMOTE_ACTION_PROPERTY_ACTION_FROM", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTION_PROPERTY_ACTION_TYPE {
            get {
                return ResourceManager.GetString("REMOTE_ACTION_PROPERTY_ACTION_TYPE", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTION_PROPERTY_CREATED_BY {
            get {
                return ResourceManager.GetString("REMOTE_ACTION_PROPERTY_CREATED_BY", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTION_PROPERTY_DASHBOARD {
            get {
                return ResourceManager.GetString("REMOTE_ACTION_PROPERTY_DASHBOARD", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTION_PROPERTY_EXECUTED_BY {
            get {
                return ResourceManager.GetString("REMOTE_ACTION_PROPERTY_EXECUTED_BY", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTION_PROPERTY_EXECUTION_TIME {
            get {
                return ResourceManager.GetString("REMOTE_ACTION_PROPERTY_EXECUTION_TIME", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTION_PROPERTY_EXECUTOR_TYPE {
            get {
                return ResourceManager.GetString("REMOTE_ACTION_PROPERTY_EXECUTOR_TYPE", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTION_PROPERTY_NAME {
            get {
                return ResourceManager.GetString("REMOTE_ACTION_PROPERTY_NAME", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTION_PROPERTY_PIN_REQUIRED {
            get {
                return ResourceManager.GetString("REMOTE_ACTION_PROPERTY_PIN_REQUIRED", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACTION_TYPE_UNKNOWN {
            get {
                return ResourceManager.GetString("REMOTE_ACTION_TYPE_UNKNOWN", resourceCulture);
            }
        }
        
        internal static string REMOTE_JOBS_NOT_CREATOR {
            get {
                return ResourceManager.GetString("REMOTE_JOBS_NOT_CREATOR", resourceCulture);
            }
        }
        
        internal static string REMOTE_JOB_EXECUTED_BY_SYSTEM {
            get {
                return ResourceManager.GetString("REMOTE_JOB_EXECUTED_BY_SYSTEM", resourceCulture);
            }
        }
        
        internal static string REMOTE_JOB_PROPERTY_ACTION_CREATED_BY {
            get {
                return ResourceManager.GetString("REMOTE_JOB_PROPERTY_ACTION_CREATED_BY", resourceCulture);
            }
        }
        
        internal static string REMOTE_JOB_PROPERTY_ARGUMENTS {
            get {
                return ResourceManager.GetString("REMOTE_JOB_PROPERTY_ARGUMENTS", resourceCulture);
            }
        }
        
        internal static string REMOTE_JOB_PROPERTY_COMMAND {
            get {
                return ResourceManager.GetString("REMOTE_JOB_PROPERTY_COMMAND", resourceCulture);
            }
        }
        
        internal static string REMOTE_JOB_PROPERTY_CREATED {
            get {
                return ResourceManager.GetString("REMOTE_JOB_PROPERTY_CREATED", resourceCulture);
            }
        }
        
        internal static string REMOTE_JOB_PROPERTY_CREATED_BY {
            get {
                return ResourceManager.GetString("REMOTE_JOB_PROPERTY_CREATED_BY", resourceCulture);
            }
        }
        
        internal static string REMOTE_JOB_PROPERTY_DEFINITION {
            get {
                return ResourceManager.GetString("REMOTE_JOB_PROPERTY_DEFINITION", resourceCulture);
            }
        }
        
        internal static string REMOTE_JOB_PROPERTY_DEFINITION_DESCRIPTION {
            get {
                return ResourceManager.GetString("REMOTE_JOB_PROPERTY_DEFINITION_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string REMOTE_JOB_PROPERTY_DESCRIPTION {
            get {
                return ResourceManager.GetString("REMOTE_JOB_PROPERTY_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string REMOTE_JOB_PROPERTY_EXECUTED {
            get {
                return ResourceManager.GetString("REMOTE_JOB_PROPERTY_EXECUTED", resourceCulture);
            }
        }
        
        internal static string REMOTE_JOB_PROPERTY_EXECUTED_BY {
            get {
                return ResourceManager.GetString("REMOTE_JOB_PROPERTY_EXECUTED_BY", resourceCulture);
            }
        }
        
        internal static string REMOTE_JOB_PROPERTY_ID {
            get {
                return ResourceManager.GetString("REMOTE_JOB_PROPERTY_ID", resourceCulture);
            }
        }
        
        internal static string REMOTE_JOB_PROPERTY_MODULE_SERVICE {
            get {
                return ResourceManager.GetString("REMOTE_JOB_PROPERTY_MODULE_SERVICE", resourceCulture);
            }
        }
        
        internal static string REMOTE_JOB_PROPERTY_NAME {
            get {
                return ResourceManager.GetString("REMOTE_JOB_PROPERTY_NAME", resourceCulture);
            }
        }
        
        internal static string REMOTE_JOB_PROPERTY_OPTIONS {
            get {
                return ResourceManager.GetString("REMOTE_JOB_PROPERTY_OPTIONS", resourceCulture);
            }
        }
        
        internal static string REMOTE_JOB_PROPERTY_RESULT_CODE {
            get {
                return ResourceManager.GetString("REMOTE_JOB_PROPERTY_RESULT_CODE", resourceCulture);
            }
        }
        
        internal static string REMOTE_JOB_PROPERTY_STARTED {
            get {
                return ResourceManager.GetString("REMOTE_JOB_PROPERTY_STARTED", resourceCulture);
            }
        }
        
        internal static string REMOTE_JOB_PROPERTY_STARTED_BY {
            get {
                return ResourceManager.GetString("REMOTE_JOB_PROPERTY_STARTED_BY", resourceCulture);
            }
        }
        
        internal static string REMOTE_JOB_PROPERTY_STATUS {
            get {
                return ResourceManager.GetString("REMOTE_JOB_PROPERTY_STATUS", resourceCulture);
            }
        }
        
        internal static string REMOTE_JOB_PROPERTY_STATUS_DESCRIPTION {
            get {
                return ResourceManager.GetString("REMOTE_JOB_PROPERTY_STATUS_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string REMOTE_JOB_PROPERTY_TYPE {
            get {
                return ResourceManager.GetString("REMOTE_JOB_PROPERTY_TYPE", resourceCulture);
            }
        }
        
        internal static string REMOTE_JOB_STATUS_ERROR {
            get {
                return ResourceManager.GetString("REMOTE_JOB_STATUS_ERROR", resourceCulture);
            }
        }
        
        internal static string REMOTE_JOB_STATUS_EXECUTED {
            get {
                return ResourceManager.GetString("REMOTE_JOB_STATUS_EXECUTED", resourceCulture);
            }
        }
        
        internal static string REMOTE_JOB_STATUS_INACTIVE {
            get {
                return ResourceManager.GetString("REMOTE_JOB_STATUS_INACTIVE", resourceCulture);
            }
        }
        
        internal static string REMOTE_JOB_STATUS_READY {
            get {
                return ResourceManager.GetString("REMOTE_JOB_STATUS_READY", resourceCulture);
            }
        }
        
        internal static string REMOTE_JOB_STATUS_RUNNING {
            get {
                return ResourceManager.GetString("REMOTE_JOB_STATUS_RUNNING", resourceCulture);
            }
        }
        
        internal static string REMOTE_JOB_STATUS_UNKNOWN {
            get {
                return ResourceManager.GetString("REMOTE_JOB_STATUS_UNKNOWN", resourceCulture);
            }
        }
        
        internal static string REPORT_CUSTOMIZE_HEADER {
            get {
                return ResourceManager.GetString("REPORT_CUSTOMIZE_HEADER", resourceCulture);
            }
        }
        
        internal static string REPORT_FILTER_ITEMS_SELECTED {
            get {
                return ResourceManager.GetString("REPORT_FILTER_ITEMS_SELECTED", resourceCulture);
            }
        }
        
        internal static string REPORT_FILTER_VALUE {
            get {
                return ResourceManager.GetString("REPORT_FILTER_VALUE", resourceCulture);
            }
        }
        
        internal static string ROLE_NAME_ADMINISTRATORS {
            get {
                return ResourceManager.GetString("ROLE_NAME_ADMINISTRATORS", resourceCulture);
            }
        }
        
        internal static string ROLE_NAME_ALERTUSER {
            get {
                return ResourceManager.GetString("ROLE_NAME_ALERTUSER", resourceCulture);
            }
        }
        
        internal static string ROLE_NAME_POWERUSER {
            get {
                return ResourceManager.GetString("ROLE_NAME_POWERUSER", resourceCulture);
            }
        }
        
        internal static string ROLE_NAME_SUBSCRIPTION_USERS {
            get {
                return ResourceManager.GetString("ROLE_NAME_SUBSCRIPTION_USERS", resourceCulture);
            }
        }
        
        internal static string ROLE_NAME_USERS {
            get {
                return ResourceManager.GetString("ROLE_NAME_USERS", resourceCulture);
            }
        }
        
        internal static string ROUTES {
            get {
                return ResourceManager.GetString("ROUTES", resourceCulture);
            }
        }
        
        internal static string ROUTING_SELECT_CHANNEL {
            get {
                return ResourceManager.GetString("ROUTING_SELECT_CHANNEL", resourceCulture);
            }
        }
        
        internal static string ROUTING_SELECT_DEVICE {
            get {
                return ResourceManager.GetString("ROUTING_SELECT_DEVICE", resourceCulture);
            }
        }
        
        internal static string ROUTING_SERVICES_AVAILABLE {
            get {
                return ResourceManager.GetString("ROUTING_SERVICES_AVAILABLE", resourceCulture);
            }
        }
        
        internal static string ROUTING_SERVICES_SELECTED {
            get {
                return ResourceManager.GetString("ROUTING_SERVICES_SELECTED", resourceCulture);
            }
        }
        
        internal static string ROUTING_SUBSERVICE_LOAD_BALANCING {
            get {
                return ResourceManager.GetString("ROUTING_SUBSERVICE_LOAD_BALANCING", resourceCulture);
            }
        }
        
        internal static string RULE_BLANK_DESCRIPTION {
            get {
                return ResourceManager.GetString("RULE_BLANK_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string RULE_BLANK_NAME {
            get {
                return ResourceManager.GetString("RULE_BLANK_NAME", resourceCulture);
            }
        }
        
        internal static string RULE_COPY_NAME_PREFIX {
            get {
                return ResourceManager.GetString("RULE_COPY_NAME_PREFIX", resourceCulture);
            }
        }
        
        internal static string RULE_DELETE_CONFIRM {
            get {
                return ResourceManager.GetString("RULE_DELETE_CONFIRM", resourceCulture);
            }
        }
        
        internal static string RULE_PROPERTY_CONDITION {
            get {
                return ResourceManager.GetString("RULE_PROPERTY_CONDITION", resourceCulture);
            }
        }
        
        internal static string RULE_PROPERTY_DESCRIPTION {
            get {
                return ResourceManager.GetString("RULE_PROPERTY_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string RULE_PROPERTY_NAME {
            get {
                return ResourceManager.GetString("RULE_PROPERTY_NAME", resourceCulture);
            }
        }
        
        internal static string RULE_STATUS_ACTIVE {
            get {
                return ResourceManager.GetString("RULE_STATUS_ACTIVE", resourceCulture);
            }
        }
        
        internal static string RULE_STATUS_INACTIVE {
            get {
                return ResourceManager.GetString("RULE_STATUS_INACTIVE", resourceCulture);
            }
        }
        
        internal static string RULE_STD_CONDITION_EMAIL {
            get {
                return ResourceManager.GetString("RULE_STD_CONDITION_EMAIL", resourceCulture);
            }
        }
        
        internal static string RULE_STD_CONDITION_EVENT_API {
            get {
                return ResourceManager.GetString("RULE_STD_CONDITION_EVENT_API", resourceCulture);
            }
        }
        
        internal static string RULE_STD_CONDITION_EVENT_TEMPLATE {
            get {
                return ResourceManager.GetString("RULE_STD_CONDITION_EVENT_TEMPLATE", resourceCulture);
            }
        }
        
        internal static string RULE_STD_CONDITION_IM {
            get {
                return ResourceManager.GetString("RULE_STD_CONDITION_IM", resourceCulture);
            }
        }
        
        internal static string RULE_STD_CONDITION_MMS {
            get {
                return ResourceManager.GetString("RULE_STD_CONDITION_MMS", resourceCulture);
            }
        }
        
        internal static string RULE_STD_CONDITION_SMS {
            get {
                return ResourceManager.GetString("RULE_STD_CONDITION_SMS", resourceCulture);
            }
        }
        
        internal static string RULE_STD_CONDITION_SPECIAL_MODULE {
            get {
                return ResourceManager.GetString("RULE_STD_CONDITION_SPECIAL_MODULE", resourceCulture);
            }
        }
        
        internal static string RULE_STD_CONDITION_VOICE {
            get {
                return ResourceManager.GetString("RULE_STD_CONDITION_VOICE", resourceCulture);
            }
        }
        
        internal static string RUNNING_FOR {
            get {
                return ResourceManager.GetString("RUNNING_FOR", resourceCulture);
            }
        }
        
        internal static string SCHEDULES_BUTTON_CLEAR_SELECTION {
            get {
                return ResourceManager.GetString("SCHEDULES_BUTTON_CLEAR_SELECTION", resourceCulture);
            }
        }
        
        internal static string SCHEDULES_BUTTON_COPY_SHIFTS {
            get {
                return ResourceManager.GetString("SCHEDULES_BUTTON_COPY_SHIFTS", resourceCulture);
            }
        }
        
        internal static string SCHEDULES_BUTTON_PASTE {
            get {
                return ResourceManager.GetString("SCHEDULES_BUTTON_PASTE", resourceCulture);
            }
        }
    }
}
