/*
 * Exposes a block of resource strings as read-only static properties of StringTable, each mapping
 * one fixed literal key to the text that ResourceManager.GetString returns for resourceCulture.
 * Nothing is stored: every read of a property performs a new lookup, so the result reflects
 * whatever resourceCulture holds at that moment. The properties share no state beyond those two
 * class members, and they need no particular order of calls. They cover keys with OMS, OPC and SCO
 * prefixes, a POLICY_MATCHES set and a few unprefixed entries, listed in ordinal order of their
 * property names.
 */
namespace Resources {
    internal partial class StringTable {
        
        /// <summary>
        /// Every property in this block has the same shape: a get-only static accessor whose body
        /// is a single GetString call with a literal key and resourceCulture. Because the key is a
        /// literal, renaming the property leaves the lookup unchanged. Renaming the resource entry
        /// without editing the literal breaks the link at run time, not at build time.
        /// </summary>
        internal static string MATCHFIELD_OMS_PROTECTION_STATUS_RANK {
            get {
                // The result is passed back exactly as GetString yields it for this key and
                // culture. The getter neither checks for an absent entry nor substitutes a
                // default, so any caller that formats or compares the text gets whatever the
                // lookup produced.
                return ResourceManager.GetString("MATCHFIELD_OMS_PROTECTION_STATUS_RANK", resourceCulture);
            }
        }
        
        /// <summary>
        /// The property name has a double underscore between the two STATUS parts. That places it
        /// after MATCHFIELD_OMS_PROTECTION_STATUS_RANK in ordinal order, because after the shared
        /// text the character R sorts before the underscore.
        /// </summary>
        internal static string MATCHFIELD_OMS_PROTECTION_STATUS__PROTECTION_STATUS {
            get {
                // Here the literal key differs from the property name: where the name has a second
                // underscore, the key has a space, giving PROTECTION_STATUS _PROTECTION_STATUS.
                // Lookups match the key text exactly, so the resource entry must carry the spaced
                // form. Editing the literal to mirror the property name would look up a different
                // key.
                return ResourceManager.GetString("MATCHFIELD_OMS_PROTECTION_STATUS _PROTECTION_STATUS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_PROVIDER_GUID {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_PROVIDER_GUID", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_PUBLISHER {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_PUBLISHER", resourceCulture);
            }
        }
        
        /// <summary>
        /// The three QUERY properties share a prefix but are independent entries. The lookup works
        /// on whole keys, and nothing here enumerates or groups keys by prefix. Adding a fourth
        /// QUERY key means adding both a property like these and a resource entry with the
        /// identical key.
        /// </summary>
        internal static string MATCHFIELD_OMS_QUERY_RESULT {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_QUERY_RESULT", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_QUERY_STRING {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_QUERY_STRING", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_QUERY_TYPE {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_QUERY_TYPE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_RECIPIENT {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_RECIPIENT", resourceCulture);
            }
        }
        
        /// <summary>
        /// MATCHFIELD_OMS_RECOMMENDATION sorts ahead of its five longer siblings because, in
        /// ordinal comparison, a string that is a prefix of another comes first. The same rule puts
        /// TYPE before TYPEOF_PROTECTION further down.
        /// </summary>
        internal static string MATCHFIELD_OMS_RECOMMENDATION {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_RECOMMENDATION", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_RECOMMENDATION_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_RECOMMENDATION_ID", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_RECOMMENDATION_PERIOD {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_RECOMMENDATION_PERIOD", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_RECOMMENDATION_RESULT {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_RECOMMENDATION_RESULT", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_RECOMMENDATION_SCORE {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_RECOMMENDATION_SCORE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_RECOMMENDATION_WEIGHT {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_RECOMMENDATION_WEIGHT", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_RENDERED_DESCRIPTION {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_RENDERED_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_REPEAT_COUNT {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_REPEAT_COUNT", resourceCulture);
            }
        }
        
        /// <summary>
        /// REPLICA_ID and REPLICA_OR_INSTANCE_ID resolve through separate keys. Their texts can
        /// differ, and changing one entry never alters what the other getter returns.
        /// </summary>
        internal static string MATCHFIELD_OMS_REPLICA_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_REPLICA_ID", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_REPLICA_OR_INSTANCE_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_REPLICA_OR_INSTANCE_ID", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_RESOLVED_BY {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_RESOLVED_BY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_RESPONSE_CODE {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_RESPONSE_CODE", resourceCulture);
            }
        }
        
        /// <summary>
        /// The property name ends in _TTLB_MS, but the key passed below ends in TTLB MS with a
        /// space. This makes it one of two accessors in this block whose key is not simply its own
        /// name.
        /// </summary>
        internal static string MATCHFIELD_OMS_RESPONSE_TTLB_MS {
            get {
                // Code that looks up this text by key directly, rather than through this property,
                // must pass the spaced form, because that is the exact string the resource entry
                // is found under.
                return ResourceManager.GetString("MATCHFIELD_OMS_RESPONSE_TTLB MS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_ROLE {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_ROLE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_ROW_KEY {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_ROW_KEY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_SAMPLE_COUNT {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SAMPLE_COUNT", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_SAVE_STATE_EXECUTION_TIME_TICKS {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SAVE_STATE_EXECUTION_TIME_TICKS", resourceCulture);
            }
        }
        
        /// <summary>
        /// Ordinal ordering explains why SCAN_DATE precedes the SC_ entries: after the shared SC,
        /// the letter A sorts before the underscore. The order has no effect on behavior, but
        /// following it keeps related keys together. The compiler rejects two properties with the
        /// same name.
        /// </summary>
        internal static string MATCHFIELD_OMS_SCAN_DATE {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SCAN_DATE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_SC_BYTES {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SC_BYTES", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_SC_STATUS {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SC_STATUS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_SC_SUB_STATUS {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SC_SUB_STATUS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_SC_WIN_32_STATUS {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SC_WIN_32_STATUS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_SENDER_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SENDER_NAME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_SERVICE_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SERVICE_NAME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_SERVICE_TYPE_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SERVICE_TYPE_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        /// MATCHFIELD_OMS_SEVERITY_LEVEL, and the OPC SEVERITY, HIGHSEVERITY and LOWSEVERITY
        /// properties later in the block, are four different keys. Sharing a word in the name gives
        /// no shared text, so each entry has to be kept in the resource set on its own.
        /// </summary>
        internal static string MATCHFIELD_OMS_SEVERITY_LEVEL {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SEVERITY_LEVEL", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_SIGNATURE_VERSION {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SIGNATURE_VERSION", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_SLOW_CANCELLATION_TIME_MILLIS {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SLOW_CANCELLATION_TIME_MILLIS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_SOFTWARE_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SOFTWARE_NAME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_SOFTWARE_TYPE {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SOFTWARE_TYPE", resourceCulture);
            }
        }
        
        /// <summary>
        /// MATCHFIELD_OMS_SOURCE and MATCHFIELD_OPC_SOURCE differ only in the prefix. The prefix is
        /// part of the literal key, so the two getters return independent entries.
        /// </summary>
        internal static string MATCHFIELD_OMS_SOURCE {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SOURCE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_SOURCE_DISPLAY_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SOURCE_DISPLAY_NAME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_SOURCE_FULL_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SOURCE_FULL_NAME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_SOURCE_HEALTH_SERVICE_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SOURCE_HEALTH_SERVICE_ID", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_SOURCE_LOCATION {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SOURCE_LOCATION", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_SOURCE_PORT_NUMBER {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SOURCE_PORT_NUMBER", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_SOURCE_SYSTEM {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SOURCE_SYSTEM", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_SQL_INSTANCE_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SQL_INSTANCE_NAME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_STATUS_CODE {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_STATUS_CODE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_SVC_ACCOUNT {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SVC_ACCOUNT", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_SVC_CHANGE_TYPE {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SVC_CHANGE_TYPE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_SVC_DESCRIPTION {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SVC_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_SVC_DISPLAY_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SVC_DISPLAY_NAME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_SVC_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SVC_NAME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_SVC_PATH {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SVC_PATH", resourceCulture);
            }
        }
        
        /// <summary>
        /// The SVC accessors come in current and previous pairs for ACCOUNT, PATH, STARTUP_TYPE and
        /// STATE. In ordinal order all four PREVIOUS keys sit between SVC_PATH and
        /// SVC_STARTUP_TYPE, because PA sorts before PR and PR before ST. As a result, each pair is
        /// split apart in this listing.
        /// </summary>
        internal static string MATCHFIELD_OMS_SVC_PREVIOUS_ACCOUNT {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SVC_PREVIOUS_ACCOUNT", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_SVC_PREVIOUS_PATH {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SVC_PREVIOUS_PATH", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_SVC_PREVIOUS_STARTUP_TYPE {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SVC_PREVIOUS_STARTUP_TYPE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_SVC_PREVIOUS_STATE {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SVC_PREVIOUS_STATE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_SVC_STARTUP_TYPE {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SVC_STARTUP_TYPE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_SVC_STATE {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SVC_STATE", resourceCulture);
            }
        }
        
        /// <summary>
        /// SYNSENT_NEWCONNESTAB is listed before the S_ entries because Y sorts before the
        /// underscore. The name is used unchanged in both the property and the key.
        /// </summary>
        internal static string MATCHFIELD_OMS_SYNSENT_NEWCONNESTAB {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_SYNSENT_NEWCONNESTAB", resourceCulture);
            }
        }
        
        /// <summary>
        /// The four S_ properties read their own keys. S_PORT and SOURCE_PORT_NUMBER, for instance,
        /// are different entries whose texts are maintained separately.
        /// </summary>
        internal static string MATCHFIELD_OMS_S_COMPUTER_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_S_COMPUTER_NAME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_S_IP {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_S_IP", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_S_PORT {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_S_PORT", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_S_SITE_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_S_SITE_NAME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_TARGET_COUNT {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_TARGET_COUNT", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_TASK_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_TASK_NAME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_TENANT_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_TENANT_ID", resourceCulture);
            }
        }
        
        /// <summary>
        /// THREAT, THREAT_STATUS, THREAT_STATUS_DETAILS and THREAT_STATUS_RANK follow the
        /// prefix-first order. THREAT_STATUS_RANK parallels PROTECTION_STATUS_RANK at the top of
        /// the block, but the two share only a naming pattern, not a lookup.
        /// </summary>
        internal static string MATCHFIELD_OMS_THREAT {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_THREAT", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_THREAT_STATUS {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_THREAT_STATUS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_THREAT_STATUS_DETAILS {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_THREAT_STATUS_DETAILS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_THREAT_STATUS_RANK {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_THREAT_STATUS_RANK", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_TICKET_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_TICKET_ID", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_TID {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_TID", resourceCulture);
            }
        }
        
        /// <summary>
        /// The seven TIME accessors start with the bare MATCHFIELD_OMS_TIME key, which sorts first
        /// because it is the common prefix. The suffixed forms follow in letter order, from
        /// COLLECTED to TAKEN.
        /// </summary>
        internal static string MATCHFIELD_OMS_TIME {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_TIME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_TIME_COLLECTED {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_TIME_COLLECTED", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_TIME_GENERATED {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_TIME_GENERATED", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_TIME_LAST_MODIFIED {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_TIME_LAST_MODIFIED", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_TIME_RAISED {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_TIME_RAISED", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_TIME_RESOLVED {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_TIME_RESOLVED", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_TIME_TAKEN {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_TIME_TAKEN", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_TYPE {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_TYPE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_TYPEOF_PROTECTION {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_TYPEOF_PROTECTION", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_UPGRADE_DOMAINS {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_UPGRADE_DOMAINS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_URI_STRING {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_URI_STRING", resourceCulture);
            }
        }
        
        /// <summary>
        /// USER and USER_NAME read different keys. Neither getter falls back to the other when its
        /// own lookup yields nothing, since each body holds exactly one GetString call.
        /// </summary>
        internal static string MATCHFIELD_OMS_USER {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_USER", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OMS_USER_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_USER_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the last OMS accessor. The OPC prefix that follows sorts after OMS because P
        /// comes after M.
        /// </summary>
        internal static string MATCHFIELD_OMS_WAS_CANCELED {
            get {
                return ResourceManager.GetString("MATCHFIELD_OMS_WAS_CANCELED", resourceCulture);
            }
        }
        
        /// <summary>
        /// The OPC keys mostly run words together, as in ACKREQUIRED or AUTOACKNOWLEDGED, while a
        /// few, such as QUALITY_LIMITBITS and RESULTID_CODE, put an underscore before a sub-part.
        /// Copy the literal exactly when adding entries, because CONDITIONNAME and CONDITION_NAME
        /// would be two different keys.
        /// </summary>
        internal static string MATCHFIELD_OPC_ACKREQUIRED {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_ACKREQUIRED", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OPC_ACTIVETIME {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_ACTIVETIME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OPC_ACTORID {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_ACTORID", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OPC_AREA {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_AREA", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OPC_AUTOACKNOWLEDGED {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_AUTOACKNOWLEDGED", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OPC_CHANGEMASK {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_CHANGEMASK", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OPC_CLIENTHANDLE {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_CLIENTHANDLE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OPC_CONDITIONNAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_CONDITIONNAME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OPC_CONDITIONQUALITY {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_CONDITIONQUALITY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OPC_COOKIE {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_COOKIE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OPC_DIAGNOSTICINFO {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_DIAGNOSTICINFO", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OPC_EVENTCATEGORY {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_EVENTCATEGORY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OPC_EVENTTYPE {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_EVENTTYPE", resourceCulture);
            }
        }
        
        /// <summary>
        /// HIGHSEVERITY sorts among the H entries and LOWSEVERITY among the L entries. As a result,
        /// the three OPC severity keys are spread across the group rather than kept together.
        /// </summary>
        internal static string MATCHFIELD_OPC_HIGHSEVERITY {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_HIGHSEVERITY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OPC_ITEMNAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_ITEMNAME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OPC_ITEMPATH {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_ITEMPATH", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OPC_KEY {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_KEY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OPC_LASTREFRESH {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_LASTREFRESH", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OPC_LOWSEVERITY {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_LOWSEVERITY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OPC_MESSAGE {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_MESSAGE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OPC_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_NAME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OPC_NEWSTATE {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_NEWSTATE", resourceCulture);
            }
        }
        
        /// <summary>
        /// QUALITY is followed by its three suffixed forms: LIMITBITS, QUALITYBITS and VENDORBITS.
        /// Each suffixed form is its own entry, and none is computed from the base QUALITY text.
        /// </summary>
        internal static string MATCHFIELD_OPC_QUALITY {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_QUALITY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OPC_QUALITY_LIMITBITS {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_QUALITY_LIMITBITS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OPC_QUALITY_QUALITYBITS {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_QUALITY_QUALITYBITS", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OPC_QUALITY_VENDORBITS {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_QUALITY_VENDORBITS", resourceCulture);
            }
        }
        
        /// <summary>
        /// REFRESH and LASTREFRESH share a word but are unrelated lookups. LASTREFRESH sorts under
        /// L, well before this entry.
        /// </summary>
        internal static string MATCHFIELD_OPC_REFRESH {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_REFRESH", resourceCulture);
            }
        }
        
        /// <summary>
        /// The four RESULTID accessors, CODE, FAILED, NAME and SUCCEEDED, each fetch one entry.
        /// FAILED and SUCCEEDED are separate texts: a caller picks between them by choosing the
        /// property, and nothing here derives one from the other.
        /// </summary>
        internal static string MATCHFIELD_OPC_RESULTID_CODE {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_RESULTID_CODE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OPC_RESULTID_FAILED {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_RESULTID_FAILED", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OPC_RESULTID_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_RESULTID_NAME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OPC_RESULTID_SUCCEEDED {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_RESULTID_SUCCEEDED", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OPC_SERVERHANDLE {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_SERVERHANDLE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OPC_SEVERITY {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_SEVERITY", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OPC_SOURCE {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_SOURCE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OPC_SUBCONDITIONNAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_SUBCONDITIONNAME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_OPC_VALUE {
            get {
                return ResourceManager.GetString("MATCHFIELD_OPC_VALUE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_ORIGINATION_SERVICE {
            get {
                return ResourceManager.GetString("MATCHFIELD_ORIGINATION_SERVICE", resourceCulture);
            }
        }
        
        /// <summary>
        /// MATCHFIELD_ORIGINATOR and MATCHFIELD_SCO_ORIGINATOR are distinct keys. The SCO segment
        /// is part of the literal, so the same word can resolve to two different texts.
        /// </summary>
        internal static string MATCHFIELD_ORIGINATOR {
            get {
                return ResourceManager.GetString("MATCHFIELD_ORIGINATOR", resourceCulture);
            }
        }
        
        /// <summary>
        /// This accessor uses the same single-lookup body as the rest. It returns only the resource
        /// text stored under this key for resourceCulture and touches no other state.
        /// </summary>
        internal static string MATCHFIELD_PASSWORD {
            get {
                return ResourceManager.GetString("MATCHFIELD_PASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        /// POLICY_MATCHES is the base key of a four-entry set. FIRST_OCCURENCE, INTERVAL and
        /// LAST_OCCURENCE extend it, and each of the four is looked up on its own.
        /// </summary>
        internal static string MATCHFIELD_POLICY_MATCHES {
            get {
                return ResourceManager.GetString("MATCHFIELD_POLICY_MATCHES", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_POLICY_MATCHES_FIRST_OCCURENCE {
            get {
                return ResourceManager.GetString("MATCHFIELD_POLICY_MATCHES_FIRST_OCCURENCE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_POLICY_MATCHES_INTERVAL {
            get {
                return ResourceManager.GetString("MATCHFIELD_POLICY_MATCHES_INTERVAL", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_POLICY_MATCHES_LAST_OCCURENCE {
            get {
                return ResourceManager.GetString("MATCHFIELD_POLICY_MATCHES_LAST_OCCURENCE", resourceCulture);
            }
        }
        
        /// <summary>
        /// The SCO accessors start here. In ACTIVITY_TYPENAME, TYPENAME is a single word, unlike
        /// SERVICE_TYPE_NAME in the OMS group, so a new key cannot be formed by assuming either
        /// pattern.
        /// </summary>
        internal static string MATCHFIELD_SCO_ACTIVITY_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCO_ACTIVITY_NAME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_SCO_ACTIVITY_TYPENAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCO_ACTIVITY_TYPENAME", resourceCulture);
            }
        }
        
        /// <summary>
        /// The three CUSTOMFIELD accessors carry their number in the literal key, and no index is
        /// computed. A caller needing field 2 reads MATCHFIELD_SCO_CUSTOMFIELD2 directly, and a
        /// fourth field would need its own property and entry. Ordinal order keeps 1, 2 and 3 in
        /// sequence, but a CUSTOMFIELD10 would sort between 1 and 2, since the character 1 precedes
        /// 2.
        /// </summary>
        internal static string MATCHFIELD_SCO_CUSTOMFIELD1 {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCO_CUSTOMFIELD1", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_SCO_CUSTOMFIELD2 {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCO_CUSTOMFIELD2", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_SCO_CUSTOMFIELD3 {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCO_CUSTOMFIELD3", resourceCulture);
            }
        }
        
        /// <summary>
        /// SCO_MESSAGE and OPC_MESSAGE are separate entries. They can carry different text, because
        /// only the full literal key, not the shared word, selects the entry.
        /// </summary>
        internal static string MATCHFIELD_SCO_MESSAGE {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCO_MESSAGE", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_SCO_ORIGINATOR {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCO_ORIGINATOR", resourceCulture);
            }
        }
        
        /// <summary>
        /// SCO_RECIPIENT matches OMS_RECIPIENT in name only. Each reads its own key, so changing
        /// one resource text does not affect the other getter.
        /// </summary>
        internal static string MATCHFIELD_SCO_RECIPIENT {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCO_RECIPIENT", resourceCulture);
            }
        }
        
        /// <summary>
        /// The five RUNBOOK accessors, EXECUTIONTIME, INITIATOR, NAME, OWNER and PATH, each read a
        /// single key. EXECUTIONTIME joins its words together, unlike the underscore-separated time
        /// keys in the OMS group.
        /// </summary>
        internal static string MATCHFIELD_SCO_RUNBOOK_EXECUTIONTIME {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCO_RUNBOOK_EXECUTIONTIME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_SCO_RUNBOOK_INITIATOR {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCO_RUNBOOK_INITIATOR", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_SCO_RUNBOOK_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCO_RUNBOOK_NAME", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_SCO_RUNBOOK_OWNER {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCO_RUNBOOK_OWNER", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_SCO_RUNBOOK_PATH {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCO_RUNBOOK_PATH", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_SCO_SUBJECT {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCO_SUBJECT", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_SCO_USERORGROUP {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCO_USERORGROUP", resourceCulture);
            }
        }
        
        /// <summary>
        /// The WORKFLOW accessors with two-letter suffixes, CB, FF, FM and IM, are kept exactly as
        /// written. Each suffix is just part of a key string, and nothing in the getter interprets
        /// it.
        /// </summary>
        internal static string MATCHFIELD_SCO_WORKFLOW_CB {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCO_WORKFLOW_CB", resourceCulture);
            }
        }
        
        /// <summary>
        /// EMAIL sits between CB and FF because E sorts between C and F. The two-letter and
        /// full-word suffixes share one ordinal sequence.
        /// </summary>
        internal static string MATCHFIELD_SCO_WORKFLOW_EMAIL {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCO_WORKFLOW_EMAIL", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_SCO_WORKFLOW_FF {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCO_WORKFLOW_FF", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_SCO_WORKFLOW_FM {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCO_WORKFLOW_FM", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_SCO_WORKFLOW_IM {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCO_WORKFLOW_IM", resourceCulture);
            }
        }
        
        /// <summary>
        /// WORKFLOW_INITIATOR and WORKFLOW_OWNER parallel RUNBOOK_INITIATOR and RUNBOOK_OWNER but
        /// read their own keys. Edits to the runbook texts therefore do not reach these getters.
        /// </summary>
        internal static string MATCHFIELD_SCO_WORKFLOW_INITIATOR {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCO_WORKFLOW_INITIATOR", resourceCulture);
            }
        }
        
        internal static string MATCHFIELD_SCO_WORKFLOW_OWNER {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCO_WORKFLOW_OWNER", resourceCulture);
            }
        }
        
        /// <summary>
        /// PUSH is the last key in this block in ordinal order. A new SCO_WORKFLOW key that sorts
        /// after it would go below it, and like every entry here it needs a resource entry with the
        /// identical key for GetString to find text.
        /// </summary>
        internal static string MATCHFIELD_SCO_WORKFLOW_PUSH {
            get {
                return ResourceManager.GetString("MATCHFIELD_SCO_WORKFLOW_PUSH", resourceCulture);
            }
        }
    }
}
