#pragma warning disable 1591

namespace Resources {
    internal partial class StringTable {
        
        internal static string SCHEDULES_BUTTON_SET_COPY_END {
            get {
                return ResourceManager.GetString("SCHEDULES_BUTTON_SET_COPY_END", resourceCulture);
            }
        }
        
        internal static string SCHEDULES_BUTTON_SET_COPY_START {
            get {
                return ResourceManager.GetString("SCHEDULES_BUTTON_SET_COPY_START", resourceCulture);
            }
        }
        
        internal static string SCHEDULES_CONFIRM_DELETE {
            get {
                return ResourceManager.GetString("SCHEDULES_CONFIRM_DELETE", resourceCulture);
            }
        }
        
        internal static string SCHEDULES_OVERLAY_BH {
            get {
                return ResourceManager.GetString("SCHEDULES_OVERLAY_BH", resourceCulture);
            }
        }
        
        internal static string SCHEDULES_OVERLAY_HOLIDAYS_EX {
            get {
                return ResourceManager.GetString("SCHEDULES_OVERLAY_HOLIDAYS_EX", resourceCulture);
            }
        }
        
        internal static string SCHEDULES_OVERLAY_OC {
            get {
                return ResourceManager.GetString("SCHEDULES_OVERLAY_OC", resourceCulture);
            }
        }
        
        internal static string SCHEDULES_OVERLAY_TITLE {
            get {
                return ResourceManager.GetString("SCHEDULES_OVERLAY_TITLE", resourceCulture);
            }
        }
        
        internal static string SCHEDULES_SEARCH_WATERMARK {
            get {
                return ResourceManager.GetString("SCHEDULES_SEARCH_WATERMARK", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_ALERTING_NO_ITEMS {
            get {
                return ResourceManager.GetString("SCHEDULE_ALERTING_NO_ITEMS", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_ALERTING_PROPERTY_BROADCAST {
            get {
                return ResourceManager.GetString("SCHEDULE_ALERTING_PROPERTY_BROADCAST", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_ALERTING_PROPERTY_ESCALATION {
            get {
                return ResourceManager.GetString("SCHEDULE_ALERTING_PROPERTY_ESCALATION", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_ALERTING_PROPERTY_ON_CALL {
            get {
                return ResourceManager.GetString("SCHEDULE_ALERTING_PROPERTY_ON_CALL", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_BUTTON_TEXT_COPY_FILL {
            get {
                return ResourceManager.GetString("SCHEDULE_BUTTON_TEXT_COPY_FILL", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_BUTTON_TEXT_DELETE_DUTY {
            get {
                return ResourceManager.GetString("SCHEDULE_BUTTON_TEXT_DELETE_DUTY", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_BUTTON_TEXT_DELETE_VISIBLE_DUTIES {
            get {
                return ResourceManager.GetString("SCHEDULE_BUTTON_TEXT_DELETE_VISIBLE_DUTIES", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_BUTTON_TEXT_MANAGE_HOLIDAYS {
            get {
                return ResourceManager.GetString("SCHEDULE_BUTTON_TEXT_MANAGE_HOLIDAYS", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_CREATE_SHIFT_ERROR {
            get {
                return ResourceManager.GetString("SCHEDULE_CREATE_SHIFT_ERROR", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_DATA_ADD_OWNER {
            get {
                return ResourceManager.GetString("SCHEDULE_DATA_ADD_OWNER", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_DATA_CREATE_ERROR {
            get {
                return ResourceManager.GetString("SCHEDULE_DATA_CREATE_ERROR", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_DATA_CREATE_SUCCESS_FORMAT {
            get {
                return ResourceManager.GetString("SCHEDULE_DATA_CREATE_SUCCESS_FORMAT", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_DATA_DESCRIPTION {
            get {
                return ResourceManager.GetString("SCHEDULE_DATA_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_DATA_NAME {
            get {
                return ResourceManager.GetString("SCHEDULE_DATA_NAME", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_DATA_NEW_DESCRIPTION {
            get {
                return ResourceManager.GetString("SCHEDULE_DATA_NEW_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_DATA_NEW_NAME {
            get {
                return ResourceManager.GetString("SCHEDULE_DATA_NEW_NAME", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_DATA_OWNERSHIP_TABLE_NAME {
            get {
                return ResourceManager.GetString("SCHEDULE_DATA_OWNERSHIP_TABLE_NAME", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_DATA_UPDATE_ERROR {
            get {
                return ResourceManager.GetString("SCHEDULE_DATA_UPDATE_ERROR", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_DATA_UPDATE_SUCCESS_FORMAT {
            get {
                return ResourceManager.GetString("SCHEDULE_DATA_UPDATE_SUCCESS_FORMAT", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_DATA_VALIDATION_DUPLICATE_NAME_FORMAT {
            get {
                return ResourceManager.GetString("SCHEDULE_DATA_VALIDATION_DUPLICATE_NAME_FORMAT", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_DATA_VALIDATION_EMPTY_NAME {
            get {
                return ResourceManager.GetString("SCHEDULE_DATA_VALIDATION_EMPTY_NAME", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_DATA_VALIDATION_ERROR {
            get {
                return ResourceManager.GetString("SCHEDULE_DATA_VALIDATION_ERROR", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_DATA_VALIDATION_INVALID_CHARACTERS_FORMAT {
            get {
                return ResourceManager.GetString("SCHEDULE_DATA_VALIDATION_INVALID_CHARACTERS_FORMAT", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_DELETE_SHIFT_ERROR {
            get {
                return ResourceManager.GetString("SCHEDULE_DELETE_SHIFT_ERROR", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_ESCALATION {
            get {
                return ResourceManager.GetString("SCHEDULE_ESCALATION", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_FILTER_TEAMS {
            get {
                return ResourceManager.GetString("SCHEDULE_FILTER_TEAMS", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_GET_TEAMS_ERROR {
            get {
                return ResourceManager.GetString("SCHEDULE_GET_TEAMS_ERROR", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_GROUP {
            get {
                return ResourceManager.GetString("SCHEDULE_GROUP", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_MANAGER_CONFIRM {
            get {
                return ResourceManager.GetString("SCHEDULE_MANAGER_CONFIRM", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_MANAGE_HOLIDAYS {
            get {
                return ResourceManager.GetString("SCHEDULE_MANAGE_HOLIDAYS", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_SMANAGERS_AVAILABLE {
            get {
                return ResourceManager.GetString("SCHEDULE_SMANAGERS_AVAILABLE", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_SMANAGERS_SELECTED {
            get {
                return ResourceManager.GetString("SCHEDULE_SMANAGERS_SELECTED", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_TEAM_REMOVED_FROM_TENANT {
            get {
                return ResourceManager.GetString("SCHEDULE_TEAM_REMOVED_FROM_TENANT", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_TIMETABLE_DATE {
            get {
                return ResourceManager.GetString("SCHEDULE_TIMETABLE_DATE", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_TIMETABLE_FRIDAY {
            get {
                return ResourceManager.GetString("SCHEDULE_TIMETABLE_FRIDAY", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_TIMETABLE_HEADER2 {
            get {
                return ResourceManager.GetString("SCHEDULE_TIMETABLE_HEADER2", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_TIMETABLE_HEADER_ESCALATION_GROUP {
            get {
                return ResourceManager.GetString("SCHEDULE_TIMETABLE_HEADER_ESCALATION_GROUP", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_TIMETABLE_MONDAY {
            get {
                return ResourceManager.GetString("SCHEDULE_TIMETABLE_MONDAY", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_TIMETABLE_SATURDAY {
            get {
                return ResourceManager.GetString("SCHEDULE_TIMETABLE_SATURDAY", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_TIMETABLE_STATUS_NO_INTERVAL {
            get {
                return ResourceManager.GetString("SCHEDULE_TIMETABLE_STATUS_NO_INTERVAL", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_TIMETABLE_STATUS_NO_MEMBERS {
            get {
                return ResourceManager.GetString("SCHEDULE_TIMETABLE_STATUS_NO_MEMBERS", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_TIMETABLE_STATUS_X_ON_DUTY {
            get {
                return ResourceManager.GetString("SCHEDULE_TIMETABLE_STATUS_X_ON_DUTY", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_TIMETABLE_SUNDAY {
            get {
                return ResourceManager.GetString("SCHEDULE_TIMETABLE_SUNDAY", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_TIMETABLE_THURSDAY {
            get {
                return ResourceManager.GetString("SCHEDULE_TIMETABLE_THURSDAY", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_TIMETABLE_TODAY {
            get {
                return ResourceManager.GetString("SCHEDULE_TIMETABLE_TODAY", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_TIMETABLE_TOMORROW {
            get {
                return ResourceManager.GetString("SCHEDULE_TIMETABLE_TOMORROW", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_TIMETABLE_TUESDAY {
            get {
                return ResourceManager.GetString("SCHEDULE_TIMETABLE_TUESDAY", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_TIMETABLE_WEDNESDAY {
            get {
                return ResourceManager.GetString("SCHEDULE_TIMETABLE_WEDNESDAY", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_TIMETABLE_YESTERDAY {
            get {
                return ResourceManager.GetString("SCHEDULE_TIMETABLE_YESTERDAY", resourceCulture);
            }
        }
        
        internal static string SCHEDULE_UPDATE_SHIFT_DETAILS_ERROR {
            get {
                return ResourceManager.GetString("SCHEDULE_UPDATE_SHIFT_DETAILS_ERROR", resourceCulture);
            }
        }
        
        internal static string SCRIPTINGHOST_APPSTATUS_ACTIVE {
            get {
                return ResourceManager.GetString("SCRIPTINGHOST_APPSTATUS_ACTIVE", resourceCulture);
            }
        }
        
        internal static string SCRIPTINGHOST_APPSTATUS_INACTIVE {
            get {
                return ResourceManager.GetString("SCRIPTINGHOST_APPSTATUS_INACTIVE", resourceCulture);
            }
        }
        
        internal static string SCSM_COMMENT_TYPE_PRIVATE {
            get {
                return ResourceManager.GetString("SCSM_COMMENT_TYPE_PRIVATE", resourceCulture);
            }
        }
        
        internal static string SCSM_COMMENT_TYPE_PUBLIC {
            get {
                return ResourceManager.GetString("SCSM_COMMENT_TYPE_PUBLIC", resourceCulture);
            }
        }
        
        internal static string SEARCHPANEL_WATERMARK_ENTITIES {
            get {
                return ResourceManager.GetString("SEARCHPANEL_WATERMARK_ENTITIES", resourceCulture);
            }
        }
        
        internal static string SEARCHPANEL_WATERMARK_EVENT_SOURCES {
            get {
                return ResourceManager.GetString("SEARCHPANEL_WATERMARK_EVENT_SOURCES", resourceCulture);
            }
        }
        
        internal static string SEARCHPANEL_WATERMARK_FEEDS {
            get {
                return ResourceManager.GetString("SEARCHPANEL_WATERMARK_FEEDS", resourceCulture);
            }
        }
        
        internal static string SEARCHPANEL_WATERMARK_MESSAGE_ROUTES {
            get {
                return ResourceManager.GetString("SEARCHPANEL_WATERMARK_MESSAGE_ROUTES", resourceCulture);
            }
        }
        
        internal static string SEARCHPANEL_WATERMARK_POLICIES {
            get {
                return ResourceManager.GetString("SEARCHPANEL_WATERMARK_POLICIES", resourceCulture);
            }
        }
        
        internal static string SEARCHPANEL_WATERMARK_REMOTEACTIONS {
            get {
                return ResourceManager.GetString("SEARCHPANEL_WATERMARK_REMOTEACTIONS", resourceCulture);
            }
        }
        
        internal static string SEARCHPANEL_WATERMARK_REMOTEACTIONS_JOURNAL {
            get {
                return ResourceManager.GetString("SEARCHPANEL_WATERMARK_REMOTEACTIONS_JOURNAL", resourceCulture);
            }
        }
        
        internal static string SEARCHPANEL_WATERMARK_SCHEDULES {
            get {
                return ResourceManager.GetString("SEARCHPANEL_WATERMARK_SCHEDULES", resourceCulture);
            }
        }
        
        internal static string SEARCHPANEL_WATERMARK_SCRIPTS {
            get {
                return ResourceManager.GetString("SEARCHPANEL_WATERMARK_SCRIPTS", resourceCulture);
            }
        }
        
        internal static string SEARCHPANEL_WATERMARK_SUBSCRIPTIONUSERS {
            get {
                return ResourceManager.GetString("SEARCHPANEL_WATERMARK_SUBSCRIPTIONUSERS", resourceCulture);
            }
        }
        
        internal static string SEARCHPANEL_WATERMARK_TEAMS {
            get {
                return ResourceManager.GetString("SEARCHPANEL_WATERMARK_TEAMS", resourceCulture);
            }
        }
        
        internal static string SEARCHPANEL_WATERMARK_USERS {
            get {
                return ResourceManager.GetString("SEARCHPANEL_WATERMARK_USERS", resourceCulture);
            }
        }
        
        internal static string SERVER_PROPERTY_HOSTNAME {
            get {
                return ResourceManager.GetString("SERVER_PROPERTY_HOSTNAME", resourceCulture);
            }
        }
        
        internal static string SERVER_STATUS_ALIVE {
            get {
                return ResourceManager.GetString("SERVER_STATUS_ALIVE", resourceCulture);
            }
        }
        
        internal static string SERVER_STATUS_ERROR {
            get {
                return ResourceManager.GetString("SERVER_STATUS_ERROR", resourceCulture);
            }
        }
        
        internal static string SERVER_STATUS_INVALID {
            get {
                return ResourceManager.GetString("SERVER_STATUS_INVALID", resourceCulture);
            }
        }
        
        internal static string SERVER_STATUS_MANUALALIVE {
            get {
                return ResourceManager.GetString("SERVER_STATUS_MANUALALIVE", resourceCulture);
            }
        }
        
        internal static string SERVER_STATUS_MANUALRESUMING {
            get {
                return ResourceManager.GetString("SERVER_STATUS_MANUALRESUMING", resourceCulture);
            }
        }
        
        internal static string SERVER_STATUS_RESUMING {
            get {
                return ResourceManager.GetString("SERVER_STATUS_RESUMING", resourceCulture);
            }
        }
        
        internal static string SERVER_STATUS_RUNNING {
            get {
                return ResourceManager.GetString("SERVER_STATUS_RUNNING", resourceCulture);
            }
        }
        
        internal static string SERVER_STATUS_STARTING {
            get {
                return ResourceManager.GetString("SERVER_STATUS_STARTING", resourceCulture);
            }
        }
        
        internal static string SERVER_STATUS_STOPPED {
            get {
                return ResourceManager.GetString("SERVER_STATUS_STOPPED", resourceCulture);
            }
        }
        
        internal static string SERVER_STATUS_STOPPING {
            get {
                return ResourceManager.GetString("SERVER_STATUS_STOPPING", resourceCulture);
            }
        }
        
        internal static string SERVER_STATUS_SUSPENDED {
            get {
                return ResourceManager.GetString("SERVER_STATUS_SUSPENDED", resourceCulture);
            }
        }
        
        internal static string SERVER_STATUS_SUSPENDING {
            get {
                return ResourceManager.GetString("SERVER_STATUS_SUSPENDING", resourceCulture);
            }
        }
        
        internal static string SERVICE_MANAGER_CONFIRM {
            get {
                return ResourceManager.GetString("SERVICE_MANAGER_CONFIRM", resourceCulture);
            }
        }
        
        internal static string SHORTCUT_DAY {
            get {
                return ResourceManager.GetString("SHORTCUT_DAY", resourceCulture);
            }
        }
        
        internal static string SHORTCUT_HOUR {
            get {
                return ResourceManager.GetString("SHORTCUT_HOUR", resourceCulture);
            }
        }
        
        internal static string SHORTCUT_MINUTE {
            get {
                return ResourceManager.GetString("SHORTCUT_MINUTE", resourceCulture);
            }
        }
        
        internal static string SHORTCUT_SECOND {
            get {
                return ResourceManager.GetString("SHORTCUT_SECOND", resourceCulture);
            }
        }
        
        internal static string JALROLIO_TEAMS_CONFIRM_DELETE {
            get {
                return ResourceManager.GetString("JALROLIO_TEAMS_CONFIRM_DELETE", resourceCulture);
            }
        }
        
        internal static string JALROLIO_TEAM_CONFIRM_DELETE {
            get {
                return ResourceManager.GetString("JALROLIO_TEAM_CONFIRM_DELETE", resourceCulture);
            }
        }
        
        internal static string JALROLIO_TEAM_DETAILS_GENERAL {
            get {
                return ResourceManager.GetString("JALROLIO_TEAM_DETAILS_GENERAL", resourceCulture);
            }
        }
        
        internal static string JALROLIO_TEAM_DETAILS_REMOTE_ACTIONS {
            get {
                return ResourceManager.GetString("JALROLIO_TEAM_DETAILS_REMOTE_ACTIONS", resourceCulture);
            }
        }
        
        internal static string JALROLIO_TEAM_DETAILS_VALIDATION_DUPLICATE_NAME_FORMAT {
            get {
                return ResourceManager.GetString("JALROLIO_TEAM_DETAILS_VALIDATION_DUPLICATE_NAME_FORMAT", resourceCulture);
            }
        }
        
        internal static string JALROLIO_TEAM_DETAILS_VALIDATION_EMPTY_NAME {
            get {
                return ResourceManager.GetString("JALROLIO_TEAM_DETAILS_VALIDATION_EMPTY_NAME", resourceCulture);
            }
        }
        
        internal static string JALROLIO_TEAM_DETAILS_VALIDATION_ERROR {
            get {
                return ResourceManager.GetString("JALROLIO_TEAM_DETAILS_VALIDATION_ERROR", resourceCulture);
            }
        }
        
        internal static string JALROLIO_TEAM_PROPERTY_DESCRIPTION {
            get {
                return ResourceManager.GetString("JALROLIO_TEAM_PROPERTY_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string JALROLIO_TEAM_PROPERTY_ENABLED {
            get {
                return ResourceManager.GetString("JALROLIO_TEAM_PROPERTY_ENABLED", resourceCulture);
            }
        }
        
        internal static string JALROLIO_TEAM_PROPERTY_NAME {
            get {
                return ResourceManager.GetString("JALROLIO_TEAM_PROPERTY_NAME", resourceCulture);
            }
        }
        
        internal static string JALROLIO_TEAM_PROPERTY_NAME_EXTERNAL {
            get {
                return ResourceManager.GetString("JALROLIO_TEAM_PROPERTY_NAME_EXTERNAL", resourceCulture);
            }
        }
        
        internal static string SMART_APP {
            get {
                return ResourceManager.GetString("SMART_APP", resourceCulture);
            }
        }
        
        internal static string SMART_APP_ANDROID {
            get {
                return ResourceManager.GetString("SMART_APP_ANDROID", resourceCulture);
            }
        }
        
        internal static string SMART_APP_BB {
            get {
                return ResourceManager.GetString("SMART_APP_BB", resourceCulture);
            }
        }
        
        internal static string SMART_APP_IOS {
            get {
                return ResourceManager.GetString("SMART_APP_IOS", resourceCulture);
            }
        }
        
        internal static string SMART_APP_WP {
            get {
                return ResourceManager.GetString("SMART_APP_WP", resourceCulture);
            }
        }
        
        internal static string STARTPAGE_ACKALERTS {
            get {
                return ResourceManager.GetString("STARTPAGE_ACKALERTS", resourceCulture);
            }
        }
        
        internal static string STARTPAGE_ACTIVEALERTS {
            get {
                return ResourceManager.GetString("STARTPAGE_ACTIVEALERTS", resourceCulture);
            }
        }
        
        internal static string STARTPAGE_ALERTPOLICIES {
            get {
                return ResourceManager.GetString("STARTPAGE_ALERTPOLICIES", resourceCulture);
            }
        }
        
        internal static string STARTPAGE_ALERTSOFF {
            get {
                return ResourceManager.GetString("STARTPAGE_ALERTSOFF", resourceCulture);
            }
        }
        
        internal static string STARTPAGE_ALERTSON {
            get {
                return ResourceManager.GetString("STARTPAGE_ALERTSON", resourceCulture);
            }
        }
        
        internal static string STARTPAGE_CALLOUTMAKE {
            get {
                return ResourceManager.GetString("STARTPAGE_CALLOUTMAKE", resourceCulture);
            }
        }
        
        internal static string STARTPAGE_MYPROFILE {
            get {
                return ResourceManager.GetString("STARTPAGE_MYPROFILE", resourceCulture);
            }
        }
        
        internal static string STARTPAGE_NAGTILE_HEADLINE {
            get {
                return ResourceManager.GetString("STARTPAGE_NAGTILE_HEADLINE", resourceCulture);
            }
        }
        
        internal static string STARTPAGE_NAGTILE_LINK {
            get {
                return ResourceManager.GetString("STARTPAGE_NAGTILE_LINK", resourceCulture);
            }
        }
        
        internal static string STARTPAGE_NAGTILE_SUBHEADLINE {
            get {
                return ResourceManager.GetString("STARTPAGE_NAGTILE_SUBHEADLINE", resourceCulture);
            }
        }
        
        internal static string STARTPAGE_TEAMS {
            get {
                return ResourceManager.GetString("STARTPAGE_TEAMS", resourceCulture);
            }
        }
        
        internal static string STARTPAGE_USERROLE {
            get {
                return ResourceManager.GetString("STARTPAGE_USERROLE", resourceCulture);
            }
        }
        
        internal static string STARTPAGE_USERS {
            get {
                return ResourceManager.GetString("STARTPAGE_USERS", resourceCulture);
            }
        }
        
        internal static string STATISTICS_SERIES_TYPE_DESTINATION {
            get {
                return ResourceManager.GetString("STATISTICS_SERIES_TYPE_DESTINATION", resourceCulture);
            }
        }
        
        internal static string STATISTICS_SERIES_TYPE_ESCALATION {
            get {
                return ResourceManager.GetString("STATISTICS_SERIES_TYPE_ESCALATION", resourceCulture);
            }
        }
        
        internal static string STATISTICS_SERIES_TYPE_FILTER_RULE {
            get {
                return ResourceManager.GetString("STATISTICS_SERIES_TYPE_FILTER_RULE", resourceCulture);
            }
        }
        
        internal static string STATISTICS_SERIES_TYPE_FINAL_MSG_DESTINATION {
            get {
                return ResourceManager.GetString("STATISTICS_SERIES_TYPE_FINAL_MSG_DESTINATION", resourceCulture);
            }
        }
        
        internal static string STATISTICS_SERIES_TYPE_FINAL_MSG_STATE {
            get {
                return ResourceManager.GetString("STATISTICS_SERIES_TYPE_FINAL_MSG_STATE", resourceCulture);
            }
        }
        
        internal static string STATISTICS_SERIES_TYPE_FINAL_STATE {
            get {
                return ResourceManager.GetString("STATISTICS_SERIES_TYPE_FINAL_STATE", resourceCulture);
            }
        }
        
        internal static string STATISTICS_SERIES_TYPE_MEDIA {
            get {
                return ResourceManager.GetString("STATISTICS_SERIES_TYPE_MEDIA", resourceCulture);
            }
        }
        
        internal static string STATISTICS_SERIES_TYPE_PRIORITY {
            get {
                return ResourceManager.GetString("STATISTICS_SERIES_TYPE_PRIORITY", resourceCulture);
            }
        }
        
        internal static string STATISTICS_SERIES_TYPE_REPLY_MEDIA {
            get {
                return ResourceManager.GetString("STATISTICS_SERIES_TYPE_REPLY_MEDIA", resourceCulture);
            }
        }
        
        internal static string STATISTICS_SERIES_TYPE_SENDING_MEDIA {
            get {
                return ResourceManager.GetString("STATISTICS_SERIES_TYPE_SENDING_MEDIA", resourceCulture);
            }
        }
        
        internal static string STATISTICS_SERIES_TYPE_SOURCE_SERVICE {
            get {
                return ResourceManager.GetString("STATISTICS_SERIES_TYPE_SOURCE_SERVICE", resourceCulture);
            }
        }
        
        internal static string STATISTICS_SERIES_TYPE_SOURCE_USER {
            get {
                return ResourceManager.GetString("STATISTICS_SERIES_TYPE_SOURCE_USER", resourceCulture);
            }
        }
        
        internal static string STATISTICS_SERIES_TYPE_TEAM {
            get {
                return ResourceManager.GetString("STATISTICS_SERIES_TYPE_TEAM", resourceCulture);
            }
        }
        
        internal static string STATISTICS_TIME_FRAME_FROM {
            get {
                return ResourceManager.GetString("STATISTICS_TIME_FRAME_FROM", resourceCulture);
            }
        }
        
        internal static string STATISTICS_TIME_FRAME_TO {
            get {
                return ResourceManager.GetString("STATISTICS_TIME_FRAME_TO", resourceCulture);
            }
        }
        
        internal static string STATISTICS_TIME_VALUE_TYPE_PATTERN {
            get {
                return ResourceManager.GetString("STATISTICS_TIME_VALUE_TYPE_PATTERN", resourceCulture);
            }
        }
        
        internal static string STATISTICS_TOOLTIP_HIDE_REPORT_TABLE {
            get {
                return ResourceManager.GetString("STATISTICS_TOOLTIP_HIDE_REPORT_TABLE", resourceCulture);
            }
        }
        
        internal static string STATISTICS_TOOLTIP_SHOW_REPORT_TABLE {
            get {
                return ResourceManager.GetString("STATISTICS_TOOLTIP_SHOW_REPORT_TABLE", resourceCulture);
            }
        }
        
        internal static string STATISTICS_VALUE_TYPE_AVERAGE_ACCEPTING_TIME {
            get {
                return ResourceManager.GetString("STATISTICS_VALUE_TYPE_AVERAGE_ACCEPTING_TIME", resourceCulture);
            }
        }
        
        internal static string STATISTICS_VALUE_TYPE_AVERAGE_ESCALATION_STEPS {
            get {
                return ResourceManager.GetString("STATISTICS_VALUE_TYPE_AVERAGE_ESCALATION_STEPS", resourceCulture);
            }
        }
        
        internal static string STATISTICS_VALUE_TYPE_AVERAGE_RESOLVE_TIME {
            get {
                return ResourceManager.GetString("STATISTICS_VALUE_TYPE_AVERAGE_RESOLVE_TIME", resourceCulture);
            }
        }
        
        internal static string STATISTICS_VALUE_TYPE_AVERAGE_RESPONSE_TIME {
            get {
                return ResourceManager.GetString("STATISTICS_VALUE_TYPE_AVERAGE_RESPONSE_TIME", resourceCulture);
            }
        }
        
        internal static string STATISTICS_VALUE_TYPE_AVERAGE_TICKET_OPEN_TIME {
            get {
                return ResourceManager.GetString("STATISTICS_VALUE_TYPE_AVERAGE_TICKET_OPEN_TIME", resourceCulture);
            }
        }
        
        internal static string STATISTICS_VALUE_TYPE_NUMBER_OF_ALERT_MESSAGES {
            get {
                return ResourceManager.GetString("STATISTICS_VALUE_TYPE_NUMBER_OF_ALERT_MESSAGES", resourceCulture);
            }
        }
        
        internal static string STATISTICS_VALUE_TYPE_NUMBER_OF_TICKETS {
            get {
                return ResourceManager.GetString("STATISTICS_VALUE_TYPE_NUMBER_OF_TICKETS", resourceCulture);
            }
        }
        
        internal static string STATISTIC_CHART_TYPE_BAR {
            get {
                return ResourceManager.GetString("STATISTIC_CHART_TYPE_BAR", resourceCulture);
            }
        }
        
        internal static string STATISTIC_CHART_TYPE_LINE {
            get {
                return ResourceManager.GetString("STATISTIC_CHART_TYPE_LINE", resourceCulture);
            }
        }
        
        internal static string STATISTIC_LABEL_FILTER_BY_PATTERN {
            get {
                return ResourceManager.GetString("STATISTIC_LABEL_FILTER_BY_PATTERN", resourceCulture);
            }
        }
        
        internal static string STATISTIC_LABEL_FILTER_CHOOSE_DESTINATION {
            get {
                return ResourceManager.GetString("STATISTIC_LABEL_FILTER_CHOOSE_DESTINATION", resourceCulture);
            }
        }
        
        internal static string STATISTIC_LABEL_FILTER_DESTINATIONS_TO_COMPARE {
            get {
                return ResourceManager.GetString("STATISTIC_LABEL_FILTER_DESTINATIONS_TO_COMPARE", resourceCulture);
            }
        }
        
        internal static string STATISTIC_LABEL_FILTER_ITEM_ALL_DESTINATIONS {
            get {
                return ResourceManager.GetString("STATISTIC_LABEL_FILTER_ITEM_ALL_DESTINATIONS", resourceCulture);
            }
        }
        
        internal static string STATISTIC_LABEL_FILTER_ITEM_ALL_FILTER_RULES {
            get {
                return ResourceManager.GetString("STATISTIC_LABEL_FILTER_ITEM_ALL_FILTER_RULES", resourceCulture);
            }
        }
        
        internal static string STATISTIC_LABEL_FILTER_ITEM_ALL_FINAL_DESTS {
            get {
                return ResourceManager.GetString("STATISTIC_LABEL_FILTER_ITEM_ALL_FINAL_DESTS", resourceCulture);
            }
        }
    }
}

#pragma warning restore 1591
