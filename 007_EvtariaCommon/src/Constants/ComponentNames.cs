/*
 * Collects fixed component names as string constants and exposes two named subsets of them as
 * arrays. The class cannot be instantiated, so every member is reached statically. Both array
 * properties build a new array on each read, so a caller that changes its copy does not change
 * what the next caller gets. Some names differ only slightly, and two constants share one value,
 * so a lookup keyed by value cannot tell those two apart.
 */
using System;


namespace Evtaria.Common.Constants
{
    public class ComponentNames
    {
        /// <summary>
        /// Each value in this group starts with "Internal " and keeps its spaces; the later groups
        /// mostly run words together, with a few exceptions such as "MOM Connector".
        /// </summary>
        public const string COMPONENT_MANAGER = "Internal Component Manager";
        public const string FILE_INTERFACE = "Internal File Interface Manager";
        public const string HTTP_MANAGER = "Internal HTTP Manager";
        public const string SMTP_MANAGER = "Internal SMTP Manager";
        public const string PROFILE_MANAGER = "Internal Profile Manager";
        public const string LOG_MANAGER = "Internal Log Manager";
        public const string SPLITTING_MANAGER = "Internal Splitting Manager";
        public const string RULE_MANAGER = "Internal Rule Manager";
        public const string INFORMATION_MANAGER = "Internal Information Manager";
        public const string MAIN_MANAGER = "Internal Main Manager";
        public const string DB_MANAGER = "Internal DB Manager";
        public const string REMOTE_MANAGER = "Internal Remote Manager";
        public const string SECURITY_MANAGER = "Internal Security Manager";
        public const string WORKLOAD_MANAGER = "Internal Workload Manager";
        public const string MQ_MANAGER = "Internal MQ Manager";
        /// <summary>
        /// Differs from SERVICE_MANAGER further down, whose value is "ServiceManager" with no
        /// prefix and no spaces.
        /// </summary>
        public const string SERVICE_MANAGER_INTERNAL = "Internal Service Manager";
        public const string REDUNDANCY_MANAGER = "Internal Redundancy Manager";
        public const string POLICY_MANAGER = "Internal Policy Manager";

        /// <summary>
        /// Values here are short mixed-case names such as "Cimd2" and "SMS-MMS"; E_MAIL and
        /// E_MAIL_MODULE are different strings.
        /// </summary>
        public const string E_MAIL = "E-mail";
        public const string SMPP = "SMPP";
        public const string UCP = "UCP";
        public const string CIMD2 = "Cimd2";
        public const string SEMA_OIS = "SemaOIS";
        public const string SMS_MMS = "SMS-MMS";
        public const string SONIQMQ = "SoniqMQ";
        public const string E_MAIL_MODULE = "E-mailModule";

        public const string AD_SYNCHRONIZER = "ADSynchronizer";
        public const string MOM_CONNECTOR = "MOM Connector";
        public const string PAGING_SERVICE = "PagingService";
        public const string SCRIPTING_HOST = "ScriptingHost";
        public const string SERIAL_CONNECTOR = "Serial Connector";
        public const string INSTANT_MESSAGING = "IMService";
        public const string VOICE_SERVICE = "VoiceService";
        public const string COMMAND_LINE_TOOL = "Command line tool";
        public const string SCSM_CONNECTOR = "SCSM Connector";
        public const string ITM_CONNECTOR = "ITM Connector";
        public const string SCO_CONNECTOR = "SCO Connector";
        public const string OMS_CONNECTOR = "OMSConnector";
        public const string BMCR_CONNECTOR = "BMCRConnector";
        public const string BMCBPPM_CONNECTOR = "BMCBPPMConnector";
        public const string OPERATIONS_MODULE = "OperationsModule";
        public const string BULK_CAMPAIGN_MANAGER = "BulkCampaignManager";
        /// <summary>
        /// One letter apart from WEB_SERVICE's value "WebService"; the two are distinct strings.
        /// </summary>
        public const string WEB_SERVICES = "WebServices";
        public const string EAIF_CLIENT = "EAIFClient";
        public const string MM7_CLIENT = "MM7Client";
        public const string MM7_SERVER = "MM7Server";
        public const string WEB_CONNECTOR = "WebConnector";
        public const string MM_WES = "MessageMasterWES";

        /// <summary>
        /// Distinct from SMPP's value, which has no " Server" suffix.
        /// </summary>
        public const string SMPP_SERVER_SERVICE = "SMPP Server";

        public const string HTTP_CLIENT = "HttpClient";
        public const string MULTIMEDIA_CONVERTER = "Multimedia Converter";

        public const string WEB_SERVICE = "WebService";
        public const string REST_API = "RestAPI";

        public const string HTTP_SVR = "HttpServer";
        /// <summary>
        /// Same value as HTTP_CLIENT, so either constant matches the same component name.
        /// </summary>
        public const string HTTP_CLNT = "HttpClient";

        public const string FAX_MODULE = "FaxModule";
        public const string OPC_CONNECTOR = "OPCConnector";
        public const string EVENT_CONNECTOR_SERVER = "EventConnectorServer";
        public const string EVENT_PROVIDER_API = "EventProviderAPI";

        public const string HPOM_CONNECTOR = "HPOMConnector";
        public const string HPNNM_CONNECTOR = "HPNNMConnector";
        public const string HPSM_CONNECTOR = "HPSMConnector";
        public const string HPOO_CONNECTOR = "HPOOConnector";

        public const string SMSFINDER_SMS_SERVER = "SMSFinderSMSServer";

        public const string PUSH_NOTIFICATIONS = "PushNotificationsModule";
        public const string EA_CLIENT_API = "EAClientAPI";
        public const string MOBILE_API = "MobileAPI";
        public const string OCS_MODULE = "OCSModule";
        public const string VOIP_MODULE = "VOIPModule";
        public const string SNMP_CONNECTOR = "SnmpConnector";
        public const string SERVICE_NOW_CONNECTOR = "ServiceNowConnector";

        public const string CHANNEL_HOST = "ChannelHost";
        public const string CONNECTOR_HOST = "ConnectorHost";

        public const string OUTBOUND_WEBHOOKS = "OutboundWebhooks";



        #region New
        /// <summary>
        /// Constants in this region are compact names like the groups above; nothing in the class
        /// treats the region differently.
        /// </summary>
        public const string WEB_PORTAL = "WebPortal";
        public const string SERVICE_MANAGER = "ServiceManager";
        public const string WORKFLOW_ENGINE = "WorkflowEngine";
        public const string BILLING_MODULE = "BillingModule";
        public const string TASK_SCHEDULER_MODULE = "TaskSchedulerModule";
        public const string MMEA = "MMEA";
        public const string EMERGENCY_CALLOUTS = "EmergencyCallouts";
        #endregion

        /// <summary>
        /// Private and empty, which stops instances from being created; the class only holds
        /// constants and static properties.
        /// </summary>
        private ComponentNames()
        {}

        public static string[] KernalComponents
        {
            get
            {
                // Thirteen of the eighteen "Internal" names; FILE_INTERFACE, HTTP_MANAGER,
                // SMTP_MANAGER, DB_MANAGER and REDUNDANCY_MANAGER are left out.
                return new string[]{ COMPONENT_MANAGER, PROFILE_MANAGER, LOG_MANAGER, SPLITTING_MANAGER,
                    RULE_MANAGER, INFORMATION_MANAGER, MAIN_MANAGER, REMOTE_MANAGER,
                    SECURITY_MANAGER, WORKLOAD_MANAGER, MQ_MANAGER,
                    SERVICE_MANAGER_INTERNAL, POLICY_MANAGER };
            }
        }

        public static string[] RemoteActionComponents
        {
            get
            {
                // Four names, built into a fresh array on each read just as in KernalComponents.
                return new string[] { TASK_SCHEDULER_MODULE, SCO_CONNECTOR, SCSM_CONNECTOR, ITM_CONNECTOR };
            }
        }
    }
}
