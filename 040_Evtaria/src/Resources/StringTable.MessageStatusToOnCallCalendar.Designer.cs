namespace Resources {
    internal partial class StringTable {

        internal static string MESSAGE_STATUS_TRANSMITTED {
            get {
                return ResourceManager.GetString("MESSAGE_STATUS_TRANSMITTED", resourceCulture);
            }
        }

        internal static string MESSAGE_STATUS_UNKNOWN {
            get {
                return ResourceManager.GetString("MESSAGE_STATUS_UNKNOWN", resourceCulture);
            }
        }

        internal static string MESSAGE_TYPE_EMAIL {
            get {
                return ResourceManager.GetString("MESSAGE_TYPE_EMAIL", resourceCulture);
            }
        }

        internal static string MESSAGE_TYPE_FAX {
            get {
                return ResourceManager.GetString("MESSAGE_TYPE_FAX", resourceCulture);
            }
        }

        internal static string MESSAGE_TYPE_IM {
            get {
                return ResourceManager.GetString("MESSAGE_TYPE_IM", resourceCulture);
            }
        }
        
        internal static string MESSAGE_TYPE_IM_SHORT {
            get {
                return ResourceManager.GetString("MESSAGE_TYPE_IM_SHORT", resourceCulture);
            }
        }
        
        internal static string MESSAGE_TYPE_MMS {
            get {
                return ResourceManager.GetString("MESSAGE_TYPE_MMS", resourceCulture);
            }
        }
        
        internal static string MESSAGE_TYPE_OTHER {
            get {
                return ResourceManager.GetString("MESSAGE_TYPE_OTHER", resourceCulture);
            }
        }
        
        internal static string MESSAGE_TYPE_PAGER {
            get {
                return ResourceManager.GetString("MESSAGE_TYPE_PAGER", resourceCulture);
            }
        }

        internal static string MESSAGE_TYPE_PAGER_SHORT {
            get {
                return ResourceManager.GetString("MESSAGE_TYPE_PAGER_SHORT", resourceCulture);
            }
        }
        
        internal static string MESSAGE_TYPE_PUSH {
            get {
                return ResourceManager.GetString("MESSAGE_TYPE_PUSH", resourceCulture);
            }
        }
        
        internal static string MESSAGE_TYPE_PUSHIP_SHORT {
            get {
                return ResourceManager.GetString("MESSAGE_TYPE_PUSHIP_SHORT", resourceCulture);
            }
        }
        
        internal static string MESSAGE_TYPE_PUSH_IP {
            get {
                return ResourceManager.GetString("MESSAGE_TYPE_PUSH_IP", resourceCulture);
            }
        }
        
        internal static string MESSAGE_TYPE_PUSH_SHORT {
            get {
                return ResourceManager.GetString("MESSAGE_TYPE_PUSH_SHORT", resourceCulture);
            }
        }
        
        internal static string MESSAGE_TYPE_SEND_VIA {
            get {
                return ResourceManager.GetString("MESSAGE_TYPE_SEND_VIA", resourceCulture);
            }
        }

        internal static string MESSAGE_TYPE_SIGNL {
            get {
                return ResourceManager.GetString("MESSAGE_TYPE_SIGNL", resourceCulture);
            }
        }

        internal static string MESSAGE_TYPE_SMS {
            get {
                return ResourceManager.GetString("MESSAGE_TYPE_SMS", resourceCulture);
            }
        }
        
        internal static string MESSAGE_TYPE_UNKNOWN {
            get {
                return ResourceManager.GetString("MESSAGE_TYPE_UNKNOWN", resourceCulture);
            }
        }

        internal static string MESSAGE_TYPE_VOICE {
            get {
                return ResourceManager.GetString("MESSAGE_TYPE_VOICE", resourceCulture);
            }
        }

        internal static string MESSAGE_TYPE_WEBPORTAL {
            get {
                return ResourceManager.GetString("MESSAGE_TYPE_WEBPORTAL", resourceCulture);
            }
        }
        
        internal static string MESSENGER_ACTION_CREATE_ALERT {
            get {
                return ResourceManager.GetString("MESSENGER_ACTION_CREATE_ALERT", resourceCulture);
            }
        }

        internal static string MESSENGER_ACTION_CREATE_ALERT_TRACK {
            get {
                return ResourceManager.GetString("MESSENGER_ACTION_CREATE_ALERT_TRACK", resourceCulture);
            }
        }

        internal static string MESSENGER_ACTION_SUBMIT_MESSAGE {
            get {
                return ResourceManager.GetString("MESSENGER_ACTION_SUBMIT_MESSAGE", resourceCulture);
            }
        }

        internal static string MESSENGER_ACTION_SUBMIT_MESSAGE_TRACK {
            get {
                return ResourceManager.GetString("MESSENGER_ACTION_SUBMIT_MESSAGE_TRACK", resourceCulture);
            }
        }

        internal static string MESSENGER_ALERT_SENT {
            get {
                return ResourceManager.GetString("MESSENGER_ALERT_SENT", resourceCulture);
            }
        }

        internal static string MESSENGER_ERROR_DESTINATION {
            get {
                return ResourceManager.GetString("MESSENGER_ERROR_DESTINATION", resourceCulture);
            }
        }

        internal static string MESSENGER_ERROR_MESSAGE_TEXT {
            get {
                return ResourceManager.GetString("MESSENGER_ERROR_MESSAGE_TEXT", resourceCulture);
            }
        }

        internal static string MESSENGER_HEADER_ALERT {
            get {
                return ResourceManager.GetString("MESSENGER_HEADER_ALERT", resourceCulture);
            }
        }

        internal static string MESSENGER_HEADER_MESSAGE {
            get {
                return ResourceManager.GetString("MESSENGER_HEADER_MESSAGE", resourceCulture);
            }
        }

        internal static string MESSENGER_LABEL_SEARCH {
            get {
                return ResourceManager.GetString("MESSENGER_LABEL_SEARCH", resourceCulture);
            }
        }
        
        internal static string MESSENGER_LBL_ATTACHMENT {
            get {
                return ResourceManager.GetString("MESSENGER_LBL_ATTACHMENT", resourceCulture);
            }
        }
        
        internal static string MESSENGER_LBL_DESTINATION {
            get {
                return ResourceManager.GetString("MESSENGER_LBL_DESTINATION", resourceCulture);
            }
        }
        
        internal static string MESSENGER_MESSAGE_SENT {
            get {
                return ResourceManager.GetString("MESSENGER_MESSAGE_SENT", resourceCulture);
            }
        }
        
        internal static string MESSENGER_OPTION_REQUSET_DEL_NOT {
            get {
                return ResourceManager.GetString("MESSENGER_OPTION_REQUSET_DEL_NOT", resourceCulture);
            }
        }
        
        internal static string MESSENGER_OPTION_REQUSET_READ_REPLY {
            get {
                return ResourceManager.GetString("MESSENGER_OPTION_REQUSET_READ_REPLY", resourceCulture);
            }
        }

        internal static string MESSENGER_TAB_ALERT {
            get {
                return ResourceManager.GetString("MESSENGER_TAB_ALERT", resourceCulture);
            }
        }

        internal static string MESSENGER_TAB_MESSAGE {
            get {
                return ResourceManager.GetString("MESSENGER_TAB_MESSAGE", resourceCulture);
            }
        }
        
        internal static string MESSENGER_TITLE_ALERT {
            get {
                return ResourceManager.GetString("MESSENGER_TITLE_ALERT", resourceCulture);
            }
        }

        internal static string MESSENGER_TITLE_MESSAGE {
            get {
                return ResourceManager.GetString("MESSENGER_TITLE_MESSAGE", resourceCulture);
            }
        }

        internal static string MESSENGER_WATERMARK_MESSAGE {
            get {
                return ResourceManager.GetString("MESSENGER_WATERMARK_MESSAGE", resourceCulture);
            }
        }

        internal static string MESSENGER_WATERMARK_SUBJECT {
            get {
                return ResourceManager.GetString("MESSENGER_WATERMARK_SUBJECT", resourceCulture);
            }
        }
        
        internal static string MSTATISTICS_SERIES_TYPE_COSTCENTER {
            get {
                return ResourceManager.GetString("MSTATISTICS_SERIES_TYPE_COSTCENTER", resourceCulture);
            }
        }
        
        internal static string MSTATISTICS_SERIES_TYPE_DEPARTMENT {
            get {
                return ResourceManager.GetString("MSTATISTICS_SERIES_TYPE_DEPARTMENT", resourceCulture);
            }
        }
        
        internal static string MSTATISTICS_SERIES_TYPE_DESTINATION {
            get {
                return ResourceManager.GetString("MSTATISTICS_SERIES_TYPE_DESTINATION", resourceCulture);
            }
        }
        
        internal static string MSTATISTICS_SERIES_TYPE_MSGTEXT {
            get {
                return ResourceManager.GetString("MSTATISTICS_SERIES_TYPE_MSGTEXT", resourceCulture);
            }
        }
        
        internal static string MSTATISTICS_SERIES_TYPE_MSG_STATE {
            get {
                return ResourceManager.GetString("MSTATISTICS_SERIES_TYPE_MSG_STATE", resourceCulture);
            }
        }
        
        internal static string MSTATISTICS_SERIES_TYPE_MSG_TYPE {
            get {
                return ResourceManager.GetString("MSTATISTICS_SERIES_TYPE_MSG_TYPE", resourceCulture);
            }
        }
        
        internal static string MSTATISTICS_SERIES_TYPE_ORIGINATOR {
            get {
                return ResourceManager.GetString("MSTATISTICS_SERIES_TYPE_ORIGINATOR", resourceCulture);
            }
        }
        
        internal static string MSTATISTICS_SERIES_TYPE_SUBJECT {
            get {
                return ResourceManager.GetString("MSTATISTICS_SERIES_TYPE_SUBJECT", resourceCulture);
            }
        }
        
        internal static string MSTATISTICS_SERIES_TYPE_TOTAL {
            get {
                return ResourceManager.GetString("MSTATISTICS_SERIES_TYPE_TOTAL", resourceCulture);
            }
        }

        internal static string MSTATISTICS_SERIES_TYPE_USER {
            get {
                return ResourceManager.GetString("MSTATISTICS_SERIES_TYPE_USER", resourceCulture);
            }
        }
        
        internal static string MSTATISTICS_VALUE_TYPE_INBOUND_MESSAGES {
            get {
                return ResourceManager.GetString("MSTATISTICS_VALUE_TYPE_INBOUND_MESSAGES", resourceCulture);
            }
        }
        
        internal static string MSTATISTICS_VALUE_TYPE_OUTBOUND_MESSAGES {
            get {
                return ResourceManager.GetString("MSTATISTICS_VALUE_TYPE_OUTBOUND_MESSAGES", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_BCASE_ALL_INBOUND_MESSAGES {
            get {
                return ResourceManager.GetString("MSTATISTIC_BCASE_ALL_INBOUND_MESSAGES", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_BCASE_ALL_OUTBOUND_MESSAGES {
            get {
                return ResourceManager.GetString("MSTATISTIC_BCASE_ALL_OUTBOUND_MESSAGES", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_BCASE_MESSAGES_PER_COSTCENTER {
            get {
                return ResourceManager.GetString("MSTATISTIC_BCASE_MESSAGES_PER_COSTCENTER", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_BCASE_MESSAGES_PER_DEPARTMENT {
            get {
                return ResourceManager.GetString("MSTATISTIC_BCASE_MESSAGES_PER_DEPARTMENT", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_BCASE_MESSAGES_PER_USER {
            get {
                return ResourceManager.GetString("MSTATISTIC_BCASE_MESSAGES_PER_USER", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_LABEL_FILTER_COSTCENTERS_TO_COMPARE {
            get {
                return ResourceManager.GetString("MSTATISTIC_LABEL_FILTER_COSTCENTERS_TO_COMPARE", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_LABEL_FILTER_DEPARTMENTS_TO_COMPARE {
            get {
                return ResourceManager.GetString("MSTATISTIC_LABEL_FILTER_DEPARTMENTS_TO_COMPARE", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_LABEL_FILTER_ITEM_ALL_COSTCENTERS {
            get {
                return ResourceManager.GetString("MSTATISTIC_LABEL_FILTER_ITEM_ALL_COSTCENTERS", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_LABEL_FILTER_ITEM_ALL_DEPARTMENTS {
            get {
                return ResourceManager.GetString("MSTATISTIC_LABEL_FILTER_ITEM_ALL_DEPARTMENTS", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_LABEL_FILTER_ITEM_ALL_MEDIAS {
            get {
                return ResourceManager.GetString("MSTATISTIC_LABEL_FILTER_ITEM_ALL_MEDIAS", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_LABEL_FILTER_ITEM_ALL_MSG_STATES {
            get {
                return ResourceManager.GetString("MSTATISTIC_LABEL_FILTER_ITEM_ALL_MSG_STATES", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_LABEL_FILTER_ITEM_ALL_USERS {
            get {
                return ResourceManager.GetString("MSTATISTIC_LABEL_FILTER_ITEM_ALL_USERS", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_LABEL_FILTER_ITEM_UNKNOWN_COSTCENTER {
            get {
                return ResourceManager.GetString("MSTATISTIC_LABEL_FILTER_ITEM_UNKNOWN_COSTCENTER", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_LABEL_FILTER_ITEM_UNKNOWN_DEPARTMENT {
            get {
                return ResourceManager.GetString("MSTATISTIC_LABEL_FILTER_ITEM_UNKNOWN_DEPARTMENT", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_LABEL_FILTER_ITEM_UNKNOWN_USER {
            get {
                return ResourceManager.GetString("MSTATISTIC_LABEL_FILTER_ITEM_UNKNOWN_USER", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_LABEL_FILTER_REPORT_COSTCENTERS_TO_COMPARE {
            get {
                return ResourceManager.GetString("MSTATISTIC_LABEL_FILTER_REPORT_COSTCENTERS_TO_COMPARE", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_LABEL_FILTER_REPORT_DEPARTMENTS_TO_COMPARE {
            get {
                return ResourceManager.GetString("MSTATISTIC_LABEL_FILTER_REPORT_DEPARTMENTS_TO_COMPARE", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_LABEL_FILTER_REPORT_SELECT_MESSAGE_STATES {
            get {
                return ResourceManager.GetString("MSTATISTIC_LABEL_FILTER_REPORT_SELECT_MESSAGE_STATES", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_LABEL_FILTER_REPORT_USERS_TO_COMPARE {
            get {
                return ResourceManager.GetString("MSTATISTIC_LABEL_FILTER_REPORT_USERS_TO_COMPARE", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_LABEL_FILTER_SELECT_MESSAGE_STATES {
            get {
                return ResourceManager.GetString("MSTATISTIC_LABEL_FILTER_SELECT_MESSAGE_STATES", resourceCulture);
            }
        }

        internal static string MSTATISTIC_LABEL_FILTER_USERS_TO_COMPARE {
            get {
                return ResourceManager.GetString("MSTATISTIC_LABEL_FILTER_USERS_TO_COMPARE", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_MENU_ITEM_ANALYSIS {
            get {
                return ResourceManager.GetString("MSTATISTIC_MENU_ITEM_ANALYSIS", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_MENU_ITEM_BUSINESS_CASE {
            get {
                return ResourceManager.GetString("MSTATISTIC_MENU_ITEM_BUSINESS_CASE", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_REPORT_TABLEHEADER_NUMBER {
            get {
                return ResourceManager.GetString("MSTATISTIC_REPORT_TABLEHEADER_NUMBER", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_REPORT_TABLEHEADER_PERCENTAGE {
            get {
                return ResourceManager.GetString("MSTATISTIC_REPORT_TABLEHEADER_PERCENTAGE", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_REPORT_TABLEHEADER_TIME_FRAME {
            get {
                return ResourceManager.GetString("MSTATISTIC_REPORT_TABLEHEADER_TIME_FRAME", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_REPORT_TABLEHEADER_TOTAL {
            get {
                return ResourceManager.GetString("MSTATISTIC_REPORT_TABLEHEADER_TOTAL", resourceCulture);
            }
        }

        internal static string MSTATISTIC_REPORT_TABLEROW_TOTAL {
            get {
                return ResourceManager.GetString("MSTATISTIC_REPORT_TABLEROW_TOTAL", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_REPORT_TITLE {
            get {
                return ResourceManager.GetString("MSTATISTIC_REPORT_TITLE", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_SERIES_ALL_COSTCENTERS {
            get {
                return ResourceManager.GetString("MSTATISTIC_SERIES_ALL_COSTCENTERS", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_SERIES_ALL_DEPARTMENTS {
            get {
                return ResourceManager.GetString("MSTATISTIC_SERIES_ALL_DEPARTMENTS", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_SERIES_ALL_INBOUND_MESSAGES {
            get {
                return ResourceManager.GetString("MSTATISTIC_SERIES_ALL_INBOUND_MESSAGES", resourceCulture);
            }
        }

        internal static string MSTATISTIC_SERIES_ALL_OUTBOUND_MESSAGES {
            get {
                return ResourceManager.GetString("MSTATISTIC_SERIES_ALL_OUTBOUND_MESSAGES", resourceCulture);
            }
        }

        internal static string MSTATISTIC_SERIES_ALL_UNKNOWN_COSTCENTERS {
            get {
                return ResourceManager.GetString("MSTATISTIC_SERIES_ALL_UNKNOWN_COSTCENTERS", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_SERIES_ALL_UNKNOWN_DEPARTMENTS {
            get {
                return ResourceManager.GetString("MSTATISTIC_SERIES_ALL_UNKNOWN_DEPARTMENTS", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_SERIES_ALL_UNKNOWN_USERS {
            get {
                return ResourceManager.GetString("MSTATISTIC_SERIES_ALL_UNKNOWN_USERS", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_SERIES_ALL_UNSELECTED_COSTCENTERS {
            get {
                return ResourceManager.GetString("MSTATISTIC_SERIES_ALL_UNSELECTED_COSTCENTERS", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_SERIES_ALL_UNSELECTED_DEPARTMENTS {
            get {
                return ResourceManager.GetString("MSTATISTIC_SERIES_ALL_UNSELECTED_DEPARTMENTS", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_SERIES_ALL_UNSELECTED_USERS {
            get {
                return ResourceManager.GetString("MSTATISTIC_SERIES_ALL_UNSELECTED_USERS", resourceCulture);
            }
        }

        internal static string MSTATISTIC_SERIES_ALL_USERS {
            get {
                return ResourceManager.GetString("MSTATISTIC_SERIES_ALL_USERS", resourceCulture);
            }
        }

        internal static string MSTATISTIC_TOOLTIP_PATTERN_INBOUND_MESSAGES_TOTAL {
            get {
                return ResourceManager.GetString("MSTATISTIC_TOOLTIP_PATTERN_INBOUND_MESSAGES_TOTAL", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_COSTCENTER {
            get {
                return ResourceManager.GetString("MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_COSTCENTER", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_COSTCENTER_TOTAL {
            get {
                return ResourceManager.GetString("MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_COSTCENTER_TOTAL", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_COSTCENTER_UNKNOWN {
            get {
                return ResourceManager.GetString("MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_COSTCENTER_UNKNOWN", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_COSTCENTER_UNSELECTED {
            get {
                return ResourceManager.GetString("MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_COSTCENTER_UNSELECTED", resourceCulture);
            }
        }

        internal static string MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_DEPARTMENT {
            get {
                return ResourceManager.GetString("MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_DEPARTMENT", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_DEPARTMENT_TOTAL {
            get {
                return ResourceManager.GetString("MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_DEPARTMENT_TOTAL", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_DEPARTMENT_UNKNOWN {
            get {
                return ResourceManager.GetString("MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_DEPARTMENT_UNKNOWN", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_DEPARTMENT_UNSELECTED {
            get {
                return ResourceManager.GetString("MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_DEPARTMENT_UNSELECTED", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_USER {
            get {
                return ResourceManager.GetString("MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_USER", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_USER_TOTAL {
            get {
                return ResourceManager.GetString("MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_USER_TOTAL", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_USER_UNKNOWN {
            get {
                return ResourceManager.GetString("MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_USER_UNKNOWN", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_USER_UNSELECTED {
            get {
                return ResourceManager.GetString("MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_USER_UNSELECTED", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_TOOLTIP_PATTERN_OUTBOUND_MESSAGES_PER_STATE {
            get {
                return ResourceManager.GetString("MSTATISTIC_TOOLTIP_PATTERN_OUTBOUND_MESSAGES_PER_STATE", resourceCulture);
            }
        }
        
        internal static string MSTATISTIC_TOOLTIP_PATTERN_OUTBOUND_MESSAGES_PER_STATE_TOTAL {
            get {
                return ResourceManager.GetString("MSTATISTIC_TOOLTIP_PATTERN_OUTBOUND_MESSAGES_PER_STATE_TOTAL", resourceCulture);
            }
        }
        
        internal static string MYDUTIES_ALLTEAMS {
            get {
                return ResourceManager.GetString("MYDUTIES_ALLTEAMS", resourceCulture);
            }
        }
        
        internal static string MYDUTIES_NO_TEAMS_AVAILABLE {
            get {
                return ResourceManager.GetString("MYDUTIES_NO_TEAMS_AVAILABLE", resourceCulture);
            }
        }

        internal static string MYDUTIES_ONLYMINE {
            get {
                return ResourceManager.GetString("MYDUTIES_ONLYMINE", resourceCulture);
            }
        }

        internal static string MYDUTIES_TITLE {
            get {
                return ResourceManager.GetString("MYDUTIES_TITLE", resourceCulture);
            }
        }

        internal static string NO {
            get {
                return ResourceManager.GetString("NO", resourceCulture);
            }
        }
        
        internal static string NOTIFICATION_PRIORITY_HIGH {
            get {
                return ResourceManager.GetString("NOTIFICATION_PRIORITY_HIGH", resourceCulture);
            }
        }
        
        internal static string NOTIFICATION_PRIORITY_LOW {
            get {
                return ResourceManager.GetString("NOTIFICATION_PRIORITY_LOW", resourceCulture);
            }
        }
        
        internal static string NOTIFICATION_PRIORITY_NORMAL {
            get {
                return ResourceManager.GetString("NOTIFICATION_PRIORITY_NORMAL", resourceCulture);
            }
        }

        internal static string NOT_AVAILABLE {
            get {
                return ResourceManager.GetString("NOT_AVAILABLE", resourceCulture);
            }
        }

        internal static string NOT_PROFILE_DEFAULT {
            get {
                return ResourceManager.GetString("NOT_PROFILE_DEFAULT", resourceCulture);
            }
        }
        
        internal static string NO_TENANT {
            get {
                return ResourceManager.GetString("NO_TENANT", resourceCulture);
            }
        }

        internal static string OBJECT_ACTIVE {
            get {
                return ResourceManager.GetString("OBJECT_ACTIVE", resourceCulture);
            }
        }

        internal static string OBJECT_NOT_ACTIVE {
            get {
                return ResourceManager.GetString("OBJECT_NOT_ACTIVE", resourceCulture);
            }
        }
        
        internal static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }
        
        internal static string OK_DATA_DELETED_SUBSCRIPTION_TAGS {
            get {
                return ResourceManager.GetString("OK_DATA_DELETED_SUBSCRIPTION_TAGS", resourceCulture);
            }
        }

        internal static string OMSSETTINGS_PREPARE_OMS_ACCOUNT {
            get {
                return ResourceManager.GetString("OMSSETTINGS_PREPARE_OMS_ACCOUNT", resourceCulture);
            }
        }
        
        internal static string OMSSETTINGS_PREPARE_OMS_ACCOUNT_ALERTTEXT {
            get {
                return ResourceManager.GetString("OMSSETTINGS_PREPARE_OMS_ACCOUNT_ALERTTEXT", resourceCulture);
            }
        }

        internal static string OMSSETTINGS_SETUP_OMS_ACCOUNT {
            get {
                return ResourceManager.GetString("OMSSETTINGS_SETUP_OMS_ACCOUNT", resourceCulture);
            }
        }
        
        internal static string ONCALL_ACTION_PANEL_DELETE {
            get {
                return ResourceManager.GetString("ONCALL_ACTION_PANEL_DELETE", resourceCulture);
            }
        }

        internal static string ONCALL_ACTION_PANEL_EDIT_ROTATION {
            get {
                return ResourceManager.GetString("ONCALL_ACTION_PANEL_EDIT_ROTATION", resourceCulture);
            }
        }

        internal static string ONCALL_ACTION_PANEL_FILL_GAP {
            get {
                return ResourceManager.GetString("ONCALL_ACTION_PANEL_FILL_GAP", resourceCulture);
            }
        }

        internal static string ONCALL_BUTTON_BACK {
            get {
                return ResourceManager.GetString("ONCALL_BUTTON_BACK", resourceCulture);
            }
        }

        internal static string ONCALL_BUTTON_HOLIDAYS {
            get {
                return ResourceManager.GetString("ONCALL_BUTTON_HOLIDAYS", resourceCulture);
            }
        }

        internal static string ONCALL_BUTTON_OPTIONS {
            get {
                return ResourceManager.GetString("ONCALL_BUTTON_OPTIONS", resourceCulture);
            }
        }

        internal static string ONCALL_BUTTON_PDF_EXPORT {
            get {
                return ResourceManager.GetString("ONCALL_BUTTON_PDF_EXPORT", resourceCulture);
            }
        }

        internal static string ONCALL_BUTTON_TIMES {
            get {
                return ResourceManager.GetString("ONCALL_BUTTON_TIMES", resourceCulture);
            }
        }

        internal static string ONCALL_CALENDAR_CONFIRM_OVERWRITE {
            get {
                return ResourceManager.GetString("ONCALL_CALENDAR_CONFIRM_OVERWRITE", resourceCulture);
            }
        }

        internal static string ONCALL_CALENDAR_DAYS_ARRAY {
            get {
                return ResourceManager.GetString("ONCALL_CALENDAR_DAYS_ARRAY", resourceCulture);
            }
        }

        internal static string ONCALL_CALENDAR_DAYS_SHORT_ARRAY {
            get {
                return ResourceManager.GetString("ONCALL_CALENDAR_DAYS_SHORT_ARRAY", resourceCulture);
            }
        }

        internal static string ONCALL_CALENDAR_FIRSTDAY_INDEX {
            get {
                return ResourceManager.GetString("ONCALL_CALENDAR_FIRSTDAY_INDEX", resourceCulture);
            }
        }

        internal static string ONCALL_CALENDAR_LAYER_BACKUP {
            get {
                return ResourceManager.GetString("ONCALL_CALENDAR_LAYER_BACKUP", resourceCulture);
            }
        }

        internal static string ONCALL_CALENDAR_LAYER_PRIMARY {
            get {
                return ResourceManager.GetString("ONCALL_CALENDAR_LAYER_PRIMARY", resourceCulture);
            }
        }

        internal static string ONCALL_CALENDAR_LAYER_STAND_IN {
            get {
                return ResourceManager.GetString("ONCALL_CALENDAR_LAYER_STAND_IN", resourceCulture);
            }
        }

        internal static string ONCALL_CALENDAR_LOADING_DATA {
            get {
                return ResourceManager.GetString("ONCALL_CALENDAR_LOADING_DATA", resourceCulture);
            }
        }

        internal static string ONCALL_CALENDAR_MONTH {
            get {
                return ResourceManager.GetString("ONCALL_CALENDAR_MONTH", resourceCulture);
            }
        }

        internal static string ONCALL_CALENDAR_MONTHS_ARRAY {
            get {
                return ResourceManager.GetString("ONCALL_CALENDAR_MONTHS_ARRAY", resourceCulture);
            }
        }
    }
}
