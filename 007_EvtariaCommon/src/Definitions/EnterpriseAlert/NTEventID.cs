/*
 * Integer codes for a source's outcomes, grouped by tens: each OK code ends in 0 and related error
 * codes share its tens digit, for example 20120 initialized and 20121 initialize error. All values
 * across the nested classes are distinct.
 */
namespace Evtaria.Common.Definitions.EnterpriseAlert
{
    public static class NTEventID
    {
        public static class Source
        {
            public const int SOURCE_OK_INITIALIZED = 20120;
            public const int SOURCE_OK_UNINITIALIZED = 20130;
            public const int SOURCE_OK_RECONNECT = 20160;
            public const int SOURCE_OK_REEXECUTE_TASK_EXTERNAL = 20150;
            public const int SOURCE_OK_REQUERY_EXTERNAL = 20140;

            public const int SOURCE_ERROR_QUERY_EXTERNAL = 20141;
            public const int SOURCE_ERROR_INITIALIZE = 20121;
            public const int SOURCE_ERROR_UNINITIALIZE = 20131;
            /// <summary>
            /// 20171 has no matching OK code in the 2017x group.
            /// </summary>
            public const int SOURCE_ERROR_UNEXPECTED = 20171;
            public const int SOURCE_ERROR_CONNECT_GENERAL = 20161;
            public const int SOURCE_ERROR_CONNECT_AUTHENTICATE = 20162;
            public const int SOURCE_ERROR_CONNECT_INVALID_SERVER_URI = 20163;
            public const int SOURCE_ERROR_CONNECT_TIMEOUT = 20164;
            public const int SOURCE_ERROR_EXECUTE_TASK_EXTERNAL = 20151;
            /// <summary>
            /// 20155 sits in the 2015x group beside the task-execution codes.
            /// </summary>
            public const int SOURCE_ERROR_DB_CONNECTION = 20155;

            /// <summary>
            /// Initialization-failure codes run consecutively from 20180 to 20186, and the Email
            /// class continues the run at 20187 and 20188, so new codes must avoid this range.
            /// </summary>
            public const int SOURCE_ERROR_INIT_CONNECT = 20180;
            public const int SOURCE_ERROR_INIT_AUTHENTICATE = 20181;
            public const int SOURCE_ERROR_INIT_OPEN_PORT = 20182;
            public const int SOURCE_ERROR_INIT_SUBSCRIBE = 20183;
            public const int SOURCE_ERROR_INIT_UNKNOWN = 20184;
            public const int SOURCE_ERROR_INIT_RESPONSETIMEOUT = 20185;
            public const int SOURCE_ERROR_INIT_INVALID_SERVER_URI = 20186;

            public static class Email
            {
                public const int SOURCE_ERROR_INIT_FOLDER_NOT_FOUND = 20187;
                public const int SOURCE_ERROR_INIT_READ_EMAILS = 20188;
            }
        }
    }
}
