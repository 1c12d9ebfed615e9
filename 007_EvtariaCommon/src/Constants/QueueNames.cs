/*
 * Holds queue names as lowercase string constants, most starting with "mm". Many come in pairs
 * where the same base with a "-cfg" suffix names the matching configuration queue, but some have
 * only the "-cfg" form (task scheduler, SCO, HPSM, HPOO) and others only the base form. The
 * private constructor stops instances, so the constants are reached through the class name.
 */
namespace Evtaria.Common.Constants
{
    public class QueueNames
    {
        /// <summary>
        /// These two are the only names here without the "mm" prefix.
        /// </summary>
        public const string AD_SYNCHRONIZER_CFG = "adsynch-cfg";
        public const string AD_SYNCHRONIZER = "adsynch";
        /// <summary>
        /// The value shortens the constant name, so a search for the queue string will not turn up
        /// "COMMAND_LINE".
        /// </summary>
        public const string MM_COMMAND_LINE = "mmcmdline";
        public const string MM_SERVER_CFG = "mmserver-cfg";
        public const string MM_HTTP_CLNT = "mmhttpclnt";
        public const string MM_HTTP_CLNT_CFG = "mmhttpclnt-cfg";
        public const string MM_HTTP_SVR = "mmhttpsvr";
        public const string MM_HTTP_SVR_CFG = "mmhttpsvr-cfg";
        public const string MM_WEB_CONNECTOR = "mmwebconnector";
        public const string MM_WEB_CONNECTOR_CFG = "mmwebconnector-cfg";
        public const string MM_WEB_SERVICE = "mmwebservice";
        public const string MM_EVENTS = "mmevents";
        public const string MM_MOMCONNECTOR = "mmmomconnector";
        public const string MM_WORKFLOWENGINE = "mmworkflowengine";

        

        public const string MM_PUSH_NOTIFICATIONS = "mmpushnotifications";
        public const string MM_PUSH_NOTIFICATIONS_CFG = "mmpushnotifications-cfg";
        public const string MM_EA_CLIENT_API = "mmeaclientapi";

        public const string MM_TASK_SCHEDULER_MODULE_CFG = "mmtaskschedulermodule-cfg";

        public const string MM_SCO_CONNECTOR_CFG = "mmscoconnector-cfg";
        public const string MM_HPSM_CONNECTOR_CFG = "mmhpsmconnector-cfg";
        public const string MM_HPOO_CONNECTOR_CFG = "mmhpooconnector-cfg";
        public const string MM_OMS_CONNECTOR_CFG = "mmomsconnector-cfg";
        public const string MM_OMS_CONNECTOR = "mmomsconnector";
        public const string MM_HPOM_CONNECTOR_CFG = "mmhpomconnector-cfg";
        public const string MM_HPOM_CONNECTOR = "mmhpomconnector";
        /// <summary>
        /// The value spells this pair differently from the constant names, so searching by one will
        /// not find the other.
        /// </summary>
        public const string MM_BMCR_CONNECTOR_CFG = "mmbmcremedyconnector-cfg";
        public const string MM_BMCR_CONNECTOR = "mmbmcremedyconnector";
        public const string MM_BMCBPPM_CONNECTOR_CFG = "mmbmcbppmconnector-cfg";
        public const string MM_BMCBPPM_CONNECTOR = "mmbmcbppmconnector";
        public const string MM_SERVICE_NOW_CONNECTOR = "mmservicenowconnector";
        public const string MM_SERVICE_NOW_CONNECTOR_CFG = "mmservicenowconnector-cfg";
        public const string MM_OPC_CONNECTOR = "mmopcconnector";

        public const string MM_SCRIPTING_HOST = "mmscriptinghost";
        public const string MM_SCRIPTING_HOST_CFG = "mmscriptinghost-cfg";

        /// <summary>
        /// Shortened in the value as well, and there is no "-cfg" partner.
        /// </summary>
        public const string MM_OPERATIONS_MODULE = "mmopmodule";

        public const string MM_VOIP_MODULE = "mmvoipmodule";

        public const string MM_CHANNEL_HOST = "mmchannelhost";
        public const string MM_CONNECTOR_HOST = "mmconnectorhost";

        private QueueNames()
        { }
    }
}
