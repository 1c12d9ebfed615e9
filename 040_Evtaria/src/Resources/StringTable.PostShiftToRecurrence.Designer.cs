namespace Resources {
    internal partial class StringTable {

        internal static string POSTSHIFT_SECTION_SUBSCRIBERS {
            get {
                return ResourceManager.GetString("POSTSHIFT_SECTION_SUBSCRIBERS", resourceCulture);
            }
        }
        
        internal static string POSTSHIFT_SETTINGS_INTERVAL {
            get {
                return ResourceManager.GetString("POSTSHIFT_SETTINGS_INTERVAL", resourceCulture);
            }
        }
        
        internal static string POSTSHIFT_SETTINGS_INTERVAL_12H {
            get {
                return ResourceManager.GetString("POSTSHIFT_SETTINGS_INTERVAL_12H", resourceCulture);
            }
        }
        
        internal static string POSTSHIFT_SETTINGS_INTERVAL_24H {
            get {
                return ResourceManager.GetString("POSTSHIFT_SETTINGS_INTERVAL_24H", resourceCulture);
            }
        }
        
        internal static string POSTSHIFT_SETTINGS_INTERVAL_6H {
            get {
                return ResourceManager.GetString("POSTSHIFT_SETTINGS_INTERVAL_6H", resourceCulture);
            }
        }
        
        internal static string POSTSHIFT_SETTINGS_INTERVAL_8H {
            get {
                return ResourceManager.GetString("POSTSHIFT_SETTINGS_INTERVAL_8H", resourceCulture);
            }
        }
        
        internal static string POSTSHIFT_SETTINGS_START {
            get {
                return ResourceManager.GetString("POSTSHIFT_SETTINGS_START", resourceCulture);
            }
        }
        
        internal static string POSTSHIFT_SUBSCRIBERS_MAIL {
            get {
                return ResourceManager.GetString("POSTSHIFT_SUBSCRIBERS_MAIL", resourceCulture);
            }
        }
        
        internal static string POSTSHIFT_SUBSCRIBERS_NAME {
            get {
                return ResourceManager.GetString("POSTSHIFT_SUBSCRIBERS_NAME", resourceCulture);
            }
        }
        
        internal static string POSTSHIFT_SUBSCRIBERS_NONE {
            get {
                return ResourceManager.GetString("POSTSHIFT_SUBSCRIBERS_NONE", resourceCulture);
            }
        }
        
        internal static string POSTSHIFT_SUBSCRIBE_SUCCESS {
            get {
                return ResourceManager.GetString("POSTSHIFT_SUBSCRIBE_SUCCESS", resourceCulture);
            }
        }
        
        internal static string POSTSHIFT_UNSUBSCRIBE_SUCCESS {
            get {
                return ResourceManager.GetString("POSTSHIFT_UNSUBSCRIBE_SUCCESS", resourceCulture);
            }
        }
        
        internal static string POSTSHIFT_UPDATE_ERROR {
            get {
                return ResourceManager.GetString("POSTSHIFT_UPDATE_ERROR", resourceCulture);
            }
        }
        
        internal static string POSTSHIFT_UPDATE_SUCCESS {
            get {
                return ResourceManager.GetString("POSTSHIFT_UPDATE_SUCCESS", resourceCulture);
            }
        }
        
        internal static string PRESENCE_AWAY {
            get {
                return ResourceManager.GetString("PRESENCE_AWAY", resourceCulture);
            }
        }
        
        internal static string PRESENCE_BUSY {
            get {
                return ResourceManager.GetString("PRESENCE_BUSY", resourceCulture);
            }
        }
        
        internal static string PRESENCE_OFFLINE {
            get {
                return ResourceManager.GetString("PRESENCE_OFFLINE", resourceCulture);
            }
        }
        
        internal static string PRESENCE_ONLINE {
            get {
                return ResourceManager.GetString("PRESENCE_ONLINE", resourceCulture);
            }
        }
        
        internal static string PRESENCE_ONTHEPHONE {
            get {
                return ResourceManager.GetString("PRESENCE_ONTHEPHONE", resourceCulture);
            }
        }

        internal static string PRESENCE_STATE_INFO {
            get {
                return ResourceManager.GetString("PRESENCE_STATE_INFO", resourceCulture);
            }
        }
        
        internal static string PRESENCE_UNKNOWN {
            get {
                return ResourceManager.GetString("PRESENCE_UNKNOWN", resourceCulture);
            }
        }
        
        internal static string PRODUCT_CLAIM {
            get {
                return ResourceManager.GetString("PRODUCT_CLAIM", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_ACTION_BUY {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_ACTION_BUY", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_ACTION_BUY_DESCRIPTION {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_ACTION_BUY_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_ACTION_CANCEL {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_ACTION_CANCEL", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_ACTION_DEPLOY {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_ACTION_DEPLOY", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_ACTION_GENERATE {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_ACTION_GENERATE", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_ACTION_GENERATE_DESCRIPTION {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_ACTION_GENERATE_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_ACTION_GENERATE_HARDWAREID_DESCRIPTION {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_ACTION_GENERATE_HARDWAREID_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_ACTION_SENDMAIL_DESCRIPTION {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_ACTION_SENDMAIL_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_ACTION_UPGRADE {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_ACTION_UPGRADE", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_ACTION_UPGRADE_DESCRIPTION {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_ACTION_UPGRADE_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_ACTION_UPLOAD {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_ACTION_UPLOAD", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_ACTION_UPLOAD_DESCRIPTION {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_ACTION_UPLOAD_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_BROWSE_BUTTON_TEXT {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_BROWSE_BUTTON_TEXT", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_BUY_ONLINE {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_BUY_ONLINE", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_CONTACT {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_CONTACT", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_EMAIL_BODY_LICENSE_EXPIRED {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_EMAIL_BODY_LICENSE_EXPIRED", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_EMAIL_BODY_NO_LICENSE {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_EMAIL_BODY_NO_LICENSE", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_EMAIL_BODY_OK_LIMITED {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_EMAIL_BODY_OK_LIMITED", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_EMAIL_BODY_OK_UNLIMITED {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_EMAIL_BODY_OK_UNLIMITED", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_EMAIL_BODY_WRONG_HARDWARE {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_EMAIL_BODY_WRONG_HARDWARE", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_EMAIL_BODY_WRONG_VERSION {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_EMAIL_BODY_WRONG_VERSION", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_EMAIL_SUBJECT_LICENSE_EXPIRED {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_EMAIL_SUBJECT_LICENSE_EXPIRED", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_EMAIL_SUBJECT_NO_LICENSE {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_EMAIL_SUBJECT_NO_LICENSE", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_EMAIL_SUBJECT_OK_LIMITED {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_EMAIL_SUBJECT_OK_LIMITED", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_EMAIL_SUBJECT_OK_UNLIMITED {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_EMAIL_SUBJECT_OK_UNLIMITED", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_EMAIL_SUBJECT_WRONG_HARDWARE {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_EMAIL_SUBJECT_WRONG_HARDWARE", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_EMAIL_SUBJECT_WRONG_VERSION {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_EMAIL_SUBJECT_WRONG_VERSION", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_ERROR_DOWNLOAD_HARDWARE_ID {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_ERROR_DOWNLOAD_HARDWARE_ID", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_ERROR_FOR_AWS_ONLY {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_ERROR_FOR_AWS_ONLY", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_ERROR_FOR_AZURE_ONLY {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_ERROR_FOR_AZURE_ONLY", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_ERROR_LICENSE_EXPIRED {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_ERROR_LICENSE_EXPIRED", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_ERROR_NOT_FOR_AWS {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_ERROR_NOT_FOR_AWS", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_ERROR_NOT_FOR_AZURE {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_ERROR_NOT_FOR_AZURE", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_ERROR_NO_INFORMATION {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_ERROR_NO_INFORMATION", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_ERROR_NO_LICENSE {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_ERROR_NO_LICENSE", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_ERROR_WRONG_HARDWARE {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_ERROR_WRONG_HARDWARE", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_ERROR_WRONG_PRODUCT {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_ERROR_WRONG_PRODUCT", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_FILE_UPLOAD {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_FILE_UPLOAD", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_HARDWARE_ID {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_HARDWARE_ID", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_INVALID {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_INVALID", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_INVALID_FILE {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_INVALID_FILE", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_NOT_LICENSED {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_NOT_LICENSED", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_REQUIRED {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_REQUIRED", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_SEND_EMAIL {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_SEND_EMAIL", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_STATUS_ADDONS {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_STATUS_ADDONS", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_STATUS_EXPIRES_DAY {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_STATUS_EXPIRES_DAY", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_STATUS_EXPIRES_DAYS {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_STATUS_EXPIRES_DAYS", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_STATUS_EXPIRES_IN {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_STATUS_EXPIRES_IN", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_STATUS_EXPIRES_TODAY {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_STATUS_EXPIRES_TODAY", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_STATUS_REMAINING_CALS {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_STATUS_REMAINING_CALS", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_STATUS_REMAINING_SUB_CALS {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_STATUS_REMAINING_SUB_CALS", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_STATUS_SUB_CALS_NOT_SUBSCRIBED {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_STATUS_SUB_CALS_NOT_SUBSCRIBED", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_STATUS_VALID_UNTIL {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_STATUS_VALID_UNTIL", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_SUB_USER_NOT_LICENSED {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_SUB_USER_NOT_LICENSED", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_TEXT_NON_ADMIN {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_TEXT_NON_ADMIN", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_UPLOAD_REDIRECT {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_UPLOAD_REDIRECT", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_UPLOAD_TEXT {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_UPLOAD_TEXT", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_UPLOAD_TIMEOUT {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_UPLOAD_TIMEOUT", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_UPLOAD_VALIDATE {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_UPLOAD_VALIDATE", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_URL_WATERMARK {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_URL_WATERMARK", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_VALUE_REMAINING_CALS {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_VALUE_REMAINING_CALS", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_ZIP_ERROR {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_ZIP_ERROR", resourceCulture);
            }
        }
        
        internal static string PRODUCT_LICENSE_ZIP_NOLIC_FILE {
            get {
                return ResourceManager.GetString("PRODUCT_LICENSE_ZIP_NOLIC_FILE", resourceCulture);
            }
        }
        
        internal static string PROFILES_WARN_ROLE_CHANGE {
            get {
                return ResourceManager.GetString("PROFILES_WARN_ROLE_CHANGE", resourceCulture);
            }
        }
        
        internal static string PROFILE_FEED_LAST_NOTIFIED {
            get {
                return ResourceManager.GetString("PROFILE_FEED_LAST_NOTIFIED", resourceCulture);
            }
        }
        
        internal static string PROFILE_FEED_SUBSCRIBED {
            get {
                return ResourceManager.GetString("PROFILE_FEED_SUBSCRIBED", resourceCulture);
            }
        }
        
        internal static string PROFILE_PROPERTY_ACTIVE {
            get {
                return ResourceManager.GetString("PROFILE_PROPERTY_ACTIVE", resourceCulture);
            }
        }
        
        internal static string PROFILE_PROPERTY_COSTCENTER {
            get {
                return ResourceManager.GetString("PROFILE_PROPERTY_COSTCENTER", resourceCulture);
            }
        }
        
        internal static string PROFILE_PROPERTY_DEPARTMENT {
            get {
                return ResourceManager.GetString("PROFILE_PROPERTY_DEPARTMENT", resourceCulture);
            }
        }
        
        internal static string PROFILE_PROPERTY_DESCRIPTION {
            get {
                return ResourceManager.GetString("PROFILE_PROPERTY_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string PROFILE_PROPERTY_EMAIL {
            get {
                return ResourceManager.GetString("PROFILE_PROPERTY_EMAIL", resourceCulture);
            }
        }
        
        internal static string PROFILE_PROPERTY_FAX {
            get {
                return ResourceManager.GetString("PROFILE_PROPERTY_FAX", resourceCulture);
            }
        }
        
        internal static string PROFILE_PROPERTY_FULLNAME {
            get {
                return ResourceManager.GetString("PROFILE_PROPERTY_FULLNAME", resourceCulture);
            }
        }

        internal static string PROFILE_PROPERTY_MOBILE_PHONE {
            get {
                return ResourceManager.GetString("PROFILE_PROPERTY_MOBILE_PHONE", resourceCulture);
            }
        }
        
        internal static string PROFILE_PROPERTY_NAME {
            get {
                return ResourceManager.GetString("PROFILE_PROPERTY_NAME", resourceCulture);
            }
        }
        
        internal static string PROFILE_PROPERTY_PAGER {
            get {
                return ResourceManager.GetString("PROFILE_PROPERTY_PAGER", resourceCulture);
            }
        }
        
        internal static string PROFILE_PROPERTY_PASSWORD {
            get {
                return ResourceManager.GetString("PROFILE_PROPERTY_PASSWORD", resourceCulture);
            }
        }
        
        internal static string PROFILE_PROPERTY_PASSWORD_CONFIRM {
            get {
                return ResourceManager.GetString("PROFILE_PROPERTY_PASSWORD_CONFIRM", resourceCulture);
            }
        }
        
        internal static string PROFILE_PROPERTY_PASSWORD_CURRENT {
            get {
                return ResourceManager.GetString("PROFILE_PROPERTY_PASSWORD_CURRENT", resourceCulture);
            }
        }
        
        internal static string PROFILE_PROPERTY_PASSWORD_CURRENT_NO_MATCH {
            get {
                return ResourceManager.GetString("PROFILE_PROPERTY_PASSWORD_CURRENT_NO_MATCH", resourceCulture);
            }
        }
        
        internal static string PROFILE_PROPERTY_PASSWORD_CURRENT_PWD_REQUIRED {
            get {
                return ResourceManager.GetString("PROFILE_PROPERTY_PASSWORD_CURRENT_PWD_REQUIRED", resourceCulture);
            }
        }
        
        internal static string PROFILE_PROPERTY_PHONE {
            get {
                return ResourceManager.GetString("PROFILE_PROPERTY_PHONE", resourceCulture);
            }
        }
        
        internal static string PROFILE_PROPERTY_POP3 {
            get {
                return ResourceManager.GetString("PROFILE_PROPERTY_POP3", resourceCulture);
            }
        }
        
        internal static string PROFILE_PROPERTY_REMOTE_ACTION_PIN {
            get {
                return ResourceManager.GetString("PROFILE_PROPERTY_REMOTE_ACTION_PIN", resourceCulture);
            }
        }
        
        internal static string PROFILE_PROPERTY_ROLE {
            get {
                return ResourceManager.GetString("PROFILE_PROPERTY_ROLE", resourceCulture);
            }
        }
        
        internal static string PROFILE_PROPERTY_SIP {
            get {
                return ResourceManager.GetString("PROFILE_PROPERTY_SIP", resourceCulture);
            }
        }
        
        internal static string PROFILE_ROLE_ADMINISTRATOR {
            get {
                return ResourceManager.GetString("PROFILE_ROLE_ADMINISTRATOR", resourceCulture);
            }
        }
        
        internal static string PROFILE_ROLE_SUBSCRIPTION_USER {
            get {
                return ResourceManager.GetString("PROFILE_ROLE_SUBSCRIPTION_USER", resourceCulture);
            }
        }
        
        internal static string PROPERTY_DESCRIPTION {
            get {
                return ResourceManager.GetString("PROPERTY_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string PROPERTY_NAME {
            get {
                return ResourceManager.GetString("PROPERTY_NAME", resourceCulture);
            }
        }
        
        internal static string PROPERTY_TENANT {
            get {
                return ResourceManager.GetString("PROPERTY_TENANT", resourceCulture);
            }
        }
        
        internal static string PROPERTY_TENANTS {
            get {
                return ResourceManager.GetString("PROPERTY_TENANTS", resourceCulture);
            }
        }
        
        internal static string PROPERTY_TENANT_PUBLIC_TEAM {
            get {
                return ResourceManager.GetString("PROPERTY_TENANT_PUBLIC_TEAM", resourceCulture);
            }
        }
        
        internal static string PROPERTY_TENANT_PUBLIC_TEAM_TOOLTIP {
            get {
                return ResourceManager.GetString("PROPERTY_TENANT_PUBLIC_TEAM_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string PROPERTY_TYPE_CISCO_IP {
            get {
                return ResourceManager.GetString("PROPERTY_TYPE_CISCO_IP", resourceCulture);
            }
        }
        
        internal static string PROPERTY_TYPE_COST_CENTER {
            get {
                return ResourceManager.GetString("PROPERTY_TYPE_COST_CENTER", resourceCulture);
            }
        }
        
        internal static string PROPERTY_TYPE_DEPARTMENT {
            get {
                return ResourceManager.GetString("PROPERTY_TYPE_DEPARTMENT", resourceCulture);
            }
        }
        
        internal static string PROPERTY_TYPE_EMAIL {
            get {
                return ResourceManager.GetString("PROPERTY_TYPE_EMAIL", resourceCulture);
            }
        }
        
        internal static string PROPERTY_TYPE_EMPLOYEE_ID {
            get {
                return ResourceManager.GetString("PROPERTY_TYPE_EMPLOYEE_ID", resourceCulture);
            }
        }
        
        internal static string PROPERTY_TYPE_FAX {
            get {
                return ResourceManager.GetString("PROPERTY_TYPE_FAX", resourceCulture);
            }
        }
        
        internal static string PROPERTY_TYPE_IM {
            get {
                return ResourceManager.GetString("PROPERTY_TYPE_IM", resourceCulture);
            }
        }

        internal static string PROPERTY_TYPE_MOBILE {
            get {
                return ResourceManager.GetString("PROPERTY_TYPE_MOBILE", resourceCulture);
            }
        }
        
        internal static string PROPERTY_TYPE_PAGER {
            get {
                return ResourceManager.GetString("PROPERTY_TYPE_PAGER", resourceCulture);
            }
        }
        
        internal static string PROPERTY_TYPE_SMARTPHONE {
            get {
                return ResourceManager.GetString("PROPERTY_TYPE_SMARTPHONE", resourceCulture);
            }
        }
        
        internal static string PROPERTY_TYPE_TEAM_NAME {
            get {
                return ResourceManager.GetString("PROPERTY_TYPE_TEAM_NAME", resourceCulture);
            }
        }
        
        internal static string PROPERTY_TYPE_VOICE_HOME {
            get {
                return ResourceManager.GetString("PROPERTY_TYPE_VOICE_HOME", resourceCulture);
            }
        }
        
        internal static string PROPERTY_TYPE_VOICE_MOBILE {
            get {
                return ResourceManager.GetString("PROPERTY_TYPE_VOICE_MOBILE", resourceCulture);
            }
        }
        
        internal static string PROPERTY_TYPE_VOICE_WORK {
            get {
                return ResourceManager.GetString("PROPERTY_TYPE_VOICE_WORK", resourceCulture);
            }
        }
        
        internal static string PUBLIC_DNS_WEBPORTAL_URL_INVALID {
            get {
                return ResourceManager.GetString("PUBLIC_DNS_WEBPORTAL_URL_INVALID", resourceCulture);
            }
        }
        
        internal static string PWD_STRENGTH2_TEXT {
            get {
                return ResourceManager.GetString("PWD_STRENGTH2_TEXT", resourceCulture);
            }
        }
        
        internal static string PWD_STRENGTH2_TEXT_TOOLTIP {
            get {
                return ResourceManager.GetString("PWD_STRENGTH2_TEXT_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string PWD_STRENGTH_TEXT {
            get {
                return ResourceManager.GetString("PWD_STRENGTH_TEXT", resourceCulture);
            }
        }
        
        internal static string PWD_STRENGTH_TEXT_TOOLTIP {
            get {
                return ResourceManager.GetString("PWD_STRENGTH_TEXT_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string QR_CODE_ALT_ANDROID {
            get {
                return ResourceManager.GetString("QR_CODE_ALT_ANDROID", resourceCulture);
            }
        }
        
        internal static string QR_CODE_ALT_BLACKBERRY {
            get {
                return ResourceManager.GetString("QR_CODE_ALT_BLACKBERRY", resourceCulture);
            }
        }
        
        internal static string QR_CODE_ALT_IPHONE {
            get {
                return ResourceManager.GetString("QR_CODE_ALT_IPHONE", resourceCulture);
            }
        }
        
        internal static string QR_CODE_ALT_WINDOWS_PHONE {
            get {
                return ResourceManager.GetString("QR_CODE_ALT_WINDOWS_PHONE", resourceCulture);
            }
        }
        
        internal static string RECURRENCE_CONFIRM_BUTTON_CANCEL {
            get {
                return ResourceManager.GetString("RECURRENCE_CONFIRM_BUTTON_CANCEL", resourceCulture);
            }
        }
        
        internal static string RECURRENCE_CONFIRM_BUTTON_NO {
            get {
                return ResourceManager.GetString("RECURRENCE_CONFIRM_BUTTON_NO", resourceCulture);
            }
        }
        
        internal static string RECURRENCE_CONFIRM_BUTTON_YES {
            get {
                return ResourceManager.GetString("RECURRENCE_CONFIRM_BUTTON_YES", resourceCulture);
            }
        }
        
        internal static string RECURRENCE_CONFIRM_CHANGES_HEADLINE {
            get {
                return ResourceManager.GetString("RECURRENCE_CONFIRM_CHANGES_HEADLINE", resourceCulture);
            }
        }
        
        internal static string RECURRENCE_CONFIRM_CHANGES_TEXT {
            get {
                return ResourceManager.GetString("RECURRENCE_CONFIRM_CHANGES_TEXT", resourceCulture);
            }
        }
        
        internal static string RECURRENCE_CONFIRM_DELETE_HEADLINE {
            get {
                return ResourceManager.GetString("RECURRENCE_CONFIRM_DELETE_HEADLINE", resourceCulture);
            }
        }
        
        internal static string RECURRENCE_CONFIRM_DELETE_TEXT {
            get {
                return ResourceManager.GetString("RECURRENCE_CONFIRM_DELETE_TEXT", resourceCulture);
            }
        }
        
        internal static string RECURRENCE_OPTION_DAILY {
            get {
                return ResourceManager.GetString("RECURRENCE_OPTION_DAILY", resourceCulture);
            }
        }
        
        internal static string RECURRENCE_OPTION_FIRST {
            get {
                return ResourceManager.GetString("RECURRENCE_OPTION_FIRST", resourceCulture);
            }
        }
        
        internal static string RECURRENCE_OPTION_FOURTH {
            get {
                return ResourceManager.GetString("RECURRENCE_OPTION_FOURTH", resourceCulture);
            }
        }
        
        internal static string RECURRENCE_OPTION_HEADLINE {
            get {
                return ResourceManager.GetString("RECURRENCE_OPTION_HEADLINE", resourceCulture);
            }
        }
        
        internal static string RECURRENCE_OPTION_LAST {
            get {
                return ResourceManager.GetString("RECURRENCE_OPTION_LAST", resourceCulture);
            }
        }
        
        internal static string RECURRENCE_OPTION_MONTHLY {
            get {
                return ResourceManager.GetString("RECURRENCE_OPTION_MONTHLY", resourceCulture);
            }
        }
        
        internal static string RECURRENCE_OPTION_NONE {
            get {
                return ResourceManager.GetString("RECURRENCE_OPTION_NONE", resourceCulture);
            }
        }
    }
}
