namespace Resources {
      #pragma warning disable 1591

      internal partial class StringTable {
          
          internal static string TENANT_DETAILS_NAME {
              get {
                  return ResourceManager.GetString("TENANT_DETAILS_NAME", resourceCulture);
              }
          }
          
          internal static string TENANT_DETAILS_NEW_DESCRIPTION {
              get {
                  return ResourceManager.GetString("TENANT_DETAILS_NEW_DESCRIPTION", resourceCulture);
              }
          }
          
          internal static string TENANT_DETAILS_NEW_NAME {
              get {
                  return ResourceManager.GetString("TENANT_DETAILS_NEW_NAME", resourceCulture);
              }
          }
          
          internal static string TENANT_DETAILS_TEAMS {
              get {
                  return ResourceManager.GetString("TENANT_DETAILS_TEAMS", resourceCulture);
              }
          }
          
          internal static string TENANT_DETAILS_UPDATE_ERROR {
              get {
                  return ResourceManager.GetString("TENANT_DETAILS_UPDATE_ERROR", resourceCulture);
              }
          }
          
          internal static string TENANT_DETAILS_UPDATE_SUCCESS_FORMAT {
              get {
                  return ResourceManager.GetString("TENANT_DETAILS_UPDATE_SUCCESS_FORMAT", resourceCulture);
              }
          }
          
          internal static string TENANT_DETAILS_USERS {
              get {
                  return ResourceManager.GetString("TENANT_DETAILS_USERS", resourceCulture);
              }
          }
          
          internal static string TENANT_DETAILS_VALIDATION_DUPLICATE_NAME_FORMAT {
              get {
                  return ResourceManager.GetString("TENANT_DETAILS_VALIDATION_DUPLICATE_NAME_FORMAT", resourceCulture);
              }
          }
          
          internal static string TENANT_DETAILS_VALIDATION_EMPTY_NAME {
              get {
                  return ResourceManager.GetString("TENANT_DETAILS_VALIDATION_EMPTY_NAME", resourceCulture);
              }
          }
          
          internal static string TENANT_DETAILS_VALIDATION_ERROR {
              get {
                  return ResourceManager.GetString("TENANT_DETAILS_VALIDATION_ERROR", resourceCulture);
              }
          }
          
          internal static string TENANT_ENTITIES_NONE {
              get {
                  return ResourceManager.GetString("TENANT_ENTITIES_NONE", resourceCulture);
              }
          }
          
          internal static string TENANT_ENTITIES_NO_EVENT_SOURCES {
              get {
                  return ResourceManager.GetString("TENANT_ENTITIES_NO_EVENT_SOURCES", resourceCulture);
              }
          }
          
          internal static string TENANT_ENTITIES_NO_FEEDS {
              get {
                  return ResourceManager.GetString("TENANT_ENTITIES_NO_FEEDS", resourceCulture);
              }
          }
          
          internal static string TENANT_ENTITIES_NO_MESSAGE_ROUTES {
              get {
                  return ResourceManager.GetString("TENANT_ENTITIES_NO_MESSAGE_ROUTES", resourceCulture);
              }
          }
          
          internal static string TENANT_ENTITIES_NO_OTHER {
              get {
                  return ResourceManager.GetString("TENANT_ENTITIES_NO_OTHER", resourceCulture);
              }
          }
          
          internal static string TENANT_ENTITIES_NO_POLICIES {
              get {
                  return ResourceManager.GetString("TENANT_ENTITIES_NO_POLICIES", resourceCulture);
              }
          }
          
          internal static string TENANT_ENTITIES_NO_SCRIPTS {
              get {
                  return ResourceManager.GetString("TENANT_ENTITIES_NO_SCRIPTS", resourceCulture);
              }
          }
          
          internal static string TENANT_ENTITIES_NO_SUBUSERS {
              get {
                  return ResourceManager.GetString("TENANT_ENTITIES_NO_SUBUSERS", resourceCulture);
              }
          }
          
          internal static string TENANT_ENTITIES_NO_TEAMS {
              get {
                  return ResourceManager.GetString("TENANT_ENTITIES_NO_TEAMS", resourceCulture);
              }
          }
          
          internal static string TENANT_ENTITIES_NO_USERS {
              get {
                  return ResourceManager.GetString("TENANT_ENTITIES_NO_USERS", resourceCulture);
              }
          }
          
          internal static string TENANT_ENTITIES_SEARCH_WATERMARK {
              get {
                  return ResourceManager.GetString("TENANT_ENTITIES_SEARCH_WATERMARK", resourceCulture);
              }
          }
          
          internal static string TENANT_ENTITIES_UNASSIGNED_NONE {
              get {
                  return ResourceManager.GetString("TENANT_ENTITIES_UNASSIGNED_NONE", resourceCulture);
              }
          }
          
          internal static string TENANT_ENTITIES_UNASSIGNED_NO_EVENT_SOURCES {
              get {
                  return ResourceManager.GetString("TENANT_ENTITIES_UNASSIGNED_NO_EVENT_SOURCES", resourceCulture);
              }
          }
          
          internal static string TENANT_ENTITIES_UNASSIGNED_NO_FEEDS {
              get {
                  return ResourceManager.GetString("TENANT_ENTITIES_UNASSIGNED_NO_FEEDS", resourceCulture);
              }
          }
          
          internal static string TENANT_ENTITIES_UNASSIGNED_NO_MESSAGE_ROUTES {
              get {
                  return ResourceManager.GetString("TENANT_ENTITIES_UNASSIGNED_NO_MESSAGE_ROUTES", resourceCulture);
              }
          }
          
          internal static string TENANT_ENTITIES_UNASSIGNED_NO_OTHER {
              get {
                  return ResourceManager.GetString("TENANT_ENTITIES_UNASSIGNED_NO_OTHER", resourceCulture);
              }
          }
          
          internal static string TENANT_ENTITIES_UNASSIGNED_NO_POLICIES {
              get {
                  return ResourceManager.GetString("TENANT_ENTITIES_UNASSIGNED_NO_POLICIES", resourceCulture);
              }
          }
          
          internal static string TENANT_ENTITIES_UNASSIGNED_NO_SCRIPTS {
              get {
                  return ResourceManager.GetString("TENANT_ENTITIES_UNASSIGNED_NO_SCRIPTS", resourceCulture);
              }
          }
          
          internal static string TENANT_ENTITIES_UNASSIGNED_NO_SUBUSERS {
              get {
                  return ResourceManager.GetString("TENANT_ENTITIES_UNASSIGNED_NO_SUBUSERS", resourceCulture);
              }
          }
          
          internal static string TENANT_ENTITIES_UNASSIGNED_NO_TEAMS {
              get {
                  return ResourceManager.GetString("TENANT_ENTITIES_UNASSIGNED_NO_TEAMS", resourceCulture);
              }
          }
          
          internal static string TENANT_ENTITIES_UNASSIGNED_NO_USERS {
              get {
                  return ResourceManager.GetString("TENANT_ENTITIES_UNASSIGNED_NO_USERS", resourceCulture);
              }
          }
          
          internal static string TENANT_SAVE_UNASSIGNED_ENTITIES_SUCCESS {
              get {
                  return ResourceManager.GetString("TENANT_SAVE_UNASSIGNED_ENTITIES_SUCCESS", resourceCulture);
              }
          }
          
          internal static string TEXT_CONDITIONS_EMPTY {
              get {
                  return ResourceManager.GetString("TEXT_CONDITIONS_EMPTY", resourceCulture);
              }
          }
          
          internal static string TICKET_CANCEL_SELECTED_CONFIRM {
              get {
                  return ResourceManager.GetString("TICKET_CANCEL_SELECTED_CONFIRM", resourceCulture);
              }
          }
          
          internal static string TICKET_MSG_STATUS_ABANDONED {
              get {
                  return ResourceManager.GetString("TICKET_MSG_STATUS_ABANDONED", resourceCulture);
              }
          }
          
          internal static string TICKET_MSG_STATUS_ACCEPTED {
              get {
                  return ResourceManager.GetString("TICKET_MSG_STATUS_ACCEPTED", resourceCulture);
              }
          }
          
          internal static string TICKET_MSG_STATUS_ANSWERED {
              get {
                  return ResourceManager.GetString("TICKET_MSG_STATUS_ANSWERED", resourceCulture);
              }
          }
          
          internal static string TICKET_MSG_STATUS_BUFFERED {
              get {
                  return ResourceManager.GetString("TICKET_MSG_STATUS_BUFFERED", resourceCulture);
              }
          }
          
          internal static string TICKET_MSG_STATUS_DELIVERED {
              get {
                  return ResourceManager.GetString("TICKET_MSG_STATUS_DELIVERED", resourceCulture);
              }
          }
          
          internal static string TICKET_MSG_STATUS_ERROR {
              get {
                  return ResourceManager.GetString("TICKET_MSG_STATUS_ERROR", resourceCulture);
              }
          }
          
          internal static string TICKET_MSG_STATUS_FAILED {
              get {
                  return ResourceManager.GetString("TICKET_MSG_STATUS_FAILED", resourceCulture);
              }
          }
          
          internal static string TICKET_MSG_STATUS_FINISHED {
              get {
                  return ResourceManager.GetString("TICKET_MSG_STATUS_FINISHED", resourceCulture);
              }
          }
          
          internal static string TICKET_MSG_STATUS_FLOOD_PROTECTED {
              get {
                  return ResourceManager.GetString("TICKET_MSG_STATUS_FLOOD_PROTECTED", resourceCulture);
              }
          }
          
          internal static string TICKET_MSG_STATUS_FORWARDED {
              get {
                  return ResourceManager.GetString("TICKET_MSG_STATUS_FORWARDED", resourceCulture);
              }
          }
          
          internal static string TICKET_MSG_STATUS_NONE {
              get {
                  return ResourceManager.GetString("TICKET_MSG_STATUS_NONE", resourceCulture);
              }
          }
          
          internal static string TICKET_MSG_STATUS_NOTACCEPTED {
              get {
                  return ResourceManager.GetString("TICKET_MSG_STATUS_NOTACCEPTED", resourceCulture);
              }
          }
          
          internal static string TICKET_MSG_STATUS_OMITTED {
              get {
                  return ResourceManager.GetString("TICKET_MSG_STATUS_OMITTED", resourceCulture);
              }
          }
          
          internal static string TICKET_MSG_STATUS_SUBMITTING {
              get {
                  return ResourceManager.GetString("TICKET_MSG_STATUS_SUBMITTING", resourceCulture);
              }
          }
          
          internal static string TICKET_MSG_STATUS_UNANSWERED {
              get {
                  return ResourceManager.GetString("TICKET_MSG_STATUS_UNANSWERED", resourceCulture);
              }
          }
          
          internal static string TICKET_MSG_STATUS_USER_UNAVAILABLE {
              get {
                  return ResourceManager.GetString("TICKET_MSG_STATUS_USER_UNAVAILABLE", resourceCulture);
              }
          }
          
          internal static string TICKET_MSG_STATUS_WITHHELD_DESC {
              get {
                  return ResourceManager.GetString("TICKET_MSG_STATUS_WITHHELD_DESC", resourceCulture);
              }
          }
          
          internal static string TICKET_PRIORITY_CRITICAL {
              get {
                  return ResourceManager.GetString("TICKET_PRIORITY_CRITICAL", resourceCulture);
              }
          }
          
          internal static string TICKET_PRIORITY_CRITICAL_BROADCAST {
              get {
                  return ResourceManager.GetString("TICKET_PRIORITY_CRITICAL_BROADCAST", resourceCulture);
              }
          }
          
          internal static string TICKET_PRIORITY_LOW {
              get {
                  return ResourceManager.GetString("TICKET_PRIORITY_LOW", resourceCulture);
              }
          }
          
          internal static string TICKET_PRIORITY_LOW_BROADCAST {
              get {
                  return ResourceManager.GetString("TICKET_PRIORITY_LOW_BROADCAST", resourceCulture);
              }
          }
          
          internal static string TICKET_PRIORITY_MAJOR {
              get {
                  return ResourceManager.GetString("TICKET_PRIORITY_MAJOR", resourceCulture);
              }
          }
          
          internal static string TICKET_PRIORITY_MAJOR_BROADCAST {
              get {
                  return ResourceManager.GetString("TICKET_PRIORITY_MAJOR_BROADCAST", resourceCulture);
              }
          }
          
          internal static string TICKET_SOURCEUSER_UNKNOWN {
              get {
                  return ResourceManager.GetString("TICKET_SOURCEUSER_UNKNOWN", resourceCulture);
              }
          }
          
          internal static string TICKET_STATUS_ACCEPTED {
              get {
                  return ResourceManager.GetString("TICKET_STATUS_ACCEPTED", resourceCulture);
              }
          }
          
          internal static string TICKET_STATUS_CANCELED {
              get {
                  return ResourceManager.GetString("TICKET_STATUS_CANCELED", resourceCulture);
              }
          }
          
          internal static string TICKET_STATUS_CANCELING {
              get {
                  return ResourceManager.GetString("TICKET_STATUS_CANCELING", resourceCulture);
              }
          }
          
          internal static string TICKET_STATUS_FAILED {
              get {
                  return ResourceManager.GetString("TICKET_STATUS_FAILED", resourceCulture);
              }
          }
          
          internal static string TICKET_STATUS_FORWARDED {
              get {
                  return ResourceManager.GetString("TICKET_STATUS_FORWARDED", resourceCulture);
              }
          }
          
          internal static string TICKET_STATUS_NOTACCEPTED {
              get {
                  return ResourceManager.GetString("TICKET_STATUS_NOTACCEPTED", resourceCulture);
              }
          }
          
          internal static string TICKET_STATUS_NOTIFY_DESC {
              get {
                  return ResourceManager.GetString("TICKET_STATUS_NOTIFY_DESC", resourceCulture);
              }
          }
          
          internal static string TICKET_STATUS_OPEN {
              get {
                  return ResourceManager.GetString("TICKET_STATUS_OPEN", resourceCulture);
              }
          }
          
          internal static string TICKET_STATUS_SUCCESS {
              get {
                  return ResourceManager.GetString("TICKET_STATUS_SUCCESS", resourceCulture);
              }
          }
          
          internal static string TICKET_STATUS_UNANSWERED {
              get {
                  return ResourceManager.GetString("TICKET_STATUS_UNANSWERED", resourceCulture);
              }
          }
          
          internal static string TICKET_STATUS_WAITING_DESC {
              get {
                  return ResourceManager.GetString("TICKET_STATUS_WAITING_DESC", resourceCulture);
              }
          }
          
          internal static string TICKET_TYPE_CLOUD_TEAM {
              get {
                  return ResourceManager.GetString("TICKET_TYPE_CLOUD_TEAM", resourceCulture);
              }
          }
          
          internal static string TICKET_TYPE_ESCALATION {
              get {
                  return ResourceManager.GetString("TICKET_TYPE_ESCALATION", resourceCulture);
              }
          }
          
          internal static string TICKET_TYPE_FEED {
              get {
                  return ResourceManager.GetString("TICKET_TYPE_FEED", resourceCulture);
              }
          }
          
          internal static string TICKET_TYPE_GROUP {
              get {
                  return ResourceManager.GetString("TICKET_TYPE_GROUP", resourceCulture);
              }
          }
          
          internal static string TICKET_TYPE_SCHEDULE_ESCALATION {
              get {
                  return ResourceManager.GetString("TICKET_TYPE_SCHEDULE_ESCALATION", resourceCulture);
              }
          }
          
          internal static string TICKET_TYPE_SCHEDULE_GROUP {
              get {
                  return ResourceManager.GetString("TICKET_TYPE_SCHEDULE_GROUP", resourceCulture);
              }
          }
          
          internal static string TICKET_TYPE_SCHEDULE_TEAM {
              get {
                  return ResourceManager.GetString("TICKET_TYPE_SCHEDULE_TEAM", resourceCulture);
              }
          }
          
          internal static string TICKET_TYPE_TEAM {
              get {
                  return ResourceManager.GetString("TICKET_TYPE_TEAM", resourceCulture);
              }
          }
          
          internal static string TICKET_TYPE_USER {
              get {
                  return ResourceManager.GetString("TICKET_TYPE_USER", resourceCulture);
              }
          }
          
          internal static string TICKET_USER_STATUS_NOTIFYING {
              get {
                  return ResourceManager.GetString("TICKET_USER_STATUS_NOTIFYING", resourceCulture);
              }
          }
          
          internal static string TICKET_USER_STATUS_WAITING {
              get {
                  return ResourceManager.GetString("TICKET_USER_STATUS_WAITING", resourceCulture);
              }
          }
          
          internal static string TIMEFRAME_PRESET_ALL {
              get {
                  return ResourceManager.GetString("TIMEFRAME_PRESET_ALL", resourceCulture);
              }
          }
          
          internal static string TIMEFRAME_PRESET_CUSTOM {
              get {
                  return ResourceManager.GetString("TIMEFRAME_PRESET_CUSTOM", resourceCulture);
              }
          }
          
          internal static string TIMEFRAME_PRESET_LAST_MONTH {
              get {
                  return ResourceManager.GetString("TIMEFRAME_PRESET_LAST_MONTH", resourceCulture);
              }
          }
          
          internal static string TIMEFRAME_PRESET_LAST_WEEK {
              get {
                  return ResourceManager.GetString("TIMEFRAME_PRESET_LAST_WEEK", resourceCulture);
              }
          }
          
          internal static string TIMEFRAME_PRESET_LAST_YEAR {
              get {
                  return ResourceManager.GetString("TIMEFRAME_PRESET_LAST_YEAR", resourceCulture);
              }
          }
          
          internal static string TIMEFRAME_PRESET_THIS_MONTH {
              get {
                  return ResourceManager.GetString("TIMEFRAME_PRESET_THIS_MONTH", resourceCulture);
              }
          }
          
          internal static string TIMEFRAME_PRESET_THIS_WEEK {
              get {
                  return ResourceManager.GetString("TIMEFRAME_PRESET_THIS_WEEK", resourceCulture);
              }
          }
          
          internal static string TIMEFRAME_PRESET_THIS_YEAR {
              get {
                  return ResourceManager.GetString("TIMEFRAME_PRESET_THIS_YEAR", resourceCulture);
              }
          }
          
          internal static string TIMEFRAME_PRESET_TODAY {
              get {
                  return ResourceManager.GetString("TIMEFRAME_PRESET_TODAY", resourceCulture);
              }
          }
          
          internal static string TIMEFRAME_PRESET_YESTERDAY {
              get {
                  return ResourceManager.GetString("TIMEFRAME_PRESET_YESTERDAY", resourceCulture);
              }
          }
          
          internal static string TIMESPAN_FORMAT_DAYS {
              get {
                  return ResourceManager.GetString("TIMESPAN_FORMAT_DAYS", resourceCulture);
              }
          }
          
          internal static string TIMESPAN_FORMAT_DAYS_LONG {
              get {
                  return ResourceManager.GetString("TIMESPAN_FORMAT_DAYS_LONG", resourceCulture);
              }
          }
          
          internal static string TIMESPAN_FORMAT_DAY_LONG {
              get {
                  return ResourceManager.GetString("TIMESPAN_FORMAT_DAY_LONG", resourceCulture);
              }
          }
          
          internal static string TIMESPAN_FORMAT_HOURS {
              get {
                  return ResourceManager.GetString("TIMESPAN_FORMAT_HOURS", resourceCulture);
              }
          }
          
          internal static string TIMESPAN_FORMAT_HOURS_LONG {
              get {
                  return ResourceManager.GetString("TIMESPAN_FORMAT_HOURS_LONG", resourceCulture);
              }
          }
          
          internal static string TIMESPAN_FORMAT_MINUTES {
              get {
                  return ResourceManager.GetString("TIMESPAN_FORMAT_MINUTES", resourceCulture);
              }
          }
          
          internal static string TIMESPAN_FORMAT_MINUTES_LONG {
              get {
                  return ResourceManager.GetString("TIMESPAN_FORMAT_MINUTES_LONG", resourceCulture);
              }
          }
          
          internal static string TIMESPAN_FORMAT_SECONDS {
              get {
                  return ResourceManager.GetString("TIMESPAN_FORMAT_SECONDS", resourceCulture);
              }
          }
          
          internal static string TIMESPAN_FORMAT_SECONDS_LONG {
              get {
                  return ResourceManager.GetString("TIMESPAN_FORMAT_SECONDS_LONG", resourceCulture);
              }
          }
          
          internal static string TIMESPAN_FORMAT_YESTERDAY {
              get {
                  return ResourceManager.GetString("TIMESPAN_FORMAT_YESTERDAY", resourceCulture);
              }
          }
          
          internal static string TIME_DAY {
              get {
                  return ResourceManager.GetString("TIME_DAY", resourceCulture);
              }
          }
          
          internal static string TIME_DAYS_WATERMARK {
              get {
                  return ResourceManager.GetString("TIME_DAYS_WATERMARK", resourceCulture);
              }
          }
          
          internal static string TIME_DAY_ONLY {
              get {
                  return ResourceManager.GetString("TIME_DAY_ONLY", resourceCulture);
              }
          }
          
          internal static string TIME_HOUR {
              get {
                  return ResourceManager.GetString("TIME_HOUR", resourceCulture);
              }
          }
          
          internal static string TIME_HOURS_WATERMARK {
              get {
                  return ResourceManager.GetString("TIME_HOURS_WATERMARK", resourceCulture);
              }
          }
          
          internal static string TIME_HOURS_WATERMARK_DEFAULT {
              get {
                  return ResourceManager.GetString("TIME_HOURS_WATERMARK_DEFAULT", resourceCulture);
              }
          }
          
          internal static string TIME_HOURS_WATERMARK_DEFAULT_ONE {
              get {
                  return ResourceManager.GetString("TIME_HOURS_WATERMARK_DEFAULT_ONE", resourceCulture);
              }
          }
          
          internal static string TIME_HOUR_ONLY {
              get {
                  return ResourceManager.GetString("TIME_HOUR_ONLY", resourceCulture);
              }
          }
          
          internal static string TIME_INTERVAL_DAYS {
              get {
                  return ResourceManager.GetString("TIME_INTERVAL_DAYS", resourceCulture);
              }
          }
          
          internal static string TIME_INTERVAL_HOURS {
              get {
                  return ResourceManager.GetString("TIME_INTERVAL_HOURS", resourceCulture);
              }
          }
          
          internal static string TIME_INTERVAL_MINUTES {
              get {
                  return ResourceManager.GetString("TIME_INTERVAL_MINUTES", resourceCulture);
              }
          }
          
          internal static string TIME_INTERVAL_MONTHS {
              get {
                  return ResourceManager.GetString("TIME_INTERVAL_MONTHS", resourceCulture);
              }
          }
          
          internal static string TIME_INTERVAL_SECONDS {
              get {
                  return ResourceManager.GetString("TIME_INTERVAL_SECONDS", resourceCulture);
              }
          }
          
          internal static string TIME_INTERVAL_WEEKS {
              get {
                  return ResourceManager.GetString("TIME_INTERVAL_WEEKS", resourceCulture);
              }
          }
          
          internal static string TIME_INTERVAL_YEARS {
              get {
                  return ResourceManager.GetString("TIME_INTERVAL_YEARS", resourceCulture);
              }
          }
          
          internal static string TIME_MIN {
              get {
                  return ResourceManager.GetString("TIME_MIN", resourceCulture);
              }
          }
          
          internal static string TIME_MINUTES_WATERMARK {
              get {
                  return ResourceManager.GetString("TIME_MINUTES_WATERMARK", resourceCulture);
              }
          }
          
          internal static string TIME_MINUTES_WATERMARK_DEFAULT {
              get {
                  return ResourceManager.GetString("TIME_MINUTES_WATERMARK_DEFAULT", resourceCulture);
              }
          }
          
          internal static string TIME_MINUTES_WATERMARK_DEFAULT_2 {
              get {
                  return ResourceManager.GetString("TIME_MINUTES_WATERMARK_DEFAULT_2", resourceCulture);
              }
          }
          
          internal static string TIME_MINUTES_WATERMARK_DEFAULT_ONE {
              get {
                  return ResourceManager.GetString("TIME_MINUTES_WATERMARK_DEFAULT_ONE", resourceCulture);
              }
          }
          
          internal static string TIME_MINUTES_WATERMARK_DEFAULT_ONE_2 {
              get {
                  return ResourceManager.GetString("TIME_MINUTES_WATERMARK_DEFAULT_ONE_2", resourceCulture);
              }
          }
          
          internal static string TIME_MIN_ONLY {
              get {
                  return ResourceManager.GetString("TIME_MIN_ONLY", resourceCulture);
              }
          }
          
          internal static string TIME_NONE {
              get {
                  return ResourceManager.GetString("TIME_NONE", resourceCulture);
              }
          }
          
          internal static string TIME_PERIOD {
              get {
                  return ResourceManager.GetString("TIME_PERIOD", resourceCulture);
              }
          }
          
          internal static string TIME_SEC {
              get {
                  return ResourceManager.GetString("TIME_SEC", resourceCulture);
              }
          }
          
          internal static string TIME_SECONDS_WATERMARK {
              get {
                  return ResourceManager.GetString("TIME_SECONDS_WATERMARK", resourceCulture);
              }
          }
          
          internal static string TIME_SECONDS_WATERMARK_DEFAULT {
              get {
                  return ResourceManager.GetString("TIME_SECONDS_WATERMARK_DEFAULT", resourceCulture);
              }
          }
          
          internal static string TIME_SECONDS_WATERMARK_DEFAULT_ONE {
              get {
                  return ResourceManager.GetString("TIME_SECONDS_WATERMARK_DEFAULT_ONE", resourceCulture);
              }
          }
          
          internal static string TIME_SECOND_ONLY {
              get {
                  return ResourceManager.GetString("TIME_SECOND_ONLY", resourceCulture);
              }
          }
          
          internal static string TITLE_FIELD_REQUIRED {
              get {
                  return ResourceManager.GetString("TITLE_FIELD_REQUIRED", resourceCulture);
              }
          }
          
          internal static string TOOLTIP_AD_LOCKED {
              get {
                  return ResourceManager.GetString("TOOLTIP_AD_LOCKED", resourceCulture);
              }
          }
          
          internal static string TOOLTIP_AD_TEAM_MEMBERSHIP_NOT_DELETABLE {
              get {
                  return ResourceManager.GetString("TOOLTIP_AD_TEAM_MEMBERSHIP_NOT_DELETABLE", resourceCulture);
              }
          }
          
          internal static string TOOLTIP_DEFAULT_SERVICE {
              get {
                  return ResourceManager.GetString("TOOLTIP_DEFAULT_SERVICE", resourceCulture);
              }
          }
          
          internal static string TOOLTIP_FAIL_OVER_SERVICE {
              get {
                  return ResourceManager.GetString("TOOLTIP_FAIL_OVER_SERVICE", resourceCulture);
              }
          }
          
          internal static string TOOLTIP_FEED_UNSUBSCRIBE {
              get {
                  return ResourceManager.GetString("TOOLTIP_FEED_UNSUBSCRIBE", resourceCulture);
              }
          }
          
          internal static string TOOLTIP_OWNERSHIP_DELETE_CREATOR {
              get {
                  return ResourceManager.GetString("TOOLTIP_OWNERSHIP_DELETE_CREATOR", resourceCulture);
              }
          }
          
          internal static string TOOLTIP_SEARCHFIELD_DESTINATION {
              get {
                  return ResourceManager.GetString("TOOLTIP_SEARCHFIELD_DESTINATION", resourceCulture);
              }
          }
          
          internal static string TOOLTIP_SEARCHFIELD_DESTINATION_SERVICE {
              get {
                  return ResourceManager.GetString("TOOLTIP_SEARCHFIELD_DESTINATION_SERVICE", resourceCulture);
              }
          }
          
          internal static string TOOLTIP_SEARCHFIELD_EVENT_SERVICE_FROM {
              get {
                  return ResourceManager.GetString("TOOLTIP_SEARCHFIELD_EVENT_SERVICE_FROM", resourceCulture);
              }
          }
          
          internal static string TOOLTIP_SEARCHFIELD_EVENT_TEXT {
              get {
                  return ResourceManager.GetString("TOOLTIP_SEARCHFIELD_EVENT_TEXT", resourceCulture);
              }
          }
          
          internal static string TOOLTIP_SEARCHFIELD_EVENT_TIME_FROM {
              get {
                  return ResourceManager.GetString("TOOLTIP_SEARCHFIELD_EVENT_TIME_FROM", resourceCulture);
              }
          }
          
          internal static string TOOLTIP_SEARCHFIELD_EVENT_TIME_UNTIL {
              get {
                  return ResourceManager.GetString("TOOLTIP_SEARCHFIELD_EVENT_TIME_UNTIL", resourceCulture);
              }
          }
          
          internal static string TOOLTIP_SEARCHFIELD_EVENT_TYPE {
              get {
                  return ResourceManager.GetString("TOOLTIP_SEARCHFIELD_EVENT_TYPE", resourceCulture);
              }
          }
          
          internal static string TOOLTIP_SEARCHFIELD_FULLTEXT {
              get {
                  return ResourceManager.GetString("TOOLTIP_SEARCHFIELD_FULLTEXT", resourceCulture);
              }
          }
          
          internal static string TOOLTIP_SEARCHFIELD_MEDIA_TYPE {
              get {
                  return ResourceManager.GetString("TOOLTIP_SEARCHFIELD_MEDIA_TYPE", resourceCulture);
              }
          }
          
          internal static string TOOLTIP_SEARCHFIELD_MESSAGE_STATUS {
              get {
                  return ResourceManager.GetString("TOOLTIP_SEARCHFIELD_MESSAGE_STATUS", resourceCulture);
              }
          }
          
          internal static string TOOLTIP_SEARCHFIELD_MESSAGE_TYPE {
              get {
                  return ResourceManager.GetString("TOOLTIP_SEARCHFIELD_MESSAGE_TYPE", resourceCulture);
              }
          }
          
          internal static string TOOLTIP_SEARCHFIELD_MSGTEXT {
              get {
                  return ResourceManager.GetString("TOOLTIP_SEARCHFIELD_MSGTEXT", resourceCulture);
              }
          }
          
          internal static string TOOLTIP_SEARCHFIELD_PRIORITY {
              get {
                  return ResourceManager.GetString("TOOLTIP_SEARCHFIELD_PRIORITY", resourceCulture);
              }
          }
          
          internal static string TOOLTIP_SEARCHFIELD_SENDING_TIME_FROM {
              get {
                  return ResourceManager.GetString("TOOLTIP_SEARCHFIELD_SENDING_TIME_FROM", resourceCulture);
              }
          }
          
          internal static string TOOLTIP_SEARCHFIELD_SENDING_TIME_UNTIL {
              get {
                  return ResourceManager.GetString("TOOLTIP_SEARCHFIELD_SENDING_TIME_UNTIL", resourceCulture);
              }
          }
          
          internal static string TOOLTIP_SEARCHFIELD_SOURCE_SERVICE_CONTAINS {
              get {
                  return ResourceManager.GetString("TOOLTIP_SEARCHFIELD_SOURCE_SERVICE_CONTAINS", resourceCulture);
              }
          }
          
          internal static string TOOLTIP_SEARCHFIELD_TICKETID {
              get {
                  return ResourceManager.GetString("TOOLTIP_SEARCHFIELD_TICKETID", resourceCulture);
              }
          }
          
          internal static string TOOLTIP_SEARCHFIELD_TICKET_SOURCE_SERVICE_CONTAINS {
              get {
                  return ResourceManager.GetString("TOOLTIP_SEARCHFIELD_TICKET_SOURCE_SERVICE_CONTAINS", resourceCulture);
              }
          }
          
          internal static string TOOLTIP_SEARCHFIELD_TICKET_STATUS {
              get {
                  return ResourceManager.GetString("TOOLTIP_SEARCHFIELD_TICKET_STATUS", resourceCulture);
              }
          }
          
          internal static string TOOLTIP_SEARCHFIELD_TICKET_TIMESTAMP {
              get {
                  return ResourceManager.GetString("TOOLTIP_SEARCHFIELD_TICKET_TIMESTAMP", resourceCulture);
              }
          }
          
          internal static string TOOLTIP_SEARCHFIELD_TICKET_TYPE {
              get {
                  return ResourceManager.GetString("TOOLTIP_SEARCHFIELD_TICKET_TYPE", resourceCulture);
              }
          }
          
          internal static string TOOLTIP_STATISTIC_FILTER_BY_PATTERN {
              get {
                  return ResourceManager.GetString("TOOLTIP_STATISTIC_FILTER_BY_PATTERN", resourceCulture);
              }
          }
          
          internal static string TOOLTIP_STATISTIC_FILTER_CONTAINS_PATTERN {
              get {
                  return ResourceManager.GetString("TOOLTIP_STATISTIC_FILTER_CONTAINS_PATTERN", resourceCulture);
              }
          }
          
          internal static string TOOLTIP_STATISTIC_FILTER_STARTSWITH_PATTERN {
              get {
                  return ResourceManager.GetString("TOOLTIP_STATISTIC_FILTER_STARTSWITH_PATTERN", resourceCulture);
              }
          }
      }
}
