namespace Resources {
    internal partial class StringTable {
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Remove Filter ähnelt.
        /// </summary>
        internal static string TOOLTIP_STATISTIC_REMOVE_FILTER {
            get {
                return ResourceManager.GetString("TOOLTIP_STATISTIC_REMOVE_FILTER", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Delayed (Priority %PriorityName%) ähnelt.
        /// </summary>
        internal static string TRIGGER_STATUS_ALERT_DELAYED {
            get {
                return ResourceManager.GetString("TRIGGER_STATUS_ALERT_DELAYED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Automatically resolved ähnelt.
        /// </summary>
        internal static string TRIGGER_STATUS_AUTO_RESOLVED {
            get {
                return ResourceManager.GetString("TRIGGER_STATUS_AUTO_RESOLVED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Duplicate %IncidentName% suppressed ähnelt.
        /// </summary>
        internal static string TRIGGER_STATUS_DUPLICATE_SUPPRESSED {
            get {
                return ResourceManager.GetString("TRIGGER_STATUS_DUPLICATE_SUPPRESSED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Not outside business hours ähnelt.
        /// </summary>
        internal static string TRIGGER_STATUS_NOT_OUTSIDE_BUSINESS {
            get {
                return ResourceManager.GetString("TRIGGER_STATUS_NOT_OUTSIDE_BUSINESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No one on-call ähnelt.
        /// </summary>
        internal static string TRIGGER_STATUS_NO_ONCALL {
            get {
                return ResourceManager.GetString("TRIGGER_STATUS_NO_ONCALL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Outside business hours ähnelt.
        /// </summary>
        internal static string TRIGGER_STATUS_OUTSIDE_BUSINESS {
            get {
                return ResourceManager.GetString("TRIGGER_STATUS_OUTSIDE_BUSINESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Policy %PolicyName% in maintenance ähnelt.
        /// </summary>
        internal static string TRIGGER_STATUS_POLICY_IN_MAINTENANCE {
            get {
                return ResourceManager.GetString("TRIGGER_STATUS_POLICY_IN_MAINTENANCE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Policy %PolicyName% minimum occur time not reached ähnelt.
        /// </summary>
        internal static string TRIGGER_STATUS_POLICY_MIN_OCCUR_NOT {
            get {
                return ResourceManager.GetString("TRIGGER_STATUS_POLICY_MIN_OCCUR_NOT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ema.TSTATISTIC_BCASE_ACCEPTINGTIME_PER_MEDIA ähnelt.
        /// </summary>
        internal static string TSTATISTIC_BCASE_ACCEPTINGTIME_PER_MEDIA {
            get {
                return ResourceManager.GetString("TSTATISTIC_BCASE_ACCEPTINGTIME_PER_MEDIA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ema.TSTATISTIC_BCASE_ACCEPTINGTIME_PER_TEAM ähnelt.
        /// </summary>
        internal static string TSTATISTIC_BCASE_ACCEPTINGTIME_PER_TEAM {
            get {
                return ResourceManager.GetString("TSTATISTIC_BCASE_ACCEPTINGTIME_PER_TEAM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ema.TSTATISTIC_BCASE_ALL_TICKETS ähnelt.
        /// </summary>
        internal static string TSTATISTIC_BCASE_ALL_TICKETS {
            get {
                return ResourceManager.GetString("TSTATISTIC_BCASE_ALL_TICKETS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ema.TSTATISTIC_BCASE_ESCALTIONSTEPS_PER_MEDIA ähnelt.
        /// </summary>
        internal static string TSTATISTIC_BCASE_ESCALTIONSTEPS_PER_MEDIA {
            get {
                return ResourceManager.GetString("TSTATISTIC_BCASE_ESCALTIONSTEPS_PER_MEDIA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ema.TSTATISTIC_BCASE_ESCALTIONSTEPS_PER_TEAM ähnelt.
        /// </summary>
        internal static string TSTATISTIC_BCASE_ESCALTIONSTEPS_PER_TEAM {
            get {
                return ResourceManager.GetString("TSTATISTIC_BCASE_ESCALTIONSTEPS_PER_TEAM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ema.TSTATISTIC_BCASE_RESOLUTIONTIME_PER_TEAM ähnelt.
        /// </summary>
        internal static string TSTATISTIC_BCASE_RESOLUTIONTIME_PER_TEAM {
            get {
                return ResourceManager.GetString("TSTATISTIC_BCASE_RESOLUTIONTIME_PER_TEAM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ema.TSTATISTIC_BCASE_TEAM_RESPONSETIME_PER_MEDIA ähnelt.
        /// </summary>
        internal static string TSTATISTIC_BCASE_TEAM_RESPONSETIME_PER_MEDIA {
            get {
                return ResourceManager.GetString("TSTATISTIC_BCASE_TEAM_RESPONSETIME_PER_MEDIA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ema.TSTATISTIC_BCASE_TEAM_RESPONSETIME_PER_TEAM ähnelt.
        /// </summary>
        internal static string TSTATISTIC_BCASE_TEAM_RESPONSETIME_PER_TEAM {
            get {
                return ResourceManager.GetString("TSTATISTIC_BCASE_TEAM_RESPONSETIME_PER_TEAM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ema.TSTATISTIC_BCASE_TICKETS_PER_DESTINATION ähnelt.
        /// </summary>
        internal static string TSTATISTIC_BCASE_TICKETS_PER_DESTINATION {
            get {
                return ResourceManager.GetString("TSTATISTIC_BCASE_TICKETS_PER_DESTINATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ema.TSTATISTIC_BCASE_TICKETS_PER_FINAL_STATE ähnelt.
        /// </summary>
        internal static string TSTATISTIC_BCASE_TICKETS_PER_FINAL_STATE {
            get {
                return ResourceManager.GetString("TSTATISTIC_BCASE_TICKETS_PER_FINAL_STATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ema.TSTATISTIC_BCASE_TICKET_PROCESSING ähnelt.
        /// </summary>
        internal static string TSTATISTIC_BCASE_TICKET_PROCESSING {
            get {
                return ResourceManager.GetString("TSTATISTIC_BCASE_TICKET_PROCESSING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ema.TSTATISTIC_BCASE_USER_RESPONSE_PERFORMANCE ähnelt.
        /// </summary>
        internal static string TSTATISTIC_BCASE_USER_RESPONSE_PERFORMANCE {
            get {
                return ResourceManager.GetString("TSTATISTIC_BCASE_USER_RESPONSE_PERFORMANCE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ema.TSTATISTIC_BCASE_WORKLOAD_COMPARISATION ähnelt.
        /// </summary>
        internal static string TSTATISTIC_BCASE_WORKLOAD_COMPARISATION {
            get {
                return ResourceManager.GetString("TSTATISTIC_BCASE_WORKLOAD_COMPARISATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Unknown ähnelt.
        /// </summary>
        internal static string UNKNOWN {
            get {
                return ResourceManager.GetString("UNKNOWN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Need upgrade? Get help. ähnelt.
        /// </summary>
        internal static string UPGRADE_FOOTER_LINK {
            get {
                return ResourceManager.GetString("UPGRADE_FOOTER_LINK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ema.UPGRADE_HEADER ähnelt.
        /// </summary>
        internal static string UPGRADE_HEADER {
            get {
                return ResourceManager.GetString("UPGRADE_HEADER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Need upgrade? ähnelt.
        /// </summary>
        internal static string UPGRADE_MENU_LINK {
            get {
                return ResourceManager.GetString("UPGRADE_MENU_LINK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ema.USERS_ROLES_WATERMARK ähnelt.
        /// </summary>
        internal static string USERS_ROLES_WATERMARK {
            get {
                return ResourceManager.GetString("USERS_ROLES_WATERMARK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Accepted (Critical) ähnelt.
        /// </summary>
        internal static string USER_ACCEPTED_CRITICAL_TICKET_STATUS {
            get {
                return ResourceManager.GetString("USER_ACCEPTED_CRITICAL_TICKET_STATUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Accepted (Major) ähnelt.
        /// </summary>
        internal static string USER_ACCEPTED_MAJOR_TICKET {
            get {
                return ResourceManager.GetString("USER_ACCEPTED_MAJOR_TICKET", resourceCulture);
            }
        }
        
        internal static string USER_ACCEPTED_TICKET_STATUS_TODO {
            get {
                return ResourceManager.GetString("USER_ACCEPTED_TICKET_STATUS_TODO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Closed ähnelt.
        /// </summary>
        internal static string USER_CLOSED_TICKET_STATUS {
            get {
                return ResourceManager.GetString("USER_CLOSED_TICKET_STATUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Critical (New) ähnelt.
        /// </summary>
        internal static string USER_CRITICAL_TICKET_STATUS_TODO {
            get {
                return ResourceManager.GetString("USER_CRITICAL_TICKET_STATUS_TODO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die You can not delete this address as this address is used in roles which of this user is a member. ähnelt.
        /// </summary>
        internal static string USER_DETAILS_CONTACT_ADDRESS_NO_DELETE {
            get {
                return ResourceManager.GetString("USER_DETAILS_CONTACT_ADDRESS_NO_DELETE", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Search ähnelt.
        /// </summary>
        internal static string USER_FEEDS_SEARCHFIELD_PLACEHOLDER {
            get {
                return ResourceManager.GetString("USER_FEEDS_SEARCHFIELD_PLACEHOLDER", resourceCulture);
            }
        }
        
        internal static string USER_LOW_TICKET_STATUS_TODO {
            get {
                return ResourceManager.GetString("USER_LOW_TICKET_STATUS_TODO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Major (New) ähnelt.
        /// </summary>
        internal static string USER_MAJOR_TICKET_STATUS_TODO {
            get {
                return ResourceManager.GetString("USER_MAJOR_TICKET_STATUS_TODO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Your SMS/MMS escalation chain is empty ähnelt.
        /// </summary>
        internal static string USER_MEDIA_CHAIN_EMPTY {
            get {
                return ResourceManager.GetString("USER_MEDIA_CHAIN_EMPTY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Your account is not configured as a member of any group ähnelt.
        /// </summary>
        internal static string USER_MEMBERSHIPS_EMPTY {
            get {
                return ResourceManager.GetString("USER_MEMBERSHIPS_EMPTY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Your account is not configured as a member of any group within your mandant ähnelt.
        /// </summary>
        internal static string USER_MEMBERSHIPS_EMPTY_RESTRICTED {
            get {
                return ResourceManager.GetString("USER_MEMBERSHIPS_EMPTY_RESTRICTED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Set SMS/MMS Escalation Chain ähnelt.
        /// </summary>
        internal static string USER_MENU_SET_MEDIA_CHAIN {
            get {
                return ResourceManager.GetString("USER_MENU_SET_MEDIA_CHAIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Flood protection ähnelt.
        /// </summary>
        internal static string USER_PROFILE_FLOOD_PROTECTION_ENABLED {
            get {
                return ResourceManager.GetString("USER_PROFILE_FLOOD_PROTECTION_ENABLED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Details ähnelt.
        /// </summary>
        internal static string USER_PROFILE_IMAGE {
            get {
                return ResourceManager.GetString("USER_PROFILE_IMAGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Browse ähnelt.
        /// </summary>
        internal static string USER_PROFILE_IMAGE_BROWSE {
            get {
                return ResourceManager.GetString("USER_PROFILE_IMAGE_BROWSE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Delete ähnelt.
        /// </summary>
        internal static string USER_PROFILE_IMAGE_DELETE {
            get {
                return ResourceManager.GetString("USER_PROFILE_IMAGE_DELETE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Specify path to image. ähnelt.
        /// </summary>
        internal static string USER_PROFILE_IMAGE_UPLOAD_WATERMARK {
            get {
                return ResourceManager.GetString("USER_PROFILE_IMAGE_UPLOAD_WATERMARK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Drag &amp; Drop an image file or click on the button „browse“ to upload or replace a profile image. ähnelt.
        /// </summary>
        internal static string USER_PROFILE_IMAGE_WATERMARK {
            get {
                return ResourceManager.GetString("USER_PROFILE_IMAGE_WATERMARK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mobile (MMS) ähnelt.
        /// </summary>
        internal static string USER_PROPERTY_MMS_MOBILE {
            get {
                return ResourceManager.GetString("USER_PROPERTY_MMS_MOBILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Do you really want to remove the role? ähnelt.
        /// </summary>
        internal static string USER_ROLES_CONFIRM_DELETE {
            get {
                return ResourceManager.GetString("USER_ROLES_CONFIRM_DELETE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Copy of {0} ähnelt.
        /// </summary>
        internal static string USER_ROLES_COPY_FORMAT_STRING {
            get {
                return ResourceManager.GetString("USER_ROLES_COPY_FORMAT_STRING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Add a member ähnelt.
        /// </summary>
        internal static string USER_ROLES_DETAILS_ADD_MEMBER {
            get {
                return ResourceManager.GetString("USER_ROLES_DETAILS_ADD_MEMBER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Description ähnelt.
        /// </summary>
        internal static string USER_ROLES_DETAILS_DESCRIPTION {
            get {
                return ResourceManager.GetString("USER_ROLES_DETAILS_DESCRIPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die General ähnelt.
        /// </summary>
        internal static string USER_ROLES_DETAILS_GENERAL {
            get {
                return ResourceManager.GetString("USER_ROLES_DETAILS_GENERAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Role {0} ähnelt.
        /// </summary>
        internal static string USER_ROLES_DETAILS_HEADLINE {
            get {
                return ResourceManager.GetString("USER_ROLES_DETAILS_HEADLINE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Create a new role ähnelt.
        /// </summary>
        internal static string USER_ROLES_DETAILS_HEADLINE_CREATE_NEW {
            get {
                return ResourceManager.GetString("USER_ROLES_DETAILS_HEADLINE_CREATE_NEW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die New user role could not be added because of an error. ähnelt.
        /// </summary>
        internal static string USER_ROLES_DETAILS_INSERT_ERROR {
            get {
                return ResourceManager.GetString("USER_ROLES_DETAILS_INSERT_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die New user role {0} has been successfully added. ähnelt.
        /// </summary>
        internal static string USER_ROLES_DETAILS_INSERT_SUCCESS_FORMAT {
            get {
                return ResourceManager.GetString("USER_ROLES_DETAILS_INSERT_SUCCESS_FORMAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Members ähnelt.
        /// </summary>
        internal static string USER_ROLES_DETAILS_MEMBERS {
            get {
                return ResourceManager.GetString("USER_ROLES_DETAILS_MEMBERS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Contact {0} ähnelt.
        /// </summary>
        internal static string USER_ROLES_DETAILS_MEMBER_ADD_SUCCESS {
            get {
                return ResourceManager.GetString("USER_ROLES_DETAILS_MEMBER_ADD_SUCCESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Member Name ähnelt.
        /// </summary>
        internal static string USER_ROLES_DETAILS_MEMBER_NAME {
            get {
                return ResourceManager.GetString("USER_ROLES_DETAILS_MEMBER_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Contact {0} removed. ähnelt.
        /// </summary>
        internal static string USER_ROLES_DETAILS_MEMBER_REMOVE_SUCCESS {
            get {
                return ResourceManager.GetString("USER_ROLES_DETAILS_MEMBER_REMOVE_SUCCESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Name ähnelt.
        /// </summary>
        internal static string USER_ROLES_DETAILS_NAME {
            get {
                return ResourceManager.GetString("USER_ROLES_DETAILS_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die New description ähnelt.
        /// </summary>
        internal static string USER_ROLES_DETAILS_NEW_DESCRIPTION {
            get {
                return ResourceManager.GetString("USER_ROLES_DETAILS_NEW_DESCRIPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die New role name ähnelt.
        /// </summary>
        internal static string USER_ROLES_DETAILS_NEW_NAME {
            get {
                return ResourceManager.GetString("USER_ROLES_DETAILS_NEW_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Permissions ähnelt.
        /// </summary>
        internal static string USER_ROLES_DETAILS_PERMISSIONS {
            get {
                return ResourceManager.GetString("USER_ROLES_DETAILS_PERMISSIONS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Role changes have not been saved because of an error. ähnelt.
        /// </summary>
        internal static string USER_ROLES_DETAILS_UPDATE_ERROR {
            get {
                return ResourceManager.GetString("USER_ROLES_DETAILS_UPDATE_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Changes of user role {0} have been successfully saved. ähnelt.
        /// </summary>
        internal static string USER_ROLES_DETAILS_UPDATE_SUCCESS_FORMAT {
            get {
                return ResourceManager.GetString("USER_ROLES_DETAILS_UPDATE_SUCCESS_FORMAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Changes could not be saved because of a duplication role name: {0} ähnelt.
        /// </summary>
        internal static string USER_ROLES_DETAILS_VALIDATION_DUPLICATE_NAME_FORMAT {
            get {
                return ResourceManager.GetString("USER_ROLES_DETAILS_VALIDATION_DUPLICATE_NAME_FORMAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Role name cannot be empty. ähnelt.
        /// </summary>
        internal static string USER_ROLES_DETAILS_VALIDATION_EMPTY_NAME {
            get {
                return ResourceManager.GetString("USER_ROLES_DETAILS_VALIDATION_EMPTY_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Changes could not be saved because of a validation error: {0} ähnelt.
        /// </summary>
        internal static string USER_ROLES_DETAILS_VALIDATION_ERROR {
            get {
                return ResourceManager.GetString("USER_ROLES_DETAILS_VALIDATION_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ema.USER_ROLES_SEARCH_WATERMARK ähnelt.
        /// </summary>
        internal static string USER_ROLES_SEARCH_WATERMARK {
            get {
                return ResourceManager.GetString("USER_ROLES_SEARCH_WATERMARK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Same as SMS ähnelt.
        /// </summary>
        internal static string USER_SMS_MMS_SAME_AS {
            get {
                return ResourceManager.GetString("USER_SMS_MMS_SAME_AS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Available ähnelt.
        /// </summary>
        internal static string USER_STATUS_ALERTS_AVAILABLE {
            get {
                return ResourceManager.GetString("USER_STATUS_ALERTS_AVAILABLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Off ähnelt.
        /// </summary>
        internal static string USER_STATUS_ALERTS_OFF {
            get {
                return ResourceManager.GetString("USER_STATUS_ALERTS_OFF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ema.VALIDITY_EMAIL_FORMAT_INCORRECT ähnelt.
        /// </summary>
        internal static string VALIDITY_EMAIL_FORMAT_INCORRECT {
            get {
                return ResourceManager.GetString("VALIDITY_EMAIL_FORMAT_INCORRECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ema.VALIDITY_EMPTY ähnelt.
        /// </summary>
        internal static string VALIDITY_EMPTY {
            get {
                return ResourceManager.GetString("VALIDITY_EMPTY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ema.VALIDITY_NOT_A_NUMBER ähnelt.
        /// </summary>
        internal static string VALIDITY_NOT_A_NUMBER {
            get {
                return ResourceManager.GetString("VALIDITY_NOT_A_NUMBER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ema.VALIDITY_NOT_A_TIMESPAN ähnelt.
        /// </summary>
        internal static string VALIDITY_NOT_A_TIMESPAN {
            get {
                return ResourceManager.GetString("VALIDITY_NOT_A_TIMESPAN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ema.VALIDITY_OUT_OF_RANGE_MIN ähnelt.
        /// </summary>
        internal static string VALIDITY_OUT_OF_RANGE_MIN {
            get {
                return ResourceManager.GetString("VALIDITY_OUT_OF_RANGE_MIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ema.VALIDITY_OUT_OF_RANGE_MINMAX ähnelt.
        /// </summary>
        internal static string VALIDITY_OUT_OF_RANGE_MINMAX {
            get {
                return ResourceManager.GetString("VALIDITY_OUT_OF_RANGE_MINMAX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ema.VALIDITY_REQUIRED ähnelt.
        /// </summary>
        internal static string VALIDITY_REQUIRED {
            get {
                return ResourceManager.GetString("VALIDITY_REQUIRED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ema.VALIDITY_UNICODE_NOT_SUPPORTED ähnelt.
        /// </summary>
        internal static string VALIDITY_UNICODE_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("VALIDITY_UNICODE_NOT_SUPPORTED", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ema.VALIDITY_UNSUPPORTED_CHARACTERS ähnelt.
        /// </summary>
        internal static string VALIDITY_UNSUPPORTED_CHARACTERS {
            get {
                return ResourceManager.GetString("VALIDITY_UNSUPPORTED_CHARACTERS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die É warning: user has no AD password ähnelt.
        /// </summary>
        internal static string WARNING_NO_AD_PASSWORD {
            get {
                return ResourceManager.GetString("WARNING_NO_AD_PASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Add min. one layer 2 connection ähnelt.
        /// </summary>
        internal static string WATERMARK_ROUTING_ADD_CONNECTION {
            get {
                return ResourceManager.GetString("WATERMARK_ROUTING_ADD_CONNECTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Add contact from directory ähnelt.
        /// </summary>
        internal static string WATERMARK_TEAMS_ADD_SUBSCRIBER {
            get {
                return ResourceManager.GetString("WATERMARK_TEAMS_ADD_SUBSCRIBER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Cancel ähnelt.
        /// </summary>
        internal static string WP_BUTTON_CANCEL {
            get {
                return ResourceManager.GetString("WP_BUTTON_CANCEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Close ähnelt.
        /// </summary>
        internal static string WP_BUTTON_CLOSE {
            get {
                return ResourceManager.GetString("WP_BUTTON_CLOSE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save ähnelt.
        /// </summary>
        internal static string WP_BUTTON_SAVE {
            get {
                return ResourceManager.GetString("WP_BUTTON_SAVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Undo ähnelt.
        /// </summary>
        internal static string WP_BUTTON_UNDO {
            get {
                return ResourceManager.GetString("WP_BUTTON_UNDO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die description: %FILTERDESCR% ähnelt.
        /// </summary>
        internal static string WP_MAIN_LABEL_FILTERDESC {
            get {
                return ResourceManager.GetString("WP_MAIN_LABEL_FILTERDESC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die filters: %FILTERS% ähnelt.
        /// </summary>
        internal static string WP_MAIN_LABEL_FILTERS {
            get {
                return ResourceManager.GetString("WP_MAIN_LABEL_FILTERS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Group: %GROUPNAME% ähnelt.
        /// </summary>
        internal static string WP_MAIN_TOOLTIP_GROUP {
            get {
                return ResourceManager.GetString("WP_MAIN_TOOLTIP_GROUP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Status: active ähnelt.
        /// </summary>
        internal static string WP_MAIN_TOOLTIP_RULE_ACTIVE {
            get {
                return ResourceManager.GetString("WP_MAIN_TOOLTIP_RULE_ACTIVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Status: inactive ähnelt.
        /// </summary>
        internal static string WP_MAIN_TOOLTIP_RULE_INACTIVE {
            get {
                return ResourceManager.GetString("WP_MAIN_TOOLTIP_RULE_INACTIVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die General Properties ähnelt.
        /// </summary>
        internal static string WP_RULEPROPERTIES_LABEL_GENPROPS {
            get {
                return ResourceManager.GetString("WP_RULEPROPERTIES_LABEL_GENPROPS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Contacts ähnelt.
        /// </summary>
        internal static string WP_USERSELECTION_TITLE {
            get {
                return ResourceManager.GetString("WP_USERSELECTION_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Yes ähnelt.
        /// </summary>
        internal static string YES {
            get {
                return ResourceManager.GetString("YES", resourceCulture);
            }
        }
    }
}
