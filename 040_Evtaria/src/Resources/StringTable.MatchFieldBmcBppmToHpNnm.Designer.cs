namespace Resources {
    internal partial class StringTable {
        
        internal static string MATCHFIELD_BMCBPPM_PN_END_TIME {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_PN_END_TIME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_PN_EXTREMENESS {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_PN_EXTREMENESS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_PN_GOUPS {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_PN_GOUPS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_PN_GROUP_IDS {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_PN_GROUP_IDS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_PN_HIGHEST_SEVERITY {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_PN_HIGHEST_SEVERITY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_PN_INVOKE_ALARM_RULE {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_PN_INVOKE_ALARM_RULE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_PN_IS_PREDICTED {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_PN_IS_PREDICTED", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_PN_IS_SUPPRESSING {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_PN_IS_SUPPRESSING", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_PN_LAST_TIME {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_PN_LAST_TIME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_PN_OBJECT_CLASS_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_PN_OBJECT_CLASS_ID", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_PN_OBJECT_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_PN_OBJECT_ID", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_PN_OLD_SEVERITY {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_PN_OLD_SEVERITY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_PN_PARAMETER_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_PN_PARAMETER_ID", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_PN_PREDICTED_SEVERITY {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_PN_PREDICTED_SEVERITY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_PN_PREDICT_TO_OCCUR_TIME {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_PN_PREDICT_TO_OCCUR_TIME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_PN_SUPPRESS_MODE {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_PN_SUPPRESS_MODE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_PN_SUPPRESS_NOTIFIED {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_PN_SUPPRESS_NOTIFIED", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_PN_SUPPRESS_PRIMARY_ALARM_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_PN_SUPPRESS_PRIMARY_ALARM_ID", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_PN_SUPPRESS_RULE_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_PN_SUPPRESS_RULE_ID", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_PN_SUPPRESS_TYPE {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_PN_SUPPRESS_TYPE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_PN_THRESH_ABOVE {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_PN_THRESH_ABOVE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_PN_THRESH_DURATION {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_PN_THRESH_DURATION", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_PN_THRESH_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_PN_THRESH_ID", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_PN_THRESH_TYPE {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_PN_THRESH_TYPE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_PN_VM_HOST {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_PN_VM_HOST", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_PN_VM_HOST_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_PN_VM_HOST_ID", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_REPEAT_COUNT {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_REPEAT_COUNT", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_SEVERITY {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_SEVERITY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_STATUS {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_STATUS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_SYN_APPLICATION {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_SYN_APPLICATION", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_SYN_TRANSACTION {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_SYN_TRANSACTION", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_ASSIGNED_GROUP {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_ASSIGNED_GROUP", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_ASSIGNED_GROUP_SHIFT_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_ASSIGNED_GROUP_SHIFT_NAME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_ASSIGNED_SUPPORT_COMPANY {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_ASSIGNED_SUPPORT_COMPANY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_ASSIGNED_SUPPORT_ORGANIZATION {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_ASSIGNED_SUPPORT_ORGANIZATION", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_ASSIGNEE {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_ASSIGNEE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_CATEGORIZATION_TIER_1 {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_CATEGORIZATION_TIER_1", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_CATEGORIZATION_TIER_2 {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_CATEGORIZATION_TIER_2", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_CATEGORIZATION_TIER_3 {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_CATEGORIZATION_TIER_3", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_CITY {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_CITY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_CLOSED_DATE {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_CLOSED_DATE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_CLOSED_DATESPECIFIED {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_CLOSED_DATESPECIFIED", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_CLOSURE_MANUFACTURER {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_CLOSURE_MANUFACTURER", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_CLOSURE_PRODUCT_CATEGORY_TIER1 {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_CLOSURE_PRODUCT_CATEGORY_TIER1", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_CLOSURE_PRODUCT_CATEGORY_TIER2 {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_CLOSURE_PRODUCT_CATEGORY_TIER2", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_CLOSURE_PRODUCT_CATEGORY_TIER3 {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_CLOSURE_PRODUCT_CATEGORY_TIER3", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_CLOSURE_PRODUCT_MODEL_VERSION {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_CLOSURE_PRODUCT_MODEL_VERSION", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_CLOSURE_PRODUCT_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_CLOSURE_PRODUCT_NAME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_COMPANY {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_COMPANY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_CONTACT_COMPANY {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_CONTACT_COMPANY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_CONTACT_SENSITIVITY {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_CONTACT_SENSITIVITY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_COUNTRY {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_COUNTRY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_DEPARTMENT {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_DEPARTMENT", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_FIRST_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_FIRST_NAME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_HAS_IMPACT_CHANGED {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_HAS_IMPACT_CHANGED", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_HAS_PRIORITY_CHANGED {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_HAS_PRIORITY_CHANGED", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_HAS_SERVICE_TYPE_CHANGED {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_HAS_SERVICE_TYPE_CHANGED", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_HAS_STATUS_CHANGED {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_HAS_STATUS_CHANGED", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_HAS_SUPPORTGROUP_CHANGED {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_HAS_SUPPORTGROUP_CHANGED", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_HAS_URGENCY_CHANGED {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_HAS_URGENCY_CHANGED", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_HPD_CI {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_HPD_CI", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_HPD_CI_FORMNAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_HPD_CI_FORMNAME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_HPD_CI_RECONID {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_HPD_CI_RECONID", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_IMPACT {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_IMPACT", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_INCIDENT_NUMBER {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_INCIDENT_NUMBER", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_INTERNET_EMAIL {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_INTERNET_EMAIL", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_IS_NEW_ALERT {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_IS_NEW_ALERT", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_IS_UPDATED_ALERT {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_IS_UPDATED_ALERT", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_LAST_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_LAST_NAME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_MANUFACTURER {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_MANUFACTURER", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_MIDDLE_INITIAL {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_MIDDLE_INITIAL", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_NOTES {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_NOTES", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_ORGANIZATION {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_ORGANIZATION", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_PHONE_NUMBER {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_PHONE_NUMBER", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_PRIORITY {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_PRIORITY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_PRIORITY_WEIGHT {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_PRIORITY_WEIGHT", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_PRODUCT_CATEGORIZATION_TIER_1 {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_PRODUCT_CATEGORIZATION_TIER_1", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_PRODUCT_CATEGORIZATION_TIER_2 {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_PRODUCT_CATEGORIZATION_TIER_2", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_PRODUCT_CATEGORIZATION_TIER_3 {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_PRODUCT_CATEGORIZATION_TIER_3", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_PRODUCT_MODEL_VERSION {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_PRODUCT_MODEL_VERSION", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_PRODUCT_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_PRODUCT_NAME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_REGION {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_REGION", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_REPORTED_DATE {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_REPORTED_DATE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_REPORTED_DATESPECIFIED {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_REPORTED_DATESPECIFIED", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_REPORTED_SOURCE {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_REPORTED_SOURCE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_REQUIRED_RESOLUTION_DATE {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_REQUIRED_RESOLUTION_DATE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_REQUIRED_RESOLUTION_DATESPECIFIED {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_REQUIRED_RESOLUTION_DATESPECIFIED", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_RESOLUTION {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_RESOLUTION", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_RESOLUTION_CATEGORY {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_RESOLUTION_CATEGORY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_RESOLUTION_CATEGORY_TIER_2 {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_RESOLUTION_CATEGORY_TIER_2", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_RESOLUTION_CATEGORY_TIER_3 {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_RESOLUTION_CATEGORY_TIER_3", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_SERVICECI {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_SERVICECI", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_SERVICECI_RECONID {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_SERVICECI_RECONID", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_SERVICE_TYPE {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_SERVICE_TYPE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_SITE {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_SITE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_SITE_GROUP {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_SITE_GROUP", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_STATUS {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_STATUS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_STATUS_REASON {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_STATUS_REASON", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_STATUS_REASONSPECIFIED {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_STATUS_REASONSPECIFIED", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_SUBMIT_DATE {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_SUBMIT_DATE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_SUBMIT_DATESPECIFIED {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_SUBMIT_DATESPECIFIED", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_SUMMARY {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_SUMMARY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_SUPPORT_COMPANY {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_SUPPORT_COMPANY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_SUPPORT_ORGANIZATION {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_SUPPORT_ORGANIZATION", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_TARGET_DATE {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_TARGET_DATE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_TARGET_DATESPECIFIED {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_TARGET_DATESPECIFIED", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_URGENCY {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_URGENCY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_VIP {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_VIP", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCR_Z1D_CI_FORMNAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCR_Z1D_CI_FORMNAME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_CLOSED_ALERTS_UPDATED {
            get {
                return ResourceManager.GetString("MATCHFIELD_CLOSED_ALERTS_UPDATED", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_DELAYED_ALERTS_ABORTED {
            get {
                return ResourceManager.GetString("MATCHFIELD_DELAYED_ALERTS_ABORTED", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_DESCRIPTION {
            get {
                return ResourceManager.GetString("MATCHFIELD_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_DESTINATION {
            get {
                return ResourceManager.GetString("MATCHFIELD_DESTINATION", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_DESTINATION_SERVICE {
            get {
                return ResourceManager.GetString("MATCHFIELD_DESTINATION_SERVICE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_EA_DESCRIPTION {
            get {
                return ResourceManager.GetString("MATCHFIELD_EA_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_EA_ERRORCODE {
            get {
                return ResourceManager.GetString("MATCHFIELD_EA_ERRORCODE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_EA_SERVER {
            get {
                return ResourceManager.GetString("MATCHFIELD_EA_SERVER", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_EA_SERVERID {
            get {
                return ResourceManager.GetString("MATCHFIELD_EA_SERVERID", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_EA_SERVICE_STATUS {
            get {
                return ResourceManager.GetString("MATCHFIELD_EA_SERVICE_STATUS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_EA_SERVICE_STATUS_CHANGED {
            get {
                return ResourceManager.GetString("MATCHFIELD_EA_SERVICE_STATUS_CHANGED", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_EA_SERVICE_STATUS_CODE {
            get {
                return ResourceManager.GetString("MATCHFIELD_EA_SERVICE_STATUS_CODE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_EA_SEVERITY {
            get {
                return ResourceManager.GetString("MATCHFIELD_EA_SEVERITY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_EA_SOURCE {
            get {
                return ResourceManager.GetString("MATCHFIELD_EA_SOURCE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_EA_TIMESTAMP {
            get {
                return ResourceManager.GetString("MATCHFIELD_EA_TIMESTAMP", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_EVENT_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_EVENT_ID", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_EVENT_TEXT {
            get {
                return ResourceManager.GetString("MATCHFIELD_EVENT_TEXT", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_EXTERNAL_ALERT_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_EXTERNAL_ALERT_ID", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_HPNNM_CATEGORY {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_CATEGORY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_HPNNM_CATEGORY_RAW {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_CATEGORY_RAW", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_HPNNM_CHANGE_TYPE {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_CHANGE_TYPE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_HPNNM_CREATED {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_CREATED", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_HPNNM_DUPLICATE_COUNT {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_DUPLICATE_COUNT", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_HPNNM_FAMILY {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_FAMILY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_HPNNM_FAMILY_RAW {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_FAMILY_RAW", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_HPNNM_FIRST_OCCURENCE_TIME {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_FIRST_OCCURENCE_TIME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_HPNNM_FORMATTED_MESSAGE {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_FORMATTED_MESSAGE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_HPNNM_INCIDENT_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_INCIDENT_ID", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_HPNNM_IS_NEW_ALERT {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_IS_NEW_ALERT", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_HPNNM_IS_UPDATED_ALERT {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_IS_UPDATED_ALERT", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_HPNNM_LAST_OCCURENCE_TIME {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_LAST_OCCURENCE_TIME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_HPNNM_LIFECYCLE_STATE {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_LIFECYCLE_STATE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_HPNNM_LIFECYCLE_STATE_RAW {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_LIFECYCLE_STATE_RAW", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_HPNNM_MODIFIED {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_MODIFIED", resourceCulture);
            }
        }
    }
}
