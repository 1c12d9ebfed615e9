/*
 * Exposes localized interface text as static read-only properties. Each getter passes a fixed key
 * and the shared resourceCulture to ResourceManager.GetString and returns the result unchanged.
 * Nothing is cached, formatted or checked here, so every read is a fresh lookup and its result
 * follows whatever resourceCulture holds at that moment. The getters share only those two members
 * and need no order of calls: any property can be read at any time. The keys cover on-call user
 * notices, default shortcut names and descriptions, empty-table headers, headlines, page metadata,
 * and table control and header captions.
 */
namespace Resources {
    internal partial class StringTable {
        
        /// <summary>
        /// The string literal is the only link to the resource entry. The lookup uses that exact
        /// text, so a misspelled key still compiles and shows up only at run time as missing text.
        /// The property name is never used for the lookup, so renaming the property alone changes
        /// nothing about which text is returned.
        /// </summary>
        internal static string ONCALL_USER_BUTTON_EXPORT {
            get {
                // resourceCulture picks the language for every getter in this class. With the
                // standard ResourceManager, a null culture means the calling thread's current UI
                // culture. A key missing from the chosen culture is then sought in its parent
                // cultures and finally in the neutral resources.
                return ResourceManager.GetString("ONCALL_USER_BUTTON_EXPORT", resourceCulture);
            }
        }
        
        /// <summary>
        /// Static with a getter only, so the text cannot be changed by assignment here, only by
        /// editing the resource entry under this key.
        /// </summary>
        internal static string ONCALL_USER_DELETED_FROM_SYSTEM {
            get {
                // No try block surrounds the lookup. An exception from GetString, such as
                // MissingManifestResourceException when no usable resource set can be found,
                // reaches the caller of this property unchanged.
                return ResourceManager.GetString("ONCALL_USER_DELETED_FROM_SYSTEM", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is a separate key from ONCALL_USER_DELETED_FROM_SYSTEM. A caller that shows both
        /// texts performs two independent lookups, and each one resolves its own culture fallback.
        /// </summary>
        internal static string ONCALL_USER_DELETED_FROM_SYSTEM_INFO {
            get {
                // If the key exists in no culture at all, the standard ResourceManager returns
                // null rather than throwing. Concatenating the result then adds nothing to the
                // string, while calling a method on it throws NullReferenceException.
                return ResourceManager.GetString("ONCALL_USER_DELETED_FROM_SYSTEM_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        /// The stored text is returned raw, since nothing here calls string.Format. Any placeholder
        /// in the entry stays unfilled until the caller supplies the values.
        /// </summary>
        internal static string ONCALL_USER_NUMBER_SHIFTS {
            get {
                return ResourceManager.GetString("ONCALL_USER_NUMBER_SHIFTS", resourceCulture);
            }
        }
        
        /// <summary>
        /// This getter takes no count and checks none. Whether this entry or
        /// ONCALL_USER_NUMBER_SHIFTS is shown is decided entirely by the caller.
        /// </summary>
        internal static string ONCALL_USER_NUMBER_SHIFTS_ONE {
            get {
                return ResourceManager.GetString("ONCALL_USER_NUMBER_SHIFTS_ONE", resourceCulture);
            }
        }

        /// <summary>
        /// ONCALL_USER_REMOVED_FROM_TEAM, ONCALL_USER_REMOVED_FROM_TENANT and their _INFO entries
        /// are four separate keys. Changing the wording of one leaves the other three as they are.
        /// </summary>
        internal static string ONCALL_USER_REMOVED_FROM_TEAM {
            get {
                return ResourceManager.GetString("ONCALL_USER_REMOVED_FROM_TEAM", resourceCulture);
            }
        }
        
        internal static string ONCALL_USER_REMOVED_FROM_TEAM_INFO {
            get {
                return ResourceManager.GetString("ONCALL_USER_REMOVED_FROM_TEAM_INFO", resourceCulture);
            }
        }
        
        internal static string ONCALL_USER_REMOVED_FROM_TENANT {
            get {
                return ResourceManager.GetString("ONCALL_USER_REMOVED_FROM_TENANT", resourceCulture);
            }
        }
        
        internal static string ONCALL_USER_REMOVED_FROM_TENANT_INFO {
            get {
                return ResourceManager.GetString("ONCALL_USER_REMOVED_FROM_TENANT_INFO", resourceCulture);
            }
        }

        /// <summary>
        /// This key uses the ON_CALL_ prefix, while the entries above use ONCALL_. The two
        /// spellings are different keys, so a lookup written with the other prefix finds nothing.
        /// </summary>
        internal static string ON_CALL_DIALOG_HOLIDAYS_HEADLINE {
            get {
                return ResourceManager.GetString("ON_CALL_DIALOG_HOLIDAYS_HEADLINE", resourceCulture);
            }
        }

        internal static string ON_CALL_INVALID_STAND_IN_TIME {
            get {
                return ResourceManager.GetString("ON_CALL_INVALID_STAND_IN_TIME", resourceCulture);
            }
        }
        
        internal static string PAGE_ACTION_REMOVE {
            get {
                return ResourceManager.GetString("PAGE_ACTION_REMOVE", resourceCulture);
            }
        }
        
        internal static string PAGE_ADD_ANOTHER_USER {
            get {
                return ResourceManager.GetString("PAGE_ADD_ANOTHER_USER", resourceCulture);
            }
        }
        
        internal static string PAGE_ADD_PROFILE {
            get {
                return ResourceManager.GetString("PAGE_ADD_PROFILE", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is a separate entry from PAGE_TABLECONTROLS_BTN_CLOSE. Editing the text of one
        /// leaves the other as it is, even if both hold the same words.
        /// </summary>
        internal static string PAGE_CLOSE {
            get {
                return ResourceManager.GetString("PAGE_CLOSE", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each default shortcut below has a _DESC key, and all but SWITCHAVAIL also have a plain
        /// _NAME key. Nothing in these getters ties a name to its description, so renaming one
        /// entry in the resources without the other leaves that getter without text.
        /// </summary>
        internal static string PAGE_DEFAULT_SHORTCUT_ALERTCENTER_DESC {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_ALERTCENTER_DESC", resourceCulture);
            }
        }
        
        /// <summary>
        /// Passing resourceCulture explicitly, instead of calling the one-argument GetString, lets
        /// every getter here be switched to one culture by setting that member. This works
        /// independently of the thread's UI culture, as long as the member is not null.
        /// </summary>
        internal static string PAGE_DEFAULT_SHORTCUT_ALERTCENTER_NAME {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_ALERTCENTER_NAME", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_ALERTFILTER_DESC {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_ALERTFILTER_DESC", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_ALERTFILTER_NAME {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_ALERTFILTER_NAME", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_CONFIGAD_DESC {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_CONFIGAD_DESC", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_CONFIGAD_NAME {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_CONFIGAD_NAME", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_CREATETICKET_DESC {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_CREATETICKET_DESC", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_CREATETICKET_NAME {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_CREATETICKET_NAME", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_DATABASE_DESC {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_DATABASE_DESC", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_DATABASE_NAME {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_DATABASE_NAME", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_EVENTS_DESC {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_EVENTS_DESC", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_EVENTS_NAME {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_EVENTS_NAME", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_MANAGEESC_DESC {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_MANAGEESC_DESC", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_MANAGEESC_NAME {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_MANAGEESC_NAME", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_MANAGEMYACCOUNT_DESC {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_MANAGEMYACCOUNT_DESC", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_MANAGEMYACCOUNT_NAME {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_MANAGEMYACCOUNT_NAME", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_MANAGERM_DESC {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_MANAGERM_DESC", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is a second description key for MANAGERM. The getter takes no arguments, so which
        /// of the two descriptions is read is decided by the code that calls it.
        /// </summary>
        internal static string PAGE_DEFAULT_SHORTCUT_MANAGERM_DESC_NOADD {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_MANAGERM_DESC_NOADD", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_MANAGERM_NAME {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_MANAGERM_NAME", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_MANAGESCHEDULES_DESC {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_MANAGESCHEDULES_DESC", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_MANAGESCHEDULES_NAME {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_MANAGESCHEDULES_NAME", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_MANUSERS_DESC {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_MANUSERS_DESC", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_MANUSERS_NAME {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_MANUSERS_NAME", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_MESSENGER_DESC {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_MESSENGER_DESC", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_MESSENGER_NAME {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_MESSENGER_NAME", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_MSGCENTER_DESC {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_MSGCENTER_DESC", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_MSGCENTER_NAME {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_MSGCENTER_NAME", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_ROUTING_DESC {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_ROUTING_DESC", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_ROUTING_NAME {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_ROUTING_NAME", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_SENDEMAIL_DESC {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_SENDEMAIL_DESC", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_SENDEMAIL_NAME {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_SENDEMAIL_NAME", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_SENDFF_DESC {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_SENDFF_DESC", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_SENDFF_NAME {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_SENDFF_NAME", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_SENDFM_DESC {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_SENDFM_DESC", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_SENDFM_NAME {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_SENDFM_NAME", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_SENDMMS_DESC {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_SENDMMS_DESC", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_SENDMMS_NAME {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_SENDMMS_NAME", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_SENDSMS_DESC {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_SENDSMS_DESC", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_SENDSMS_NAME {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_SENDSMS_NAME", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_SMSC_DESC {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_SMSC_DESC", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_SMSC_NAME {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_SMSC_NAME", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_SWITCHAVAIL_DESC {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_SWITCHAVAIL_DESC", resourceCulture);
            }
        }
        
        /// <summary>
        /// SWITCHAVAIL has two name keys, _OFF and _ON, and one description. These getters carry no
        /// state, so picking _OFF or _ON is up to the caller.
        /// </summary>
        internal static string PAGE_DEFAULT_SHORTCUT_SWITCHAVAIL_NAME_OFF {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_SWITCHAVAIL_NAME_OFF", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_SWITCHAVAIL_NAME_ON {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_SWITCHAVAIL_NAME_ON", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_SYSTEM_DESC {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_SYSTEM_DESC", resourceCulture);
            }
        }
        
        internal static string PAGE_DEFAULT_SHORTCUT_SYSTEM_NAME {
            get {
                return ResourceManager.GetString("PAGE_DEFAULT_SHORTCUT_SYSTEM_NAME", resourceCulture);
            }
        }
        
        internal static string PAGE_FILTER_UPLOAD_TEMPLATE {
            get {
                return ResourceManager.GetString("PAGE_FILTER_UPLOAD_TEMPLATE", resourceCulture);
            }
        }
        
        /// <summary>
        /// The value is looked up on each read and not kept. Text fetched once and stored by a
        /// caller will not follow a later change of resourceCulture.
        /// </summary>
        internal static string PAGE_FOOTER_TIMEZONE {
            get {
                return ResourceManager.GetString("PAGE_FOOTER_TIMEZONE", resourceCulture);
            }
        }
        
        internal static string PAGE_HEADER_EVENT_FOUND {
            get {
                return ResourceManager.GetString("PAGE_HEADER_EVENT_FOUND", resourceCulture);
            }
        }
        
        internal static string PAGE_HEADER_EVENT_INVALID {
            get {
                return ResourceManager.GetString("PAGE_HEADER_EVENT_INVALID", resourceCulture);
            }
        }
        
        internal static string PAGE_HEADER_JOURNAL_REMOTE_ACTIONS {
            get {
                return ResourceManager.GetString("PAGE_HEADER_JOURNAL_REMOTE_ACTIONS", resourceCulture);
            }
        }
        
        /// <summary>
        /// The PAGE_HEADER_NO_..._FOUND entries are independent of each other. A new one needs both
        /// its own resource entry and its own getter in this shape before code can reach it by
        /// property.
        /// </summary>
        internal static string PAGE_HEADER_NO_ES_FOUND {
            get {
                return ResourceManager.GetString("PAGE_HEADER_NO_ES_FOUND", resourceCulture);
            }
        }
        
        internal static string PAGE_HEADER_NO_EVENTS_FOUND {
            get {
                return ResourceManager.GetString("PAGE_HEADER_NO_EVENTS_FOUND", resourceCulture);
            }
        }
        
        internal static string PAGE_HEADER_NO_IT_AUTOMATION_FOUND {
            get {
                return ResourceManager.GetString("PAGE_HEADER_NO_IT_AUTOMATION_FOUND", resourceCulture);
            }
        }
        
        internal static string PAGE_HEADER_NO_LOG_ENTRIES_FOUND {
            get {
                return ResourceManager.GetString("PAGE_HEADER_NO_LOG_ENTRIES_FOUND", resourceCulture);
            }
        }
        
        internal static string PAGE_HEADER_NO_MESSAGES_FOUND {
            get {
                return ResourceManager.GetString("PAGE_HEADER_NO_MESSAGES_FOUND", resourceCulture);
            }
        }
        
        internal static string PAGE_HEADER_NO_NC_FOUND {
            get {
                return ResourceManager.GetString("PAGE_HEADER_NO_NC_FOUND", resourceCulture);
            }
        }
        
        internal static string PAGE_HEADER_NO_REMOTE_ACTIONS_FOUND {
            get {
                return ResourceManager.GetString("PAGE_HEADER_NO_REMOTE_ACTIONS_FOUND", resourceCulture);
            }
        }
        
        internal static string PAGE_HEADER_NO_REMOTE_JOBS_FOUND {
            get {
                return ResourceManager.GetString("PAGE_HEADER_NO_REMOTE_JOBS_FOUND", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key has no _FOUND suffix, unlike most of its neighbours. The key is exactly as
        /// written, and PAGE_HEADER_NO_ROUTES_FOUND would be a different key.
        /// </summary>
        internal static string PAGE_HEADER_NO_ROUTES {
            get {
                return ResourceManager.GetString("PAGE_HEADER_NO_ROUTES", resourceCulture);
            }
        }
        
        internal static string PAGE_HEADER_NO_SCHEDULES_FOUND {
            get {
                return ResourceManager.GetString("PAGE_HEADER_NO_SCHEDULES_FOUND", resourceCulture);
            }
        }
        
        internal static string PAGE_HEADER_NO_SCRIPTS {
            get {
                return ResourceManager.GetString("PAGE_HEADER_NO_SCRIPTS", resourceCulture);
            }
        }
        
        internal static string PAGE_HEADER_NO_SUBSCRIPTION_USERS_FOUND {
            get {
                return ResourceManager.GetString("PAGE_HEADER_NO_SUBSCRIPTION_USERS_FOUND", resourceCulture);
            }
        }
        
        internal static string PAGE_HEADER_NO_TAGS_FOUND {
            get {
                return ResourceManager.GetString("PAGE_HEADER_NO_TAGS_FOUND", resourceCulture);
            }
        }
        
        internal static string PAGE_HEADER_NO_TEAMS_FOUND {
            get {
                return ResourceManager.GetString("PAGE_HEADER_NO_TEAMS_FOUND", resourceCulture);
            }
        }
        
        internal static string PAGE_HEADER_NO_TEMPLATES_FOUND {
            get {
                return ResourceManager.GetString("PAGE_HEADER_NO_TEMPLATES_FOUND", resourceCulture);
            }
        }
        
        internal static string PAGE_HEADER_NO_USERS_FOUND {
            get {
                return ResourceManager.GetString("PAGE_HEADER_NO_USERS_FOUND", resourceCulture);
            }
        }
        
        internal static string PAGE_HEADER_TRIGGER_EVENT_FOUND {
            get {
                return ResourceManager.GetString("PAGE_HEADER_TRIGGER_EVENT_FOUND", resourceCulture);
            }
        }
        
        /// <summary>
        /// The getter returns one fixed text and evaluates no condition. Choosing between this
        /// entry and PAGE_HEADER_TRIGGER_EVENT_FOUND is left to the caller.
        /// </summary>
        internal static string PAGE_HEADER_TRIGGER_EVENT_NOT_FOUND {
            get {
                return ResourceManager.GetString("PAGE_HEADER_TRIGGER_EVENT_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string PAGE_HEADLINE_NEW_ALERT_POLICY {
            get {
                return ResourceManager.GetString("PAGE_HEADLINE_NEW_ALERT_POLICY", resourceCulture);
            }
        }
        
        internal static string PAGE_HEADLINE_NEW_CALLOUT {
            get {
                return ResourceManager.GetString("PAGE_HEADLINE_NEW_CALLOUT", resourceCulture);
            }
        }
        
        internal static string PAGE_HEADLINE_NEW_NOTIFICATION_FEED {
            get {
                return ResourceManager.GetString("PAGE_HEADLINE_NEW_NOTIFICATION_FEED", resourceCulture);
            }
        }
        
        internal static string PAGE_HEADLINE_NEW_REMOTE_ACTION {
            get {
                return ResourceManager.GetString("PAGE_HEADLINE_NEW_REMOTE_ACTION", resourceCulture);
            }
        }
        
        internal static string PAGE_HEADLINE_NEW_SCHEDULE {
            get {
                return ResourceManager.GetString("PAGE_HEADLINE_NEW_SCHEDULE", resourceCulture);
            }
        }
        
        internal static string PAGE_HEADLINE_NEW_SUBSCRIPTION_USER {
            get {
                return ResourceManager.GetString("PAGE_HEADLINE_NEW_SUBSCRIPTION_USER", resourceCulture);
            }
        }
        
        internal static string PAGE_HEADLINE_NEW_TEAM {
            get {
                return ResourceManager.GetString("PAGE_HEADLINE_NEW_TEAM", resourceCulture);
            }
        }
        
        internal static string PAGE_HEADLINE_NEW_USER {
            get {
                return ResourceManager.GetString("PAGE_HEADLINE_NEW_USER", resourceCulture);
            }
        }
        
        /// <summary>
        /// Every read repeats the lookup. With the standard ResourceManager, resource sets are
        /// cached after they are first loaded, so repeated reads cost a lookup in memory rather
        /// than a reload.
        /// </summary>
        internal static string PAGE_META_AUTHOR {
            get {
                return ResourceManager.GetString("PAGE_META_AUTHOR", resourceCulture);
            }
        }
        
        internal static string PAGE_META_DESCRIPTION {
            get {
                return ResourceManager.GetString("PAGE_META_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string PAGE_META_KEYWORDS {
            get {
                return ResourceManager.GetString("PAGE_META_KEYWORDS", resourceCulture);
            }
        }
        
        internal static string PAGE_META_TITLE {
            get {
                return ResourceManager.GetString("PAGE_META_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        /// PAGE_SAVE, PAGE_SAVE_AND_CLOSE, PAGE_SAVE_AND_NEXT and PAGE_TABLECONTROLS_BTN_SAVE are
        /// four keys. Translating one does not supply text for the others.
        /// </summary>
        internal static string PAGE_SAVE {
            get {
                return ResourceManager.GetString("PAGE_SAVE", resourceCulture);
            }
        }
        
        internal static string PAGE_SAVE_AND_CLOSE {
            get {
                return ResourceManager.GetString("PAGE_SAVE_AND_CLOSE", resourceCulture);
            }
        }
        
        internal static string PAGE_SAVE_AND_NEXT {
            get {
                return ResourceManager.GetString("PAGE_SAVE_AND_NEXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key literal mixes case with "All". The standard ResourceManager matches names
        /// case-sensitively unless IgnoreCase is set, so the literal must match the entry's exact
        /// spelling.
        /// </summary>
        internal static string PAGE_SUBSCRIBE_All_FEEDS {
            get {
                return ResourceManager.GetString("PAGE_SUBSCRIBE_All_FEEDS", resourceCulture);
            }
        }

        internal static string PAGE_SUBSCRIBE_FILTERED_FEEDS {
            get {
                return ResourceManager.GetString("PAGE_SUBSCRIBE_FILTERED_FEEDS", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLECONTROLS_BTN_ACTIVATE {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_BTN_ACTIVATE", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLECONTROLS_BTN_ADD {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_BTN_ADD", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is its own key, not a variant derived from PAGE_TABLECONTROLS_BTN_ADD. The digit is
        /// part of the literal.
        /// </summary>
        internal static string PAGE_TABLECONTROLS_BTN_ADD2 {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_BTN_ADD2", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLECONTROLS_BTN_ADD_SCHEDULE {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_BTN_ADD_SCHEDULE", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLECONTROLS_BTN_ADD_TAG {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_BTN_ADD_TAG", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLECONTROLS_BTN_ADD_TEAM {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_BTN_ADD_TEAM", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLECONTROLS_BTN_BACK {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_BTN_BACK", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLECONTROLS_BTN_CANCEL {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_BTN_CANCEL", resourceCulture);
            }
        }

        internal static string PAGE_TABLECONTROLS_BTN_CLOSE {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_BTN_CLOSE", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLECONTROLS_BTN_COPY {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_BTN_COPY", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLECONTROLS_BTN_DEACTIVATE {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_BTN_DEACTIVATE", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLECONTROLS_BTN_DELETE {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_BTN_DELETE", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLECONTROLS_BTN_DELETE_SCHEDULE {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_BTN_DELETE_SCHEDULE", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLECONTROLS_BTN_DELETE_SINGLE {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_BTN_DELETE_SINGLE", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLECONTROLS_BTN_DELETE_TEAM {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_BTN_DELETE_TEAM", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLECONTROLS_BTN_EDIT {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_BTN_EDIT", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLECONTROLS_BTN_FIRSTPAGE {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_BTN_FIRSTPAGE", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLECONTROLS_BTN_LASTPAGE {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_BTN_LASTPAGE", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLECONTROLS_BTN_LINK_TEAMS {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_BTN_LINK_TEAMS", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLECONTROLS_BTN_NEXT {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_BTN_NEXT", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLECONTROLS_BTN_PREVIOUS {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_BTN_PREVIOUS", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLECONTROLS_BTN_REFRESH {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_BTN_REFRESH", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLECONTROLS_BTN_REMOVE_ALL {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_BTN_REMOVE_ALL", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLECONTROLS_BTN_SAVE {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_BTN_SAVE", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLECONTROLS_BTN_SEND {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_BTN_SEND", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLECONTROLS_BTN_SET_DEFAULT {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_BTN_SET_DEFAULT", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLECONTROLS_BTN_SHOW_TICKET_DETAILS {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_BTN_SHOW_TICKET_DETAILS", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLECONTROLS_BTN_SUBSCRIBE {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_BTN_SUBSCRIBE", resourceCulture);
            }
        }
        
        /// <summary>
        /// SUBSCRIBE and SUBSCRIBE_SELECTED are separate keys, as are the two UNSUBSCRIBE keys. If
        /// only one of a pair is translated, the other falls back on its own, so a page can show
        /// two languages side by side.
        /// </summary>
        internal static string PAGE_TABLECONTROLS_BTN_SUBSCRIBE_SELECTED {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_BTN_SUBSCRIBE_SELECTED", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLECONTROLS_BTN_UNSUBSCRIBE {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_BTN_UNSUBSCRIBE", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLECONTROLS_BTN_UNSUBSCRIBE_SELECTED {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_BTN_UNSUBSCRIBE_SELECTED", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLECONTROLS_BTN_VIEW {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_BTN_VIEW", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLECONTROLS_CHK_DELETEALL {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_CHK_DELETEALL", resourceCulture);
            }
        }

        internal static string PAGE_TABLECONTROLS_CHK_ROTATEMEMBERS {
            get {
                return ResourceManager.GetString("PAGE_TABLECONTROLS_CHK_ROTATEMEMBERS", resourceCulture);
            }
        }

        /// <summary>
        /// Header captions begin here. The grouping exists only in the names and in the order of
        /// these properties, and neither has any effect on lookup.
        /// </summary>
        internal static string PAGE_TABLEHEADERS_ACCEPTED_BY {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_ACCEPTED_BY", resourceCulture);
            }
        }

        internal static string PAGE_TABLEHEADERS_ACCEPTED_SINCE {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_ACCEPTED_SINCE", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_ACTIVE {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_ACTIVE", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_ALERT_SOURCE {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_ALERT_SOURCE", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_ALERT_STATUS {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_ALERT_STATUS", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_ASSIGNED_TO {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_ASSIGNED_TO", resourceCulture);
            }
        }
        
        internal static string PAGE_TABLEHEADERS_CLEAR_OLDER_THAN {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_CLEAR_OLDER_THAN", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the last getter here. A resource entry without a getter like these can still be
        /// read through ResourceManager.GetString with its key, but not by name as a property.
        /// </summary>
        internal static string PAGE_TABLEHEADERS_CLEAR_UP_TO {
            get {
                return ResourceManager.GetString("PAGE_TABLEHEADERS_CLEAR_UP_TO", resourceCulture);
            }
        }
    }
}
