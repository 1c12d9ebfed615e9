namespace Resources {
    internal partial class StringTable {
        
        internal static string MEDIA_TYPE_FM_ABBR {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_FM_ABBR", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_FM_SHORT {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_FM_SHORT", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_NOT_LOADED_OR_LICENSED {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_NOT_LOADED_OR_LICENSED", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_NOT_USED {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_NOT_USED", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_PUSHIP_CISCO_CISCO {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_PUSHIP_CISCO_CISCO", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_PUSHIP_CISCO_CISCO_ADDRESS {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_PUSHIP_CISCO_CISCO_ADDRESS", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_PUSHIP_CISCO_CISCO_ADDRESS_TOOLTIP {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_PUSHIP_CISCO_CISCO_ADDRESS_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_PUSHIP_CISCO_CISCO_SHORT {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_PUSHIP_CISCO_CISCO_SHORT", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_PUSHIP_CISCO_CISCO_TOOLTIP {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_PUSHIP_CISCO_CISCO_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_PUSHIP_DEVICE_CISCO {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_PUSHIP_DEVICE_CISCO", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_PUSH_DEVICE_ANDROID {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_PUSH_DEVICE_ANDROID", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_PUSH_DEVICE_BB {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_PUSH_DEVICE_BB", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_PUSH_DEVICE_IOS {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_PUSH_DEVICE_IOS", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_PUSH_DEVICE_WP {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_PUSH_DEVICE_WP", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_PUSH_WORK {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_PUSH_WORK", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_PUSH_WORK_ANDROID {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_PUSH_WORK_ANDROID", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_PUSH_WORK_ANDROID_ADDRESS {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_PUSH_WORK_ANDROID_ADDRESS", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_PUSH_WORK_ANDROID_ADDRESS_TOOLTIP {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_PUSH_WORK_ANDROID_ADDRESS_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_PUSH_WORK_ANDROID_SHORT {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_PUSH_WORK_ANDROID_SHORT", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_PUSH_WORK_ANDROID_TOOLTIP {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_PUSH_WORK_ANDROID_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_PUSH_WORK_BB {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_PUSH_WORK_BB", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_PUSH_WORK_BB_ADDRESS {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_PUSH_WORK_BB_ADDRESS", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_PUSH_WORK_BB_ADDRESS_TOOLTIP {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_PUSH_WORK_BB_ADDRESS_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_PUSH_WORK_BB_SHORT {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_PUSH_WORK_BB_SHORT", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_PUSH_WORK_BB_TOOLTIP {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_PUSH_WORK_BB_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_PUSH_WORK_IOS {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_PUSH_WORK_IOS", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_PUSH_WORK_IOS_ADDRESS {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_PUSH_WORK_IOS_ADDRESS", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_PUSH_WORK_IOS_ADDRESS_TOOLTIP {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_PUSH_WORK_IOS_ADDRESS_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_PUSH_WORK_IOS_SHORT {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_PUSH_WORK_IOS_SHORT", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_PUSH_WORK_IOS_TOOLTIP {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_PUSH_WORK_IOS_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_PUSH_WORK_WP {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_PUSH_WORK_WP", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_PUSH_WORK_WP_ADDRESS {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_PUSH_WORK_WP_ADDRESS", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_PUSH_WORK_WP_ADDRESS_TOOLTIP {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_PUSH_WORK_WP_ADDRESS_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_PUSH_WORK_WP_SHORT {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_PUSH_WORK_WP_SHORT", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_PUSH_WORK_WP_TOOLTIP {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_PUSH_WORK_WP_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_VOICE_CALL {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_VOICE_CALL", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_VOICE_CALL_HOME {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_VOICE_CALL_HOME", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_VOICE_CALL_HOME_ADDRESS {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_VOICE_CALL_HOME_ADDRESS", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_VOICE_CALL_HOME_ADDRESS_TOOLTIP {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_VOICE_CALL_HOME_ADDRESS_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_VOICE_CALL_HOME_ROUTE {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_VOICE_CALL_HOME_ROUTE", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_VOICE_CALL_HOME_TOOLTIP {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_VOICE_CALL_HOME_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_VOICE_CALL_MOBILE {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_VOICE_CALL_MOBILE", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_VOICE_CALL_MOBILE_ADDRESS {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_VOICE_CALL_MOBILE_ADDRESS", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_VOICE_CALL_MOBILE_ADDRESS_TOOLTIP {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_VOICE_CALL_MOBILE_ADDRESS_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_VOICE_CALL_MOBILE_ROUTE {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_VOICE_CALL_MOBILE_ROUTE", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_VOICE_CALL_MOBILE_TOOLTIP {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_VOICE_CALL_MOBILE_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_VOICE_CALL_WORK {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_VOICE_CALL_WORK", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_VOICE_CALL_WORK_ADDRESS {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_VOICE_CALL_WORK_ADDRESS", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_VOICE_CALL_WORK_ADDRESS_TOOLTIP {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_VOICE_CALL_WORK_ADDRESS_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_VOICE_CALL_WORK_ROUTE {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_VOICE_CALL_WORK_ROUTE", resourceCulture);
            }
        }
        
        internal static string MEDIA_TYPE_VOICE_CALL_WORK_TOOLTIP {
            get {
                return ResourceManager.GetString("MEDIA_TYPE_VOICE_CALL_WORK_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string MENU_ACCOUNTS {
            get {
                return ResourceManager.GetString("MENU_ACCOUNTS", resourceCulture);
            }
        }
        
        internal static string MENU_ACCOUNTS_MY_ACCOUNT {
            get {
                return ResourceManager.GetString("MENU_ACCOUNTS_MY_ACCOUNT", resourceCulture);
            }
        }
        
        internal static string MENU_ACCOUNTS_MY_SUBSCRIPTIONS {
            get {
                return ResourceManager.GetString("MENU_ACCOUNTS_MY_SUBSCRIPTIONS", resourceCulture);
            }
        }
        
        internal static string MENU_ACCOUNTS_SCHEDULES {
            get {
                return ResourceManager.GetString("MENU_ACCOUNTS_SCHEDULES", resourceCulture);
            }
        }
        
        internal static string MENU_ACCOUNTS_SCHEDULE_TIME_TABLE {
            get {
                return ResourceManager.GetString("MENU_ACCOUNTS_SCHEDULE_TIME_TABLE", resourceCulture);
            }
        }
        
        internal static string MENU_ACCOUNTS_SERVICETEAMS {
            get {
                return ResourceManager.GetString("MENU_ACCOUNTS_SERVICETEAMS", resourceCulture);
            }
        }
        
        internal static string MENU_ACCOUNTS_SUBSCRIPTION_USERS {
            get {
                return ResourceManager.GetString("MENU_ACCOUNTS_SUBSCRIPTION_USERS", resourceCulture);
            }
        }
        
        internal static string MENU_ACCOUNTS_USERS {
            get {
                return ResourceManager.GetString("MENU_ACCOUNTS_USERS", resourceCulture);
            }
        }
        
        internal static string MENU_ACTIONS {
            get {
                return ResourceManager.GetString("MENU_ACTIONS", resourceCulture);
            }
        }
        
        internal static string MENU_ALERT_REPORTS {
            get {
                return ResourceManager.GetString("MENU_ALERT_REPORTS", resourceCulture);
            }
        }
        
        internal static string MENU_ANALYTICS {
            get {
                return ResourceManager.GetString("MENU_ANALYTICS", resourceCulture);
            }
        }
        
        internal static string MENU_ANALYTICS_POSTSHIFTREPORT {
            get {
                return ResourceManager.GetString("MENU_ANALYTICS_POSTSHIFTREPORT", resourceCulture);
            }
        }
        
        internal static string MENU_CALLOUTS {
            get {
                return ResourceManager.GetString("MENU_CALLOUTS", resourceCulture);
            }
        }
        
        internal static string MENU_CALLOUTS_EDIT {
            get {
                return ResourceManager.GetString("MENU_CALLOUTS_EDIT", resourceCulture);
            }
        }
        
        internal static string MENU_CALLOUTS_JOURNAL {
            get {
                return ResourceManager.GetString("MENU_CALLOUTS_JOURNAL", resourceCulture);
            }
        }
        
        internal static string MENU_CALLOUTS_MAIN {
            get {
                return ResourceManager.GetString("MENU_CALLOUTS_MAIN", resourceCulture);
            }
        }
        
        internal static string MENU_CALLOUTS_RAISE {
            get {
                return ResourceManager.GetString("MENU_CALLOUTS_RAISE", resourceCulture);
            }
        }
        
        internal static string MENU_CANCEL {
            get {
                return ResourceManager.GetString("MENU_CANCEL", resourceCulture);
            }
        }
        
        internal static string MENU_CHECK_IN {
            get {
                return ResourceManager.GetString("MENU_CHECK_IN", resourceCulture);
            }
        }
        
        internal static string MENU_CHECK_OUT {
            get {
                return ResourceManager.GetString("MENU_CHECK_OUT", resourceCulture);
            }
        }
        
        internal static string MENU_CLOUD_TEAMS {
            get {
                return ResourceManager.GetString("MENU_CLOUD_TEAMS", resourceCulture);
            }
        }
        
        internal static string MENU_DOWNLOAD_APPS {
            get {
                return ResourceManager.GetString("MENU_DOWNLOAD_APPS", resourceCulture);
            }
        }
        
        internal static string MENU_ERROR_NO_MENU_FOR_LOGGED_IN_USER {
            get {
                return ResourceManager.GetString("MENU_ERROR_NO_MENU_FOR_LOGGED_IN_USER", resourceCulture);
            }
        }
        
        internal static string MENU_EXIT {
            get {
                return ResourceManager.GetString("MENU_EXIT", resourceCulture);
            }
        }
        
        internal static string MENU_FILTER {
            get {
                return ResourceManager.GetString("MENU_FILTER", resourceCulture);
            }
        }
        
        internal static string MENU_FORGOT_PASSWORD {
            get {
                return ResourceManager.GetString("MENU_FORGOT_PASSWORD", resourceCulture);
            }
        }
        
        internal static string MENU_GET_THE_APP {
            get {
                return ResourceManager.GetString("MENU_GET_THE_APP", resourceCulture);
            }
        }
        
        internal static string MENU_HELP {
            get {
                return ResourceManager.GetString("MENU_HELP", resourceCulture);
            }
        }
        
        internal static string MENU_HELP_ABOUT {
            get {
                return ResourceManager.GetString("MENU_HELP_ABOUT", resourceCulture);
            }
        }
        
        internal static string MENU_HELP_FIRSTSTEPS {
            get {
                return ResourceManager.GetString("MENU_HELP_FIRSTSTEPS", resourceCulture);
            }
        }
        
        internal static string MENU_HELP_KB {
            get {
                return ResourceManager.GetString("MENU_HELP_KB", resourceCulture);
            }
        }
        
        internal static string MENU_HELP_TECHBLOG {
            get {
                return ResourceManager.GetString("MENU_HELP_TECHBLOG", resourceCulture);
            }
        }
        
        internal static string MENU_HOME {
            get {
                return ResourceManager.GetString("MENU_HOME", resourceCulture);
            }
        }
        
        internal static string MENU_INSIGHTS {
            get {
                return ResourceManager.GetString("MENU_INSIGHTS", resourceCulture);
            }
        }
        
        internal static string MENU_ITEM_BUTTON_ACKNOWLEDGE {
            get {
                return ResourceManager.GetString("MENU_ITEM_BUTTON_ACKNOWLEDGE", resourceCulture);
            }
        }
        
        internal static string MENU_ITEM_BUTTON_CANCEL {
            get {
                return ResourceManager.GetString("MENU_ITEM_BUTTON_CANCEL", resourceCulture);
            }
        }
        
        internal static string MENU_ITEM_BUTTON_CLOSE {
            get {
                return ResourceManager.GetString("MENU_ITEM_BUTTON_CLOSE", resourceCulture);
            }
        }
        
        internal static string MENU_ITEM_BUTTON_DECLINE {
            get {
                return ResourceManager.GetString("MENU_ITEM_BUTTON_DECLINE", resourceCulture);
            }
        }
        
        internal static string MENU_ITEM_BUTTON_TICKETS_ACCEPT {
            get {
                return ResourceManager.GetString("MENU_ITEM_BUTTON_TICKETS_ACCEPT", resourceCulture);
            }
        }
        
        internal static string MENU_ITEM_BUTTON_TICKETS_CANCEL {
            get {
                return ResourceManager.GetString("MENU_ITEM_BUTTON_TICKETS_CANCEL", resourceCulture);
            }
        }
        
        internal static string MENU_ITEM_BUTTON_TICKETS_CLOSE {
            get {
                return ResourceManager.GetString("MENU_ITEM_BUTTON_TICKETS_CLOSE", resourceCulture);
            }
        }
        
        internal static string MENU_ITEM_BUTTON_TICKETS_DECLINE {
            get {
                return ResourceManager.GetString("MENU_ITEM_BUTTON_TICKETS_DECLINE", resourceCulture);
            }
        }
        
        internal static string MENU_ITEM_BUTTON_TICKETS_REMOVE_FROM_OVERDUE {
            get {
                return ResourceManager.GetString("MENU_ITEM_BUTTON_TICKETS_REMOVE_FROM_OVERDUE", resourceCulture);
            }
        }
        
        internal static string MENU_ITEM_NAME_CSV_EXPORT {
            get {
                return ResourceManager.GetString("MENU_ITEM_NAME_CSV_EXPORT", resourceCulture);
            }
        }
        
        internal static string MENU_ITEM_SELECT_SERVICES {
            get {
                return ResourceManager.GetString("MENU_ITEM_SELECT_SERVICES", resourceCulture);
            }
        }
        
        internal static string MENU_ITEM_SHOW_LESS_DETAILS {
            get {
                return ResourceManager.GetString("MENU_ITEM_SHOW_LESS_DETAILS", resourceCulture);
            }
        }
        
        internal static string MENU_ITEM_SHOW_MORE_DETAILS {
            get {
                return ResourceManager.GetString("MENU_ITEM_SHOW_MORE_DETAILS", resourceCulture);
            }
        }
        
        internal static string MENU_IT_AUTOMATION {
            get {
                return ResourceManager.GetString("MENU_IT_AUTOMATION", resourceCulture);
            }
        }
        
        internal static string MENU_JOURNAL {
            get {
                return ResourceManager.GetString("MENU_JOURNAL", resourceCulture);
            }
        }
        
        internal static string MENU_JOURNAL_ALERTS {
            get {
                return ResourceManager.GetString("MENU_JOURNAL_ALERTS", resourceCulture);
            }
        }
        
        internal static string MENU_JOURNAL_EVENTS {
            get {
                return ResourceManager.GetString("MENU_JOURNAL_EVENTS", resourceCulture);
            }
        }
        
        internal static string MENU_JOURNAL_MESSAGES {
            get {
                return ResourceManager.GetString("MENU_JOURNAL_MESSAGES", resourceCulture);
            }
        }
        
        internal static string MENU_JOURNAL_REMOTE_ACTIONS {
            get {
                return ResourceManager.GetString("MENU_JOURNAL_REMOTE_ACTIONS", resourceCulture);
            }
        }
        
        internal static string MENU_JOURNAL_SYSTEM {
            get {
                return ResourceManager.GetString("MENU_JOURNAL_SYSTEM", resourceCulture);
            }
        }
        
        internal static string MENU_LICENSE {
            get {
                return ResourceManager.GetString("MENU_LICENSE", resourceCulture);
            }
        }
        
        internal static string MENU_LIVE {
            get {
                return ResourceManager.GetString("MENU_LIVE", resourceCulture);
            }
        }
        
        internal static string MENU_LOCK_SESSION {
            get {
                return ResourceManager.GetString("MENU_LOCK_SESSION", resourceCulture);
            }
        }
        
        internal static string MENU_LOGOUT {
            get {
                return ResourceManager.GetString("MENU_LOGOUT", resourceCulture);
            }
        }
        
        internal static string MENU_MAINTENANCE_WINDOWS {
            get {
                return ResourceManager.GetString("MENU_MAINTENANCE_WINDOWS", resourceCulture);
            }
        }
        
        internal static string MENU_MANAGE_ALERT_POLICIES {
            get {
                return ResourceManager.GetString("MENU_MANAGE_ALERT_POLICIES", resourceCulture);
            }
        }
        
        internal static string MENU_MESSAGES {
            get {
                return ResourceManager.GetString("MENU_MESSAGES", resourceCulture);
            }
        }
        
        internal static string MENU_MESSAGES_CREATE {
            get {
                return ResourceManager.GetString("MENU_MESSAGES_CREATE", resourceCulture);
            }
        }
        
        internal static string MENU_MESSAGES_MESSENGER {
            get {
                return ResourceManager.GetString("MENU_MESSAGES_MESSENGER", resourceCulture);
            }
        }
        
        internal static string MENU_MESSAGES_MESSENGER_AND_ALERTS {
            get {
                return ResourceManager.GetString("MENU_MESSAGES_MESSENGER_AND_ALERTS", resourceCulture);
            }
        }
        
        internal static string MENU_MESSAGES_REPORTS {
            get {
                return ResourceManager.GetString("MENU_MESSAGES_REPORTS", resourceCulture);
            }
        }
        
        internal static string MENU_MESSAGE_REPORTS {
            get {
                return ResourceManager.GetString("MENU_MESSAGE_REPORTS", resourceCulture);
            }
        }
        
        internal static string MENU_NEXT {
            get {
                return ResourceManager.GetString("MENU_NEXT", resourceCulture);
            }
        }
        
        internal static string MENU_ON_CALL {
            get {
                return ResourceManager.GetString("MENU_ON_CALL", resourceCulture);
            }
        }
        
        internal static string MENU_ON_CALL_PLANS {
            get {
                return ResourceManager.GetString("MENU_ON_CALL_PLANS", resourceCulture);
            }
        }
        
        internal static string MENU_ON_CALL_TEAM_MAPPINGS {
            get {
                return ResourceManager.GetString("MENU_ON_CALL_TEAM_MAPPINGS", resourceCulture);
            }
        }
        
        internal static string MENU_POSTSHIFT_REPORT {
            get {
                return ResourceManager.GetString("MENU_POSTSHIFT_REPORT", resourceCulture);
            }
        }
        
        internal static string MENU_RAISE_ALERT {
            get {
                return ResourceManager.GetString("MENU_RAISE_ALERT", resourceCulture);
            }
        }
        
        internal static string MENU_REGISTER_SMARTPHONE {
            get {
                return ResourceManager.GetString("MENU_REGISTER_SMARTPHONE", resourceCulture);
            }
        }
        
        internal static string MENU_REGISTER_SMARTPHONE_INSTR {
            get {
                return ResourceManager.GetString("MENU_REGISTER_SMARTPHONE_INSTR", resourceCulture);
            }
        }
        
        internal static string MENU_REMOTE_ACTIONS {
            get {
                return ResourceManager.GetString("MENU_REMOTE_ACTIONS", resourceCulture);
            }
        }
        
        internal static string MENU_REPORTS {
            get {
                return ResourceManager.GetString("MENU_REPORTS", resourceCulture);
            }
        }
        
        internal static string MENU_SECTION_ALERTS_INSIGHTS_AND_REPORTS {
            get {
                return ResourceManager.GetString("MENU_SECTION_ALERTS_INSIGHTS_AND_REPORTS", resourceCulture);
            }
        }
        
        internal static string MENU_SECTION_ALERTS_MESSAGING {
            get {
                return ResourceManager.GetString("MENU_SECTION_ALERTS_MESSAGING", resourceCulture);
            }
        }
        
        internal static string MENU_SECTION_ALERTS_WORKFLOWS_TRACKING {
            get {
                return ResourceManager.GetString("MENU_SECTION_ALERTS_WORKFLOWS_TRACKING", resourceCulture);
            }
        }
        
        internal static string MENU_SECTION_ANALYTICS_ALERTS {
            get {
                return ResourceManager.GetString("MENU_SECTION_ANALYTICS_ALERTS", resourceCulture);
            }
        }
        
        internal static string MENU_SECTION_CALLOUT_MANAGEMENT {
            get {
                return ResourceManager.GetString("MENU_SECTION_CALLOUT_MANAGEMENT", resourceCulture);
            }
        }
        
        internal static string MENU_SECTION_HELP {
            get {
                return ResourceManager.GetString("MENU_SECTION_HELP", resourceCulture);
            }
        }
        
        internal static string MENU_SECTION_HOME_LIVE {
            get {
                return ResourceManager.GetString("MENU_SECTION_HOME_LIVE", resourceCulture);
            }
        }
        
        internal static string MENU_SECTION_HOME_PERSONAL {
            get {
                return ResourceManager.GetString("MENU_SECTION_HOME_PERSONAL", resourceCulture);
            }
        }
        
        internal static string MENU_SECTION_HOME_SYSTEM {
            get {
                return ResourceManager.GetString("MENU_SECTION_HOME_SYSTEM", resourceCulture);
            }
        }
        
        internal static string MENU_SECTION_ONCALL_MANAGEMENT {
            get {
                return ResourceManager.GetString("MENU_SECTION_ONCALL_MANAGEMENT", resourceCulture);
            }
        }
        
        internal static string MENU_SECTION_PEOPLE_IMPORT {
            get {
                return ResourceManager.GetString("MENU_SECTION_PEOPLE_IMPORT", resourceCulture);
            }
        }
        
        internal static string MENU_SECTION_PEOPLE_USER {
            get {
                return ResourceManager.GetString("MENU_SECTION_PEOPLE_USER", resourceCulture);
            }
        }
        
        internal static string MENU_SECTION_PERSONAL_ACCESS {
            get {
                return ResourceManager.GetString("MENU_SECTION_PERSONAL_ACCESS", resourceCulture);
            }
        }
        
        internal static string MENU_SECTION_PERSONAL_SETTINGS {
            get {
                return ResourceManager.GetString("MENU_SECTION_PERSONAL_SETTINGS", resourceCulture);
            }
        }
        
        internal static string MENU_SECTION_RA_IT_AUTOMATION {
            get {
                return ResourceManager.GetString("MENU_SECTION_RA_IT_AUTOMATION", resourceCulture);
            }
        }
        
        internal static string MENU_SECTION_RA_SETUP {
            get {
                return ResourceManager.GetString("MENU_SECTION_RA_SETUP", resourceCulture);
            }
        }
        
        internal static string MENU_SECTION_JALROLIO_INTEGRATION {
            get {
                return ResourceManager.GetString("MENU_SECTION_JALROLIO_INTEGRATION", resourceCulture);
            }
        }
        
        internal static string MENU_SECTION_SYSTEM_CONFIGURATION {
            get {
                return ResourceManager.GetString("MENU_SECTION_SYSTEM_CONFIGURATION", resourceCulture);
            }
        }
        
        internal static string MENU_SECTION_SYSTEM_MANAGEMENT {
            get {
                return ResourceManager.GetString("MENU_SECTION_SYSTEM_MANAGEMENT", resourceCulture);
            }
        }
        
        internal static string MENU_SETUP {
            get {
                return ResourceManager.GetString("MENU_SETUP", resourceCulture);
            }
        }
        
        internal static string MENU_SETUP_3PARTY {
            get {
                return ResourceManager.GetString("MENU_SETUP_3PARTY", resourceCulture);
            }
        }
        
        internal static string MENU_SETUP_DATABASE {
            get {
                return ResourceManager.GetString("MENU_SETUP_DATABASE", resourceCulture);
            }
        }
        
        internal static string MENU_SETUP_GENERAL {
            get {
                return ResourceManager.GetString("MENU_SETUP_GENERAL", resourceCulture);
            }
        }
        
        internal static string MENU_SETUP_GENERAL_ATTVALIDITY {
            get {
                return ResourceManager.GetString("MENU_SETUP_GENERAL_ATTVALIDITY", resourceCulture);
            }
        }
        
        internal static string MENU_SETUP_GENERAL_DATABASE {
            get {
                return ResourceManager.GetString("MENU_SETUP_GENERAL_DATABASE", resourceCulture);
            }
        }
        
        internal static string MENU_SETUP_GENERAL_LANGUAGE {
            get {
                return ResourceManager.GetString("MENU_SETUP_GENERAL_LANGUAGE", resourceCulture);
            }
        }
        
        internal static string MENU_SETUP_MOBILE {
            get {
                return ResourceManager.GetString("MENU_SETUP_MOBILE", resourceCulture);
            }
        }
        
        internal static string MENU_SETUP_MOBILE_ROUTING {
            get {
                return ResourceManager.GetString("MENU_SETUP_MOBILE_ROUTING", resourceCulture);
            }
        }
        
        internal static string MENU_SETUP_REDUNDANCY {
            get {
                return ResourceManager.GetString("MENU_SETUP_REDUNDANCY", resourceCulture);
            }
        }
        
        internal static string MENU_SETUP_SUBSCRIPTION_TAGS {
            get {
                return ResourceManager.GetString("MENU_SETUP_SUBSCRIPTION_TAGS", resourceCulture);
            }
        }
        
        internal static string MENU_SETUP_SYSTEM {
            get {
                return ResourceManager.GetString("MENU_SETUP_SYSTEM", resourceCulture);
            }
        }
        
        internal static string MENU_JALROLIO_KB {
            get {
                return ResourceManager.GetString("MENU_JALROLIO_KB", resourceCulture);
            }
        }
        
        internal static string MENU_JALROLIO_PORTAL {
            get {
                return ResourceManager.GetString("MENU_JALROLIO_PORTAL", resourceCulture);
            }
        }
        
        internal static string MENU_JALROLIO_TEAMS {
            get {
                return ResourceManager.GetString("MENU_JALROLIO_TEAMS", resourceCulture);
            }
        }
    }
}
