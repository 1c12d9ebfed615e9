/*
 * Exposes localized UI text as read-only static string properties, one per resource key, from
 * CONFIG_UA_MOBILEAPP_IDENTITY_REFRESH_TOKEN_SLIDING through ENTITY_TYPE_CLOUD_TEAM. Every getter
 * works the same way: it passes a literal key equal to its own name, together with the shared
 * resourceCulture value, to ResourceManager.GetString and returns the result unchanged. Nothing is
 * cached or transformed, so each read performs a fresh lookup and reflects whatever
 * resourceCulture holds at that moment. Properties appear in ordinal order of their keys, which
 * keeps prefixes such as CONFIRM_DELETE_, DASHBOARD_ and ENTITY_TYPE_ together, though no code
 * depends on that order.
 */
namespace Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal partial class StringTable {
        
        /// <summary>
        /// The key literal repeats the property name by hand. Renaming the property leaves the
        /// lookup intact, but editing the literal needs a matching entry in the resource data, or
        /// the lookup finds nothing.
        /// </summary>
        internal static string CONFIG_UA_MOBILEAPP_IDENTITY_REFRESH_TOKEN_SLIDING {
            get {
                // If ResourceManager is a System.Resources.ResourceManager, GetString returns null
                // rather than throwing when no entry matches the key. It also matches keys
                // case-sensitively unless its IgnoreCase flag is set, so "config_ua_webapp" would
                // not find CONFIG_UA_WEBAPP.
                return ResourceManager.GetString("CONFIG_UA_MOBILEAPP_IDENTITY_REFRESH_TOKEN_SLIDING", resourceCulture);
            }
        }
        
        /// <summary>
        /// The tooltip is its own entry, resolved separately from
        /// CONFIG_UA_MOBILEAPP_IDENTITY_REFRESH_TOKEN_SLIDING. A missing tooltip entry makes only
        /// this property return null and leaves the label text untouched.
        /// </summary>
        internal static string CONFIG_UA_MOBILEAPP_IDENTITY_REFRESH_TOKEN_SLIDING_TOOLTIP {
            get {
                return ResourceManager.GetString("CONFIG_UA_MOBILEAPP_IDENTITY_REFRESH_TOKEN_SLIDING_TOOLTIP", resourceCulture);
            }
        }
        
        /// <summary>
        /// There is no setter, so this text can only change by editing the resource entry for this
        /// key, never at run time through this class.
        /// </summary>
        internal static string CONFIG_UA_MOBILEAPP_LOGIN {
            get {
                return ResourceManager.GetString("CONFIG_UA_MOBILEAPP_LOGIN", resourceCulture);
            }
        }
        
        /// <summary>
        /// resourceCulture is read on every call rather than captured once. Assigning it a new
        /// culture changes what this and every other getter returns on the next access.
        /// </summary>
        internal static string CONFIG_UA_RELOGIN_REQUIRED {
            get {
                return ResourceManager.GetString("CONFIG_UA_RELOGIN_REQUIRED", resourceCulture);
            }
        }
        
        /// <summary>
        /// With the standard ResourceManager, a null resourceCulture makes GetString use the
        /// current thread's UI culture. A culture whose resources lack this key falls back through
        /// its parent cultures to the neutral resources.
        /// </summary>
        internal static string CONFIG_UA_SAVED_SUCCESSFULLY {
            get {
                return ResourceManager.GetString("CONFIG_UA_SAVED_SUCCESSFULLY", resourceCulture);
            }
        }
        
        /// <summary>
        /// CONFIG_UA_WEBAPP and CONFIG_UA_WEBAPP_TOOLTIP below use the same label-and-tooltip
        /// pairing as the mobile-app refresh-token entries, and each key is resolved on its own.
        /// </summary>
        internal static string CONFIG_UA_WEBAPP {
            get {
                return ResourceManager.GetString("CONFIG_UA_WEBAPP", resourceCulture);
            }
        }
        
        /// <summary>
        /// CONFIG_UA_WEBAPP_AUTH_EA and CONFIG_UA_WEBAPP_AUTH_SSO are two independent entries.
        /// Nothing in this class selects between them, so whoever reads them decides which text to
        /// show.
        /// </summary>
        internal static string CONFIG_UA_WEBAPP_AUTH_EA {
            get {
                return ResourceManager.GetString("CONFIG_UA_WEBAPP_AUTH_EA", resourceCulture);
            }
        }
        
        internal static string CONFIG_UA_WEBAPP_AUTH_SSO {
            get {
                return ResourceManager.GetString("CONFIG_UA_WEBAPP_AUTH_SSO", resourceCulture);
            }
        }
        
        /// <summary>
        /// An entry that exists but holds an empty value comes back as an empty string, not null. A
        /// caller that checks only for null will therefore show blank text instead of falling back.
        /// </summary>
        internal static string CONFIG_UA_WEBAPP_LOGIN {
            get {
                return ResourceManager.GetString("CONFIG_UA_WEBAPP_LOGIN", resourceCulture);
            }
        }
        
        internal static string CONFIG_UA_WEBAPP_TOOLTIP {
            get {
                return ResourceManager.GetString("CONFIG_UA_WEBAPP_TOOLTIP", resourceCulture);
            }
        }
        
        /// <summary>
        /// Being internal and static, this property is reachable only from code in the same
        /// assembly, and it needs no StringTable instance.
        /// </summary>
        internal static string CONFIG_UPGRADE {
            get {
                return ResourceManager.GetString("CONFIG_UPGRADE", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each read repeats the lookup, so code that uses this text ten times in a loop makes ten
        /// GetString calls.
        /// </summary>
        internal static string CONFIG_VALIDATE_CONNECTION {
            get {
                return ResourceManager.GetString("CONFIG_VALIDATE_CONNECTION", resourceCulture);
            }
        }
        
        internal static string CONFIG_WEBSERVICE_DL_REMOTECLI {
            get {
                return ResourceManager.GetString("CONFIG_WEBSERVICE_DL_REMOTECLI", resourceCulture);
            }
        }
        
        /// <summary>
        /// CONFIG_WEBSERVICE_NO_PROVIDERS is a separate key from CONFIG_WEBSERVICE_PROVIDERS. Its
        /// text is not derived from the other entry, and translating one leaves the other as
        /// stored.
        /// </summary>
        internal static string CONFIG_WEBSERVICE_NO_PROVIDERS {
            get {
                return ResourceManager.GetString("CONFIG_WEBSERVICE_NO_PROVIDERS", resourceCulture);
            }
        }
        
        /// <summary>
        /// CONFIG_WEBSERVICE_PROVIDERS sorts before CONFIG_WEBSERVICE_PROVIDER_NAME because ordinal
        /// comparison puts 'S' (0x53) ahead of '_' (0x5F) at the first differing character.
        /// </summary>
        internal static string CONFIG_WEBSERVICE_PROVIDERS {
            get {
                return ResourceManager.GetString("CONFIG_WEBSERVICE_PROVIDERS", resourceCulture);
            }
        }
        
        internal static string CONFIG_WEBSERVICE_PROVIDER_NAME {
            get {
                return ResourceManager.GetString("CONFIG_WEBSERVICE_PROVIDER_NAME", resourceCulture);
            }
        }
        
        internal static string CONFIG_WEBSERVICE_URL {
            get {
                return ResourceManager.GetString("CONFIG_WEBSERVICE_URL", resourceCulture);
            }
        }
        
        /// <summary>
        /// CONFIG_WIZARD_STEP is the last CONFIG_ key. The CONFIRM_ keys follow it because, at the
        /// sixth character, 'G' (0x47) precedes 'R' (0x52).
        /// </summary>
        internal static string CONFIG_WIZARD_STEP {
            get {
                return ResourceManager.GetString("CONFIG_WIZARD_STEP", resourceCulture);
            }
        }
        
        /// <summary>
        /// Several CONFIRM_DELETE_ subjects come as a plain key and a _SINGLE key. Both texts are
        /// returned exactly as stored; no count is passed in or checked here, so choosing between
        /// them is left to the caller.
        /// </summary>
        internal static string CONFIRM_DELETE_ALERT_POLICY {
            get {
                return ResourceManager.GetString("CONFIRM_DELETE_ALERT_POLICY", resourceCulture);
            }
        }
        
        internal static string CONFIRM_DELETE_ALERT_POLICY_SINGLE {
            get {
                return ResourceManager.GetString("CONFIRM_DELETE_ALERT_POLICY_SINGLE", resourceCulture);
            }
        }
        
        internal static string CONFIRM_DELETE_CONN {
            get {
                return ResourceManager.GetString("CONFIRM_DELETE_CONN", resourceCulture);
            }
        }
        
        /// <summary>
        /// A caller that passes this text to string.Format as the format argument gets
        /// ArgumentNullException when the lookup returned null. String concatenation, by contrast,
        /// treats the null as empty.
        /// </summary>
        internal static string CONFIRM_DELETE_CONN_SINGLE {
            get {
                return ResourceManager.GetString("CONFIRM_DELETE_CONN_SINGLE", resourceCulture);
            }
        }
        
        internal static string CONFIRM_DELETE_ES {
            get {
                return ResourceManager.GetString("CONFIRM_DELETE_ES", resourceCulture);
            }
        }
        
        internal static string CONFIRM_DELETE_ES_SINGLE {
            get {
                return ResourceManager.GetString("CONFIRM_DELETE_ES_SINGLE", resourceCulture);
            }
        }
        
        internal static string CONFIRM_DELETE_NC {
            get {
                return ResourceManager.GetString("CONFIRM_DELETE_NC", resourceCulture);
            }
        }
        
        internal static string CONFIRM_DELETE_NC_SINGLE {
            get {
                return ResourceManager.GetString("CONFIRM_DELETE_NC_SINGLE", resourceCulture);
            }
        }
        
        internal static string CONFIRM_DELETE_REMOTE_ACTION {
            get {
                return ResourceManager.GetString("CONFIRM_DELETE_REMOTE_ACTION", resourceCulture);
            }
        }
        
        internal static string CONFIRM_DELETE_SCHEDULE {
            get {
                return ResourceManager.GetString("CONFIRM_DELETE_SCHEDULE", resourceCulture);
            }
        }
        
        internal static string CONFIRM_DELETE_SERVICE_TEAM {
            get {
                return ResourceManager.GetString("CONFIRM_DELETE_SERVICE_TEAM", resourceCulture);
            }
        }
        
        internal static string CONFIRM_DELETE_SUBSCRIPTION_USER {
            get {
                return ResourceManager.GetString("CONFIRM_DELETE_SUBSCRIPTION_USER", resourceCulture);
            }
        }
        
        /// <summary>
        /// CONFIRM_DELETE_USER, CONFIRM_DELETE_USER_FROM_TEAM and CONFIRM_DELETE_USER_IN_DETAILS
        /// are three unrelated lookups. Rewording one entry leaves the other two unchanged.
        /// </summary>
        internal static string CONFIRM_DELETE_USER {
            get {
                return ResourceManager.GetString("CONFIRM_DELETE_USER", resourceCulture);
            }
        }
        
        internal static string CONFIRM_DELETE_USER_FROM_TEAM {
            get {
                return ResourceManager.GetString("CONFIRM_DELETE_USER_FROM_TEAM", resourceCulture);
            }
        }
        
        internal static string CONFIRM_DELETE_USER_IN_DETAILS {
            get {
                return ResourceManager.GetString("CONFIRM_DELETE_USER_IN_DETAILS", resourceCulture);
            }
        }
        
        /// <summary>
        /// CONNECTOR_TEMPLATES_DOWNLOAD and CONTEXTMENU_DOWNLOAD_TEMPLATE are stored under
        /// different keys, so the two can carry different wording even though their names overlap.
        /// </summary>
        internal static string CONNECTOR_TEMPLATES_DOWNLOAD {
            get {
                return ResourceManager.GetString("CONNECTOR_TEMPLATES_DOWNLOAD", resourceCulture);
            }
        }
        
        internal static string CONNECTOR_TEMPLATES_OPTIONS {
            get {
                return ResourceManager.GetString("CONNECTOR_TEMPLATES_OPTIONS", resourceCulture);
            }
        }
        
        internal static string CONNECTOR_TEMPLATES_OVERVIEW_DESCRIPTION {
            get {
                return ResourceManager.GetString("CONNECTOR_TEMPLATES_OVERVIEW_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string CONNECTOR_TEMPLATES_OVERVIEW_NAME {
            get {
                return ResourceManager.GetString("CONNECTOR_TEMPLATES_OVERVIEW_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        /// CONNECTOR_TEMPLATES_OVERVIEW_STATUS and CONNECTOR_TEMPLATES_STATUS_INSTALLED are
        /// distinct keys. When one entry is absent, this class never substitutes the other's text.
        /// </summary>
        internal static string CONNECTOR_TEMPLATES_OVERVIEW_STATUS {
            get {
                return ResourceManager.GetString("CONNECTOR_TEMPLATES_OVERVIEW_STATUS", resourceCulture);
            }
        }
        
        internal static string CONNECTOR_TEMPLATES_STATUS_INSTALLED {
            get {
                return ResourceManager.GetString("CONNECTOR_TEMPLATES_STATUS_INSTALLED", resourceCulture);
            }
        }
        
        internal static string CONNECTOR_TEMPLATES_TITLE {
            get {
                return ResourceManager.GetString("CONNECTOR_TEMPLATES_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        /// Ordinal order puts CONNECTOR_ (fourth letter 'N', 0x4E) before CONSISTENCY_ ('S', 0x53),
        /// and both before CONTEXTMENU_ ('T', 0x54). That is why these groups sit in this sequence.
        /// </summary>
        internal static string CONSISTENCY_PARENT_IN_TENANT_CHILD_NOT {
            get {
                return ResourceManager.GetString("CONSISTENCY_PARENT_IN_TENANT_CHILD_NOT", resourceCulture);
            }
        }
        
        internal static string CONSISTENCY_PARENT_IN_TENANT_MEDIA_NOT {
            get {
                return ResourceManager.GetString("CONSISTENCY_PARENT_IN_TENANT_MEDIA_NOT", resourceCulture);
            }
        }
        
        internal static string CONSISTENCY_PARENT_NO_TENANT_BUT_CHILD {
            get {
                return ResourceManager.GetString("CONSISTENCY_PARENT_NO_TENANT_BUT_CHILD", resourceCulture);
            }
        }
        
        /// <summary>
        /// The CONSISTENCY_ getters perform no check of the conditions their names describe. They
        /// only return stored message text, and any evaluation happens wherever the text is used.
        /// </summary>
        internal static string CONSISTENCY_PARENT_NO_TENANT_CHILD_NO_GSA {
            get {
                return ResourceManager.GetString("CONSISTENCY_PARENT_NO_TENANT_CHILD_NO_GSA", resourceCulture);
            }
        }
        
        /// <summary>
        /// CONTEXTMENU_ACTIVATE and CONTEXTMENU_DEACTIVATE are separate lookups rather than one
        /// text toggled by a flag. A caller reads one property or the other.
        /// </summary>
        internal static string CONTEXTMENU_ACTIVATE {
            get {
                return ResourceManager.GetString("CONTEXTMENU_ACTIVATE", resourceCulture);
            }
        }
        
        internal static string CONTEXTMENU_COPY {
            get {
                return ResourceManager.GetString("CONTEXTMENU_COPY", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looking up a key never alters the resource data, so reading CONTEXTMENU_DEACTIVATE any
        /// number of times returns the same text while resourceCulture stays unchanged.
        /// </summary>
        internal static string CONTEXTMENU_DEACTIVATE {
            get {
                return ResourceManager.GetString("CONTEXTMENU_DEACTIVATE", resourceCulture);
            }
        }
        
        internal static string CONTEXTMENU_DELETE {
            get {
                return ResourceManager.GetString("CONTEXTMENU_DELETE", resourceCulture);
            }
        }
        
        internal static string CONTEXTMENU_DOWNLOAD_TEMPLATE {
            get {
                return ResourceManager.GetString("CONTEXTMENU_DOWNLOAD_TEMPLATE", resourceCulture);
            }
        }
        
        internal static string CONTEXTMENU_EDIT {
            get {
                return ResourceManager.GetString("CONTEXTMENU_EDIT", resourceCulture);
            }
        }
        
        internal static string CONTEXTMENU_NEW {
            get {
                return ResourceManager.GetString("CONTEXTMENU_NEW", resourceCulture);
            }
        }
        
        internal static string CONTEXTMENU_OPTIONS {
            get {
                return ResourceManager.GetString("CONTEXTMENU_OPTIONS", resourceCulture);
            }
        }
        
        internal static string CONTEXTMENU_REFRESH {
            get {
                return ResourceManager.GetString("CONTEXTMENU_REFRESH", resourceCulture);
            }
        }
        
        /// <summary>
        /// CONTEXTMENU_RELOAD_TEMPLATE and CONTEXTMENU_DOWNLOAD_TEMPLATE share a suffix but not a
        /// key. Each resolves only its exact literal.
        /// </summary>
        internal static string CONTEXTMENU_RELOAD_TEMPLATE {
            get {
                return ResourceManager.GetString("CONTEXTMENU_RELOAD_TEMPLATE", resourceCulture);
            }
        }
        
        internal static string CONTEXTMENU_REMOVE_SOURCE {
            get {
                return ResourceManager.GetString("CONTEXTMENU_REMOVE_SOURCE", resourceCulture);
            }
        }
        
        /// <summary>
        /// CONTEXTMENU_REMOVE_SOURCE and CONTEXTMENU_RENAME_SOURCE differ only in their verb. A
        /// typo that swapped the two literals would silently return the wrong text, because both
        /// keys are valid.
        /// </summary>
        internal static string CONTEXTMENU_RENAME_SOURCE {
            get {
                return ResourceManager.GetString("CONTEXTMENU_RENAME_SOURCE", resourceCulture);
            }
        }
        
        internal static string CONTEXTMENU_VIEW_DETAILS {
            get {
                return ResourceManager.GetString("CONTEXTMENU_VIEW_DETAILS", resourceCulture);
            }
        }
        
        /// <summary>
        /// The text varies with resourceCulture like every other entry. Anything that later matches
        /// on this text must read it under the same culture that produced it, or the comparison
        /// will fail.
        /// </summary>
        internal static string CSV_COLUMN_NUMBER {
            get {
                return ResourceManager.GetString("CSV_COLUMN_NUMBER", resourceCulture);
            }
        }
        
        internal static string CSV_COLUMN_PERCENTAGE {
            get {
                return ResourceManager.GetString("CSV_COLUMN_PERCENTAGE", resourceCulture);
            }
        }
        
        /// <summary>
        /// The getter reads a stored entry and does not consult CultureInfo. Its value is whatever
        /// the resource set chosen for resourceCulture contains, so it changes with the culture
        /// only if each resource set stores its own value.
        /// </summary>
        internal static string CURRENT_LANGUAGE {
            get {
                return ResourceManager.GetString("CURRENT_LANGUAGE", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_ALERTS_ACKNOWLEDGED {
            get {
                return ResourceManager.GetString("DASHBOARD_ALERTS_ACKNOWLEDGED", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_ALERTS_ACTIVE {
            get {
                return ResourceManager.GetString("DASHBOARD_ALERTS_ACTIVE", resourceCulture);
            }
        }
        
        /// <summary>
        /// DASHBOARD_ALERTS_OFF and DASHBOARD_ALERTS_ON are two entries, not one text with a state
        /// inserted. Each getter returns its own fixed wording.
        /// </summary>
        internal static string DASHBOARD_ALERTS_OFF {
            get {
                return ResourceManager.GetString("DASHBOARD_ALERTS_OFF", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_ALERTS_ON {
            get {
                return ResourceManager.GetString("DASHBOARD_ALERTS_ON", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_ALERTS_POLICIES {
            get {
                return ResourceManager.GetString("DASHBOARD_ALERTS_POLICIES", resourceCulture);
            }
        }
        
        /// <summary>
        /// Keys ending in _ME, such as DASHBOARD_ALERTS_POLICIES_ME, are separate entries beside
        /// their plain counterparts. Neither is built from the other, so both must be translated.
        /// </summary>
        internal static string DASHBOARD_ALERTS_POLICIES_ME {
            get {
                return ResourceManager.GetString("DASHBOARD_ALERTS_POLICIES_ME", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_ALERTS_RAISE {
            get {
                return ResourceManager.GetString("DASHBOARD_ALERTS_RAISE", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_BUTTON_BACK {
            get {
                return ResourceManager.GetString("DASHBOARD_BUTTON_BACK", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_CALLOUTS_RAISE {
            get {
                return ResourceManager.GetString("DASHBOARD_CALLOUTS_RAISE", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_CATEGORY_CONFIGURATION {
            get {
                return ResourceManager.GetString("DASHBOARD_CATEGORY_CONFIGURATION", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_CATEGORY_LIVE {
            get {
                return ResourceManager.GetString("DASHBOARD_CATEGORY_LIVE", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_CATEGORY_MESSAGES {
            get {
                return ResourceManager.GetString("DASHBOARD_CATEGORY_MESSAGES", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_CATEGORY_PERSONAL {
            get {
                return ResourceManager.GetString("DASHBOARD_CATEGORY_PERSONAL", resourceCulture);
            }
        }
        
        /// <summary>
        /// The DASHBOARD_CHART_ getters supply text only. Titles, error text and tooltips each come
        /// from their own key, and none of them is computed from chart data here.
        /// </summary>
        internal static string DASHBOARD_CHART_CREATED_ALERTS {
            get {
                return ResourceManager.GetString("DASHBOARD_CHART_CREATED_ALERTS", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_CHART_ERROR {
            get {
                return ResourceManager.GetString("DASHBOARD_CHART_ERROR", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_CHART_INCOMING_EVENTS {
            get {
                return ResourceManager.GetString("DASHBOARD_CHART_INCOMING_EVENTS", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_CHART_TITLE {
            get {
                return ResourceManager.GetString("DASHBOARD_CHART_TITLE", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_CHART_TOOLTIP_NEW_ALERTS {
            get {
                return ResourceManager.GetString("DASHBOARD_CHART_TOOLTIP_NEW_ALERTS", resourceCulture);
            }
        }
        
        /// <summary>
        /// DASHBOARD_CHART_TOOLTIP_NEW_EVENTS and DASHBOARD_CHART_TOOLTIP_NEW_ALERTS are resolved
        /// independently. A missing entry for one returns null without affecting the other.
        /// </summary>
        internal static string DASHBOARD_CHART_TOOLTIP_NEW_EVENTS {
            get {
                return ResourceManager.GetString("DASHBOARD_CHART_TOOLTIP_NEW_EVENTS", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_GET_THE_APP {
            get {
                return ResourceManager.GetString("DASHBOARD_GET_THE_APP", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_HEADER_ENDPOINTS {
            get {
                return ResourceManager.GetString("DASHBOARD_HEADER_ENDPOINTS", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_HEADER_GETTING_STARTED {
            get {
                return ResourceManager.GetString("DASHBOARD_HEADER_GETTING_STARTED", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_HEADER_SHORTCUTS {
            get {
                return ResourceManager.GetString("DASHBOARD_HEADER_SHORTCUTS", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_HEADER_SYSADR {
            get {
                return ResourceManager.GetString("DASHBOARD_HEADER_SYSADR", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_HELP_ENDPOINTS_BODY {
            get {
                return ResourceManager.GetString("DASHBOARD_HELP_ENDPOINTS_BODY", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_HELP_ENDPOINTS_TITLE {
            get {
                return ResourceManager.GetString("DASHBOARD_HELP_ENDPOINTS_TITLE", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_INSIGHTS {
            get {
                return ResourceManager.GetString("DASHBOARD_INSIGHTS", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_INSIGHTS_ALERT_TAGS {
            get {
                return ResourceManager.GetString("DASHBOARD_INSIGHTS_ALERT_TAGS", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_INSIGHTS_ALERT_TAGS_ACKNOWLEDGED {
            get {
                return ResourceManager.GetString("DASHBOARD_INSIGHTS_ALERT_TAGS_ACKNOWLEDGED", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_INSIGHTS_ALERT_TAGS_NONE {
            get {
                return ResourceManager.GetString("DASHBOARD_INSIGHTS_ALERT_TAGS_NONE", resourceCulture);
            }
        }
        
        /// <summary>
        /// DASHBOARD_INSIGHTS_ALERT_TAGS_NONE sorts before DASHBOARD_INSIGHTS_ALERT_TAGS_NO_ITEMS
        /// because the third letter of NONE, 'N' (0x4E), precedes '_' (0x5F). The two are distinct
        /// entries.
        /// </summary>
        internal static string DASHBOARD_INSIGHTS_ALERT_TAGS_NO_ITEMS {
            get {
                return ResourceManager.GetString("DASHBOARD_INSIGHTS_ALERT_TAGS_NO_ITEMS", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_INSIGHTS_ALERT_TAGS_OPEN {
            get {
                return ResourceManager.GetString("DASHBOARD_INSIGHTS_ALERT_TAGS_OPEN", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_INSIGHTS_HEADER {
            get {
                return ResourceManager.GetString("DASHBOARD_INSIGHTS_HEADER", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_LABEL_ERROR_CONTACT_ADDR {
            get {
                return ResourceManager.GetString("DASHBOARD_LABEL_ERROR_CONTACT_ADDR", resourceCulture);
            }
        }
        
        /// <summary>
        /// The LABEL_ERROR_ keys and the LABEL_NO_ keys are separate entries. An empty result and a
        /// failed one can therefore show different wording, chosen by whoever reads them.
        /// </summary>
        internal static string DASHBOARD_LABEL_ERROR_ENDPOINTS {
            get {
                return ResourceManager.GetString("DASHBOARD_LABEL_ERROR_ENDPOINTS", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_LABEL_NO_CONTACT_ADDR {
            get {
                return ResourceManager.GetString("DASHBOARD_LABEL_NO_CONTACT_ADDR", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_LABEL_NO_ENDPOINTS {
            get {
                return ResourceManager.GetString("DASHBOARD_LABEL_NO_ENDPOINTS", resourceCulture);
            }
        }
        
        /// <summary>
        /// Although the name suggests a quantity, the getter returns text only. Any number shown
        /// alongside it is combined outside this property.
        /// </summary>
        internal static string DASHBOARD_LICENSE_CALS_REMAINING {
            get {
                return ResourceManager.GetString("DASHBOARD_LICENSE_CALS_REMAINING", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_LICENSE_EXPIRES_IN {
            get {
                return ResourceManager.GetString("DASHBOARD_LICENSE_EXPIRES_IN", resourceCulture);
            }
        }
        
        /// <summary>
        /// DASHBOARD_LICENSE_EXPIRES_IN and DASHBOARD_LICENSE_EXPIRES_IN_HOURS are two keys. No
        /// unit conversion or selection happens here, so deciding which one applies is up to the
        /// caller.
        /// </summary>
        internal static string DASHBOARD_LICENSE_EXPIRES_IN_HOURS {
            get {
                return ResourceManager.GetString("DASHBOARD_LICENSE_EXPIRES_IN_HOURS", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_LICENSE_NO_LICENSE {
            get {
                return ResourceManager.GetString("DASHBOARD_LICENSE_NO_LICENSE", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_LICENSE_UNKNOWN {
            get {
                return ResourceManager.GetString("DASHBOARD_LICENSE_UNKNOWN", resourceCulture);
            }
        }
        
        /// <summary>
        /// DASHBOARD_LICENSE_UNKNOWN_DESCRIPTION is stored apart from DASHBOARD_LICENSE_UNKNOWN. A
        /// short label and its longer text can each be missing or present on their own.
        /// </summary>
        internal static string DASHBOARD_LICENSE_UNKNOWN_DESCRIPTION {
            get {
                return ResourceManager.GetString("DASHBOARD_LICENSE_UNKNOWN_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_LICENSE_UPGRADE {
            get {
                return ResourceManager.GetString("DASHBOARD_LICENSE_UPGRADE", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_MESSAGES {
            get {
                return ResourceManager.GetString("DASHBOARD_MESSAGES", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_MESSAGES_CREATE {
            get {
                return ResourceManager.GetString("DASHBOARD_MESSAGES_CREATE", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_MY_DUTIES {
            get {
                return ResourceManager.GetString("DASHBOARD_MY_DUTIES", resourceCulture);
            }
        }
        
        /// <summary>
        /// Despite the _FORMAT suffix, the getter returns the raw stored text and substitutes
        /// nothing. Filling any placeholders is left to code that passes it to a formatting call,
        /// which fails on a null result.
        /// </summary>
        internal static string DASHBOARD_ON_CALL_GAP_ON_FORMAT {
            get {
                return ResourceManager.GetString("DASHBOARD_ON_CALL_GAP_ON_FORMAT", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_ON_CALL_NOT_PLANNED {
            get {
                return ResourceManager.GetString("DASHBOARD_ON_CALL_NOT_PLANNED", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_ON_CALL_PLANNED_UNTIL_FORMAT {
            get {
                return ResourceManager.GetString("DASHBOARD_ON_CALL_PLANNED_UNTIL_FORMAT", resourceCulture);
            }
        }
        
        /// <summary>
        /// Ordinal order places ON_CALL_PLANNED_UNTIL_FORMAT before ON_CALL_PLANS because "PLANN"
        /// has 'N' (0x4E) where "PLANS" has 'S' (0x53).
        /// </summary>
        internal static string DASHBOARD_ON_CALL_PLANS {
            get {
                return ResourceManager.GetString("DASHBOARD_ON_CALL_PLANS", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_ON_CALL_PLANS_ALL_TEAMS {
            get {
                return ResourceManager.GetString("DASHBOARD_ON_CALL_PLANS_ALL_TEAMS", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_ON_CALL_PLANS_HEADER {
            get {
                return ResourceManager.GetString("DASHBOARD_ON_CALL_PLANS_HEADER", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_ON_CALL_PLANS_MY_TEAMS {
            get {
                return ResourceManager.GetString("DASHBOARD_ON_CALL_PLANS_MY_TEAMS", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_ON_CALL_PLANS_NO_ITEMS {
            get {
                return ResourceManager.GetString("DASHBOARD_ON_CALL_PLANS_NO_ITEMS", resourceCulture);
            }
        }
        
        /// <summary>
        /// DASHBOARD_ON_CALL_PLANS_NO_ITEMS, _NO_ITEMS_MANAGED and _NO_ITEMS_PLANNED are three
        /// independent entries. The getter called decides which text appears, since none is derived
        /// from another.
        /// </summary>
        internal static string DASHBOARD_ON_CALL_PLANS_NO_ITEMS_MANAGED {
            get {
                return ResourceManager.GetString("DASHBOARD_ON_CALL_PLANS_NO_ITEMS_MANAGED", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_ON_CALL_PLANS_NO_ITEMS_PLANNED {
            get {
                return ResourceManager.GetString("DASHBOARD_ON_CALL_PLANS_NO_ITEMS_PLANNED", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_ON_CALL_PLANS_PLANNED_TEAMS {
            get {
                return ResourceManager.GetString("DASHBOARD_ON_CALL_PLANS_PLANNED_TEAMS", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_PROFILES_ME {
            get {
                return ResourceManager.GetString("DASHBOARD_PROFILES_ME", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_REMOTE_ACTIONS {
            get {
                return ResourceManager.GetString("DASHBOARD_REMOTE_ACTIONS", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_REMOTE_ACTIONS_ME {
            get {
                return ResourceManager.GetString("DASHBOARD_REMOTE_ACTIONS_ME", resourceCulture);
            }
        }
        
        /// <summary>
        /// DASHBOARD_SCHEDULE_WHOS_ON_DUTY and DASHBOARD_WHOS_ON_CALL are unrelated keys despite
        /// similar names. Changing one entry does not change the other.
        /// </summary>
        internal static string DASHBOARD_SCHEDULE_WHOS_ON_DUTY {
            get {
                return ResourceManager.GetString("DASHBOARD_SCHEDULE_WHOS_ON_DUTY", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_SUBSCRIPTION_FEEDS {
            get {
                return ResourceManager.GetString("DASHBOARD_SUBSCRIPTION_FEEDS", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_SUBSCRIPTION_FEEDS_ME {
            get {
                return ResourceManager.GetString("DASHBOARD_SUBSCRIPTION_FEEDS_ME", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_TEAMS {
            get {
                return ResourceManager.GetString("DASHBOARD_TEAMS", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_TEAMS_ME {
            get {
                return ResourceManager.GetString("DASHBOARD_TEAMS_ME", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like every getter here, DASHBOARD_TITLE can be read before any instance of StringTable
        /// exists, because it is static and depends only on ResourceManager and resourceCulture.
        /// </summary>
        internal static string DASHBOARD_TITLE {
            get {
                return ResourceManager.GetString("DASHBOARD_TITLE", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_USERS {
            get {
                return ResourceManager.GetString("DASHBOARD_USERS", resourceCulture);
            }
        }
        
        internal static string DASHBOARD_WHOS_ON_CALL {
            get {
                return ResourceManager.GetString("DASHBOARD_WHOS_ON_CALL", resourceCulture);
            }
        }
        
        /// <summary>
        /// The DATETIME_ getters return labels only and compute no date range. The bounds that go
        /// with a label such as DATETIME_WEEK_LAST are not worked out here.
        /// </summary>
        internal static string DATETIME_ALL {
            get {
                return ResourceManager.GetString("DATETIME_ALL", resourceCulture);
            }
        }
        
        internal static string DATETIME_MONTH_LAST {
            get {
                return ResourceManager.GetString("DATETIME_MONTH_LAST", resourceCulture);
            }
        }
        
        internal static string DATETIME_MONTH_THIS {
            get {
                return ResourceManager.GetString("DATETIME_MONTH_THIS", resourceCulture);
            }
        }
        
        internal static string DATETIME_TODAY {
            get {
                return ResourceManager.GetString("DATETIME_TODAY", resourceCulture);
            }
        }
        
        internal static string DATETIME_WEEK_LAST {
            get {
                return ResourceManager.GetString("DATETIME_WEEK_LAST", resourceCulture);
            }
        }
        
        internal static string DATETIME_WEEK_THIS {
            get {
                return ResourceManager.GetString("DATETIME_WEEK_THIS", resourceCulture);
            }
        }
        
        internal static string DATETIME_YESTERDAY {
            get {
                return ResourceManager.GetString("DATETIME_YESTERDAY", resourceCulture);
            }
        }
        
        /// <summary>
        /// DATE_TIME_DISPLAY_PATTERN follows all DATETIME_ keys because, at the fifth character,
        /// '_' (0x5F) sorts after 'T' (0x54) in ordinal comparison.
        /// </summary>
        internal static string DATE_TIME_DISPLAY_PATTERN {
            get {
                return ResourceManager.GetString("DATE_TIME_DISPLAY_PATTERN", resourceCulture);
            }
        }
        
        /// <summary>
        /// The pattern text varies with resourceCulture. A value formatted with the pattern read
        /// under one culture can fail to parse with the pattern read under another if the two
        /// entries differ.
        /// </summary>
        internal static string DATE_TIME_PATTERN {
            get {
                return ResourceManager.GetString("DATE_TIME_PATTERN", resourceCulture);
            }
        }
        
        /// <summary>
        /// Whatever name this returns depends on the active culture. Storing it and comparing it
        /// later under a different resourceCulture can produce a mismatch.
        /// </summary>
        internal static string DEFAULT_ROUTE_NAME {
            get {
                return ResourceManager.GetString("DEFAULT_ROUTE_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        /// Strings are immutable, so code that builds a modified copy of this default text never
        /// changes what the next read returns.
        /// </summary>
        internal static string DEFAULT_TEXT_ALERT {
            get {
                return ResourceManager.GetString("DEFAULT_TEXT_ALERT", resourceCulture);
            }
        }
        
        internal static string DEFAULT_TEXT_ANALYSTCOMMENT {
            get {
                return ResourceManager.GetString("DEFAULT_TEXT_ANALYSTCOMMENT", resourceCulture);
            }
        }
        
        internal static string DEFAULT_TEXT_INCIDENT_DESCRIPTION {
            get {
                return ResourceManager.GetString("DEFAULT_TEXT_INCIDENT_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string DEFAULT_TEXT_INCIDENT_TITLE {
            get {
                return ResourceManager.GetString("DEFAULT_TEXT_INCIDENT_TITLE", resourceCulture);
            }
        }
        
        internal static string DEFAULT_TEXT_MESSAGE {
            get {
                return ResourceManager.GetString("DEFAULT_TEXT_MESSAGE", resourceCulture);
            }
        }
        
        /// <summary>
        /// DEFAULT_TEXT_MESSAGE_SUBJECT and DEFAULT_TEXT_MESSAGE are separate entries. A subject
        /// and a body can come from different resource sets if one key is absent in the chosen
        /// culture and falls back.
        /// </summary>
        internal static string DEFAULT_TEXT_MESSAGE_SUBJECT {
            get {
                return ResourceManager.GetString("DEFAULT_TEXT_MESSAGE_SUBJECT", resourceCulture);
            }
        }
        
        internal static string DELETE_AUTO_ROTATION_CONFIRMATION_MESSAGE {
            get {
                return ResourceManager.GetString("DELETE_AUTO_ROTATION_CONFIRMATION_MESSAGE", resourceCulture);
            }
        }
        
        internal static string DESCRIPTION_HEADER_ITEM_COUNT {
            get {
                return ResourceManager.GetString("DESCRIPTION_HEADER_ITEM_COUNT", resourceCulture);
            }
        }
        
        /// <summary>
        /// DESCRIPTION_HEADER_ITEM_COUNT, _PAGERANGE and _RANGE return text only. Any counts or
        /// bounds shown with them are not calculated by these getters.
        /// </summary>
        internal static string DESCRIPTION_HEADER_ITEM_PAGERANGE {
            get {
                return ResourceManager.GetString("DESCRIPTION_HEADER_ITEM_PAGERANGE", resourceCulture);
            }
        }
        
        internal static string DESCRIPTION_HEADER_ITEM_RANGE {
            get {
                return ResourceManager.GetString("DESCRIPTION_HEADER_ITEM_RANGE", resourceCulture);
            }
        }
        
        internal static string ENDPOINTS_MOBILE {
            get {
                return ResourceManager.GetString("ENDPOINTS_MOBILE", resourceCulture);
            }
        }
        
        internal static string ENDPOINTS_REST {
            get {
                return ResourceManager.GetString("ENDPOINTS_REST", resourceCulture);
            }
        }
        
        internal static string ENDPOINTS_SMTP {
            get {
                return ResourceManager.GetString("ENDPOINTS_SMTP", resourceCulture);
            }
        }
        
        internal static string ENDPOINTS_SNMP {
            get {
                return ResourceManager.GetString("ENDPOINTS_SNMP", resourceCulture);
            }
        }
        
        /// <summary>
        /// ENDPOINTS_WEB, ENDPOINTS_WEBHTTP and ENDPOINTS_WEBSOAP are three keys, not one key with
        /// a suffix appended at run time. A lookup of "ENDPOINTS_WEB" never returns the WEBHTTP
        /// text.
        /// </summary>
        internal static string ENDPOINTS_WEB {
            get {
                return ResourceManager.GetString("ENDPOINTS_WEB", resourceCulture);
            }
        }
        
        internal static string ENDPOINTS_WEBHTTP {
            get {
                return ResourceManager.GetString("ENDPOINTS_WEBHTTP", resourceCulture);
            }
        }
        
        internal static string ENDPOINTS_WEBSOAP {
            get {
                return ResourceManager.GetString("ENDPOINTS_WEBSOAP", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_CALLOUT {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_CALLOUT", resourceCulture);
            }
        }
        
        /// <summary>
        /// ENTITY_TYPE_CALLOUT and ENTITY_TYPE_CALLOUTS hold singular and plural forms as separate
        /// entries. Nothing here picks between them by count or builds one form from the other.
        /// </summary>
        internal static string ENTITY_TYPE_CALLOUTS {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_CALLOUTS", resourceCulture);
            }
        }
        
        internal static string ENTITY_TYPE_CHANNEL {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_CHANNEL", resourceCulture);
            }
        }
        
        /// <summary>
        /// ENTITY_TYPE_CHANNELS follows the same pairing as the callout keys. Because the forms are
        /// stored rather than generated, languages with irregular plurals need no special handling
        /// in code.
        /// </summary>
        internal static string ENTITY_TYPE_CHANNELS {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_CHANNELS", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the last getter in the listing. Like the others, it yields null rather than an
        /// exception when no entry has this key, provided ResourceManager is the standard
        /// System.Resources type.
        /// </summary>
        internal static string ENTITY_TYPE_CLOUD_TEAM {
            get {
                return ResourceManager.GetString("ENTITY_TYPE_CLOUD_TEAM", resourceCulture);
            }
        }
    }
}
