/*
 * Exposes a set of display texts as read-only static string properties, each keyed by a fixed
 * string literal. A read calls ResourceManager.GetString with that literal and the current value
 * of resourceCulture, and hands the result straight back to the caller. No getter caches,
 * validates or falls back on the returned text, so what a caller sees depends on the resource data
 * behind ResourceManager and on resourceCulture at the moment of each read. The properties are
 * grouped by key prefix and appear in ordinal order of their keys, with an underscore sorting
 * after every capital letter.
 */
namespace Resources {
    internal partial class StringTable {
        
        /// <summary>
        /// Paired with the _TITLE entry below, but nothing here ties the two together: each is a
        /// separate lookup, so a caller showing both performs two reads, and a change to one key's
        /// text leaves the other unchanged.
        /// </summary>
        internal static string CALLOUT_DETAILS_RUN_NOT_FAILED_ERROR_TEXT {
            get {
                // The result comes from the literal alone, not from the property name, so renaming
                // the property keeps the lookup working, while editing the literal makes it look
                // up a different entry. Example: a read of this property passes
                // "CALLOUT_DETAILS_RUN_NOT_FAILED_ERROR_TEXT" and whatever resourceCulture holds
                // right then.
                return ResourceManager.GetString("CALLOUT_DETAILS_RUN_NOT_FAILED_ERROR_TEXT", resourceCulture);
            }
        }
        
        internal static string CALLOUT_DETAILS_RUN_NOT_FAILED_ERROR_TITLE {
            get {
                // resourceCulture is read anew on every access rather than captured once. If it
                // changes between two reads of this property, the two reads can return different
                // text for the same key.
                return ResourceManager.GetString("CALLOUT_DETAILS_RUN_NOT_FAILED_ERROR_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        /// These two tab entries are independent keys read on demand. A caller that builds a tab
        /// strip gets fresh strings each time it reads them, so captions stored earlier won't
        /// follow a later change to resourceCulture.
        /// </summary>
        internal static string CALLOUT_DETAILS_TAB_DETAILS {
            get {
                return ResourceManager.GetString("CALLOUT_DETAILS_TAB_DETAILS", resourceCulture);
            }
        }
        
        internal static string CALLOUT_DETAILS_TAB_OVERVIEW {
            get {
                return ResourceManager.GetString("CALLOUT_DETAILS_TAB_OVERVIEW", resourceCulture);
            }
        }
        
        /// <summary>
        /// Nothing in this getter checks the returned value for null or empty. Whatever GetString
        /// yields for a missing or blank entry reaches the caller as is, so callers that
        /// concatenate or measure the text see exactly that value.
        /// </summary>
        internal static string CALLOUT_DETAILS_TITLE_DEFAULT_MESSAGE {
            get {
                return ResourceManager.GetString("CALLOUT_DETAILS_TITLE_DEFAULT_MESSAGE", resourceCulture);
            }
        }
        
        internal static string CALLOUT_DETAILS_TITLE_GENERAL {
            get {
                return ResourceManager.GetString("CALLOUT_DETAILS_TITLE_GENERAL", resourceCulture);
            }
        }
        
        internal static string CALLOUT_DETAILS_TITLE_GENERAL_PROPERTIES {
            get {
                return ResourceManager.GetString("CALLOUT_DETAILS_TITLE_GENERAL_PROPERTIES", resourceCulture);
            }
        }
        
        /// <summary>
        /// This entry is an example of the ordinal ordering: "ACTION" sorts before "ADD" because
        /// 'C' comes before 'D', and "ADD" sorts before "AD_HOC" because 'D' (0x44) comes before
        /// '_' (0x5F). A new key belongs where that byte-wise comparison places it.
        /// </summary>
        internal static string CALLOUT_EDIT_ACTION_AD_HOC_PREF {
            get {
                return ResourceManager.GetString("CALLOUT_EDIT_ACTION_AD_HOC_PREF", resourceCulture);
            }
        }
        
        internal static string CALLOUT_EDIT_ADD_MESSAGE {
            get {
                return ResourceManager.GetString("CALLOUT_EDIT_ADD_MESSAGE", resourceCulture);
            }
        }
        
        internal static string CALLOUT_EDIT_AD_HOC_HEADER {
            get {
                return ResourceManager.GetString("CALLOUT_EDIT_AD_HOC_HEADER", resourceCulture);
            }
        }
        
        internal static string CALLOUT_EDIT_CHANNEL {
            get {
                return ResourceManager.GetString("CALLOUT_EDIT_CHANNEL", resourceCulture);
            }
        }
        
        internal static string CALLOUT_EDIT_DRAG_DESTINATION {
            get {
                return ResourceManager.GetString("CALLOUT_EDIT_DRAG_DESTINATION", resourceCulture);
            }
        }
        
        /// <summary>
        /// "NOTIFY" sorts before "NO_" because 'T' (0x54) is below '_' (0x5F), which is why this
        /// entry sits above CALLOUT_EDIT_NO_DESTINATIONS despite the shorter prefix of the latter.
        /// </summary>
        internal static string CALLOUT_EDIT_NOTIFY_PROCEDURE {
            get {
                return ResourceManager.GetString("CALLOUT_EDIT_NOTIFY_PROCEDURE", resourceCulture);
            }
        }
        
        internal static string CALLOUT_EDIT_NO_DESTINATIONS {
            get {
                return ResourceManager.GetString("CALLOUT_EDIT_NO_DESTINATIONS", resourceCulture);
            }
        }
        
        internal static string CALLOUT_EDIT_WORKFLOW_TEAM {
            get {
                return ResourceManager.GetString("CALLOUT_EDIT_WORKFLOW_TEAM", resourceCulture);
            }
        }
        
        internal static string CALLOUT_EDIT_WORKFLOW_USER {
            get {
                return ResourceManager.GetString("CALLOUT_EDIT_WORKFLOW_USER", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key is a plain string literal, so a typo in it still compiles. The mismatch only
        /// shows up at run time, when the lookup returns whatever GetString gives for an unknown
        /// name, and nothing here turns that into an error.
        /// </summary>
        internal static string CALLOUT_ERROR_CODE_EXISTS {
            get {
                return ResourceManager.GetString("CALLOUT_ERROR_CODE_EXISTS", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each error key has its own getter. Any check that triggers this message lives with the
        /// caller; this property supplies only the text.
        /// </summary>
        internal static string CALLOUT_ERROR_MESSAGETEXT_REQUIRED {
            get {
                return ResourceManager.GetString("CALLOUT_ERROR_MESSAGETEXT_REQUIRED", resourceCulture);
            }
        }
        
        /// <summary>
        /// Every getter in the class follows the same shape: one call and one return, with no
        /// parameters. Any formatting such as inserting a time or a name into the text can only
        /// happen after the string is returned, at the call site.
        /// </summary>
        internal static string CALLOUT_INSTANCE_ACTIVE_SINCE {
            get {
                return ResourceManager.GetString("CALLOUT_INSTANCE_ACTIVE_SINCE", resourceCulture);
            }
        }
        
        /// <summary>
        /// The CALLOUT_INSTANCE_ALERT_ entries each map one key to one property. Choosing which of
        /// them to show for a given alert is left entirely to the caller, because none of these
        /// getters takes an argument that could select among them.
        /// </summary>
        internal static string CALLOUT_INSTANCE_ALERT_BROADCAST {
            get {
                return ResourceManager.GetString("CALLOUT_INSTANCE_ALERT_BROADCAST", resourceCulture);
            }
        }
        
        internal static string CALLOUT_INSTANCE_ALERT_BROADCAST_ACKNOWLEDGED {
            get {
                return ResourceManager.GetString("CALLOUT_INSTANCE_ALERT_BROADCAST_ACKNOWLEDGED", resourceCulture);
            }
        }
        
        internal static string CALLOUT_INSTANCE_ALERT_ESCALATION {
            get {
                return ResourceManager.GetString("CALLOUT_INSTANCE_ALERT_ESCALATION", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key and CALLOUT_INSTANCE_ALERT_ESCALATION differ only by a suffix, yet they are
        /// separate resource entries, so updating one translation does not carry over to the other.
        /// </summary>
        internal static string CALLOUT_INSTANCE_ALERT_ESCALATION_REMAINING {
            get {
                return ResourceManager.GetString("CALLOUT_INSTANCE_ALERT_ESCALATION_REMAINING", resourceCulture);
            }
        }
        
        internal static string CALLOUT_INSTANCE_ALERT_FEED {
            get {
                return ResourceManager.GetString("CALLOUT_INSTANCE_ALERT_FEED", resourceCulture);
            }
        }
        
        internal static string CALLOUT_INSTANCE_ALERT_FEED_DELIVER_INFO {
            get {
                return ResourceManager.GetString("CALLOUT_INSTANCE_ALERT_FEED_DELIVER_INFO", resourceCulture);
            }
        }
        
        internal static string CALLOUT_INSTANCE_ALERT_ONCALL {
            get {
                return ResourceManager.GetString("CALLOUT_INSTANCE_ALERT_ONCALL", resourceCulture);
            }
        }
        
        internal static string CALLOUT_INSTANCE_ALERT_USER {
            get {
                return ResourceManager.GetString("CALLOUT_INSTANCE_ALERT_USER", resourceCulture);
            }
        }
        
        internal static string CALLOUT_INSTANCE_EXECUTION_ERROR {
            get {
                return ResourceManager.GetString("CALLOUT_INSTANCE_EXECUTION_ERROR", resourceCulture);
            }
        }
        
        internal static string CALLOUT_INSTANCE_HEADER_NEW {
            get {
                return ResourceManager.GetString("CALLOUT_INSTANCE_HEADER_NEW", resourceCulture);
            }
        }
        
        internal static string CALLOUT_INSTANCE_HEADER_UPDATE {
            get {
                return ResourceManager.GetString("CALLOUT_INSTANCE_HEADER_UPDATE", resourceCulture);
            }
        }
        
        internal static string CALLOUT_INSTANCE_MADE_BY {
            get {
                return ResourceManager.GetString("CALLOUT_INSTANCE_MADE_BY", resourceCulture);
            }
        }
        
        internal static string CALLOUT_INSTANCE_NO_MESSAGES {
            get {
                return ResourceManager.GetString("CALLOUT_INSTANCE_NO_MESSAGES", resourceCulture);
            }
        }
        
        internal static string CALLOUT_INSTANCE_SEND_UPDATE {
            get {
                return ResourceManager.GetString("CALLOUT_INSTANCE_SEND_UPDATE", resourceCulture);
            }
        }
        
        internal static string CALLOUT_INSTANCE_SENT_AT {
            get {
                return ResourceManager.GetString("CALLOUT_INSTANCE_SENT_AT", resourceCulture);
            }
        }
        
        /// <summary>
        /// The three status entries FAILED, FINISHED and OPEN are read independently. No mapping
        /// from a status value to one of them exists in this class, so adding a status means adding
        /// both a key here and the caller's choice of it.
        /// </summary>
        internal static string CALLOUT_INSTANCE_STATUS_FAILED {
            get {
                return ResourceManager.GetString("CALLOUT_INSTANCE_STATUS_FAILED", resourceCulture);
            }
        }
        
        internal static string CALLOUT_INSTANCE_STATUS_FINISHED {
            get {
                return ResourceManager.GetString("CALLOUT_INSTANCE_STATUS_FINISHED", resourceCulture);
            }
        }
        
        internal static string CALLOUT_INSTANCE_STATUS_OPEN {
            get {
                return ResourceManager.GetString("CALLOUT_INSTANCE_STATUS_OPEN", resourceCulture);
            }
        }
        
        /// <summary>
        /// Adding a property means copying this getter shape, keeping the literal identical to the
        /// entry name in the resource data, and placing it by ordinal key order to keep the layout
        /// consistent.
        /// </summary>
        internal static string CALLOUT_INSTANCE_TRIGGERED_AT {
            get {
                return ResourceManager.GetString("CALLOUT_INSTANCE_TRIGGERED_AT", resourceCulture);
            }
        }
        
        internal static string CALLOUT_JOURNAL_ACTIVE {
            get {
                return ResourceManager.GetString("CALLOUT_JOURNAL_ACTIVE", resourceCulture);
            }
        }
        
        internal static string CALLOUT_JOURNAL_ALL {
            get {
                return ResourceManager.GetString("CALLOUT_JOURNAL_ALL", resourceCulture);
            }
        }
        
        internal static string CALLOUT_JOURNAL_HEADER {
            get {
                return ResourceManager.GetString("CALLOUT_JOURNAL_HEADER", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like every entry, this one returns a new lookup result per access. Callers reading it in
        /// a loop repeat the lookup each time, because the property keeps no copy.
        /// </summary>
        internal static string CALLOUT_OVERVIEW_DATA_DELETED {
            get {
                return ResourceManager.GetString("CALLOUT_OVERVIEW_DATA_DELETED", resourceCulture);
            }
        }
        
        internal static string CALLOUT_OVERVIEW_LASTCALLOUT_NONE {
            get {
                return ResourceManager.GetString("CALLOUT_OVERVIEW_LASTCALLOUT_NONE", resourceCulture);
            }
        }
        
        internal static string CALLOUT_OVERVIEW_NONE_SELECTED {
            get {
                return ResourceManager.GetString("CALLOUT_OVERVIEW_NONE_SELECTED", resourceCulture);
            }
        }
        
        internal static string CALLOUT_OVERVIEW_REFRESH {
            get {
                return ResourceManager.GetString("CALLOUT_OVERVIEW_REFRESH", resourceCulture);
            }
        }
        
        /// <summary>
        /// "OWNERSHIP" follows the CALLOUT_OVERVIEW_ block because 'V' sorts before 'W' at the
        /// second letter after "O".
        /// </summary>
        internal static string CALLOUT_OWNERSHIP_TAB_HEADER {
            get {
                return ResourceManager.GetString("CALLOUT_OWNERSHIP_TAB_HEADER", resourceCulture);
            }
        }
        
        internal static string CALLOUT_PARAM_CODE {
            get {
                return ResourceManager.GetString("CALLOUT_PARAM_CODE", resourceCulture);
            }
        }
        
        internal static string CALLOUT_PARAM_MESSAGETEXT {
            get {
                return ResourceManager.GetString("CALLOUT_PARAM_MESSAGETEXT", resourceCulture);
            }
        }
        
        internal static string CALLOUT_PARAM_NAME {
            get {
                return ResourceManager.GetString("CALLOUT_PARAM_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        /// The CALLOUT_POLICY_ group spans from CONFIRM to TAB_INFO. Inside it, "MORE" precedes
        /// "MORE_OPTIONS_HEADER" because a key that is a prefix of another sorts first.
        /// </summary>
        internal static string CALLOUT_POLICY_CONFIRM {
            get {
                return ResourceManager.GetString("CALLOUT_POLICY_CONFIRM", resourceCulture);
            }
        }
        
        internal static string CALLOUT_POLICY_DESTINATION {
            get {
                return ResourceManager.GetString("CALLOUT_POLICY_DESTINATION", resourceCulture);
            }
        }
        
        internal static string CALLOUT_POLICY_MORE {
            get {
                return ResourceManager.GetString("CALLOUT_POLICY_MORE", resourceCulture);
            }
        }
        
        internal static string CALLOUT_POLICY_MORE_OPTIONS_HEADER {
            get {
                return ResourceManager.GetString("CALLOUT_POLICY_MORE_OPTIONS_HEADER", resourceCulture);
            }
        }
        
        internal static string CALLOUT_POLICY_NOTIFICATION_ALERTING_DETAILS {
            get {
                return ResourceManager.GetString("CALLOUT_POLICY_NOTIFICATION_ALERTING_DETAILS", resourceCulture);
            }
        }
        
        internal static string CALLOUT_POLICY_NOTIFICATION_CHANNEL {
            get {
                return ResourceManager.GetString("CALLOUT_POLICY_NOTIFICATION_CHANNEL", resourceCulture);
            }
        }
        
        internal static string CALLOUT_POLICY_NOTIFICATION_METHOD {
            get {
                return ResourceManager.GetString("CALLOUT_POLICY_NOTIFICATION_METHOD", resourceCulture);
            }
        }
        
        internal static string CALLOUT_POLICY_OPTIONS_NOTIFY_PROCEDURE_ADDRESS {
            get {
                return ResourceManager.GetString("CALLOUT_POLICY_OPTIONS_NOTIFY_PROCEDURE_ADDRESS", resourceCulture);
            }
        }
        
        internal static string CALLOUT_POLICY_OPTIONS_NOTIFY_PROCEDURE_BROADCAST {
            get {
                return ResourceManager.GetString("CALLOUT_POLICY_OPTIONS_NOTIFY_PROCEDURE_BROADCAST", resourceCulture);
            }
        }
        
        internal static string CALLOUT_POLICY_OPTIONS_NOTIFY_PROCEDURE_ESCALATION {
            get {
                return ResourceManager.GetString("CALLOUT_POLICY_OPTIONS_NOTIFY_PROCEDURE_ESCALATION", resourceCulture);
            }
        }
        
        internal static string CALLOUT_POLICY_OPTIONS_NOTIFY_PROCEDURE_USER {
            get {
                return ResourceManager.GetString("CALLOUT_POLICY_OPTIONS_NOTIFY_PROCEDURE_USER", resourceCulture);
            }
        }
        
        internal static string CALLOUT_POLICY_RESPONSE {
            get {
                return ResourceManager.GetString("CALLOUT_POLICY_RESPONSE", resourceCulture);
            }
        }
        
        internal static string CALLOUT_POLICY_SELECT_DESTINATION {
            get {
                return ResourceManager.GetString("CALLOUT_POLICY_SELECT_DESTINATION", resourceCulture);
            }
        }
        
        internal static string CALLOUT_POLICY_TABLE_TITLE {
            get {
                return ResourceManager.GetString("CALLOUT_POLICY_TABLE_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        /// "TABLE_TITLE" sits above "TAB_ACK_INPUT_ERROR" because 'L' (0x4C) is below '_' (0x5F),
        /// the same rule that orders the other underscore cases in this class.
        /// </summary>
        internal static string CALLOUT_POLICY_TAB_ACK_INPUT_ERROR {
            get {
                return ResourceManager.GetString("CALLOUT_POLICY_TAB_ACK_INPUT_ERROR", resourceCulture);
            }
        }
        
        internal static string CALLOUT_POLICY_TAB_HEADER {
            get {
                return ResourceManager.GetString("CALLOUT_POLICY_TAB_HEADER", resourceCulture);
            }
        }
        
        internal static string CALLOUT_POLICY_TAB_INFO {
            get {
                return ResourceManager.GetString("CALLOUT_POLICY_TAB_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        /// CALLOUT_RAISE_HEADER comes after the whole CALLOUT_POLICY_ group, since 'P' sorts before
        /// 'R' at the first differing character.
        /// </summary>
        internal static string CALLOUT_RAISE_HEADER {
            get {
                return ResourceManager.GetString("CALLOUT_RAISE_HEADER", resourceCulture);
            }
        }
        
        internal static string CALLOUT_SMS {
            get {
                return ResourceManager.GetString("CALLOUT_SMS", resourceCulture);
            }
        }
        
        internal static string CALLOUT_TITLE_OWNERS {
            get {
                return ResourceManager.GetString("CALLOUT_TITLE_OWNERS", resourceCulture);
            }
        }
        
        internal static string CALLOUT_VOICE {
            get {
                return ResourceManager.GetString("CALLOUT_VOICE", resourceCulture);
            }
        }
        
        /// <summary>
        /// CANCEL carries no prefix and falls between CALLOUT_VOICE and CHANNEL_PROPERTY_NO_TENANT.
        /// "CALLOUT" sorts before "CANCEL" because 'L' precedes 'N' at the third character.
        /// </summary>
        internal static string CANCEL {
            get {
                return ResourceManager.GetString("CANCEL", resourceCulture);
            }
        }
        
        /// <summary>
        /// The two CHANNEL_PROPERTY_ keys are separate lookups with no shared state, so a caller
        /// showing the tenant list and the no-tenant case reads whichever one it needs.
        /// </summary>
        internal static string CHANNEL_PROPERTY_NO_TENANT {
            get {
                return ResourceManager.GetString("CHANNEL_PROPERTY_NO_TENANT", resourceCulture);
            }
        }
        
        internal static string CHANNEL_PROPERTY_TENANTS {
            get {
                return ResourceManager.GetString("CHANNEL_PROPERTY_TENANTS", resourceCulture);
            }
        }
        
        internal static string CLOUD_TEAM_ACTIONS_ADD {
            get {
                return ResourceManager.GetString("CLOUD_TEAM_ACTIONS_ADD", resourceCulture);
            }
        }
        
        /// <summary>
        /// The seven CLOUD_TEAM_STATUS_ entries run from API_KEY_INVALID to UNKNOWN and return only
        /// text. Turning a team status into one of them happens in the caller, and a status without
        /// a matching key needs a new property here.
        /// </summary>
        internal static string CLOUD_TEAM_STATUS_API_KEY_INVALID {
            get {
                return ResourceManager.GetString("CLOUD_TEAM_STATUS_API_KEY_INVALID", resourceCulture);
            }
        }
        
        internal static string CLOUD_TEAM_STATUS_DELETED {
            get {
                return ResourceManager.GetString("CLOUD_TEAM_STATUS_DELETED", resourceCulture);
            }
        }
        
        internal static string CLOUD_TEAM_STATUS_ERROR {
            get {
                return ResourceManager.GetString("CLOUD_TEAM_STATUS_ERROR", resourceCulture);
            }
        }
        
        internal static string CLOUD_TEAM_STATUS_INACTIVE {
            get {
                return ResourceManager.GetString("CLOUD_TEAM_STATUS_INACTIVE", resourceCulture);
            }
        }
        
        internal static string CLOUD_TEAM_STATUS_OK {
            get {
                return ResourceManager.GetString("CLOUD_TEAM_STATUS_OK", resourceCulture);
            }
        }
        
        internal static string CLOUD_TEAM_STATUS_TEAM_NOT_FOUND {
            get {
                return ResourceManager.GetString("CLOUD_TEAM_STATUS_TEAM_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string CLOUD_TEAM_STATUS_UNKNOWN {
            get {
                return ResourceManager.GetString("CLOUD_TEAM_STATUS_UNKNOWN", resourceCulture);
            }
        }
        
        /// <summary>
        /// The two COLOR_THEME_ entries supply labels only. Nothing in these getters applies or
        /// stores a theme.
        /// </summary>
        internal static string COLOR_THEME_DARK {
            get {
                return ResourceManager.GetString("COLOR_THEME_DARK", resourceCulture);
            }
        }
        
        internal static string COLOR_THEME_DEFAULT {
            get {
                return ResourceManager.GetString("COLOR_THEME_DEFAULT", resourceCulture);
            }
        }
        
        /// <summary>
        /// The COMPONENT_DISPLAYNAME_ block supplies one label per component key. As everywhere
        /// else, the component a label belongs to is chosen by the caller, not by anything in this
        /// class.
        /// </summary>
        internal static string COMPONENT_DISPLAYNAME_ADSYNCHRONIZER {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_ADSYNCHRONIZER", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_BMCBPPM_CONNECTOR {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_BMCBPPM_CONNECTOR", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_BMCR_CONNECTOR {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_BMCR_CONNECTOR", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_CHANNEL_HOST {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_CHANNEL_HOST", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_CLIENTAPI {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_CLIENTAPI", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_COMMAND_LINE_TOOL {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_COMMAND_LINE_TOOL", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_EACLIENTAPI {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_EACLIENTAPI", resourceCulture);
            }
        }
        
        /// <summary>
        /// "EMAIL" sorts before "EMAILMODULE" and both before "EMERGENCYCALLOUTS". The shorter
        /// prefix comes first, and 'A' precedes 'E' at the third letter.
        /// </summary>
        internal static string COMPONENT_DISPLAYNAME_EMAIL {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_EMAIL", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_EMAILMODULE {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_EMAILMODULE", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_EMERGENCYCALLOUTS {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_EMERGENCYCALLOUTS", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_ENTERPRISEALERT {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_ENTERPRISEALERT", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_EVENTCONNECTORSERVER {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_EVENTCONNECTORSERVER", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_EVENTPROVIDERAPI {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_EVENTPROVIDERAPI", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_FAXMODULE {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_FAXMODULE", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_HPNNMCONNECTOR {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_HPNNMCONNECTOR", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_HPOMCONNECTOR {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_HPOMCONNECTOR", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_HPOOCONNECTOR {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_HPOOCONNECTOR", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_HPSMCONNECTOR {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_HPSMCONNECTOR", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_HTTPCLIENT {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_HTTPCLIENT", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_HTTPSERVER {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_HTTPSERVER", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_IMSERVICE {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_IMSERVICE", resourceCulture);
            }
        }
        
        /// <summary>
        /// The INTERNAL_ sub-group sits between IMSERVICE and ITM_CONNECTOR because "IM" &lt; "IN"
        /// &lt; "IT" at the second letter.
        /// </summary>
        internal static string COMPONENT_DISPLAYNAME_INTERNAL_COMPONENT_MANAGER {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_INTERNAL_COMPONENT_MANAGER", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_INTERNAL_FILE_INTERFACE_MANAGER {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_INTERNAL_FILE_INTERFACE_MANAGER", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_INTERNAL_INFORMATION_MANAGER {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_INTERNAL_INFORMATION_MANAGER", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_INTERNAL_LOG_MANAGER {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_INTERNAL_LOG_MANAGER", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_INTERNAL_MAIN_MANAGER {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_INTERNAL_MAIN_MANAGER", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_INTERNAL_MQ_MANAGER {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_INTERNAL_MQ_MANAGER", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_INTERNAL_POLICY_MANAGER {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_INTERNAL_POLICY_MANAGER", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_INTERNAL_PROFILE_MANAGER {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_INTERNAL_PROFILE_MANAGER", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_INTERNAL_QUEUE_MANAGER {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_INTERNAL_QUEUE_MANAGER", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_INTERNAL_REDUNDANCY_MANAGER {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_INTERNAL_REDUNDANCY_MANAGER", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_INTERNAL_SECURITY_MANAGER {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_INTERNAL_SECURITY_MANAGER", resourceCulture);
            }
        }
        
        /// <summary>
        /// COMPONENT_DISPLAYNAME_INTERNAL_SMTP_MANAGER and COMPONENT_DISPLAYNAME_SMTP further down
        /// are different keys with separate lookups, so their texts can differ and changing one
        /// leaves the other alone.
        /// </summary>
        internal static string COMPONENT_DISPLAYNAME_INTERNAL_SMTP_MANAGER {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_INTERNAL_SMTP_MANAGER", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_INTERNAL_SPLITTING_MANAGER {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_INTERNAL_SPLITTING_MANAGER", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_INTERNAL_WORKLOAD_MANAGER {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_INTERNAL_WORKLOAD_MANAGER", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_ITM_CONNECTOR {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_ITM_CONNECTOR", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_KERNEL {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_KERNEL", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_MOM_CONNECTOR {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_MOM_CONNECTOR", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_OCSMODULE {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_OCSMODULE", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_OMSCONNECTOR {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_OMSCONNECTOR", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_OPCCONNECTOR {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_OPCCONNECTOR", resourceCulture);
            }
        }
        
        /// <summary>
        /// "OPC" sorts before "OPERATIONS" because 'C' precedes 'E' at the third character. Keys
        /// that share a long prefix are ordered by their first differing byte.
        /// </summary>
        internal static string COMPONENT_DISPLAYNAME_OPERATIONSMODULE {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_OPERATIONSMODULE", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_PAGINGSERVICE {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_PAGINGSERVICE", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_PUSHNOTIFICATIONSMODULE {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_PUSHNOTIFICATIONSMODULE", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_RESTAPI {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_RESTAPI", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_SCO_CONNECTOR {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_SCO_CONNECTOR", resourceCulture);
            }
        }
        
        /// <summary>
        /// "SCO_CONNECTOR", "SCRIPTINGHOST" and "SCSM_CONNECTOR" follow one another because 'O'
        /// &lt; 'R' &lt; 'S' at the third character, independent of the underscores that come
        /// later.
        /// </summary>
        internal static string COMPONENT_DISPLAYNAME_SCRIPTINGHOST {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_SCRIPTINGHOST", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_SCSM_CONNECTOR {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_SCSM_CONNECTOR", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_SERIAL_CONNECTOR {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_SERIAL_CONNECTOR", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_SERVICENOWCONNECTOR {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_SERVICENOWCONNECTOR", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_SMPP {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_SMPP", resourceCulture);
            }
        }
        
        /// <summary>
        /// SMPP_SERVER follows plain SMPP because the shorter key is a prefix of the longer one.
        /// The two are still separate entries with separate texts.
        /// </summary>
        internal static string COMPONENT_DISPLAYNAME_SMPP_SERVER {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_SMPP_SERVER", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_SMSFINDERSMSSERVER {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_SMSFINDERSMSSERVER", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_SMSMMS {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_SMSMMS", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_SMTP {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_SMTP", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_SNMPCONNECTOR {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_SNMPCONNECTOR", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_TASKSCHEDULERMODULE {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_TASKSCHEDULERMODULE", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_UCP {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_UCP", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_VOICESERVICE {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_VOICESERVICE", resourceCulture);
            }
        }
        
        /// <summary>
        /// "VOICESERVICE" precedes "VOIPMODULE" because 'C' sorts before 'P' at the fourth
        /// character.
        /// </summary>
        internal static string COMPONENT_DISPLAYNAME_VOIPMODULE {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_VOIPMODULE", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DISPLAYNAME_WEBCONNECTOR {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_WEBCONNECTOR", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the final entry and the last key in ordinal order. A new COMPONENT_DISPLAYNAME_
        /// key sorting after "WEBPORTAL" would go below it, keeping the same one-call getter shape.
        /// </summary>
        internal static string COMPONENT_DISPLAYNAME_WEBPORTAL {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_WEBPORTAL", resourceCulture);
            }
        }
    }
}
