namespace Resources
{
    internal partial class StringTable
    {
        internal static string ONCALL_CALENDAR_MONTHS_SHORT_ARRAY {
            get {
                return ResourceManager.GetString("ONCALL_CALENDAR_MONTHS_SHORT_ARRAY", resourceCulture);
            }
        }
        
        internal static string ONCALL_CALENDAR_MONTH_UPPER {
            get {
                return ResourceManager.GetString("ONCALL_CALENDAR_MONTH_UPPER", resourceCulture);
            }
        }
        
        internal static string ONCALL_CALENDAR_WEEK {
            get {
                return ResourceManager.GetString("ONCALL_CALENDAR_WEEK", resourceCulture);
            }
        }
        
        internal static string ONCALL_CALENDAR_YEAR {
            get {
                return ResourceManager.GetString("ONCALL_CALENDAR_YEAR", resourceCulture);
            }
        }
        
        internal static string ONCALL_CALENDAR_YEAR_NEXT {
            get {
                return ResourceManager.GetString("ONCALL_CALENDAR_YEAR_NEXT", resourceCulture);
            }
        }
        
        internal static string ONCALL_CALENDAR_YEAR_PREVIOUS {
            get {
                return ResourceManager.GetString("ONCALL_CALENDAR_YEAR_PREVIOUS", resourceCulture);
            }
        }
        
        internal static string ONCALL_CALENDAR_YEAR_UPPER {
            get {
                return ResourceManager.GetString("ONCALL_CALENDAR_YEAR_UPPER", resourceCulture);
            }
        }
        
        internal static string ONCALL_DETAILS_HEADER_IN_PROGRESS {
            get {
                return ResourceManager.GetString("ONCALL_DETAILS_HEADER_IN_PROGRESS", resourceCulture);
            }
        }
        
        internal static string ONCALL_DETAILS_HEADER_ORIGINAL {
            get {
                return ResourceManager.GetString("ONCALL_DETAILS_HEADER_ORIGINAL", resourceCulture);
            }
        }
        
        internal static string ONCALL_DETAILS_HEADER_RETRY {
            get {
                return ResourceManager.GetString("ONCALL_DETAILS_HEADER_RETRY", resourceCulture);
            }
        }
        
        internal static string ONCALL_DETAILS_HEADER_UPDATE {
            get {
                return ResourceManager.GetString("ONCALL_DETAILS_HEADER_UPDATE", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_OPTIONS_AUTOSNAP {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_OPTIONS_AUTOSNAP", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_OPTIONS_CANCEL {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_OPTIONS_CANCEL", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_OPTIONS_HEADLINE {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_OPTIONS_HEADLINE", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_OPTIONS_MEMBERS_CAN_PLAN_STANDINS {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_OPTIONS_MEMBERS_CAN_PLAN_STANDINS", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_OPTIONS_NOTIFY_ON_GAP {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_OPTIONS_NOTIFY_ON_GAP", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_OPTIONS_NOTIFY_ON_GAP_DAYS {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_OPTIONS_NOTIFY_ON_GAP_DAYS", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_OPTIONS_READONLY_PAST_SHIFTS {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_OPTIONS_READONLY_PAST_SHIFTS", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_OPTIONS_SAVE {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_OPTIONS_SAVE", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_PDF_EXPORTING {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_PDF_EXPORTING", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_STANDIN_CANCEL {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_STANDIN_CANCEL", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_STANDIN_DELETE {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_STANDIN_DELETE", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_STANDIN_DESCRIPTION {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_STANDIN_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_STANDIN_HEADLINE {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_STANDIN_HEADLINE", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_STANDIN_SAVE {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_STANDIN_SAVE", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_STANDIN_TABLE_END {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_STANDIN_TABLE_END", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_STANDIN_TABLE_START {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_STANDIN_TABLE_START", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_STANDIN_TABLE_USER {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_STANDIN_TABLE_USER", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_TIMES_24X7 {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_TIMES_24X7", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_TIMES_BASED_ON_TIMEZONE {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_TIMES_BASED_ON_TIMEZONE", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_TIMES_CANCEL {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_TIMES_CANCEL", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_TIMES_HEADLINE {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_TIMES_HEADLINE", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_TIMES_HOLIDAYS_AS_PLANNED {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_TIMES_HOLIDAYS_AS_PLANNED", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_TIMES_HOLIDAYS_CUSTOM {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_TIMES_HOLIDAYS_CUSTOM", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_TIMES_HOLIDAYS_NO_ONCALL {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_TIMES_HOLIDAYS_NO_ONCALL", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_TIMES_NO_TIMES {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_TIMES_NO_TIMES", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_TIMES_SAVE {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_TIMES_SAVE", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_TIMES_SEPARATOR_EXCEPTION_DAYS {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_TIMES_SEPARATOR_EXCEPTION_DAYS", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_TIMES_SEPARATOR_EXCEPTION_DAYS_INFO {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_TIMES_SEPARATOR_EXCEPTION_DAYS_INFO", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_TIMES_SEPARATOR_HANDOVER {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_TIMES_SEPARATOR_HANDOVER", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_TIMES_SEPARATOR_HANDOVER_INFO {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_TIMES_SEPARATOR_HANDOVER_INFO", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_TIMES_SEPARATOR_HOLIDAYS {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_TIMES_SEPARATOR_HOLIDAYS", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_TIMES_SEPARATOR_HOLIDAYS_INFO {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_TIMES_SEPARATOR_HOLIDAYS_INFO", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_TIMES_SEPARATOR_ONCALL_TIMES {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_TIMES_SEPARATOR_ONCALL_TIMES", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_TIMES_SEPARATOR_ONCALL_TIMES_INFO {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_TIMES_SEPARATOR_ONCALL_TIMES_INFO", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_TIMES_TABLE_END {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_TIMES_TABLE_END", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_TIMES_TABLE_START {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_TIMES_TABLE_START", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_TIMES_TABLE_WEEKDAYS {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_TIMES_TABLE_WEEKDAYS", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_WEBCAL_CLOSE {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_WEBCAL_CLOSE", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_WEBCAL_CONNECT {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_WEBCAL_CONNECT", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_WEBCAL_DOWNLOAD {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_WEBCAL_DOWNLOAD", resourceCulture);
            }
        }
        
        internal static string ONCALL_DIALOG_WEBCAL_HEADLINE {
            get {
                return ResourceManager.GetString("ONCALL_DIALOG_WEBCAL_HEADLINE", resourceCulture);
            }
        }
        
        internal static string ONCALL_EXCEPTIONDAY_COUNT {
            get {
                return ResourceManager.GetString("ONCALL_EXCEPTIONDAY_COUNT", resourceCulture);
            }
        }
        
        internal static string ONCALL_EXCEPTIONDAY_COUNT_ONE {
            get {
                return ResourceManager.GetString("ONCALL_EXCEPTIONDAY_COUNT_ONE", resourceCulture);
            }
        }
        
        internal static string ONCALL_HOLIDAYS_COUNT {
            get {
                return ResourceManager.GetString("ONCALL_HOLIDAYS_COUNT", resourceCulture);
            }
        }
        
        internal static string ONCALL_HOLIDAYS_COUNT_ONE {
            get {
                return ResourceManager.GetString("ONCALL_HOLIDAYS_COUNT_ONE", resourceCulture);
            }
        }
        
        internal static string ONCALL_HOLIDAYS_SUMMARY_MONTH_NONE {
            get {
                return ResourceManager.GetString("ONCALL_HOLIDAYS_SUMMARY_MONTH_NONE", resourceCulture);
            }
        }
        
        internal static string ONCALL_HOLIDAYS_SUMMARY_THIS_MONTH {
            get {
                return ResourceManager.GetString("ONCALL_HOLIDAYS_SUMMARY_THIS_MONTH", resourceCulture);
            }
        }
        
        internal static string ONCALL_HOLIDAYS_SUMMARY_THIS_WEEK {
            get {
                return ResourceManager.GetString("ONCALL_HOLIDAYS_SUMMARY_THIS_WEEK", resourceCulture);
            }
        }
        
        internal static string ONCALL_HOLIDAYS_SUMMARY_WEEK_NONE {
            get {
                return ResourceManager.GetString("ONCALL_HOLIDAYS_SUMMARY_WEEK_NONE", resourceCulture);
            }
        }
        
        internal static string ONCALL_INFO_DATEFORMAT {
            get {
                return ResourceManager.GetString("ONCALL_INFO_DATEFORMAT", resourceCulture);
            }
        }
        
        internal static string ONCALL_INFO_FIRST_GAP_ON {
            get {
                return ResourceManager.GetString("ONCALL_INFO_FIRST_GAP_ON", resourceCulture);
            }
        }
        
        internal static string ONCALL_INFO_HANDOVER_TIME {
            get {
                return ResourceManager.GetString("ONCALL_INFO_HANDOVER_TIME", resourceCulture);
            }
        }
        
        internal static string ONCALL_INFO_HANDOVER_TIME_TOOLTIP_IF_NOT_ZERO {
            get {
                return ResourceManager.GetString("ONCALL_INFO_HANDOVER_TIME_TOOLTIP_IF_NOT_ZERO", resourceCulture);
            }
        }
        
        internal static string ONCALL_INFO_NOT_PLANNED {
            get {
                return ResourceManager.GetString("ONCALL_INFO_NOT_PLANNED", resourceCulture);
            }
        }
        
        internal static string ONCALL_INFO_NO_GAP {
            get {
                return ResourceManager.GetString("ONCALL_INFO_NO_GAP", resourceCulture);
            }
        }
        
        internal static string ONCALL_INFO_NO_MEMBERS {
            get {
                return ResourceManager.GetString("ONCALL_INFO_NO_MEMBERS", resourceCulture);
            }
        }
        
        internal static string ONCALL_INFO_PLANNED_UNTIL {
            get {
                return ResourceManager.GetString("ONCALL_INFO_PLANNED_UNTIL", resourceCulture);
            }
        }
        
        internal static string ONCALL_INFO_TIMES {
            get {
                return ResourceManager.GetString("ONCALL_INFO_TIMES", resourceCulture);
            }
        }
        
        internal static string ONCALL_INFO_TIMES_24X7 {
            get {
                return ResourceManager.GetString("ONCALL_INFO_TIMES_24X7", resourceCulture);
            }
        }
        
        internal static string ONCALL_INFO_TIMES_CUSTOM {
            get {
                return ResourceManager.GetString("ONCALL_INFO_TIMES_CUSTOM", resourceCulture);
            }
        }
        
        internal static string ONCALL_MARK_HOLIDAYS {
            get {
                return ResourceManager.GetString("ONCALL_MARK_HOLIDAYS", resourceCulture);
            }
        }
        
        internal static string ONCALL_OVERVIEW_ALERTS_OFF {
            get {
                return ResourceManager.GetString("ONCALL_OVERVIEW_ALERTS_OFF", resourceCulture);
            }
        }
        
        internal static string ONCALL_OVERVIEW_BACKUP {
            get {
                return ResourceManager.GetString("ONCALL_OVERVIEW_BACKUP", resourceCulture);
            }
        }
        
        internal static string ONCALL_OVERVIEW_BTN_NOW {
            get {
                return ResourceManager.GetString("ONCALL_OVERVIEW_BTN_NOW", resourceCulture);
            }
        }
        
        internal static string ONCALL_OVERVIEW_BUTTON_BACK {
            get {
                return ResourceManager.GetString("ONCALL_OVERVIEW_BUTTON_BACK", resourceCulture);
            }
        }
        
        internal static string ONCALL_OVERVIEW_BUTTON_REFRESH {
            get {
                return ResourceManager.GetString("ONCALL_OVERVIEW_BUTTON_REFRESH", resourceCulture);
            }
        }
        
        internal static string ONCALL_OVERVIEW_CURRENT_DATETIME {
            get {
                return ResourceManager.GetString("ONCALL_OVERVIEW_CURRENT_DATETIME", resourceCulture);
            }
        }
        
        internal static string ONCALL_OVERVIEW_HEADLINE {
            get {
                return ResourceManager.GetString("ONCALL_OVERVIEW_HEADLINE", resourceCulture);
            }
        }
        
        internal static string ONCALL_OVERVIEW_MANAGER {
            get {
                return ResourceManager.GetString("ONCALL_OVERVIEW_MANAGER", resourceCulture);
            }
        }
        
        internal static string ONCALL_OVERVIEW_NOSERVICE {
            get {
                return ResourceManager.GetString("ONCALL_OVERVIEW_NOSERVICE", resourceCulture);
            }
        }
        
        internal static string ONCALL_OVERVIEW_NO_ONCALL {
            get {
                return ResourceManager.GetString("ONCALL_OVERVIEW_NO_ONCALL", resourceCulture);
            }
        }
        
        internal static string ONCALL_OVERVIEW_ONCALL_TIME {
            get {
                return ResourceManager.GetString("ONCALL_OVERVIEW_ONCALL_TIME", resourceCulture);
            }
        }
        
        internal static string ONCALL_OVERVIEW_SEARCH_WATERMARK {
            get {
                return ResourceManager.GetString("ONCALL_OVERVIEW_SEARCH_WATERMARK", resourceCulture);
            }
        }
        
        internal static string ONCALL_OVERVIEW_STANDIN {
            get {
                return ResourceManager.GetString("ONCALL_OVERVIEW_STANDIN", resourceCulture);
            }
        }
        
        internal static string ONCALL_OVERVIEW_TEAM_ADDRESS {
            get {
                return ResourceManager.GetString("ONCALL_OVERVIEW_TEAM_ADDRESS", resourceCulture);
            }
        }
        
        internal static string ONCALL_OVERVIEW_USERNAME_DEFAULT {
            get {
                return ResourceManager.GetString("ONCALL_OVERVIEW_USERNAME_DEFAULT", resourceCulture);
            }
        }
        
        internal static string ONCALL_OVERVIEW_USERNAME_DEFAULT_MGR {
            get {
                return ResourceManager.GetString("ONCALL_OVERVIEW_USERNAME_DEFAULT_MGR", resourceCulture);
            }
        }
        
        internal static string ONCALL_PDF_24H {
            get {
                return ResourceManager.GetString("ONCALL_PDF_24H", resourceCulture);
            }
        }
        
        internal static string ONCALL_PDF_BACKUP {
            get {
                return ResourceManager.GetString("ONCALL_PDF_BACKUP", resourceCulture);
            }
        }
        
        internal static string ONCALL_PDF_CONTACT_EMAIL {
            get {
                return ResourceManager.GetString("ONCALL_PDF_CONTACT_EMAIL", resourceCulture);
            }
        }
        
        internal static string ONCALL_PDF_CONTACT_FAX {
            get {
                return ResourceManager.GetString("ONCALL_PDF_CONTACT_FAX", resourceCulture);
            }
        }
        
        internal static string ONCALL_PDF_CONTACT_IP_PHONE {
            get {
                return ResourceManager.GetString("ONCALL_PDF_CONTACT_IP_PHONE", resourceCulture);
            }
        }
        
        internal static string ONCALL_PDF_CONTACT_PAGER {
            get {
                return ResourceManager.GetString("ONCALL_PDF_CONTACT_PAGER", resourceCulture);
            }
        }
        
        internal static string ONCALL_PDF_CONTACT_PHONE_HOME {
            get {
                return ResourceManager.GetString("ONCALL_PDF_CONTACT_PHONE_HOME", resourceCulture);
            }
        }
        
        internal static string ONCALL_PDF_CONTACT_PHONE_MOBILE {
            get {
                return ResourceManager.GetString("ONCALL_PDF_CONTACT_PHONE_MOBILE", resourceCulture);
            }
        }
        
        internal static string ONCALL_PDF_CONTACT_PHONE_WORK {
            get {
                return ResourceManager.GetString("ONCALL_PDF_CONTACT_PHONE_WORK", resourceCulture);
            }
        }
        
        internal static string ONCALL_PDF_CONTACT_PUSH {
            get {
                return ResourceManager.GetString("ONCALL_PDF_CONTACT_PUSH", resourceCulture);
            }
        }
        
        internal static string ONCALL_PDF_CONTACT_SIP {
            get {
                return ResourceManager.GetString("ONCALL_PDF_CONTACT_SIP", resourceCulture);
            }
        }
        
        internal static string ONCALL_PDF_CONTACT_SMS {
            get {
                return ResourceManager.GetString("ONCALL_PDF_CONTACT_SMS", resourceCulture);
            }
        }
        
        internal static string ONCALL_PDF_DUTIES {
            get {
                return ResourceManager.GetString("ONCALL_PDF_DUTIES", resourceCulture);
            }
        }
        
        internal static string ONCALL_PDF_DUTIES_MONTH {
            get {
                return ResourceManager.GetString("ONCALL_PDF_DUTIES_MONTH", resourceCulture);
            }
        }
        
        internal static string ONCALL_PDF_DUTIES_TOTAL {
            get {
                return ResourceManager.GetString("ONCALL_PDF_DUTIES_TOTAL", resourceCulture);
            }
        }
        
        internal static string ONCALL_PDF_DUTIES_USERS {
            get {
                return ResourceManager.GetString("ONCALL_PDF_DUTIES_USERS", resourceCulture);
            }
        }
        
        internal static string ONCALL_PDF_HANDOVER {
            get {
                return ResourceManager.GetString("ONCALL_PDF_HANDOVER", resourceCulture);
            }
        }
        
        internal static string ONCALL_PDF_HOLIDAY {
            get {
                return ResourceManager.GetString("ONCALL_PDF_HOLIDAY", resourceCulture);
            }
        }
        
        internal static string ONCALL_PDF_NO_ONCALL {
            get {
                return ResourceManager.GetString("ONCALL_PDF_NO_ONCALL", resourceCulture);
            }
        }
        
        internal static string ONCALL_PDF_OCLOCK {
            get {
                return ResourceManager.GetString("ONCALL_PDF_OCLOCK", resourceCulture);
            }
        }
        
        internal static string ONCALL_PDF_PLANNER_SUBTITLE {
            get {
                return ResourceManager.GetString("ONCALL_PDF_PLANNER_SUBTITLE", resourceCulture);
            }
        }
        
        internal static string ONCALL_PDF_PLANNER_TITLE2 {
            get {
                return ResourceManager.GetString("ONCALL_PDF_PLANNER_TITLE2", resourceCulture);
            }
        }
        
        internal static string ONCALL_PDF_PRIMARY {
            get {
                return ResourceManager.GetString("ONCALL_PDF_PRIMARY", resourceCulture);
            }
        }
        
        internal static string ONCALL_PDF_TIMES {
            get {
                return ResourceManager.GetString("ONCALL_PDF_TIMES", resourceCulture);
            }
        }
        
        internal static string ONCALL_PLANNER_EXPORTING {
            get {
                return ResourceManager.GetString("ONCALL_PLANNER_EXPORTING", resourceCulture);
            }
        }
        
        internal static string ONCALL_PLANNING_PERMISSION_ERROR {
            get {
                return ResourceManager.GetString("ONCALL_PLANNING_PERMISSION_ERROR", resourceCulture);
            }
        }
        
        internal static string ONCALL_REPLACE_USER_CONFIRMATION {
            get {
                return ResourceManager.GetString("ONCALL_REPLACE_USER_CONFIRMATION", resourceCulture);
            }
        }
        
        internal static string ONCALL_ROTATION_ADD {
            get {
                return ResourceManager.GetString("ONCALL_ROTATION_ADD", resourceCulture);
            }
        }
        
        internal static string ONCALL_ROTATION_DELETE_BACKUPS {
            get {
                return ResourceManager.GetString("ONCALL_ROTATION_DELETE_BACKUPS", resourceCulture);
            }
        }
        
        internal static string ONCALL_ROTATION_HEADLINE {
            get {
                return ResourceManager.GetString("ONCALL_ROTATION_HEADLINE", resourceCulture);
            }
        }
        
        internal static string ONCALL_ROTATION_ITEM {
            get {
                return ResourceManager.GetString("ONCALL_ROTATION_ITEM", resourceCulture);
            }
        }
        
        internal static string ONCALL_ROTATION_ITEM_DESC {
            get {
                return ResourceManager.GetString("ONCALL_ROTATION_ITEM_DESC", resourceCulture);
            }
        }
        
        internal static string ONCALL_ROTATION_OPTION_BACKUP {
            get {
                return ResourceManager.GetString("ONCALL_ROTATION_OPTION_BACKUP", resourceCulture);
            }
        }
        
        internal static string ONCALL_ROTATION_SEPARATOR_DURATION {
            get {
                return ResourceManager.GetString("ONCALL_ROTATION_SEPARATOR_DURATION", resourceCulture);
            }
        }
        
        internal static string ONCALL_ROTATION_SEPARATOR_DURATION_INFO {
            get {
                return ResourceManager.GetString("ONCALL_ROTATION_SEPARATOR_DURATION_INFO", resourceCulture);
            }
        }
        
        internal static string ONCALL_ROTATION_SEPARATOR_DUTY_LENGTH {
            get {
                return ResourceManager.GetString("ONCALL_ROTATION_SEPARATOR_DUTY_LENGTH", resourceCulture);
            }
        }
        
        internal static string ONCALL_ROTATION_SEPARATOR_DUTY_LENGTH_INFO {
            get {
                return ResourceManager.GetString("ONCALL_ROTATION_SEPARATOR_DUTY_LENGTH_INFO", resourceCulture);
            }
        }
        
        internal static string ONCALL_ROTATION_SEPARATOR_SEQUENCE {
            get {
                return ResourceManager.GetString("ONCALL_ROTATION_SEPARATOR_SEQUENCE", resourceCulture);
            }
        }
        
        internal static string ONCALL_ROTATION_SEPARATOR_SEQUENCE_INFO {
            get {
                return ResourceManager.GetString("ONCALL_ROTATION_SEPARATOR_SEQUENCE_INFO", resourceCulture);
            }
        }
        
        internal static string ONCALL_ROTATION_SHOW_PREVIEW {
            get {
                return ResourceManager.GetString("ONCALL_ROTATION_SHOW_PREVIEW", resourceCulture);
            }
        }
        
        internal static string ONCALL_ROTATION_TABLE_NAME {
            get {
                return ResourceManager.GetString("ONCALL_ROTATION_TABLE_NAME", resourceCulture);
            }
        }
        
        internal static string ONCALL_ROTATION_TABLE_POS {
            get {
                return ResourceManager.GetString("ONCALL_ROTATION_TABLE_POS", resourceCulture);
            }
        }
        
        internal static string ONCALL_TAB_EXCEPTIONDAYS {
            get {
                return ResourceManager.GetString("ONCALL_TAB_EXCEPTIONDAYS", resourceCulture);
            }
        }
        
        internal static string ONCALL_TAB_HOLIDAYS {
            get {
                return ResourceManager.GetString("ONCALL_TAB_HOLIDAYS", resourceCulture);
            }
        }
        
        internal static string ONCALL_TEAM_MAPPING_ADDED {
            get {
                return ResourceManager.GetString("ONCALL_TEAM_MAPPING_ADDED", resourceCulture);
            }
        }
        
        internal static string ONCALL_TEAM_MAPPING_ADDRESS_OR_CODE {
            get {
                return ResourceManager.GetString("ONCALL_TEAM_MAPPING_ADDRESS_OR_CODE", resourceCulture);
            }
        }
        
        internal static string ONCALL_TEAM_MAPPING_ADD_DIALOG_DESCRIPTION {
            get {
                return ResourceManager.GetString("ONCALL_TEAM_MAPPING_ADD_DIALOG_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string ONCALL_TEAM_MAPPING_ADD_DIALOG_HEADLINE {
            get {
                return ResourceManager.GetString("ONCALL_TEAM_MAPPING_ADD_DIALOG_HEADLINE", resourceCulture);
            }
        }
        
        internal static string ONCALL_TEAM_MAPPING_DESCRIPTION {
            get {
                return ResourceManager.GetString("ONCALL_TEAM_MAPPING_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string ONCALL_TEAM_MAPPING_DISPLAY_ADDRESS {
            get {
                return ResourceManager.GetString("ONCALL_TEAM_MAPPING_DISPLAY_ADDRESS", resourceCulture);
            }
        }
        
        internal static string ONCALL_TEAM_MAPPING_EDITED {
            get {
                return ResourceManager.GetString("ONCALL_TEAM_MAPPING_EDITED", resourceCulture);
            }
        }
        
        internal static string ONCALL_TEAM_MAPPING_EDIT_DIALOG_HEADLINE {
            get {
                return ResourceManager.GetString("ONCALL_TEAM_MAPPING_EDIT_DIALOG_HEADLINE", resourceCulture);
            }
        }
        
        internal static string ONCALL_TEAM_MAPPING_HEADLINE {
            get {
                return ResourceManager.GetString("ONCALL_TEAM_MAPPING_HEADLINE", resourceCulture);
            }
        }
        
        internal static string ONCALL_TEAM_MAPPING_NO_MAPPINGS {
            get {
                return ResourceManager.GetString("ONCALL_TEAM_MAPPING_NO_MAPPINGS", resourceCulture);
            }
        }
        
        internal static string ONCALL_TEAM_MAPPING_REMOVED {
            get {
                return ResourceManager.GetString("ONCALL_TEAM_MAPPING_REMOVED", resourceCulture);
            }
        }
        
        internal static string ONCALL_TEAM_MAPPING_TEAM_NAME {
            get {
                return ResourceManager.GetString("ONCALL_TEAM_MAPPING_TEAM_NAME", resourceCulture);
            }
        }
        
        internal static string ONCALL_TEAM_MAPPING_VALIDATION_INVALID_CODE {
            get {
                return ResourceManager.GetString("ONCALL_TEAM_MAPPING_VALIDATION_INVALID_CODE", resourceCulture);
            }
        }
        
        internal static string ONCALL_TEAM_MAPPING_VALIDATION_INVALID_ENTITY {
            get {
                return ResourceManager.GetString("ONCALL_TEAM_MAPPING_VALIDATION_INVALID_ENTITY", resourceCulture);
            }
        }
        
        internal static string ONCALL_TEAM_MAPPING_VALIDATION_MAPPING_EXISTS {
            get {
                return ResourceManager.GetString("ONCALL_TEAM_MAPPING_VALIDATION_MAPPING_EXISTS", resourceCulture);
            }
        }
        
        internal static string ONCALL_TEAM_MAPPING_VALIDATION_NO_ADDRESS {
            get {
                return ResourceManager.GetString("ONCALL_TEAM_MAPPING_VALIDATION_NO_ADDRESS", resourceCulture);
            }
        }
        
        internal static string ONCALL_TEAM_MAPPING_VALIDATION_NO_ENTITY {
            get {
                return ResourceManager.GetString("ONCALL_TEAM_MAPPING_VALIDATION_NO_ENTITY", resourceCulture);
            }
        }
        
        internal static string ONCALL_USER_BUTTON_BACK {
            get {
                return ResourceManager.GetString("ONCALL_USER_BUTTON_BACK", resourceCulture);
            }
        }
    }
}
