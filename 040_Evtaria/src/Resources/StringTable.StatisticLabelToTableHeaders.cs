/*
 * Maps each property name in this part of the StringTable class to localized text, and is one of
 * several partial declarations of the same class. Every getter here reads the class's static
 * ResourceManager with GetString, passing a key that is the property's own name and the class's
 * resourceCulture field. Nothing is cached or computed in this code, so each read is a fresh
 * lookup. The text therefore follows whatever resourceCulture holds when the property is read. The
 * keys cover statistic filters, menus, chart series and tooltips, status lines, subscription and
 * tag messages, contact details, system-log search hints and system-status alerts.
 */
namespace Resources
{
    internal partial class StringTable
    {
        /// <summary>
        /// Each read calls ResourceManager.GetString(key, culture) and returns its result
        /// unchanged. If resourceCulture is null, the lookup uses the thread's current UI culture.
        /// If the key is missing from that culture, the lookup falls back through parent cultures
        /// to the neutral resources. A key that is in no resource set at all returns null, so
        /// callers get null rather than an empty string or the key itself.
        /// </summary>
        internal static string STATISTIC_LABEL_FILTER_ITEM_ALL_FINAL_MSG_STATES
        {
            get { return ResourceManager.GetString("STATISTIC_LABEL_FILTER_ITEM_ALL_FINAL_MSG_STATES", resourceCulture); }
        }

        /// <summary>
        /// The key is a string literal, not nameof, so renaming the property leaves lookups working
        /// but the two names then differ. Editing the literal instead breaks the lookup unless a
        /// resource entry with the new name exists, and it fails only at run time.
        /// </summary>
        internal static string STATISTIC_LABEL_FILTER_ITEM_ALL_MEDIAS
        {
            get { return ResourceManager.GetString("STATISTIC_LABEL_FILTER_ITEM_ALL_MEDIAS", resourceCulture); }
        }

        /// <summary>
        /// Separate ALL_OF_ONE_TYPE keys exist for filter items here and for series at 201. Each is
        /// read on its own, so the two texts can be translated differently even if they start out
        /// the same.
        /// </summary>
        internal static string STATISTIC_LABEL_FILTER_ITEM_ALL_OF_ONE_TYPE
        {
            get { return ResourceManager.GetString("STATISTIC_LABEL_FILTER_ITEM_ALL_OF_ONE_TYPE", resourceCulture); }
        }

        internal static string STATISTIC_LABEL_FILTER_ITEM_ALL_PRIORITIES
        {
            get { return ResourceManager.GetString("STATISTIC_LABEL_FILTER_ITEM_ALL_PRIORITIES", resourceCulture); }
        }

        /// <summary>
        /// The reply-media and sending-media filter items are separate keys from the plain
        /// ALL_MEDIAS item at 11. Merging them would force one wording on every place that reads
        /// any of them.
        /// </summary>
        internal static string STATISTIC_LABEL_FILTER_ITEM_ALL_REPLY_MEDIAS
        {
            get { return ResourceManager.GetString("STATISTIC_LABEL_FILTER_ITEM_ALL_REPLY_MEDIAS", resourceCulture); }
        }

        internal static string STATISTIC_LABEL_FILTER_ITEM_ALL_SENDING_MEDIAS
        {
            get { return ResourceManager.GetString("STATISTIC_LABEL_FILTER_ITEM_ALL_SENDING_MEDIAS", resourceCulture); }
        }

        /// <summary>
        /// The filter item for all states is a different key from the chart series for all states
        /// at 211. Changing one resource value leaves the other untouched.
        /// </summary>
        internal static string STATISTIC_LABEL_FILTER_ITEM_ALL_STATES
        {
            get { return ResourceManager.GetString("STATISTIC_LABEL_FILTER_ITEM_ALL_STATES", resourceCulture); }
        }

        internal static string STATISTIC_LABEL_FILTER_ITEM_ALL_TEAMS
        {
            get { return ResourceManager.GetString("STATISTIC_LABEL_FILTER_ITEM_ALL_TEAMS", resourceCulture); }
        }

        /// <summary>
        /// The key is read with the same pattern as the getters above. Its text is used on its own,
        /// not as a member of an "all" group.
        /// </summary>
        internal static string STATISTIC_LABEL_FILTER_ITEM_NO_REPLY
        {
            get { return ResourceManager.GetString("STATISTIC_LABEL_FILTER_ITEM_NO_REPLY", resourceCulture); }
        }

        /// <summary>
        /// Most of the "to compare" and "only for" filter labels from here on have a REPORT_ twin
        /// later in the file. For example, MEDIAS_TO_COMPARE here pairs with
        /// REPORT_MEDIAS_TO_COMPARE at 86. The twins are independent keys, so a translation has to
        /// be supplied for both.
        /// </summary>
        internal static string STATISTIC_LABEL_FILTER_MEDIAS_TO_COMPARE
        {
            get { return ResourceManager.GetString("STATISTIC_LABEL_FILTER_MEDIAS_TO_COMPARE", resourceCulture); }
        }

        internal static string STATISTIC_LABEL_FILTER_ONLY_FOR_MSG_STATES
        {
            get { return ResourceManager.GetString("STATISTIC_LABEL_FILTER_ONLY_FOR_MSG_STATES", resourceCulture); }
        }

        internal static string STATISTIC_LABEL_FILTER_ONLY_FOR_PRIORITIES
        {
            get { return ResourceManager.GetString("STATISTIC_LABEL_FILTER_ONLY_FOR_PRIORITIES", resourceCulture); }
        }

        /// <summary>
        /// The filter labels cover both ticket states and message states as separate keys, here and
        /// at 56. The same split recurs in the REPORT_ group at 91 and 101.
        /// </summary>
        internal static string STATISTIC_LABEL_FILTER_ONLY_FOR_TICKET_STATES
        {
            get { return ResourceManager.GetString("STATISTIC_LABEL_FILTER_ONLY_FOR_TICKET_STATES", resourceCulture); }
        }

        /// <summary>
        /// The REPORT_ labels run from here to 118. Only REPORT_BY_PATTERN and
        /// REPORT_CHOOSE_DESTINATION have no counterpart without the REPORT_ prefix in this file.
        /// </summary>
        internal static string STATISTIC_LABEL_FILTER_REPORT_BY_PATTERN
        {
            get { return ResourceManager.GetString("STATISTIC_LABEL_FILTER_REPORT_BY_PATTERN", resourceCulture); }
        }

        internal static string STATISTIC_LABEL_FILTER_REPORT_CHOOSE_DESTINATION
        {
            get { return ResourceManager.GetString("STATISTIC_LABEL_FILTER_REPORT_CHOOSE_DESTINATION", resourceCulture); }
        }

        /// <summary>
        /// REPORT_DESTINATIONS_TO_COMPARE has no matching DESTINATIONS_TO_COMPARE key among the
        /// plain filter labels above. Code that pairs every REPORT_ key with a plain one cannot
        /// rely on a partner existing.
        /// </summary>
        internal static string STATISTIC_LABEL_FILTER_REPORT_DESTINATIONS_TO_COMPARE
        {
            get { return ResourceManager.GetString("STATISTIC_LABEL_FILTER_REPORT_DESTINATIONS_TO_COMPARE", resourceCulture); }
        }

        internal static string STATISTIC_LABEL_FILTER_REPORT_MEDIAS_TO_COMPARE
        {
            get { return ResourceManager.GetString("STATISTIC_LABEL_FILTER_REPORT_MEDIAS_TO_COMPARE", resourceCulture); }
        }

        internal static string STATISTIC_LABEL_FILTER_REPORT_ONLY_FOR_MSG_STATES
        {
            get { return ResourceManager.GetString("STATISTIC_LABEL_FILTER_REPORT_ONLY_FOR_MSG_STATES", resourceCulture); }
        }

        internal static string STATISTIC_LABEL_FILTER_REPORT_ONLY_FOR_PRIORITIES
        {
            get { return ResourceManager.GetString("STATISTIC_LABEL_FILTER_REPORT_ONLY_FOR_PRIORITIES", resourceCulture); }
        }

        internal static string STATISTIC_LABEL_FILTER_REPORT_ONLY_FOR_TICKET_STATES
        {
            get { return ResourceManager.GetString("STATISTIC_LABEL_FILTER_REPORT_ONLY_FOR_TICKET_STATES", resourceCulture); }
        }

        /// <summary>
        /// SELECT_TICKET_STATES exists in both forms, here and at 121. The getters are independent,
        /// so a missing resource for one does not affect the other.
        /// </summary>
        internal static string STATISTIC_LABEL_FILTER_REPORT_SELECT_TICKET_STATES
        {
            get { return ResourceManager.GetString("STATISTIC_LABEL_FILTER_REPORT_SELECT_TICKET_STATES", resourceCulture); }
        }

        internal static string STATISTIC_LABEL_FILTER_REPORT_TEAMS_TO_COMPARE
        {
            get { return ResourceManager.GetString("STATISTIC_LABEL_FILTER_REPORT_TEAMS_TO_COMPARE", resourceCulture); }
        }

        internal static string STATISTIC_LABEL_FILTER_REPORT_USERS_TO_COMPARE
        {
            get { return ResourceManager.GetString("STATISTIC_LABEL_FILTER_REPORT_USERS_TO_COMPARE", resourceCulture); }
        }

        /// <summary>
        /// From here the plain filter labels resume with the key names as written, rather than in
        /// strict REPORT_/plain pairs.
        /// </summary>
        internal static string STATISTIC_LABEL_FILTER_SELECT_TICKET_STATES
        {
            get { return ResourceManager.GetString("STATISTIC_LABEL_FILTER_SELECT_TICKET_STATES", resourceCulture); }
        }

        internal static string STATISTIC_LABEL_FILTER_TEAMS_TO_COMPARE
        {
            get { return ResourceManager.GetString("STATISTIC_LABEL_FILTER_TEAMS_TO_COMPARE", resourceCulture); }
        }

        internal static string STATISTIC_LABEL_FILTER_USERS_TO_COMPARE
        {
            get { return ResourceManager.GetString("STATISTIC_LABEL_FILTER_USERS_TO_COMPARE", resourceCulture); }
        }

        /// <summary>
        /// PERIODE is spelled this way in the key, so a resource entry must use the same spelling.
        /// Correcting it in the literal alone makes GetString return null.
        /// </summary>
        internal static string STATISTIC_LABEL_PERIODE_CALENDAR_DATE_END
        {
            get { return ResourceManager.GetString("STATISTIC_LABEL_PERIODE_CALENDAR_DATE_END", resourceCulture); }
        }

        internal static string STATISTIC_LABEL_PERIODE_CALENDAR_DATE_START
        {
            get { return ResourceManager.GetString("STATISTIC_LABEL_PERIODE_CALENDAR_DATE_START", resourceCulture); }
        }

        /// <summary>
        /// The three calendar labels (end, start, preset) and the calendar title at 226 share the
        /// PERIODE_CALENDAR stem but are four separate lookups.
        /// </summary>
        internal static string STATISTIC_LABEL_PERIODE_CALENDAR_PRESET
        {
            get { return ResourceManager.GetString("STATISTIC_LABEL_PERIODE_CALENDAR_PRESET", resourceCulture); }
        }

        /// <summary>
        /// The menu item keys run to 181. Each menu entry's text is a single lookup, so adding a
        /// menu entry means adding both a resource and a getter of this shape.
        /// </summary>
        internal static string STATISTIC_MENU_ITEM_BUSINESS_CASE
        {
            get { return ResourceManager.GetString("STATISTIC_MENU_ITEM_BUSINESS_CASE", resourceCulture); }
        }

        internal static string STATISTIC_MENU_ITEM_GENERATED_TICKETS
        {
            get { return ResourceManager.GetString("STATISTIC_MENU_ITEM_GENERATED_TICKETS", resourceCulture); }
        }

        internal static string STATISTIC_MENU_ITEM_INTERVAL
        {
            get { return ResourceManager.GetString("STATISTIC_MENU_ITEM_INTERVAL", resourceCulture); }
        }

        /// <summary>
        /// PERFORMANCE_HUMAN and PERFORMANCE_MEDIA are separate menu labels, not one label with a
        /// suffix added by code.
        /// </summary>
        internal static string STATISTIC_MENU_ITEM_PERFORMANCE_HUMAN
        {
            get { return ResourceManager.GetString("STATISTIC_MENU_ITEM_PERFORMANCE_HUMAN", resourceCulture); }
        }

        internal static string STATISTIC_MENU_ITEM_PERFORMANCE_MEDIA
        {
            get { return ResourceManager.GetString("STATISTIC_MENU_ITEM_PERFORMANCE_MEDIA", resourceCulture); }
        }

        internal static string STATISTIC_MENU_ITEM_PERIODE
        {
            get { return ResourceManager.GetString("STATISTIC_MENU_ITEM_PERIODE", resourceCulture); }
        }

        internal static string STATISTIC_MENU_ITEM_WORKLOAD
        {
            get { return ResourceManager.GetString("STATISTIC_MENU_ITEM_WORKLOAD", resourceCulture); }
        }

        /// <summary>
        /// The SERIES_ keys run to 223. They are distinct from the FILTER_ITEM keys above even
        /// where the suffixes match, for example ALL_MEDIAS here at 196 and at 11.
        /// </summary>
        internal static string STATISTIC_SERIES_ALL_DESTINATIONS
        {
            get { return ResourceManager.GetString("STATISTIC_SERIES_ALL_DESTINATIONS", resourceCulture); }
        }

        /// <summary>
        /// ALL_FINAL_DESTS has no filter-item counterpart in this file, unlike ALL_MEDIAS,
        /// ALL_PRIORITIES, ALL_STATES and ALL_TEAMS.
        /// </summary>
        internal static string STATISTIC_SERIES_ALL_FINAL_DESTS
        {
            get { return ResourceManager.GetString("STATISTIC_SERIES_ALL_FINAL_DESTS", resourceCulture); }
        }

        internal static string STATISTIC_SERIES_ALL_MEDIAS
        {
            get { return ResourceManager.GetString("STATISTIC_SERIES_ALL_MEDIAS", resourceCulture); }
        }

        internal static string STATISTIC_SERIES_ALL_OF_ONE_TYPE
        {
            get { return ResourceManager.GetString("STATISTIC_SERIES_ALL_OF_ONE_TYPE", resourceCulture); }
        }

        internal static string STATISTIC_SERIES_ALL_PRIORITIES
        {
            get { return ResourceManager.GetString("STATISTIC_SERIES_ALL_PRIORITIES", resourceCulture); }
        }

        internal static string STATISTIC_SERIES_ALL_STATES
        {
            get { return ResourceManager.GetString("STATISTIC_SERIES_ALL_STATES", resourceCulture); }
        }

        internal static string STATISTIC_SERIES_ALL_TEAMS
        {
            get { return ResourceManager.GetString("STATISTIC_SERIES_ALL_TEAMS", resourceCulture); }
        }

        /// <summary>
        /// This is the only SERIES_PATTERN_ key here. The other PATTERN_ keys in the file are
        /// tooltips or report labels.
        /// </summary>
        internal static string STATISTIC_SERIES_PATTERN_PRIORITY
        {
            get { return ResourceManager.GetString("STATISTIC_SERIES_PATTERN_PRIORITY", resourceCulture); }
        }

        internal static string STATISTIC_TITLE_PERIODE_CALENDAR
        {
            get { return ResourceManager.GetString("STATISTIC_TITLE_PERIODE_CALENDAR", resourceCulture); }
        }

        /// <summary>
        /// Each tooltip pattern from here to 343 comes with a _TOTAL partner. For example,
        /// ACCEPTING_PER_MEDIA pairs with ACCEPTING_PER_MEDIA_TOTAL at 236. Both halves of a pair
        /// must exist in the resources, or the missing one reads as null.
        /// </summary>
        internal static string STATISTIC_TOOLTIP_PATTERN_ACCEPTING_PER_MEDIA
        {
            get { return ResourceManager.GetString("STATISTIC_TOOLTIP_PATTERN_ACCEPTING_PER_MEDIA", resourceCulture); }
        }

        internal static string STATISTIC_TOOLTIP_PATTERN_ACCEPTING_PER_MEDIA_TOTAL
        {
            get { return ResourceManager.GetString("STATISTIC_TOOLTIP_PATTERN_ACCEPTING_PER_MEDIA_TOTAL", resourceCulture); }
        }

        internal static string STATISTIC_TOOLTIP_PATTERN_ACCEPTING_PER_TEAM
        {
            get { return ResourceManager.GetString("STATISTIC_TOOLTIP_PATTERN_ACCEPTING_PER_TEAM", resourceCulture); }
        }

        internal static string STATISTIC_TOOLTIP_PATTERN_ACCEPTING_PER_TEAM_TOTAL
        {
            get { return ResourceManager.GetString("STATISTIC_TOOLTIP_PATTERN_ACCEPTING_PER_TEAM_TOTAL", resourceCulture); }
        }

        /// <summary>
        /// RESOLUTION is available only per team here, while ACCEPTING, RESPONSE and STEPS each
        /// have per-media and per-team forms.
        /// </summary>
        internal static string STATISTIC_TOOLTIP_PATTERN_RESOLUTION_PER_TEAM
        {
            get { return ResourceManager.GetString("STATISTIC_TOOLTIP_PATTERN_RESOLUTION_PER_TEAM", resourceCulture); }
        }

        internal static string STATISTIC_TOOLTIP_PATTERN_RESOLUTION_PER_TEAM_TOTAL
        {
            get { return ResourceManager.GetString("STATISTIC_TOOLTIP_PATTERN_RESOLUTION_PER_TEAM_TOTAL", resourceCulture); }
        }

        internal static string STATISTIC_TOOLTIP_PATTERN_RESPONSE_PER_MEDIA
        {
            get { return ResourceManager.GetString("STATISTIC_TOOLTIP_PATTERN_RESPONSE_PER_MEDIA", resourceCulture); }
        }

        internal static string STATISTIC_TOOLTIP_PATTERN_RESPONSE_PER_MEDIA_TOTAL
        {
            get { return ResourceManager.GetString("STATISTIC_TOOLTIP_PATTERN_RESPONSE_PER_MEDIA_TOTAL", resourceCulture); }
        }

        internal static string STATISTIC_TOOLTIP_PATTERN_RESPONSE_PER_TEAM
        {
            get { return ResourceManager.GetString("STATISTIC_TOOLTIP_PATTERN_RESPONSE_PER_TEAM", resourceCulture); }
        }

        internal static string STATISTIC_TOOLTIP_PATTERN_RESPONSE_PER_TEAM_TOTAL
        {
            get { return ResourceManager.GetString("STATISTIC_TOOLTIP_PATTERN_RESPONSE_PER_TEAM_TOTAL", resourceCulture); }
        }

        internal static string STATISTIC_TOOLTIP_PATTERN_STEPS_PER_MEDIA
        {
            get { return ResourceManager.GetString("STATISTIC_TOOLTIP_PATTERN_STEPS_PER_MEDIA", resourceCulture); }
        }

        internal static string STATISTIC_TOOLTIP_PATTERN_STEPS_PER_MEDIA_TOTAL
        {
            get { return ResourceManager.GetString("STATISTIC_TOOLTIP_PATTERN_STEPS_PER_MEDIA_TOTAL", resourceCulture); }
        }

        internal static string STATISTIC_TOOLTIP_PATTERN_STEPS_PER_TEAM
        {
            get { return ResourceManager.GetString("STATISTIC_TOOLTIP_PATTERN_STEPS_PER_TEAM", resourceCulture); }
        }

        internal static string STATISTIC_TOOLTIP_PATTERN_STEPS_PER_TEAM_TOTAL
        {
            get { return ResourceManager.GetString("STATISTIC_TOOLTIP_PATTERN_STEPS_PER_TEAM_TOTAL", resourceCulture); }
        }

        /// <summary>
        /// TICKETS_PER_DESTINATION has three variants: plain, ALL_OF_ONE at 306 and TOTAL at 311.
        /// This makes it the only pattern here with more than two keys.
        /// </summary>
        internal static string STATISTIC_TOOLTIP_PATTERN_TICKETS_PER_DESTINATION
        {
            get { return ResourceManager.GetString("STATISTIC_TOOLTIP_PATTERN_TICKETS_PER_DESTINATION", resourceCulture); }
        }

        internal static string STATISTIC_TOOLTIP_PATTERN_TICKETS_PER_DESTINATION_ALL_OF_ONE
        {
            get { return ResourceManager.GetString("STATISTIC_TOOLTIP_PATTERN_TICKETS_PER_DESTINATION_ALL_OF_ONE", resourceCulture); }
        }

        internal static string STATISTIC_TOOLTIP_PATTERN_TICKETS_PER_DESTINATION_TOTAL
        {
            get { return ResourceManager.GetString("STATISTIC_TOOLTIP_PATTERN_TICKETS_PER_DESTINATION_TOTAL", resourceCulture); }
        }

        /// <summary>
        /// Final-state, priority and user-message tooltips follow the same plain/_TOTAL pairing as
        /// the ones above.
        /// </summary>
        internal static string STATISTIC_TOOLTIP_PATTERN_TICKETS_PER_FINAL_STATE
        {
            get { return ResourceManager.GetString("STATISTIC_TOOLTIP_PATTERN_TICKETS_PER_FINAL_STATE", resourceCulture); }
        }

        internal static string STATISTIC_TOOLTIP_PATTERN_TICKETS_PER_FINAL_STATE_TOTAL
        {
            get { return ResourceManager.GetString("STATISTIC_TOOLTIP_PATTERN_TICKETS_PER_FINAL_STATE_TOTAL", resourceCulture); }
        }

        internal static string STATISTIC_TOOLTIP_PATTERN_TICKETS_PER_PRIORITY
        {
            get { return ResourceManager.GetString("STATISTIC_TOOLTIP_PATTERN_TICKETS_PER_PRIORITY", resourceCulture); }
        }

        internal static string STATISTIC_TOOLTIP_PATTERN_TICKETS_PER_PRIORITY_TOTAL
        {
            get { return ResourceManager.GetString("STATISTIC_TOOLTIP_PATTERN_TICKETS_PER_PRIORITY_TOTAL", resourceCulture); }
        }

        internal static string STATISTIC_TOOLTIP_PATTERN_TICKET_MSGS_PER_USER
        {
            get { return ResourceManager.GetString("STATISTIC_TOOLTIP_PATTERN_TICKET_MSGS_PER_USER", resourceCulture); }
        }

        internal static string STATISTIC_TOOLTIP_PATTERN_TICKET_MSGS_PER_USER_TOTAL
        {
            get { return ResourceManager.GetString("STATISTIC_TOOLTIP_PATTERN_TICKET_MSGS_PER_USER_TOTAL", resourceCulture); }
        }

        /// <summary>
        /// The key keeps ACTIVECALENDARINPUT as one word. The resource entry must match it exactly,
        /// because lookups match names as written.
        /// </summary>
        internal static string STATISTIC_TOOLTIP_PERIODE_CALENDAR_ACTIVECALENDARINPUT
        {
            get { return ResourceManager.GetString("STATISTIC_TOOLTIP_PERIODE_CALENDAR_ACTIVECALENDARINPUT", resourceCulture); }
        }

        /// <summary>
        /// The STATUS_ keys run to 378. They are separate from the SYSTEM_STATUS_ keys from 496
        /// onward, which use a different prefix and are looked up independently.
        /// </summary>
        internal static string STATUS_LAST_TICKET_CREATED
        {
            get { return ResourceManager.GetString("STATUS_LAST_TICKET_CREATED", resourceCulture); }
        }

        internal static string STATUS_LAST_TICKET_CREATED_TOOLTIP
        {
            get { return ResourceManager.GetString("STATUS_LAST_TICKET_CREATED_TOOLTIP", resourceCulture); }
        }

        /// <summary>
        /// Running-ticket text is split into a label, a tooltip at 366 and a VALUES entry at 371.
        /// Each is its own resource, so the three can be changed independently.
        /// </summary>
        internal static string STATUS_NUMBER_OF_RUNNING_TICKETS
        {
            get { return ResourceManager.GetString("STATUS_NUMBER_OF_RUNNING_TICKETS", resourceCulture); }
        }

        internal static string STATUS_NUMBER_OF_RUNNING_TICKETS_TOOLTIP
        {
            get { return ResourceManager.GetString("STATUS_NUMBER_OF_RUNNING_TICKETS_TOOLTIP", resourceCulture); }
        }

        internal static string STATUS_NUMBER_OF_RUNNING_TICKETS_VALUES
        {
            get { return ResourceManager.GetString("STATUS_NUMBER_OF_RUNNING_TICKETS_VALUES", resourceCulture); }
        }

        /// <summary>
        /// SOFTWARE_ERROR is the only STATUS_ key without a paired _TOOLTIP entry.
        /// </summary>
        internal static string STATUS_SOFTWARE_ERROR
        {
            get { return ResourceManager.GetString("STATUS_SOFTWARE_ERROR", resourceCulture); }
        }

        /// <summary>
        /// The account-details email has three keys: a plain one, a body at 386 and a subject at
        /// 391. The body and subject are separate lookups, so changing one never changes the other.
        /// </summary>
        internal static string SUBSCRIPTION_EMAIL_ACCOUNT_DETAILS
        {
            get { return ResourceManager.GetString("SUBSCRIPTION_EMAIL_ACCOUNT_DETAILS", resourceCulture); }
        }

        internal static string SUBSCRIPTION_EMAIL_ACCOUNT_DETAILS_BODY
        {
            get { return ResourceManager.GetString("SUBSCRIPTION_EMAIL_ACCOUNT_DETAILS_BODY", resourceCulture); }
        }

        internal static string SUBSCRIPTION_EMAIL_ACCOUNT_DETAILS_SUBJECT
        {
            get { return ResourceManager.GetString("SUBSCRIPTION_EMAIL_ACCOUNT_DETAILS_SUBJECT", resourceCulture); }
        }

        /// <summary>
        /// The tag-list texts for available, empty, none-selected and selected are four keys that
        /// are read independently.
        /// </summary>
        internal static string SUBSCRIPTION_TAGS_AVAILABLE
        {
            get { return ResourceManager.GetString("SUBSCRIPTION_TAGS_AVAILABLE", resourceCulture); }
        }

        internal static string SUBSCRIPTION_TAGS_EMPTY
        {
            get { return ResourceManager.GetString("SUBSCRIPTION_TAGS_EMPTY", resourceCulture); }
        }

        internal static string SUBSCRIPTION_TAGS_NONE_SELECTED
        {
            get { return ResourceManager.GetString("SUBSCRIPTION_TAGS_NONE_SELECTED", resourceCulture); }
        }

        internal static string SUBSCRIPTION_TAGS_SELECTED
        {
            get { return ResourceManager.GetString("SUBSCRIPTION_TAGS_SELECTED", resourceCulture); }
        }

        /// <summary>
        /// The tag confirmation and warning keys run to 448. Each warning is a whole resource
        /// string, so any combining of them has to happen outside these getters.
        /// </summary>
        internal static string SUBSCRIPTION_TAG_DELETE_CONFIRM
        {
            get { return ResourceManager.GetString("SUBSCRIPTION_TAG_DELETE_CONFIRM", resourceCulture); }
        }

        internal static string SUBSCRIPTION_TAG_WARNING_CONTINUE
        {
            get { return ResourceManager.GetString("SUBSCRIPTION_TAG_WARNING_CONTINUE", resourceCulture); }
        }

        /// <summary>
        /// The private/public tag warnings differ only by suffix. A new variant needs a new
        /// resource entry and a new getter that uses the same name in both places.
        /// </summary>
        internal static string SUBSCRIPTION_TAG_WARNING_PARENT_TAG_SELECT_PRIVATE
        {
            get { return ResourceManager.GetString("SUBSCRIPTION_TAG_WARNING_PARENT_TAG_SELECT_PRIVATE", resourceCulture); }
        }

        internal static string SUBSCRIPTION_TAG_WARNING_PRIVATE
        {
            get { return ResourceManager.GetString("SUBSCRIPTION_TAG_WARNING_PRIVATE", resourceCulture); }
        }

        internal static string SUBSCRIPTION_TAG_WARNING_PRIVATE_SUB_ITEMS
        {
            get { return ResourceManager.GetString("SUBSCRIPTION_TAG_WARNING_PRIVATE_SUB_ITEMS", resourceCulture); }
        }

        internal static string SUBSCRIPTION_TAG_WARNING_PRIVATE_TAG_ONLY
        {
            get { return ResourceManager.GetString("SUBSCRIPTION_TAG_WARNING_PRIVATE_TAG_ONLY", resourceCulture); }
        }

        internal static string SUBSCRIPTION_TAG_WARNING_PUBLIC
        {
            get { return ResourceManager.GetString("SUBSCRIPTION_TAG_WARNING_PUBLIC", resourceCulture); }
        }

        /// <summary>
        /// SUBSCRIPTION_USER and its self-registration entry at 456 are plain lookups. Whatever
        /// text the resource holds is returned as is, without checks in this code.
        /// </summary>
        internal static string SUBSCRIPTION_USER
        {
            get { return ResourceManager.GetString("SUBSCRIPTION_USER", resourceCulture); }
        }

        internal static string SUBSCRIPTION_USER_SELF_REGISTRATION_LINK
        {
            get { return ResourceManager.GetString("SUBSCRIPTION_USER_SELF_REGISTRATION_LINK", resourceCulture); }
        }

        /// <summary>
        /// The contact email and phone come from the resources like any label, so changing them
        /// means editing resource values, not code. Their returned text follows resourceCulture
        /// like every other key.
        /// </summary>
        internal static string SYSCONTACT_EMAIL
        {
            get { return ResourceManager.GetString("SYSCONTACT_EMAIL", resourceCulture); }
        }

        internal static string SYSCONTACT_PHONE
        {
            get { return ResourceManager.GetString("SYSCONTACT_PHONE", resourceCulture); }
        }

        /// <summary>
        /// The system-log search watermark keys run to 491, one per search field. The timestamp
        /// field has separate MIN and MAX entries.
        /// </summary>
        internal static string SYSTEMLOG_SEARCH_WATERMARK_SERVICE
        {
            get { return ResourceManager.GetString("SYSTEMLOG_SEARCH_WATERMARK_SERVICE", resourceCulture); }
        }

        internal static string SYSTEMLOG_SEARCH_WATERMARK_TEXT
        {
            get { return ResourceManager.GetString("SYSTEMLOG_SEARCH_WATERMARK_TEXT", resourceCulture); }
        }

        internal static string SYSTEMLOG_SEARCH_WATERMARK_TIMESTAMP_MAX
        {
            get { return ResourceManager.GetString("SYSTEMLOG_SEARCH_WATERMARK_TIMESTAMP_MAX", resourceCulture); }
        }

        internal static string SYSTEMLOG_SEARCH_WATERMARK_TIMESTAMP_MIN
        {
            get { return ResourceManager.GetString("SYSTEMLOG_SEARCH_WATERMARK_TIMESTAMP_MIN", resourceCulture); }
        }

        internal static string SYSTEMLOG_SEARCH_WATERMARK_TYPE
        {
            get { return ResourceManager.GetString("SYSTEMLOG_SEARCH_WATERMARK_TYPE", resourceCulture); }
        }

        /// <summary>
        /// The SYSTEM_STATUS_ alerts from here on are built mostly from _TITLE and _TEXT keys.
        /// Several also have an _ON_TEXT variant, as for LICENSE_EXPIRED at 511 and 516. Not every
        /// alert has all three: LOW_DBSPACE has only TEXT and TITLE.
        /// </summary>
        internal static string SYSTEM_STATUS_DBERRORS_IN_INTERVAL_TEXT
        {
            get { return ResourceManager.GetString("SYSTEM_STATUS_DBERRORS_IN_INTERVAL_TEXT", resourceCulture); }
        }

        internal static string SYSTEM_STATUS_DBERRORS_TEXT
        {
            get { return ResourceManager.GetString("SYSTEM_STATUS_DBERRORS_TEXT", resourceCulture); }
        }

        internal static string SYSTEM_STATUS_DBERRORS_TITLE
        {
            get { return ResourceManager.GetString("SYSTEM_STATUS_DBERRORS_TITLE", resourceCulture); }
        }

        /// <summary>
        /// The license alerts form the largest family: EXPIRED, EXPIRES, EXPIRES_TODAY,
        /// EXPIRES_TOMORROW and INVALID. Each has its own TEXT and ON_TEXT entries.
        /// </summary>
        internal static string SYSTEM_STATUS_LICENSE_EXPIRED_ON_TEXT
        {
            get { return ResourceManager.GetString("SYSTEM_STATUS_LICENSE_EXPIRED_ON_TEXT", resourceCulture); }
        }

        internal static string SYSTEM_STATUS_LICENSE_EXPIRED_TEXT
        {
            get { return ResourceManager.GetString("SYSTEM_STATUS_LICENSE_EXPIRED_TEXT", resourceCulture); }
        }

        internal static string SYSTEM_STATUS_LICENSE_EXPIRED_TITLE
        {
            get { return ResourceManager.GetString("SYSTEM_STATUS_LICENSE_EXPIRED_TITLE", resourceCulture); }
        }

        internal static string SYSTEM_STATUS_LICENSE_EXPIRES_ON_TEXT
        {
            get { return ResourceManager.GetString("SYSTEM_STATUS_LICENSE_EXPIRES_ON_TEXT", resourceCulture); }
        }

        internal static string SYSTEM_STATUS_LICENSE_EXPIRES_TEXT
        {
            get { return ResourceManager.GetString("SYSTEM_STATUS_LICENSE_EXPIRES_TEXT", resourceCulture); }
        }

        internal static string SYSTEM_STATUS_LICENSE_EXPIRES_TITLE
        {
            get { return ResourceManager.GetString("SYSTEM_STATUS_LICENSE_EXPIRES_TITLE", resourceCulture); }
        }

        /// <summary>
        /// EXPIRES_TODAY and EXPIRES_TOMORROW have no _TITLE key here, unlike EXPIRED, EXPIRES and
        /// INVALID.
        /// </summary>
        internal static string SYSTEM_STATUS_LICENSE_EXPIRES_TODAY_ON_TEXT
        {
            get { return ResourceManager.GetString("SYSTEM_STATUS_LICENSE_EXPIRES_TODAY_ON_TEXT", resourceCulture); }
        }

        internal static string SYSTEM_STATUS_LICENSE_EXPIRES_TODAY_TEXT
        {
            get { return ResourceManager.GetString("SYSTEM_STATUS_LICENSE_EXPIRES_TODAY_TEXT", resourceCulture); }
        }

        internal static string SYSTEM_STATUS_LICENSE_EXPIRES_TOMORROW_ON_TEXT
        {
            get { return ResourceManager.GetString("SYSTEM_STATUS_LICENSE_EXPIRES_TOMORROW_ON_TEXT", resourceCulture); }
        }

        internal static string SYSTEM_STATUS_LICENSE_EXPIRES_TOMORROW_TEXT
        {
            get { return ResourceManager.GetString("SYSTEM_STATUS_LICENSE_EXPIRES_TOMORROW_TEXT", resourceCulture); }
        }

        internal static string SYSTEM_STATUS_LICENSE_INVALID_ON_TEXT
        {
            get { return ResourceManager.GetString("SYSTEM_STATUS_LICENSE_INVALID_ON_TEXT", resourceCulture); }
        }

        internal static string SYSTEM_STATUS_LICENSE_INVALID_TEXT
        {
            get { return ResourceManager.GetString("SYSTEM_STATUS_LICENSE_INVALID_TEXT", resourceCulture); }
        }

        internal static string SYSTEM_STATUS_LICENSE_INVALID_TITLE
        {
            get { return ResourceManager.GetString("SYSTEM_STATUS_LICENSE_INVALID_TITLE", resourceCulture); }
        }

        /// <summary>
        /// The low-resource alerts cover database space, disk space and memory. Only disk space and
        /// memory have _ON_TEXT variants.
        /// </summary>
        internal static string SYSTEM_STATUS_LOW_DBSPACE_TEXT
        {
            get { return ResourceManager.GetString("SYSTEM_STATUS_LOW_DBSPACE_TEXT", resourceCulture); }
        }

        internal static string SYSTEM_STATUS_LOW_DBSPACE_TITLE
        {
            get { return ResourceManager.GetString("SYSTEM_STATUS_LOW_DBSPACE_TITLE", resourceCulture); }
        }

        internal static string SYSTEM_STATUS_LOW_DISKSPACE_ON_TEXT
        {
            get { return ResourceManager.GetString("SYSTEM_STATUS_LOW_DISKSPACE_ON_TEXT", resourceCulture); }
        }

        internal static string SYSTEM_STATUS_LOW_DISKSPACE_TEXT
        {
            get { return ResourceManager.GetString("SYSTEM_STATUS_LOW_DISKSPACE_TEXT", resourceCulture); }
        }

        internal static string SYSTEM_STATUS_LOW_DISKSPACE_TITLE
        {
            get { return ResourceManager.GetString("SYSTEM_STATUS_LOW_DISKSPACE_TITLE", resourceCulture); }
        }

        internal static string SYSTEM_STATUS_LOW_MEMORY_ON_TEXT
        {
            get { return ResourceManager.GetString("SYSTEM_STATUS_LOW_MEMORY_ON_TEXT", resourceCulture); }
        }

        internal static string SYSTEM_STATUS_LOW_MEMORY_TEXT
        {
            get { return ResourceManager.GetString("SYSTEM_STATUS_LOW_MEMORY_TEXT", resourceCulture); }
        }

        internal static string SYSTEM_STATUS_LOW_MEMORY_TITLE
        {
            get { return ResourceManager.GetString("SYSTEM_STATUS_LOW_MEMORY_TITLE", resourceCulture); }
        }

        /// <summary>
        /// The MSMQ alert follows the full title/text/on-text set, like the disk and memory alerts
        /// above.
        /// </summary>
        internal static string SYSTEM_STATUS_MSMQ_ERROR_ON_TEXT
        {
            get { return ResourceManager.GetString("SYSTEM_STATUS_MSMQ_ERROR_ON_TEXT", resourceCulture); }
        }

        internal static string SYSTEM_STATUS_MSMQ_ERROR_TEXT
        {
            get { return ResourceManager.GetString("SYSTEM_STATUS_MSMQ_ERROR_TEXT", resourceCulture); }
        }

        internal static string SYSTEM_STATUS_MSMQ_ERROR_TITLE
        {
            get { return ResourceManager.GetString("SYSTEM_STATUS_MSMQ_ERROR_TITLE", resourceCulture); }
        }

        /// <summary>
        /// The queue-time alert has inbound and outbound text variants as well as a general TEXT
        /// and TITLE, making four separate keys.
        /// </summary>
        internal static string SYSTEM_STATUS_QUEUETIME_INBOUND_TEXT
        {
            get { return ResourceManager.GetString("SYSTEM_STATUS_QUEUETIME_INBOUND_TEXT", resourceCulture); }
        }

        internal static string SYSTEM_STATUS_QUEUETIME_OUTBOUND_TEXT
        {
            get { return ResourceManager.GetString("SYSTEM_STATUS_QUEUETIME_OUTBOUND_TEXT", resourceCulture); }
        }

        internal static string SYSTEM_STATUS_QUEUETIME_TEXT
        {
            get { return ResourceManager.GetString("SYSTEM_STATUS_QUEUETIME_TEXT", resourceCulture); }
        }

        internal static string SYSTEM_STATUS_QUEUETIME_TITLE
        {
            get { return ResourceManager.GetString("SYSTEM_STATUS_QUEUETIME_TITLE", resourceCulture); }
        }

        /// <summary>
        /// This is the last key in this part of the class. It is read with the same GetString
        /// pattern and the same culture as every other getter here.
        /// </summary>
        internal static string TABLEHEADERS_NODE_NAME
        {
            get { return ResourceManager.GetString("TABLEHEADERS_NODE_NAME", resourceCulture); }
        }
    }
}
