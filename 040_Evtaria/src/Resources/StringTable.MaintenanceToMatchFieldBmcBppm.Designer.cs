namespace Resources {
    internal partial class StringTable {
        
        internal static string MAINTENANCE_LABEL_CALLOUTS {
            get {
                return ResourceManager.GetString("MAINTENANCE_LABEL_CALLOUTS", resourceCulture);
            }
        }
        
        internal static string MAINTENANCE_LABEL_CLOSED_TICKETS {
            get {
                return ResourceManager.GetString("MAINTENANCE_LABEL_CLOSED_TICKETS", resourceCulture);
            }
        }
        
        internal static string MAINTENANCE_LABEL_EVENT_MESSAGES {
            get {
                return ResourceManager.GetString("MAINTENANCE_LABEL_EVENT_MESSAGES", resourceCulture);
            }
        }
        
        internal static string MAINTENANCE_LABEL_INBOUND_MESSAGES {
            get {
                return ResourceManager.GetString("MAINTENANCE_LABEL_INBOUND_MESSAGES", resourceCulture);
            }
        }
        
        internal static string MAINTENANCE_LABEL_OUTBOUND_MESSAGES {
            get {
                return ResourceManager.GetString("MAINTENANCE_LABEL_OUTBOUND_MESSAGES", resourceCulture);
            }
        }
        
        internal static string MAINTENANCE_LABEL_REMOTEACTIONS {
            get {
                return ResourceManager.GetString("MAINTENANCE_LABEL_REMOTEACTIONS", resourceCulture);
            }
        }
        
        internal static string MAINTENANCE_LABEL_SYSTEM_EVENTS {
            get {
                return ResourceManager.GetString("MAINTENANCE_LABEL_SYSTEM_EVENTS", resourceCulture);
            }
        }
        
        internal static string MAINTENANCE_WINDOWS_CALENDAR_MONTH {
            get {
                return ResourceManager.GetString("MAINTENANCE_WINDOWS_CALENDAR_MONTH", resourceCulture);
            }
        }
        
        internal static string MAINTENANCE_WINDOWS_CALENDAR_NEXT {
            get {
                return ResourceManager.GetString("MAINTENANCE_WINDOWS_CALENDAR_NEXT", resourceCulture);
            }
        }
        
        internal static string MAINTENANCE_WINDOWS_CALENDAR_PREV {
            get {
                return ResourceManager.GetString("MAINTENANCE_WINDOWS_CALENDAR_PREV", resourceCulture);
            }
        }
        
        internal static string MAINTENANCE_WINDOWS_CALENDAR_WEEK {
            get {
                return ResourceManager.GetString("MAINTENANCE_WINDOWS_CALENDAR_WEEK", resourceCulture);
            }
        }
        
        internal static string MAINTENANCE_WINDOWS_DIALOG_BTN_CANCEL {
            get {
                return ResourceManager.GetString("MAINTENANCE_WINDOWS_DIALOG_BTN_CANCEL", resourceCulture);
            }
        }
        
        internal static string MAINTENANCE_WINDOWS_DIALOG_BTN_DELETE {
            get {
                return ResourceManager.GetString("MAINTENANCE_WINDOWS_DIALOG_BTN_DELETE", resourceCulture);
            }
        }
        
        internal static string MAINTENANCE_WINDOWS_DIALOG_BTN_SAVE {
            get {
                return ResourceManager.GetString("MAINTENANCE_WINDOWS_DIALOG_BTN_SAVE", resourceCulture);
            }
        }
        
        internal static string MAINTENANCE_WINDOWS_DIALOG_HEADLINE {
            get {
                return ResourceManager.GetString("MAINTENANCE_WINDOWS_DIALOG_HEADLINE", resourceCulture);
            }
        }
        
        internal static string MAINTENANCE_WINDOWS_DIALOG_NAME_WATERMARK {
            get {
                return ResourceManager.GetString("MAINTENANCE_WINDOWS_DIALOG_NAME_WATERMARK", resourceCulture);
            }
        }
        
        internal static string MAINTENANCE_WINDOWS_DIALOG_SEPARATOR_ENTITIES {
            get {
                return ResourceManager.GetString("MAINTENANCE_WINDOWS_DIALOG_SEPARATOR_ENTITIES", resourceCulture);
            }
        }
        
        internal static string MAINTENANCE_WINDOWS_DIALOG_SEPARATOR_ENTITIES_INFO {
            get {
                return ResourceManager.GetString("MAINTENANCE_WINDOWS_DIALOG_SEPARATOR_ENTITIES_INFO", resourceCulture);
            }
        }
        
        internal static string MAINTENANCE_WINDOWS_DIALOG_SEPARATOR_NAME {
            get {
                return ResourceManager.GetString("MAINTENANCE_WINDOWS_DIALOG_SEPARATOR_NAME", resourceCulture);
            }
        }
        
        internal static string MAINTENANCE_WINDOWS_DIALOG_SEPARATOR_NAME_INFO {
            get {
                return ResourceManager.GetString("MAINTENANCE_WINDOWS_DIALOG_SEPARATOR_NAME_INFO", resourceCulture);
            }
        }
        
        internal static string MAINTENANCE_WINDOWS_DIALOG_TABLE_NAME {
            get {
                return ResourceManager.GetString("MAINTENANCE_WINDOWS_DIALOG_TABLE_NAME", resourceCulture);
            }
        }
        
        internal static string MAINTENANCE_WINDOWS_DIALOG_TABLE_TYPE_POLICY {
            get {
                return ResourceManager.GetString("MAINTENANCE_WINDOWS_DIALOG_TABLE_TYPE_POLICY", resourceCulture);
            }
        }
        
        internal static string MAINTENANCE_WINDOWS_DIALOG_TABLE_TYPE_TAG {
            get {
                return ResourceManager.GetString("MAINTENANCE_WINDOWS_DIALOG_TABLE_TYPE_TAG", resourceCulture);
            }
        }
        
        internal static string MAINTENANCE_WINDOWS_FILTER_ALL {
            get {
                return ResourceManager.GetString("MAINTENANCE_WINDOWS_FILTER_ALL", resourceCulture);
            }
        }
        
        internal static string MAINTENANCE_WINDOWS_FILTER_ITEM_ALL_POLICIES {
            get {
                return ResourceManager.GetString("MAINTENANCE_WINDOWS_FILTER_ITEM_ALL_POLICIES", resourceCulture);
            }
        }
        
        internal static string MAINTENANCE_WINDOWS_FILTER_POLICIES {
            get {
                return ResourceManager.GetString("MAINTENANCE_WINDOWS_FILTER_POLICIES", resourceCulture);
            }
        }
        
        internal static string MAINTENANCE_WINDOWS_FILTER_TAGS {
            get {
                return ResourceManager.GetString("MAINTENANCE_WINDOWS_FILTER_TAGS", resourceCulture);
            }
        }
        
        internal static string MAINTENANCE_WINDOWS_POLICY_COUNT_FORMAT {
            get {
                return ResourceManager.GetString("MAINTENANCE_WINDOWS_POLICY_COUNT_FORMAT", resourceCulture);
            }
        }
        
        internal static string MAINTENANCE_WINDOWS_SLOT_POLICIES_MORE {
            get {
                return ResourceManager.GetString("MAINTENANCE_WINDOWS_SLOT_POLICIES_MORE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_ALERTS_CLOSED {
            get {
                return ResourceManager.GetString("MATCHFIELD_ALERTS_CLOSED", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_ATTACHMENTS {
            get {
                return ResourceManager.GetString("MATCHFIELD_ATTACHMENTS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_ADAPTER_HOST {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_ADAPTER_HOST", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_ADMINISTRATOR {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_ADMINISTRATOR", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_CLASSNAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_CLASSNAME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_DATE {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_DATE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_DATE_RECEPTION {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_DATE_RECEPTION", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_DURATION {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_DURATION", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_EA_CELL {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_EA_CELL", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_EVENT_HANDLE {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_EVENT_HANDLE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_IS_NEW_ALERT {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_IS_NEW_ALERT", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_IS_UPDATED_ALERT {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_IS_UPDATED_ALERT", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_ITSM_CATEGORY {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_ITSM_CATEGORY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_ITSM_COMPANY {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_ITSM_COMPANY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_ITSM_INCIDENT_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_ITSM_INCIDENT_ID", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_ITSM_INCIDENT_STATUS {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_ITSM_INCIDENT_STATUS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_ITSM_ITEM {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_ITSM_ITEM", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_ITSM_LOCATION {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_ITSM_LOCATION", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_ITSM_MANUFACTURER {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_ITSM_MANUFACTURER", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_ITSM_MODEL_VERSION {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_ITSM_MODEL_VERSION", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_ITSM_OPERATIONAL_CATEGORY1 {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_ITSM_OPERATIONAL_CATEGORY1", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_ITSM_OPERATIONAL_CATEGORY2 {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_ITSM_OPERATIONAL_CATEGORY2", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_ITSM_OPERATIONAL_CATEGORY3 {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_ITSM_OPERATIONAL_CATEGORY3", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_ITSM_PRODUCT_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_ITSM_PRODUCT_NAME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_ITSM_TYPE {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_ITSM_TYPE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_LIST_IMPACTED_SERVICES {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_LIST_IMPACTED_SERVICES", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_ABSTRACTED {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_ABSTRACTED", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_ABSTRACTION {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_ABSTRACTION", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_ACCOUNT {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_ACCOUNT", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_ACL {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_ACL", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_ACTION_COUNT {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_ACTION_COUNT", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_ARRIVAL_TIME {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_ARRIVAL_TIME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_ASSOCIATIONS {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_ASSOCIATIONS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_BAD_SLOT_NAMES {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_BAD_SLOT_NAMES", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_BAD_SLOT_VALUES {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_BAD_SLOT_VALUES", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_CAUSE {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_CAUSE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_CLIENT_ADDRESS {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_CLIENT_ADDRESS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_COLLECTORS {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_COLLECTORS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_DATE_MODIFICATION {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_DATE_MODIFICATION", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_EFFECTS {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_EFFECTS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_EVENT_CATEGORY {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_EVENT_CATEGORY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_EVENT_MODEL_VERSION {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_EVENT_MODEL_VERSION", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_EVENT_RELATIONS {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_EVENT_RELATIONS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_EVENT_SUBCATEGORY {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_EVENT_SUBCATEGORY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_HISTORY {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_HISTORY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_HOST {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_HOST", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_HOST_ADDRESS {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_HOST_ADDRESS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_HOST_CLASS {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_HOST_CLASS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_HOST_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_HOST_ID", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_INCIDENT_REPORT_TIME {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_INCIDENT_REPORT_TIME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_INCIDENT_TIME {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_INCIDENT_TIME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_LOCAL_RECEPTION_TIME {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_LOCAL_RECEPTION_TIME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_LOCATION {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_LOCATION", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_LONG_MSG {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_LONG_MSG", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_MODHIST {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_MODHIST", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_NOTES {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_NOTES", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_NOTIFICATION_HISTORY {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_NOTIFICATION_HISTORY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_OBJECT {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_OBJECT", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_OBJECT_CLASS {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_OBJECT_CLASS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_OBJECT_OWNER {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_OBJECT_OWNER", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_OBJECT_URI {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_OBJECT_URI", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_OPERATIONS {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_OPERATIONS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_ORIGIN {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_ORIGIN", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_ORIGINAL_PRIORITY {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_ORIGINAL_PRIORITY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_ORIGINAL_SEVERITY {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_ORIGINAL_SEVERITY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_ORIGIN_CLASS {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_ORIGIN_CLASS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_ORIGIN_KEY {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_ORIGIN_KEY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_ORIGIN_SEV {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_ORIGIN_SEV", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_OWNER {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_OWNER", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_PARAMETER {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_PARAMETER", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_PARAMETER_THRESHOLD {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_PARAMETER_THRESHOLD", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_PARAMETER_UNIT {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_PARAMETER_UNIT", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_PARAMETER_VALUE {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_PARAMETER_VALUE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_PRIORITY {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_PRIORITY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_PROPAGATIONS {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_PROPAGATIONS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_RELATIONSHIPS {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_RELATIONSHIPS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_RELATIONS_SOURCE {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_RELATIONS_SOURCE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_SERVICE {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_SERVICE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_SMC_ALIAS {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_SMC_ALIAS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_SMC_CAUSES {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_SMC_CAUSES", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_SMC_EFFECTS {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_SMC_EFFECTS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_SMC_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_SMC_ID", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_SMC_IMPACT {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_SMC_IMPACT", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_SMC_PRIORITY {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_SMC_PRIORITY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_SMC_TYPE {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_SMC_TYPE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_TIMEOUT {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_TIMEOUT", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_TOOL {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_TOOL", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_TOOL_ADDRESS {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_TOOL_ADDRESS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_TOOL_CLASS {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_TOOL_CLASS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_TOOL_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_TOOL_ID", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_TOOL_KEY {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_TOOL_KEY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_TOOL_RULE {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_TOOL_RULE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_TOOL_SEV {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_TOOL_SEV", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_TOOL_SUGGESTION {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_TOOL_SUGGESTION", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_TOOL_TIME {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_TOOL_TIME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_TOOL_URI {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_TOOL_URI", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_UEID {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_UEID", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_USING_ORGANIZATION {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_USING_ORGANIZATION", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MC_USING_ORGANIZATION_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MC_USING_ORGANIZATION_ID", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_MSG {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_MSG", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_PN_ALARM_EXEC_NOTIFY {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_PN_ALARM_EXEC_NOTIFY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_PN_ALARM_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_PN_ALARM_ID", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_PN_BASELINE_TYPE {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_PN_BASELINE_TYPE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_PN_DETAIL_DIAG {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_PN_DETAIL_DIAG", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_PN_DETAIL_DIAG_COUNT {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_PN_DETAIL_DIAG_COUNT", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_BMCBPPM_PN_DEVICE_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_BMCBPPM_PN_DEVICE_NAME", resourceCulture);
            }
        }
    }
}
