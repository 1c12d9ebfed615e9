namespace Evtaria.Modules.ITMConnector.Core
{
    /// <summary>
    /// Constants used by the the ITM Connector
    /// </summary>
    internal sealed class ITMConstants
    {
        /// <summary>
        /// Name of configuration file.
        /// </summary>
        internal const string CONFIG_FILE = "parametermapping.xml";

        /// <summary>
        /// Command names, compared as exact strings.
        /// </summary>
        internal const string CT_ACKNOWLEDGE = "CT_Acknowledge";
        internal const string CT_GET = "CT_Get";
        internal const string CT_ACTIVATE = "CT_Activate";
        internal const string CT_DEACTIVATE = "CT_Deactivate";
        internal const string CT_RESET = "CT_Reset";
        internal const string CT_ALERT = "CT_Alert";
        /// <summary>
        /// Display text, not a command identifier.
        /// </summary>
        internal const string CT_ALERT_DATA = "Alert expired events";

        internal const string GET_PORTAL_TIMESTAMP = "GetPortalTimestamp";

        /// <summary>
        /// Maximum number of characters ITM can return from a query. Used to calculate number of SOAP calls.
        /// </summary>
        internal const int MAX_SQL_QUERY_LENGTH = 8085;

        /// <summary>
        /// Identifies a windows agent
        /// </summary>
        internal const string WINDOWS_AGENT_CODE = "NT";

        /// <summary>
        /// Identifies a linux agent
        /// </summary>
        internal const string LINUX_AGENT_CODE = "LZ";

        /// <summary>
        /// Identifies a unix agent
        /// </summary>
        internal const string UNIX_AGENT_CODE = "UX";


        /// <summary>
        /// First parameter name for situation recovery action
        /// </summary>
        internal const string RECOVERY_FIRST_PARAM = "Command";

        /// <summary>
        /// Second parameter name for situation recovery action
        /// </summary>
        internal const string RECOVERY_SECOND_PARAM = "ManagedSystem";

        /// <summary>
        /// Identifies a permission error with SOAP
        /// </summary>
        internal const string AUTH_ERROR = "<faultstring>CMS logon validation failed.</faultstring>";

        /// <summary>
        /// Identifies Internal Server Error Http Error Code
        /// </summary>
        internal const string INTERNAL_SERVER_ERROR = "HTTP Status: 500";

        /// <summary>
        /// Identifies missing rootpermission
        /// </summary>
        internal const string MISSING_PRIVILEGES = "<faultstring>Unable to contact CMS server.</faultstring>";

        /// <summary>
        /// Identifies hubs that do not identify their aliases
        /// </summary>
        internal const string INVALID_HUB_ALIAS = "<faultstring>Invalid Hub Alias.</faultstring>";

        #region Event fields

        /// <summary>
        /// These match the property names on the ITMEvent classes.
        /// </summary>
        internal const string SITUATION_TIMESTAMP = "SituationTimestamp";
        internal const string SERVICE_NAME = "ServiceName";
        internal const string INSERT_TIMESTAMP = "InsertTimestamp";
        internal const string SITUATION_DISPLAY_ITEM = "SituationDisplayItem";
        internal const string EVENT_LIFECYCLE_STATE = "LifeCycleState";
        internal const string EVENT_TYPE = "EventType";
        internal const string EVENT_ID = "ID";

        #endregion

        #region control item

        /// <summary>
        /// Control item kinds and actions, compared as exact strings.
        /// </summary>
        internal const string CONTROL_ITEM_POLICY = "policy";
        internal const string CONTROL_ITEM_SITUATION = "situation";
        internal const string CONTROL_START_ACTION = "start";
        internal const string CONTROL_STOP_ACTION = "stop";

        #endregion

        /// <summary>
        /// Stored as a byte in the TinyInt LifeCycleState column. WAIT_ACK is 0 and WAIT_CLOSE is
        /// 1, and the dummy row's 0 reads as WAIT_ACK.
        /// </summary>
        internal enum LIFECYCLE : byte
        {
            WAIT_ACK,
            WAIT_CLOSE
        }

        /// <summary>
        /// Stored in the TinyInt EventType column. The dummy row's 0 reads as
        /// ITM_EVENT_TYPE_SAMPLED.
        /// </summary>
        internal const int ITM_EVENT_TYPE_SAMPLED = 0;
        internal const int ITM_EVENT_TYPE_PURE = 1;
        internal const int ITM_EVENT_TYPE_META = 2;

    }
}
