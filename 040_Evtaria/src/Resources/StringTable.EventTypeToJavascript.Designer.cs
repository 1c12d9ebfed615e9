namespace Resources {
    internal partial class StringTable {
        
        internal static string EVENT_TYPE_NEW {
            get {
                return ResourceManager.GetString("EVENT_TYPE_NEW", resourceCulture);
            }
        }

        internal static string EVENT_TYPE_REPLY {
            get {
                return ResourceManager.GetString("EVENT_TYPE_REPLY", resourceCulture);
            }
        }

        internal static string EVENT_TYPE_UNKNOWN {
            get {
                return ResourceManager.GetString("EVENT_TYPE_UNKNOWN", resourceCulture);
            }
        }

        internal static string EVENT_TYPE_UPDATE {
            get {
                return ResourceManager.GetString("EVENT_TYPE_UPDATE", resourceCulture);
            }
        }

        internal static string FAILED {
            get {
                return ResourceManager.GetString("FAILED", resourceCulture);
            }
        }

        internal static string FEEDS_NONE {
            get {
                return ResourceManager.GetString("FEEDS_NONE", resourceCulture);
            }
        }

        internal static string FEED_DELETE_SELF_CONFIRM {
            get {
                return ResourceManager.GetString("FEED_DELETE_SELF_CONFIRM", resourceCulture);
            }
        }

        internal static string FEED_DETAILS_ACTIVATED {
            get {
                return ResourceManager.GetString("FEED_DETAILS_ACTIVATED", resourceCulture);
            }
        }

        internal static string FEED_DETAILS_ADDESCRIPTION {
            get {
                return ResourceManager.GetString("FEED_DETAILS_ADDESCRIPTION", resourceCulture);
            }
        }

        internal static string FEED_DETAILS_ADNAME {
            get {
                return ResourceManager.GetString("FEED_DETAILS_ADNAME", resourceCulture);
            }
        }

        internal static string FEED_DETAILS_DESCRIPTION {
            get {
                return ResourceManager.GetString("FEED_DETAILS_DESCRIPTION", resourceCulture);
            }
        }

        internal static string FEED_DETAILS_HEADER {
            get {
                return ResourceManager.GetString("FEED_DETAILS_HEADER", resourceCulture);
            }
        }

        internal static string FEED_DETAILS_MANAGER_ALREADY_EXISTS {
            get {
                return ResourceManager.GetString("FEED_DETAILS_MANAGER_ALREADY_EXISTS", resourceCulture);
            }
        }

        internal static string FEED_DETAILS_NAME {
            get {
                return ResourceManager.GetString("FEED_DETAILS_NAME", resourceCulture);
            }
        }

        internal static string FEED_DETAILS_SELF_SUBSCRIBE {
            get {
                return ResourceManager.GetString("FEED_DETAILS_SELF_SUBSCRIBE", resourceCulture);
            }
        }

        internal static string FEED_DETAILS_SELF_SUBSCRIBE_TOOLTIP {
            get {
                return ResourceManager.GetString("FEED_DETAILS_SELF_SUBSCRIBE_TOOLTIP", resourceCulture);
            }
        }

        internal static string FEED_DETAILS_SUBSCRIPTION_ALREADY_EXISTS {
            get {
                return ResourceManager.GetString("FEED_DETAILS_SUBSCRIPTION_ALREADY_EXISTS", resourceCulture);
            }
        }

        internal static string FEED_DETAILS_TAGS {
            get {
                return ResourceManager.GetString("FEED_DETAILS_TAGS", resourceCulture);
            }
        }

        internal static string FEED_DETAILS_TITLE_GENERAL {
            get {
                return ResourceManager.GetString("FEED_DETAILS_TITLE_GENERAL", resourceCulture);
            }
        }

        internal static string FEED_DETAILS_TITLE_GENERAL_PROPERTIES {
            get {
                return ResourceManager.GetString("FEED_DETAILS_TITLE_GENERAL_PROPERTIES", resourceCulture);
            }
        }

        internal static string FEED_DETAILS_TITLE_MANAGERS {
            get {
                return ResourceManager.GetString("FEED_DETAILS_TITLE_MANAGERS", resourceCulture);
            }
        }

        internal static string FEED_DETAILS_TITLE_OWNERSHIP {
            get {
                return ResourceManager.GetString("FEED_DETAILS_TITLE_OWNERSHIP", resourceCulture);
            }
        }

        internal static string FEED_DETAILS_TITLE_SUBSCRIBERS {
            get {
                return ResourceManager.GetString("FEED_DETAILS_TITLE_SUBSCRIBERS", resourceCulture);
            }
        }

        internal static string FEED_ERROR_NOT_MANAGER {
            get {
                return ResourceManager.GetString("FEED_ERROR_NOT_MANAGER", resourceCulture);
            }
        }

        internal static string FEED_NOT_FOUND {
            get {
                return ResourceManager.GetString("FEED_NOT_FOUND", resourceCulture);
            }
        }

        internal static string FEED_OVERVIEW_PRIVATE_FEED {
            get {
                return ResourceManager.GetString("FEED_OVERVIEW_PRIVATE_FEED", resourceCulture);
            }
        }

        internal static string FEED_OVERVIEW_PUBLIC_FEED {
            get {
                return ResourceManager.GetString("FEED_OVERVIEW_PUBLIC_FEED", resourceCulture);
            }
        }

        internal static string FEED_OVERVIEW_VISIBILITY {
            get {
                return ResourceManager.GetString("FEED_OVERVIEW_VISIBILITY", resourceCulture);
            }
        }

        internal static string FEED_OVERVIEW_VISIBILITY_PRIVATE {
            get {
                return ResourceManager.GetString("FEED_OVERVIEW_VISIBILITY_PRIVATE", resourceCulture);
            }
        }

        internal static string FEED_OVERVIEW_VISIBILITY_PUBLIC {
            get {
                return ResourceManager.GetString("FEED_OVERVIEW_VISIBILITY_PUBLIC", resourceCulture);
            }
        }

        internal static string FEED_SUBSCRIBED_TO_INTERNAL {
            get {
                return ResourceManager.GetString("FEED_SUBSCRIBED_TO_INTERNAL", resourceCulture);
            }
        }

        internal static string FEED_SUBSCRIBED_TO_PUBLIC {
            get {
                return ResourceManager.GetString("FEED_SUBSCRIBED_TO_PUBLIC", resourceCulture);
            }
        }

        internal static string FILEUPLOAD_ERROR {
            get {
                return ResourceManager.GetString("FILEUPLOAD_ERROR", resourceCulture);
            }
        }

        internal static string FILEUPLOAD_SUCCESS {
            get {
                return ResourceManager.GetString("FILEUPLOAD_SUCCESS", resourceCulture);
            }
        }

        internal static string FILTER_BUTTON_CLOSE {
            get {
                return ResourceManager.GetString("FILTER_BUTTON_CLOSE", resourceCulture);
            }
        }

        internal static string FILTER_CONFIRM_DELETE_TEMPLATE {
            get {
                return ResourceManager.GetString("FILTER_CONFIRM_DELETE_TEMPLATE", resourceCulture);
            }
        }

        internal static string FILTER_DOWNLOAD_TEMPLATE_PACK {
            get {
                return ResourceManager.GetString("FILTER_DOWNLOAD_TEMPLATE_PACK", resourceCulture);
            }
        }

        internal static string FILTER_ERROR_NEW_PARAM_COMMON {
            get {
                return ResourceManager.GetString("FILTER_ERROR_NEW_PARAM_COMMON", resourceCulture);
            }
        }

        internal static string FILTER_ERROR_NEW_PARAM_EMPTY {
            get {
                return ResourceManager.GetString("FILTER_ERROR_NEW_PARAM_EMPTY", resourceCulture);
            }
        }

        internal static string FILTER_ERROR_NEW_PARAM_EXISTS {
            get {
                return ResourceManager.GetString("FILTER_ERROR_NEW_PARAM_EXISTS", resourceCulture);
            }
        }

        internal static string FILTER_ERROR_PROVIDER_EXISTS {
            get {
                return ResourceManager.GetString("FILTER_ERROR_PROVIDER_EXISTS", resourceCulture);
            }
        }

        internal static string FILTER_ERROR_PROVIDER_INVLAID {
            get {
                return ResourceManager.GetString("FILTER_ERROR_PROVIDER_INVLAID", resourceCulture);
            }
        }

        internal static string FILTER_ERROR_UPDATE_SOURCE_COMMON {
            get {
                return ResourceManager.GetString("FILTER_ERROR_UPDATE_SOURCE_COMMON", resourceCulture);
            }
        }

        internal static string FILTER_NAME_FROM {
            get {
                return ResourceManager.GetString("FILTER_NAME_FROM", resourceCulture);
            }
        }

        internal static string FILTER_NAME_TO {
            get {
                return ResourceManager.GetString("FILTER_NAME_TO", resourceCulture);
            }
        }

        internal static string FILTER_OPTION_LOGALL {
            get {
                return ResourceManager.GetString("FILTER_OPTION_LOGALL", resourceCulture);
            }
        }

        internal static string FILTER_OPTION_LOGMATCHEDONLY {
            get {
                return ResourceManager.GetString("FILTER_OPTION_LOGMATCHEDONLY", resourceCulture);
            }
        }

        internal static string FILTER_PARAMTER_NEW_LIST_ENTRY {
            get {
                return ResourceManager.GetString("FILTER_PARAMTER_NEW_LIST_ENTRY", resourceCulture);
            }
        }

        internal static string FILTER_TEMPLATES_COL_DESC {
            get {
                return ResourceManager.GetString("FILTER_TEMPLATES_COL_DESC", resourceCulture);
            }
        }

        internal static string FILTER_TEMPLATES_COL_NAME {
            get {
                return ResourceManager.GetString("FILTER_TEMPLATES_COL_NAME", resourceCulture);
            }
        }

        internal static string FILTER_TEMPLATES_COL_STATUS {
            get {
                return ResourceManager.GetString("FILTER_TEMPLATES_COL_STATUS", resourceCulture);
            }
        }

        internal static string FILTER_TEMPLATE_ACTION_CLEAR {
            get {
                return ResourceManager.GetString("FILTER_TEMPLATE_ACTION_CLEAR", resourceCulture);
            }
        }

        internal static string FILTER_TEMPLATE_ACTION_INSTALL {
            get {
                return ResourceManager.GetString("FILTER_TEMPLATE_ACTION_INSTALL", resourceCulture);
            }
        }

        internal static string FILTER_TEMPLATE_ACTION_UPLOAD {
            get {
                return ResourceManager.GetString("FILTER_TEMPLATE_ACTION_UPLOAD", resourceCulture);
            }
        }

        internal static string FILTER_TEMPLATE_BLANK_DESCRIPTION {
            get {
                return ResourceManager.GetString("FILTER_TEMPLATE_BLANK_DESCRIPTION", resourceCulture);
            }
        }

        internal static string FILTER_TEMPLATE_BLANK_NAME {
            get {
                return ResourceManager.GetString("FILTER_TEMPLATE_BLANK_NAME", resourceCulture);
            }
        }

        internal static string FILTER_TEMPLATE_STATUS_ERROR {
            get {
                return ResourceManager.GetString("FILTER_TEMPLATE_STATUS_ERROR", resourceCulture);
            }
        }

        internal static string FILTER_TEMPLATE_STATUS_INSTALLED {
            get {
                return ResourceManager.GetString("FILTER_TEMPLATE_STATUS_INSTALLED", resourceCulture);
            }
        }

        internal static string FILTER_TEMPLATE_STATUS_INSTALLING {
            get {
                return ResourceManager.GetString("FILTER_TEMPLATE_STATUS_INSTALLING", resourceCulture);
            }
        }

        internal static string FILTER_TEMPLATE_STATUS_INSTALLREADY {
            get {
                return ResourceManager.GetString("FILTER_TEMPLATE_STATUS_INSTALLREADY", resourceCulture);
            }
        }

        internal static string FILTER_TEMPLATE_STATUS_UPLOAD {
            get {
                return ResourceManager.GetString("FILTER_TEMPLATE_STATUS_UPLOAD", resourceCulture);
            }
        }

        internal static string FILTER_TEMPLATE_STATUS_UPLOADING {
            get {
                return ResourceManager.GetString("FILTER_TEMPLATE_STATUS_UPLOADING", resourceCulture);
            }
        }

        internal static string FILTER_WARNING_PARAMETER_FIRST {
            get {
                return ResourceManager.GetString("FILTER_WARNING_PARAMETER_FIRST", resourceCulture);
            }
        }

        internal static string FOOTER_LINK_LABEL {
            get {
                return ResourceManager.GetString("FOOTER_LINK_LABEL", resourceCulture);
            }
        }

        internal static string FOOTER_LINK_URL {
            get {
                return ResourceManager.GetString("FOOTER_LINK_URL", resourceCulture);
            }
        }

        internal static string FOOTER_TEXT1 {
            get {
                return ResourceManager.GetString("FOOTER_TEXT1", resourceCulture);
            }
        }

        internal static string FOOTER_TEXT1_2 {
            get {
                return ResourceManager.GetString("FOOTER_TEXT1_2", resourceCulture);
            }
        }

        internal static string FOOTER_TEXT2 {
            get {
                return ResourceManager.GetString("FOOTER_TEXT2", resourceCulture);
            }
        }

        internal static string FORGOT_PWD {
            get {
                return ResourceManager.GetString("FORGOT_PWD", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_BACK {
            get {
                return ResourceManager.GetString("FORGOT_PWD_BACK", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_LINK {
            get {
                return ResourceManager.GetString("FORGOT_PWD_LINK", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_RESEND {
            get {
                return ResourceManager.GetString("FORGOT_PWD_RESEND", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_RESENT_TEXT {
            get {
                return ResourceManager.GetString("FORGOT_PWD_RESENT_TEXT", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_RESET {
            get {
                return ResourceManager.GetString("FORGOT_PWD_RESET", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_RESET_CONFIRM_PWD {
            get {
                return ResourceManager.GetString("FORGOT_PWD_RESET_CONFIRM_PWD", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_RESET_ERROR_LINK_EXPIRED {
            get {
                return ResourceManager.GetString("FORGOT_PWD_RESET_ERROR_LINK_EXPIRED", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_RESET_ERROR_LINK_NA {
            get {
                return ResourceManager.GetString("FORGOT_PWD_RESET_ERROR_LINK_NA", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_RESET_ERROR_LINK_TITLE {
            get {
                return ResourceManager.GetString("FORGOT_PWD_RESET_ERROR_LINK_TITLE", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_RESET_ERROR_PROFILE_NOT_AVAILABLE {
            get {
                return ResourceManager.GetString("FORGOT_PWD_RESET_ERROR_PROFILE_NOT_AVAILABLE", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_RESET_ERROR_REQUIRED {
            get {
                return ResourceManager.GetString("FORGOT_PWD_RESET_ERROR_REQUIRED", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_RESET_ERROR_TITLE_PWD_INVALID {
            get {
                return ResourceManager.GetString("FORGOT_PWD_RESET_ERROR_TITLE_PWD_INVALID", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_RESET_ERROR_TITLE_PWD_STRENGTH {
            get {
                return ResourceManager.GetString("FORGOT_PWD_RESET_ERROR_TITLE_PWD_STRENGTH", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_RESET_NEW_PWD {
            get {
                return ResourceManager.GetString("FORGOT_PWD_RESET_NEW_PWD", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_RESET_NOEMAILFOUND {
            get {
                return ResourceManager.GetString("FORGOT_PWD_RESET_NOEMAILFOUND", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_RESET_NOEMAILFOUND_GOTO_PROFILE {
            get {
                return ResourceManager.GetString("FORGOT_PWD_RESET_NOEMAILFOUND_GOTO_PROFILE", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_RESET_NOEMAILFOUND_INSTR {
            get {
                return ResourceManager.GetString("FORGOT_PWD_RESET_NOEMAILFOUND_INSTR", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_RESET_PWD_DO_NOT_MATCH {
            get {
                return ResourceManager.GetString("FORGOT_PWD_RESET_PWD_DO_NOT_MATCH", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_RESET_SUCC {
            get {
                return ResourceManager.GetString("FORGOT_PWD_RESET_SUCC", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_RESET_SUCC_BACK_TO_LOGIN {
            get {
                return ResourceManager.GetString("FORGOT_PWD_RESET_SUCC_BACK_TO_LOGIN", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_RESET_SUCC_INSTR1 {
            get {
                return ResourceManager.GetString("FORGOT_PWD_RESET_SUCC_INSTR1", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_RESET_SUCC_INSTR2 {
            get {
                return ResourceManager.GetString("FORGOT_PWD_RESET_SUCC_INSTR2", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_RESET_TITLE {
            get {
                return ResourceManager.GetString("FORGOT_PWD_RESET_TITLE", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_SEND {
            get {
                return ResourceManager.GetString("FORGOT_PWD_SEND", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_SENT_TEXT {
            get {
                return ResourceManager.GetString("FORGOT_PWD_SENT_TEXT", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_SENT_TITLE {
            get {
                return ResourceManager.GetString("FORGOT_PWD_SENT_TITLE", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_WHO_EMAIL_USERNAME {
            get {
                return ResourceManager.GetString("FORGOT_PWD_WHO_EMAIL_USERNAME", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_WHO_EMAIL_USERNAME_REQUIRED {
            get {
                return ResourceManager.GetString("FORGOT_PWD_WHO_EMAIL_USERNAME_REQUIRED", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_WHO_ERROR_EMPTY_EMAIL {
            get {
                return ResourceManager.GetString("FORGOT_PWD_WHO_ERROR_EMPTY_EMAIL", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_WHO_ERROR_GENERAL {
            get {
                return ResourceManager.GetString("FORGOT_PWD_WHO_ERROR_GENERAL", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_WHO_ERROR_INVALID_EMAIL {
            get {
                return ResourceManager.GetString("FORGOT_PWD_WHO_ERROR_INVALID_EMAIL", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_WHO_ERROR_MSG {
            get {
                return ResourceManager.GetString("FORGOT_PWD_WHO_ERROR_MSG", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_WHO_ERROR_TITLE {
            get {
                return ResourceManager.GetString("FORGOT_PWD_WHO_ERROR_TITLE", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_WHO_INSTR {
            get {
                return ResourceManager.GetString("FORGOT_PWD_WHO_INSTR", resourceCulture);
            }
        }

        internal static string FORGOT_PWD_WHO_TITLE {
            get {
                return ResourceManager.GetString("FORGOT_PWD_WHO_TITLE", resourceCulture);
            }
        }

        internal static string FULLCALENDAR_WEEKVIEW_COLUMNFORMAT {
            get {
                return ResourceManager.GetString("FULLCALENDAR_WEEKVIEW_COLUMNFORMAT", resourceCulture);
            }
        }

        internal static string GENERAL_TIME_FORMAT {
            get {
                return ResourceManager.GetString("GENERAL_TIME_FORMAT", resourceCulture);
            }
        }

        internal static string GROUP_AVAILABLE_MEMBERS {
            get {
                return ResourceManager.GetString("GROUP_AVAILABLE_MEMBERS", resourceCulture);
            }
        }

        internal static string GROUP_AVAILABLE_MEMBERS_COUNT {
            get {
                return ResourceManager.GetString("GROUP_AVAILABLE_MEMBERS_COUNT", resourceCulture);
            }
        }

        internal static string GROUP_GROUPMANAGERS_AVAILABLE {
            get {
                return ResourceManager.GetString("GROUP_GROUPMANAGERS_AVAILABLE", resourceCulture);
            }
        }

        internal static string GROUP_GROUPMANAGERS_SELECTED {
            get {
                return ResourceManager.GetString("GROUP_GROUPMANAGERS_SELECTED", resourceCulture);
            }
        }

        internal static string GROUP_GROUPMEMBERS_AVAILABLE {
            get {
                return ResourceManager.GetString("GROUP_GROUPMEMBERS_AVAILABLE", resourceCulture);
            }
        }

        internal static string GROUP_GROUPMEMBERS_SELECTED {
            get {
                return ResourceManager.GetString("GROUP_GROUPMEMBERS_SELECTED", resourceCulture);
            }
        }

        internal static string GROUP_TICKET_PRIORITY_DETAILS_TEMPLATE {
            get {
                return ResourceManager.GetString("GROUP_TICKET_PRIORITY_DETAILS_TEMPLATE", resourceCulture);
            }
        }

        internal static string GROUP_TICKET_STATUS_DETAILS_TEMPLATE {
            get {
                return ResourceManager.GetString("GROUP_TICKET_STATUS_DETAILS_TEMPLATE", resourceCulture);
            }
        }

        internal static string HA_CONN {
            get {
                return ResourceManager.GetString("HA_CONN", resourceCulture);
            }
        }

        internal static string HA_FAILBACK_ENABLED {
            get {
                return ResourceManager.GetString("HA_FAILBACK_ENABLED", resourceCulture);
            }
        }

        internal static string HA_MODE {
            get {
                return ResourceManager.GetString("HA_MODE", resourceCulture);
            }
        }

        internal static string HA_MODE_AA {
            get {
                return ResourceManager.GetString("HA_MODE_AA", resourceCulture);
            }
        }

        internal static string HA_MODE_AP {
            get {
                return ResourceManager.GetString("HA_MODE_AP", resourceCulture);
            }
        }

        internal static string HA_MODE_APS {
            get {
                return ResourceManager.GetString("HA_MODE_APS", resourceCulture);
            }
        }

        internal static string HEADERINFO_WP_MAIN_DELETE_TEMPLATE {
            get {
                return ResourceManager.GetString("HEADERINFO_WP_MAIN_DELETE_TEMPLATE", resourceCulture);
            }
        }

        internal static string HEADERINFO_WP_MAIN_DOWNLOAD_TEMPLATE {
            get {
                return ResourceManager.GetString("HEADERINFO_WP_MAIN_DOWNLOAD_TEMPLATE", resourceCulture);
            }
        }

        internal static string HEADERINFO_WP_MAIN_ERROR_ADDFILTER {
            get {
                return ResourceManager.GetString("HEADERINFO_WP_MAIN_ERROR_ADDFILTER", resourceCulture);
            }
        }

        internal static string HEADERINFO_WP_MAIN_ERROR_ALERTSOURCES {
            get {
                return ResourceManager.GetString("HEADERINFO_WP_MAIN_ERROR_ALERTSOURCES", resourceCulture);
            }
        }

        internal static string HEADERINFO_WP_MAIN_ERROR_COPYFILTER {
            get {
                return ResourceManager.GetString("HEADERINFO_WP_MAIN_ERROR_COPYFILTER", resourceCulture);
            }
        }

        internal static string HEADERINFO_WP_MAIN_ERROR_DELETEFILTER {
            get {
                return ResourceManager.GetString("HEADERINFO_WP_MAIN_ERROR_DELETEFILTER", resourceCulture);
            }
        }

        internal static string HEADERINFO_WP_MAIN_ERROR_DESCRIPTION {
            get {
                return ResourceManager.GetString("HEADERINFO_WP_MAIN_ERROR_DESCRIPTION", resourceCulture);
            }
        }

        internal static string HEADERINFO_WP_MAIN_ERROR_PARSERULE_XSLFORMAT {
            get {
                return ResourceManager.GetString("HEADERINFO_WP_MAIN_ERROR_PARSERULE_XSLFORMAT", resourceCulture);
            }
        }

        internal static string HEADERINFO_WP_MAIN_ERROR_REFRESH {
            get {
                return ResourceManager.GetString("HEADERINFO_WP_MAIN_ERROR_REFRESH", resourceCulture);
            }
        }

        internal static string HEADERINFO_WP_MAIN_ERROR_STATECHANGE {
            get {
                return ResourceManager.GetString("HEADERINFO_WP_MAIN_ERROR_STATECHANGE", resourceCulture);
            }
        }

        internal static string HEADERINFO_WP_MAIN_LOAD_SCRIPTHOST_RULE {
            get {
                return ResourceManager.GetString("HEADERINFO_WP_MAIN_LOAD_SCRIPTHOST_RULE", resourceCulture);
            }
        }

        internal static string HEADERINFO_WP_MAIN_OK {
            get {
                return ResourceManager.GetString("HEADERINFO_WP_MAIN_OK", resourceCulture);
            }
        }

        internal static string HEADERINFO_WP_MAIN_RELOAD_TEMPLATE {
            get {
                return ResourceManager.GetString("HEADERINFO_WP_MAIN_RELOAD_TEMPLATE", resourceCulture);
            }
        }

        internal static string HEADER_TEXT_CONFIG_SUSPENDED_ACTIVE_ALERTS {
            get {
                return ResourceManager.GetString("HEADER_TEXT_CONFIG_SUSPENDED_ACTIVE_ALERTS", resourceCulture);
            }
        }

        internal static string HEADER_TEXT_CONFIG_SUSPENDED_ALERT_POLICIES {
            get {
                return ResourceManager.GetString("HEADER_TEXT_CONFIG_SUSPENDED_ALERT_POLICIES", resourceCulture);
            }
        }

        internal static string HEADER_TEXT_CONFIG_SUSPENDED_MESSENGER {
            get {
                return ResourceManager.GetString("HEADER_TEXT_CONFIG_SUSPENDED_MESSENGER", resourceCulture);
            }
        }

        internal static string HEADER_TEXT_CONFIG_SUSPENDED_REMOTE_ACTIONS {
            get {
                return ResourceManager.GetString("HEADER_TEXT_CONFIG_SUSPENDED_REMOTE_ACTIONS", resourceCulture);
            }
        }

        internal static string HEADER_TEXT_EMPTY_TABLE_ADD {
            get {
                return ResourceManager.GetString("HEADER_TEXT_EMPTY_TABLE_ADD", resourceCulture);
            }
        }

        internal static string HEADER_TEXT_EVENT_DETAILS {
            get {
                return ResourceManager.GetString("HEADER_TEXT_EVENT_DETAILS", resourceCulture);
            }
        }

        internal static string HELP_USERINFO_CLOSE {
            get {
                return ResourceManager.GetString("HELP_USERINFO_CLOSE", resourceCulture);
            }
        }

        internal static string HELP_USERINFO_CLOSE_NEW {
            get {
                return ResourceManager.GetString("HELP_USERINFO_CLOSE_NEW", resourceCulture);
            }
        }

        internal static string HELP_USERINFO_ERROR_ADDCONDITION {
            get {
                return ResourceManager.GetString("HELP_USERINFO_ERROR_ADDCONDITION", resourceCulture);
            }
        }

        internal static string HELP_USERINFO_ERROR_CONDITIONCHANGETYPE {
            get {
                return ResourceManager.GetString("HELP_USERINFO_ERROR_CONDITIONCHANGETYPE", resourceCulture);
            }
        }

        internal static string HELP_USERINFO_ERROR_CONDITIONGROUPAND {
            get {
                return ResourceManager.GetString("HELP_USERINFO_ERROR_CONDITIONGROUPAND", resourceCulture);
            }
        }

        internal static string HELP_USERINFO_ERROR_CONDITIONGROUPOR {
            get {
                return ResourceManager.GetString("HELP_USERINFO_ERROR_CONDITIONGROUPOR", resourceCulture);
            }
        }

        internal static string HELP_USERINFO_ERROR_CONDITIONSUNGROUP {
            get {
                return ResourceManager.GetString("HELP_USERINFO_ERROR_CONDITIONSUNGROUP", resourceCulture);
            }
        }

        internal static string HELP_USERINFO_ERROR_FILTERSAVE {
            get {
                return ResourceManager.GetString("HELP_USERINFO_ERROR_FILTERSAVE", resourceCulture);
            }
        }

        internal static string HELP_USERINFO_ERROR_FILTERUNDO {
            get {
                return ResourceManager.GetString("HELP_USERINFO_ERROR_FILTERUNDO", resourceCulture);
            }
        }

        internal static string HELP_USERINFO_ERROR_LOAD_RULE_DETAILS {
            get {
                return ResourceManager.GetString("HELP_USERINFO_ERROR_LOAD_RULE_DETAILS", resourceCulture);
            }
        }

        internal static string HELP_USERINFO_ERROR_REMOVECONDITION {
            get {
                return ResourceManager.GetString("HELP_USERINFO_ERROR_REMOVECONDITION", resourceCulture);
            }
        }

        internal static string HELP_USERINFO_FILTERS {
            get {
                return ResourceManager.GetString("HELP_USERINFO_FILTERS", resourceCulture);
            }
        }

        internal static string HELP_USERINFO_OK_FILTERSAVE {
            get {
                return ResourceManager.GetString("HELP_USERINFO_OK_FILTERSAVE", resourceCulture);
            }
        }

        internal static string HELP_USERINFO_UNDO {
            get {
                return ResourceManager.GetString("HELP_USERINFO_UNDO", resourceCulture);
            }
        }

        internal static string HELP_USERINFO_UNDO_NO_CHANGES {
            get {
                return ResourceManager.GetString("HELP_USERINFO_UNDO_NO_CHANGES", resourceCulture);
            }
        }

        internal static string HOLIDAYS_COPIED_FROM {
            get {
                return ResourceManager.GetString("HOLIDAYS_COPIED_FROM", resourceCulture);
            }
        }

        internal static string HOLIDAYS_COPY_FROM {
            get {
                return ResourceManager.GetString("HOLIDAYS_COPY_FROM", resourceCulture);
            }
        }

        internal static string IE_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("IE_NOT_SUPPORTED", resourceCulture);
            }
        }

        internal static string IP_PHONE {
            get {
                return ResourceManager.GetString("IP_PHONE", resourceCulture);
            }
        }

        internal static string IP_PHONE_CISCO {
            get {
                return ResourceManager.GetString("IP_PHONE_CISCO", resourceCulture);
            }
        }

        internal static string JAVASCRIPT_DATE_FORMAT {
            get {
                return ResourceManager.GetString("JAVASCRIPT_DATE_FORMAT", resourceCulture);
            }
        }
    }
}
