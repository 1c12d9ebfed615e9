namespace Resources {
    using System.CodeDom.Compiler;
    using System.Text;

    internal partial class StringTable
    {
        internal static string MATCHFIELD_MOM_TIMERESOLUTIONSTATELASTMODIFIED => ResourceManager.GetString("MATCHFIELD_MOM_TIMERESOLUTIONSTATELASTMODIFIED", resourceCulture);

        internal static string MATCHFIELD_NEW_ALERT_STATUS => ResourceManager.GetString("MATCHFIELD_NEW_ALERT_STATUS", resourceCulture);

        internal static string MATCHFIELD_NONE => ResourceManager.GetString("MATCHFIELD_NONE", resourceCulture);

        internal static string MATCHFIELD_OMS_ACTION_AREA => ResourceManager.GetString("MATCHFIELD_OMS_ACTION_AREA", resourceCulture);

        internal static string MATCHFIELD_OMS_ACTION_AREA_ID => ResourceManager.GetString("MATCHFIELD_OMS_ACTION_AREA_ID", resourceCulture);

        internal static string MATCHFIELD_OMS_ACTOR_ID => ResourceManager.GetString("MATCHFIELD_OMS_ACTOR_ID", resourceCulture);

        internal static string MATCHFIELD_OMS_ACTOR_ID_KIND => ResourceManager.GetString("MATCHFIELD_OMS_ACTOR_ID_KIND", resourceCulture);

        internal static string MATCHFIELD_OMS_ACTOR_TYPE => ResourceManager.GetString("MATCHFIELD_OMS_ACTOR_TYPE", resourceCulture);

        internal static string MATCHFIELD_OMS_ACTUAL_CANCELLATION_TIME_MILLIS => ResourceManager.GetString("MATCHFIELD_OMS_ACTUAL_CANCELLATION_TIME_MILLIS", resourceCulture);

        internal static string MATCHFIELD_OMS_AFFECTED_OBJECT_NAME => ResourceManager.GetString("MATCHFIELD_OMS_AFFECTED_OBJECT_NAME", resourceCulture);

        internal static string MATCHFIELD_OMS_AFFECTED_OBJECT_RESULT => ResourceManager.GetString("MATCHFIELD_OMS_AFFECTED_OBJECT_RESULT", resourceCulture);

        internal static string MATCHFIELD_OMS_AFFECTED_OBJECT_TYPE => ResourceManager.GetString("MATCHFIELD_OMS_AFFECTED_OBJECT_TYPE", resourceCulture);

        internal static string MATCHFIELD_OMS_AFFECTED_OBJECT_UNIQUE_NAME => ResourceManager.GetString("MATCHFIELD_OMS_AFFECTED_OBJECT_UNIQUE_NAME", resourceCulture);

        internal static string MATCHFIELD_OMS_ALERT_CONTEXT => ResourceManager.GetString("MATCHFIELD_OMS_ALERT_CONTEXT", resourceCulture);

        internal static string MATCHFIELD_OMS_ALERT_DESCRIPTION => ResourceManager.GetString("MATCHFIELD_OMS_ALERT_DESCRIPTION", resourceCulture);

        internal static string MATCHFIELD_OMS_ALERT_ID => ResourceManager.GetString("MATCHFIELD_OMS_ALERT_ID", resourceCulture);

        internal static string MATCHFIELD_OMS_ALERT_NAME => ResourceManager.GetString("MATCHFIELD_OMS_ALERT_NAME", resourceCulture);

        internal static string MATCHFIELD_OMS_ALERT_PRIORITY => ResourceManager.GetString("MATCHFIELD_OMS_ALERT_PRIORITY", resourceCulture);

        internal static string MATCHFIELD_OMS_ALERT_SEVERITY => ResourceManager.GetString("MATCHFIELD_OMS_ALERT_SEVERITY", resourceCulture);

        internal static string MATCHFIELD_OMS_ALERT_STATE => ResourceManager.GetString("MATCHFIELD_OMS_ALERT_STATE", resourceCulture);

        internal static string MATCHFIELD_OMS_ALERT_UNIQUE_ID => ResourceManager.GetString("MATCHFIELD_OMS_ALERT_UNIQUE_ID", resourceCulture);

        internal static string MATCHFIELD_OMS_APPLICATION_NAME => ResourceManager.GetString("MATCHFIELD_OMS_APPLICATION_NAME", resourceCulture);

        internal static string MATCHFIELD_OMS_APPLICATION_TYPE_NAME => ResourceManager.GetString("MATCHFIELD_OMS_APPLICATION_TYPE_NAME", resourceCulture);

        internal static string MATCHFIELD_OMS_APPLICATION_TYPE_VERSION => ResourceManager.GetString("MATCHFIELD_OMS_APPLICATION_TYPE_VERSION", resourceCulture);

        internal static string MATCHFIELD_OMS_ASSESSMENT_ID => ResourceManager.GetString("MATCHFIELD_OMS_ASSESSMENT_ID", resourceCulture);

        internal static string MATCHFIELD_OMS_ASSESSMENT_NAME => ResourceManager.GetString("MATCHFIELD_OMS_ASSESSMENT_NAME", resourceCulture);

        internal static string MATCHFIELD_OMS_ATTACHMENT_FILE_SIZE => ResourceManager.GetString("MATCHFIELD_OMS_ATTACHMENT_FILE_SIZE", resourceCulture);

        internal static string MATCHFIELD_OMS_AVERAGE => ResourceManager.GetString("MATCHFIELD_OMS_AVERAGE", resourceCulture);

        internal static string MATCHFIELD_OMS_AZURE_DEPLOYMENT_ID => ResourceManager.GetString("MATCHFIELD_OMS_AZURE_DEPLOYMENT_ID", resourceCulture);

        internal static string MATCHFIELD_OMS_BUCKET_END_TIME => ResourceManager.GetString("MATCHFIELD_OMS_BUCKET_END_TIME", resourceCulture);

        internal static string MATCHFIELD_OMS_BUCKET_START_TIME => ResourceManager.GetString("MATCHFIELD_OMS_BUCKET_START_TIME", resourceCulture);

        internal static string MATCHFIELD_OMS_CHANGE_CATEGORY => ResourceManager.GetString("MATCHFIELD_OMS_CHANGE_CATEGORY", resourceCulture);

        internal static string MATCHFIELD_OMS_CHANNEL_NAME => ResourceManager.GetString("MATCHFIELD_OMS_CHANNEL_NAME", resourceCulture);

        internal static string MATCHFIELD_OMS_COMPUTER => ResourceManager.GetString("MATCHFIELD_OMS_COMPUTER", resourceCulture);

        internal static string MATCHFIELD_OMS_CONFIG_CHANGE_TYPE => ResourceManager.GetString("MATCHFIELD_OMS_CONFIG_CHANGE_TYPE", resourceCulture);

        internal static string MATCHFIELD_OMS_COUNTER_NAME => ResourceManager.GetString("MATCHFIELD_OMS_COUNTER_NAME", resourceCulture);

        internal static string MATCHFIELD_OMS_COUNTER_PATH => ResourceManager.GetString("MATCHFIELD_OMS_COUNTER_PATH", resourceCulture);

        internal static string MATCHFIELD_OMS_COUNTER_VALUE => ResourceManager.GetString("MATCHFIELD_OMS_COUNTER_VALUE", resourceCulture);

        internal static string MATCHFIELD_OMS_COUNT_OF_WAITING_METHOD_CALLS => ResourceManager.GetString("MATCHFIELD_OMS_COUNT_OF_WAITING_METHOD_CALLS", resourceCulture);

        internal static string MATCHFIELD_OMS_CS_BYTES => ResourceManager.GetString("MATCHFIELD_OMS_CS_BYTES", resourceCulture);

        internal static string MATCHFIELD_OMS_CS_COOKIE => ResourceManager.GetString("MATCHFIELD_OMS_CS_COOKIE", resourceCulture);

        internal static string MATCHFIELD_OMS_CS_HOST => ResourceManager.GetString("MATCHFIELD_OMS_CS_HOST", resourceCulture);

        internal static string MATCHFIELD_OMS_CS_METHOD => ResourceManager.GetString("MATCHFIELD_OMS_CS_METHOD", resourceCulture);

        internal static string MATCHFIELD_OMS_CS_REFERER => ResourceManager.GetString("MATCHFIELD_OMS_CS_REFERER", resourceCulture);

        internal static string MATCHFIELD_OMS_CS_URI_QUERY => ResourceManager.GetString("MATCHFIELD_OMS_CS_URI_QUERY", resourceCulture);

        internal static string MATCHFIELD_OMS_CS_URI_STEM => ResourceManager.GetString("MATCHFIELD_OMS_CS_URI_STEM", resourceCulture);

        internal static string MATCHFIELD_OMS_CS_USER_AGENT => ResourceManager.GetString("MATCHFIELD_OMS_CS_USER_AGENT", resourceCulture);

        internal static string MATCHFIELD_OMS_CS_USER_NAME => ResourceManager.GetString("MATCHFIELD_OMS_CS_USER_NAME", resourceCulture);

        internal static string MATCHFIELD_OMS_CS_VERSION => ResourceManager.GetString("MATCHFIELD_OMS_CS_VERSION", resourceCulture);

        internal static string MATCHFIELD_OMS_CURRENT => ResourceManager.GetString("MATCHFIELD_OMS_CURRENT", resourceCulture);

        internal static string MATCHFIELD_OMS_CUSTOM_1 => ResourceManager.GetString("MATCHFIELD_OMS_CUSTOM_1", resourceCulture);

        internal static string MATCHFIELD_OMS_CUSTOM_10 => ResourceManager.GetString("MATCHFIELD_OMS_CUSTOM_10", resourceCulture);

        internal static string MATCHFIELD_OMS_CUSTOM_2 => ResourceManager.GetString("MATCHFIELD_OMS_CUSTOM_2", resourceCulture);

        internal static string MATCHFIELD_OMS_CUSTOM_3 => ResourceManager.GetString("MATCHFIELD_OMS_CUSTOM_3", resourceCulture);

        internal static string MATCHFIELD_OMS_CUSTOM_4 => ResourceManager.GetString("MATCHFIELD_OMS_CUSTOM_4", resourceCulture);

        internal static string MATCHFIELD_OMS_CUSTOM_5 => ResourceManager.GetString("MATCHFIELD_OMS_CUSTOM_5", resourceCulture);

        internal static string MATCHFIELD_OMS_CUSTOM_6 => ResourceManager.GetString("MATCHFIELD_OMS_CUSTOM_6", resourceCulture);

        internal static string MATCHFIELD_OMS_CUSTOM_7 => ResourceManager.GetString("MATCHFIELD_OMS_CUSTOM_7", resourceCulture);

        internal static string MATCHFIELD_OMS_CUSTOM_8 => ResourceManager.GetString("MATCHFIELD_OMS_CUSTOM_8", resourceCulture);

        internal static string MATCHFIELD_OMS_CUSTOM_9 => ResourceManager.GetString("MATCHFIELD_OMS_CUSTOM_9", resourceCulture);

        internal static string MATCHFIELD_OMS_C_IP => ResourceManager.GetString("MATCHFIELD_OMS_C_IP", resourceCulture);

        internal static string MATCHFIELD_OMS_DATABASE_NAME => ResourceManager.GetString("MATCHFIELD_OMS_DATABASE_NAME", resourceCulture);

        internal static string MATCHFIELD_OMS_DATA_CENTER => ResourceManager.GetString("MATCHFIELD_OMS_DATA_CENTER", resourceCulture);

        internal static string MATCHFIELD_OMS_DATE => ResourceManager.GetString("MATCHFIELD_OMS_DATE", resourceCulture);

        internal static string MATCHFIELD_OMS_DATE_COLLECTED => ResourceManager.GetString("MATCHFIELD_OMS_DATE_COLLECTED", resourceCulture);

        internal static string MATCHFIELD_OMS_DB_ERROR_CODE => ResourceManager.GetString("MATCHFIELD_OMS_DB_ERROR_CODE", resourceCulture);

        internal static string MATCHFIELD_OMS_DESCRIPTION => ResourceManager.GetString("MATCHFIELD_OMS_DESCRIPTION", resourceCulture);

        internal static string MATCHFIELD_OMS_DESTINATION_ADDRESS => ResourceManager.GetString("MATCHFIELD_OMS_DESTINATION_ADDRESS", resourceCulture);

        internal static string MATCHFIELD_OMS_DESTINATION_PORT_NUMBER => ResourceManager.GetString("MATCHFIELD_OMS_DESTINATION_PORT_NUMBER", resourceCulture);

        internal static string MATCHFIELD_OMS_DETECTION_ID => ResourceManager.GetString("MATCHFIELD_OMS_DETECTION_ID", resourceCulture);

        internal static string MATCHFIELD_OMS_DEVICE_NAME => ResourceManager.GetString("MATCHFIELD_OMS_DEVICE_NAME", resourceCulture);

        internal static string MATCHFIELD_OMS_DOMAIN => ResourceManager.GetString("MATCHFIELD_OMS_DOMAIN", resourceCulture);

        internal static string MATCHFIELD_OMS_DOMAIN_CONTROLLER => ResourceManager.GetString("MATCHFIELD_OMS_DOMAIN_CONTROLLER", resourceCulture);

        internal static string MATCHFIELD_OMS_DURATION_MS => ResourceManager.GetString("MATCHFIELD_OMS_DURATION MS", resourceCulture);

        internal static string MATCHFIELD_OMS_EVENTTYPE_ADASSESSMENTRECOMMENDATION => ResourceManager.GetString("MATCHFIELD_OMS_EVENTTYPE_ADASSESSMENTRECOMMENDATION", resourceCulture);

        internal static string MATCHFIELD_OMS_EVENTTYPE_ALERT => ResourceManager.GetString("MATCHFIELD_OMS_EVENTTYPE_ALERT", resourceCulture);

        internal static string MATCHFIELD_OMS_EVENTTYPE_ALERTHISTORY => ResourceManager.GetString("MATCHFIELD_OMS_EVENTTYPE_ALERTHISTORY", resourceCulture);

        internal static string MATCHFIELD_OMS_EVENTTYPE_CONFIGURATIONCHANGE => ResourceManager.GetString("MATCHFIELD_OMS_EVENTTYPE_CONFIGURATIONCHANGE", resourceCulture);

        internal static string MATCHFIELD_OMS_EVENTTYPE_EVENT => ResourceManager.GetString("MATCHFIELD_OMS_EVENTTYPE_EVENT", resourceCulture);

        internal static string MATCHFIELD_OMS_EVENTTYPE_EXTRAHOPDBLOGIN => ResourceManager.GetString("MATCHFIELD_OMS_EVENTTYPE_EXTRAHOPDBLOGIN", resourceCulture);

        internal static string MATCHFIELD_OMS_EVENTTYPE_EXTRAHOPDBTRANSACTION => ResourceManager.GetString("MATCHFIELD_OMS_EVENTTYPE_EXTRAHOPDBTRANSACTION", resourceCulture);

        internal static string MATCHFIELD_OMS_EVENTTYPE_EXTRAHOPDNSRESPONSE => ResourceManager.GetString("MATCHFIELD_OMS_EVENTTYPE_EXTRAHOPDNSRESPONSE", resourceCulture);

        internal static string MATCHFIELD_OMS_EVENTTYPE_EXTRAHOPFTPRESPONSE => ResourceManager.GetString("MATCHFIELD_OMS_EVENTTYPE_EXTRAHOPFTPRESPONSE", resourceCulture);

        internal static string MATCHFIELD_OMS_EVENTTYPE_EXTRAHOPHTTPTRANSACTION => ResourceManager.GetString("MATCHFIELD_OMS_EVENTTYPE_EXTRAHOPHTTPTRANSACTION", resourceCulture);

        internal static string MATCHFIELD_OMS_EVENTTYPE_EXTRAHOPSMTPMESSAGE => ResourceManager.GetString("MATCHFIELD_OMS_EVENTTYPE_EXTRAHOPSMTPMESSAGE", resourceCulture);

        internal static string MATCHFIELD_OMS_EVENTTYPE_EXTRAHOPSYNSCANDETECT => ResourceManager.GetString("MATCHFIELD_OMS_EVENTTYPE_EXTRAHOPSYNSCANDETECT", resourceCulture);

        internal static string MATCHFIELD_OMS_EVENTTYPE_EXTRAHOPTCPOPEN => ResourceManager.GetString("MATCHFIELD_OMS_EVENTTYPE_EXTRAHOPTCPOPEN", resourceCulture);

        internal static string MATCHFIELD_OMS_EVENTTYPE_PERF => ResourceManager.GetString("MATCHFIELD_OMS_EVENTTYPE_PERF", resourceCulture);

        internal static string MATCHFIELD_OMS_EVENTTYPE_PROTECTIONSTATUS => ResourceManager.GetString("MATCHFIELD_OMS_EVENTTYPE_PROTECTIONSTATUS", resourceCulture);

        internal static string MATCHFIELD_OMS_EVENTTYPE_SERVICEFABRICOPERATIONALEVENT => ResourceManager.GetString("MATCHFIELD_OMS_EVENTTYPE_SERVICEFABRICOPERATIONALEVENT", resourceCulture);

        internal static string MATCHFIELD_OMS_EVENTTYPE_SERVICEFABRICRELIABLEACTOREVENT => ResourceManager.GetString("MATCHFIELD_OMS_EVENTTYPE_SERVICEFABRICRELIABLEACTOREVENT", resourceCulture);

        internal static string MATCHFIELD_OMS_EVENTTYPE_SERVICEFABRICRELIABLESERVICEEVENT => ResourceManager.GetString("MATCHFIELD_OMS_EVENTTYPE_SERVICEFABRICRELIABLESERVICEEVENT", resourceCulture);

        internal static string MATCHFIELD_OMS_EVENTTYPE_SQLASSESSMENTRECOMMENDATION => ResourceManager.GetString("MATCHFIELD_OMS_EVENTTYPE_SQLASSESSMENTRECOMMENDATION", resourceCulture);

        internal static string MATCHFIELD_OMS_EVENTTYPE_SYSLOG => ResourceManager.GetString("MATCHFIELD_OMS_EVENTTYPE_SYSLOG", resourceCulture);

        internal static string MATCHFIELD_OMS_EVENTTYPE_W3CIISLOG => ResourceManager.GetString("MATCHFIELD_OMS_EVENTTYPE_W3CIISLOG", resourceCulture);

        internal static string MATCHFIELD_OMS_EVENT_CATEGORY => ResourceManager.GetString("MATCHFIELD_OMS_EVENT_CATEGORY", resourceCulture);

        internal static string MATCHFIELD_OMS_EVENT_DATA => ResourceManager.GetString("MATCHFIELD_OMS_EVENT_DATA", resourceCulture);

        internal static string MATCHFIELD_OMS_EVENT_ID => ResourceManager.GetString("MATCHFIELD_OMS_EVENT_ID", resourceCulture);

        internal static string MATCHFIELD_OMS_EVENT_LEVEL => ResourceManager.GetString("MATCHFIELD_OMS_EVENT_LEVEL", resourceCulture);

        internal static string MATCHFIELD_OMS_EVENT_LEVEL_NAME => ResourceManager.GetString("MATCHFIELD_OMS_EVENT_LEVEL_NAME", resourceCulture);

        internal static string MATCHFIELD_OMS_EVENT_LOG => ResourceManager.GetString("MATCHFIELD_OMS_EVENT_LOG", resourceCulture);

        internal static string MATCHFIELD_OMS_EVENT_MESSAGE => ResourceManager.GetString("MATCHFIELD_OMS_EVENT_MESSAGE", resourceCulture);

        internal static string MATCHFIELD_OMS_EVENT_SOURCE_NAME => ResourceManager.GetString("MATCHFIELD_OMS_EVENT_SOURCE_NAME", resourceCulture);

        internal static string MATCHFIELD_OMS_EVENT_TIME => ResourceManager.GetString("MATCHFIELD_OMS_EVENT_TIME", resourceCulture);

        internal static string MATCHFIELD_OMS_EXCEPTION => ResourceManager.GetString("MATCHFIELD_OMS_EXCEPTION", resourceCulture);

        internal static string MATCHFIELD_OMS_FACILITY => ResourceManager.GetString("MATCHFIELD_OMS_FACILITY", resourceCulture);

        internal static string MATCHFIELD_OMS_FILE_OFFSET => ResourceManager.GetString("MATCHFIELD_OMS_FILE_OFFSET", resourceCulture);

        internal static string MATCHFIELD_OMS_FILE_PATH => ResourceManager.GetString("MATCHFIELD_OMS_FILE_PATH", resourceCulture);

        internal static string MATCHFIELD_OMS_FILE_URI => ResourceManager.GetString("MATCHFIELD_OMS_FILE_URI", resourceCulture);

        internal static string MATCHFIELD_OMS_FOCUS_AREA => ResourceManager.GetString("MATCHFIELD_OMS_FOCUS_AREA", resourceCulture);

        internal static string MATCHFIELD_OMS_FOCUS_AREA_ID => ResourceManager.GetString("MATCHFIELD_OMS_FOCUS_AREA_ID", resourceCulture);

        internal static string MATCHFIELD_OMS_FOREST => ResourceManager.GetString("MATCHFIELD_OMS_FOREST", resourceCulture);

        internal static string MATCHFIELD_OMS_HOP_NAME => ResourceManager.GetString("MATCHFIELD_OMS_HOP_NAME", resourceCulture);

        internal static string MATCHFIELD_OMS_HOST_IP => ResourceManager.GetString("MATCHFIELD_OMS_HOST_IP", resourceCulture);

        internal static string MATCHFIELD_OMS_HOST_NAME => ResourceManager.GetString("MATCHFIELD_OMS_HOST_NAME", resourceCulture);

        internal static string MATCHFIELD_OMS_ID => ResourceManager.GetString("MATCHFIELD_OMS_ID", resourceCulture);

        internal static string MATCHFIELD_OMS_INSTANCE_ID => ResourceManager.GetString("MATCHFIELD_OMS_INSTANCE_ID", resourceCulture);

        internal static string MATCHFIELD_OMS_INSTANCE_NAME => ResourceManager.GetString("MATCHFIELD_OMS_INSTANCE_NAME", resourceCulture);

        internal static string MATCHFIELD_OMS_IS_COPIED => ResourceManager.GetString("MATCHFIELD_OMS_IS_COPIED", resourceCulture);

        internal static string MATCHFIELD_OMS_IS_ROLLUP => ResourceManager.GetString("MATCHFIELD_OMS_IS_ROLLUP", resourceCulture);

        internal static string MATCHFIELD_OMS_IS_STATEFUL => ResourceManager.GetString("MATCHFIELD_OMS_IS_STATEFUL", resourceCulture);

        internal static string MATCHFIELD_OMS_KEYWORD_NAME => ResourceManager.GetString("MATCHFIELD_OMS_KEYWORD_NAME", resourceCulture);

        internal static string MATCHFIELD_OMS_LAST_MODIFIED_BY => ResourceManager.GetString("MATCHFIELD_OMS_LAST_MODIFIED_BY", resourceCulture);

        internal static string MATCHFIELD_OMS_LEVEL => ResourceManager.GetString("MATCHFIELD_OMS_LEVEL", resourceCulture);

        internal static string MATCHFIELD_OMS_LOCATION => ResourceManager.GetString("MATCHFIELD_OMS_LOCATION", resourceCulture);

        internal static string MATCHFIELD_OMS_MANAGEMENT_GROUP_NAME => ResourceManager.GetString("MATCHFIELD_OMS_MANAGEMENT_GROUP_NAME", resourceCulture);

        internal static string MATCHFIELD_OMS_MAX => ResourceManager.GetString("MATCHFIELD_OMS_MAX", resourceCulture);

        internal static string MATCHFIELD_OMS_MESSAGE => ResourceManager.GetString("MATCHFIELD_OMS_MESSAGE", resourceCulture);

        internal static string MATCHFIELD_OMS_METHOD => ResourceManager.GetString("MATCHFIELD_OMS_METHOD", resourceCulture);

        internal static string MATCHFIELD_OMS_METHOD_EXECUTION_TIME_TICKS => ResourceManager.GetString("MATCHFIELD_OMS_METHOD_EXECUTION_TIME_TICKS", resourceCulture);

        internal static string MATCHFIELD_OMS_METHOD_NAME => ResourceManager.GetString("MATCHFIELD_OMS_METHOD_NAME", resourceCulture);

        internal static string MATCHFIELD_OMS_METHOD_SIGNATURE => ResourceManager.GetString("MATCHFIELD_OMS_METHOD_SIGNATURE", resourceCulture);

        internal static string MATCHFIELD_OMS_MG => ResourceManager.GetString("MATCHFIELD_OMS_MG", resourceCulture);

        internal static string MATCHFIELD_OMS_MIN => ResourceManager.GetString("MATCHFIELD_OMS_MIN", resourceCulture);

        internal static string MATCHFIELD_OMS_NODE_ID => ResourceManager.GetString("MATCHFIELD_OMS_NODE_ID", resourceCulture);

        internal static string MATCHFIELD_OMS_NODE_NAME => ResourceManager.GetString("MATCHFIELD_OMS_NODE_NAME", resourceCulture);

        internal static string MATCHFIELD_OMS_OBJECT_NAME => ResourceManager.GetString("MATCHFIELD_OMS_OBJECT_NAME", resourceCulture);

        internal static string MATCHFIELD_OMS_OMSSEARCH => ResourceManager.GetString("MATCHFIELD_OMS_OMSSEARCH", resourceCulture);

        internal static string MATCHFIELD_OMS_OPCODE_NAME => ResourceManager.GetString("MATCHFIELD_OMS_OPCODE_NAME", resourceCulture);

        internal static string MATCHFIELD_OMS_PARAMETER_XML => ResourceManager.GetString("MATCHFIELD_OMS_PARAMETER_XML", resourceCulture);

        internal static string MATCHFIELD_OMS_PARTITION_ID => ResourceManager.GetString("MATCHFIELD_OMS_PARTITION_ID", resourceCulture);

        internal static string MATCHFIELD_OMS_PARTITION_KEY => ResourceManager.GetString("MATCHFIELD_OMS_PARTITION_KEY", resourceCulture);

        internal static string MATCHFIELD_OMS_PEER_LIST_SIZE => ResourceManager.GetString("MATCHFIELD_OMS_PEER_LIST_SIZE", resourceCulture);

        internal static string MATCHFIELD_OMS_PID => ResourceManager.GetString("MATCHFIELD_OMS_PID", resourceCulture);

        internal static string MATCHFIELD_OMS_PRECISE_TIME_STAMP => ResourceManager.GetString("MATCHFIELD_OMS_PRECISE_TIME_STAMP", resourceCulture);

        internal static string MATCHFIELD_OMS_PREVIOUS => ResourceManager.GetString("MATCHFIELD_OMS_PREVIOUS", resourceCulture);

        internal static string MATCHFIELD_OMS_PROCESS_ID => ResourceManager.GetString("MATCHFIELD_OMS_PROCESS_ID", resourceCulture);

        internal static string MATCHFIELD_OMS_PROCESS_NAME => ResourceManager.GetString("MATCHFIELD_OMS_PROCESS_NAME", resourceCulture);

        internal static string MATCHFIELD_OMS_PROTECTION_STATUS_DETAILS => ResourceManager.GetString("MATCHFIELD_OMS_PROTECTION_STATUS_DETAILS", resourceCulture);
    }
}
