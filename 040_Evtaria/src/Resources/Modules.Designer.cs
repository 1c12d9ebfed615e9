#pragma warning disable 1591

namespace Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Web.Application.StronglyTypedResourceProxyBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Modules {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Modules() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Resources.Modules", global::System.Reflection.Assembly.Load("App_GlobalResources"));
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string MODULE_ADSYNCHRONIZER_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_ADSYNCHRONIZER_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_BMCBPPM_CONNECTOR_DESCRIPTION {
            get {
                return ResourceManager.GetString("MODULE_BMCBPPM_CONNECTOR_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string MODULE_BMCBPPM_CONNECTOR_DESCRIPTION_LONG {
            get {
                return ResourceManager.GetString("MODULE_BMCBPPM_CONNECTOR_DESCRIPTION_LONG", resourceCulture);
            }
        }
        
        internal static string MODULE_BMCBPPM_CONNECTOR_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_BMCBPPM_CONNECTOR_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_BMCBPPM_CONNECTOR_TAGS {
            get {
                return ResourceManager.GetString("MODULE_BMCBPPM_CONNECTOR_TAGS", resourceCulture);
            }
        }
        
        internal static string MODULE_BMCR_CONNECTOR_DESCRIPTION {
            get {
                return ResourceManager.GetString("MODULE_BMCR_CONNECTOR_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string MODULE_BMCR_CONNECTOR_DESCRIPTION_LONG {
            get {
                return ResourceManager.GetString("MODULE_BMCR_CONNECTOR_DESCRIPTION_LONG", resourceCulture);
            }
        }
        
        internal static string MODULE_BMCR_CONNECTOR_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_BMCR_CONNECTOR_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_BMCR_CONNECTOR_TAGS {
            get {
                return ResourceManager.GetString("MODULE_BMCR_CONNECTOR_TAGS", resourceCulture);
            }
        }
        
        internal static string MODULE_CLIENTAPI_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_CLIENTAPI_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_COMMAND_LINE_TOOL_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_COMMAND_LINE_TOOL_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_EACLIENTAPI_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_EACLIENTAPI_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_EMAILMODULE_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_EMAILMODULE_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_EMAIL_DESCRIPTION {
            get {
                return ResourceManager.GetString("MODULE_EMAIL_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string MODULE_EMAIL_DESCRIPTION_LONG {
            get {
                return ResourceManager.GetString("MODULE_EMAIL_DESCRIPTION_LONG", resourceCulture);
            }
        }
        
        internal static string MODULE_EMAIL_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_EMAIL_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_EMAIL_TAGS {
            get {
                return ResourceManager.GetString("MODULE_EMAIL_TAGS", resourceCulture);
            }
        }
        
        internal static string MODULE_EMERGENCYCALLOUTS_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_EMERGENCYCALLOUTS_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_ENTERPRISEALERT_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_ENTERPRISEALERT_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_EVENTCONNECTORSERVER_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_EVENTCONNECTORSERVER_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_EVENTPROVIDERAPI_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_EVENTPROVIDERAPI_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_FAXMODULE_DESCRIPTION {
            get {
                return ResourceManager.GetString("MODULE_FAXMODULE_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string MODULE_FAXMODULE_DESCRIPTION_LONG {
            get {
                return ResourceManager.GetString("MODULE_FAXMODULE_DESCRIPTION_LONG", resourceCulture);
            }
        }
        
        internal static string MODULE_FAXMODULE_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_FAXMODULE_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_FAXMODULE_TAGS {
            get {
                return ResourceManager.GetString("MODULE_FAXMODULE_TAGS", resourceCulture);
            }
        }
        
        internal static string MODULE_HPNNMCONNECTOR_DESCRIPTION {
            get {
                return ResourceManager.GetString("MODULE_HPNNMCONNECTOR_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string MODULE_HPNNMCONNECTOR_DESCRIPTION_LONG {
            get {
                return ResourceManager.GetString("MODULE_HPNNMCONNECTOR_DESCRIPTION_LONG", resourceCulture);
            }
        }
        
        internal static string MODULE_HPNNMCONNECTOR_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_HPNNMCONNECTOR_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_HPNNMCONNECTOR_TAGS {
            get {
                return ResourceManager.GetString("MODULE_HPNNMCONNECTOR_TAGS", resourceCulture);
            }
        }
        
        internal static string MODULE_HPOMCONNECTOR_DESCRIPTION {
            get {
                return ResourceManager.GetString("MODULE_HPOMCONNECTOR_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string MODULE_HPOMCONNECTOR_DESCRIPTION_LONG {
            get {
                return ResourceManager.GetString("MODULE_HPOMCONNECTOR_DESCRIPTION_LONG", resourceCulture);
            }
        }
        
        internal static string MODULE_HPOMCONNECTOR_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_HPOMCONNECTOR_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_HPOMCONNECTOR_TAGS {
            get {
                return ResourceManager.GetString("MODULE_HPOMCONNECTOR_TAGS", resourceCulture);
            }
        }
        
        internal static string MODULE_HPOOCONNECTOR_DESCRIPTION {
            get {
                return ResourceManager.GetString("MODULE_HPOOCONNECTOR_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string MODULE_HPOOCONNECTOR_DESCRIPTION_LONG {
            get {
                return ResourceManager.GetString("MODULE_HPOOCONNECTOR_DESCRIPTION_LONG", resourceCulture);
            }
        }
        
        internal static string MODULE_HPOOCONNECTOR_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_HPOOCONNECTOR_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_HPOOCONNECTOR_TAGS {
            get {
                return ResourceManager.GetString("MODULE_HPOOCONNECTOR_TAGS", resourceCulture);
            }
        }
        
        internal static string MODULE_HPSMCONNECTOR_DESCRIPTION {
            get {
                return ResourceManager.GetString("MODULE_HPSMCONNECTOR_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string MODULE_HPSMCONNECTOR_DESCRIPTION_LONG {
            get {
                return ResourceManager.GetString("MODULE_HPSMCONNECTOR_DESCRIPTION_LONG", resourceCulture);
            }
        }
        
        internal static string MODULE_HPSMCONNECTOR_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_HPSMCONNECTOR_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_HPSMCONNECTOR_TAGS {
            get {
                return ResourceManager.GetString("MODULE_HPSMCONNECTOR_TAGS", resourceCulture);
            }
        }
        
        internal static string MODULE_HTTPCLIENT_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_HTTPCLIENT_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_HTTPSERVER_DESCRIPTION {
            get {
                return ResourceManager.GetString("MODULE_HTTPSERVER_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string MODULE_HTTPSERVER_DESCRIPTION_LONG {
            get {
                return ResourceManager.GetString("MODULE_HTTPSERVER_DESCRIPTION_LONG", resourceCulture);
            }
        }
        
        internal static string MODULE_HTTPSERVER_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_HTTPSERVER_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_HTTPSERVER_TAGS {
            get {
                return ResourceManager.GetString("MODULE_HTTPSERVER_TAGS", resourceCulture);
            }
        }
        
        internal static string MODULE_IMSERVICE_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_IMSERVICE_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_INTERNAL_COMPONENT_MANAGER_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_INTERNAL_COMPONENT_MANAGER_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_INTERNAL_FILE_INTERFACE_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_INTERNAL_FILE_INTERFACE_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_INTERNAL_FILE_INTERFACE_MANAGER_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_INTERNAL_FILE_INTERFACE_MANAGER_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_INTERNAL_INFORMATION_MANAGER_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_INTERNAL_INFORMATION_MANAGER_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_INTERNAL_LOG_MANAGER_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_INTERNAL_LOG_MANAGER_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_INTERNAL_MAIN_MANAGER_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_INTERNAL_MAIN_MANAGER_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_INTERNAL_MQ_MANAGER_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_INTERNAL_MQ_MANAGER_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_INTERNAL_POLICY_MANAGER_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_INTERNAL_POLICY_MANAGER_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_INTERNAL_PROFILE_MANAGER_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_INTERNAL_PROFILE_MANAGER_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_INTERNAL_QUEUE_MANAGER_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_INTERNAL_QUEUE_MANAGER_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_INTERNAL_REDUNDANCY_MANAGER_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_INTERNAL_REDUNDANCY_MANAGER_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_INTERNAL_SECURITY_MANAGER_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_INTERNAL_SECURITY_MANAGER_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_INTERNAL_SMTP_MANAGER_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_INTERNAL_SMTP_MANAGER_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_INTERNAL_SPLITTING_MANAGER_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_INTERNAL_SPLITTING_MANAGER_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_ITM_CONNECTOR_DESCRIPTION {
            get {
                return ResourceManager.GetString("MODULE_ITM_CONNECTOR_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string MODULE_ITM_CONNECTOR_DESCRIPTION_LONG {
            get {
                return ResourceManager.GetString("MODULE_ITM_CONNECTOR_DESCRIPTION_LONG", resourceCulture);
            }
        }
        
        internal static string MODULE_ITM_CONNECTOR_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_ITM_CONNECTOR_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_ITM_CONNECTOR_TAGS {
            get {
                return ResourceManager.GetString("MODULE_ITM_CONNECTOR_TAGS", resourceCulture);
            }
        }
        
        internal static string MODULE_KERNEL_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_KERNEL_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_MOM_CONNECTOR_DESCRIPTION {
            get {
                return ResourceManager.GetString("MODULE_MOM_CONNECTOR_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string MODULE_MOM_CONNECTOR_DESCRIPTION_LONG {
            get {
                return ResourceManager.GetString("MODULE_MOM_CONNECTOR_DESCRIPTION_LONG", resourceCulture);
            }
        }
        
        internal static string MODULE_MOM_CONNECTOR_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_MOM_CONNECTOR_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_MOM_CONNECTOR_TAGS {
            get {
                return ResourceManager.GetString("MODULE_MOM_CONNECTOR_TAGS", resourceCulture);
            }
        }
        
        internal static string MODULE_OCSMODULE_DESCRIPTION {
            get {
                return ResourceManager.GetString("MODULE_OCSMODULE_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string MODULE_OCSMODULE_DESCRIPTION_LONG {
            get {
                return ResourceManager.GetString("MODULE_OCSMODULE_DESCRIPTION_LONG", resourceCulture);
            }
        }
        
        internal static string MODULE_OCSMODULE_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_OCSMODULE_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_OCSMODULE_TAGS {
            get {
                return ResourceManager.GetString("MODULE_OCSMODULE_TAGS", resourceCulture);
            }
        }
        
        internal static string MODULE_OMSCONNECTOR_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_OMSCONNECTOR_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_OPCCONNECTOR_DESCRIPTION {
            get {
                return ResourceManager.GetString("MODULE_OPCCONNECTOR_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string MODULE_OPCCONNECTOR_DESCRIPTION_LONG {
            get {
                return ResourceManager.GetString("MODULE_OPCCONNECTOR_DESCRIPTION_LONG", resourceCulture);
            }
        }
        
        internal static string MODULE_OPCCONNECTOR_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_OPCCONNECTOR_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_OPCCONNECTOR_TAGS {
            get {
                return ResourceManager.GetString("MODULE_OPCCONNECTOR_TAGS", resourceCulture);
            }
        }
        
        internal static string MODULE_OPERATIONSMODULE_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_OPERATIONSMODULE_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_PAGINGSERVICE_DESCRIPTION {
            get {
                return ResourceManager.GetString("MODULE_PAGINGSERVICE_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string MODULE_PAGINGSERVICE_DESCRIPTION_LONG {
            get {
                return ResourceManager.GetString("MODULE_PAGINGSERVICE_DESCRIPTION_LONG", resourceCulture);
            }
        }
        
        internal static string MODULE_PAGINGSERVICE_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_PAGINGSERVICE_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_PAGINGSERVICE_TAGS {
            get {
                return ResourceManager.GetString("MODULE_PAGINGSERVICE_TAGS", resourceCulture);
            }
        }
        
        internal static string MODULE_PUSHNOTIFICATIONSMODULE_DESCRIPTION {
            get {
                return ResourceManager.GetString("MODULE_PUSHNOTIFICATIONSMODULE_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string MODULE_PUSHNOTIFICATIONSMODULE_DESCRIPTION_LONG {
            get {
                return ResourceManager.GetString("MODULE_PUSHNOTIFICATIONSMODULE_DESCRIPTION_LONG", resourceCulture);
            }
        }
        
        internal static string MODULE_PUSHNOTIFICATIONSMODULE_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_PUSHNOTIFICATIONSMODULE_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_PUSHNOTIFICATIONSMODULE_TAGS {
            get {
                return ResourceManager.GetString("MODULE_PUSHNOTIFICATIONSMODULE_TAGS", resourceCulture);
            }
        }
        
        internal static string MODULE_RESTAPI_DESCRIPTION {
            get {
                return ResourceManager.GetString("MODULE_RESTAPI_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string MODULE_RESTAPI_DESCRIPTION_LONG {
            get {
                return ResourceManager.GetString("MODULE_RESTAPI_DESCRIPTION_LONG", resourceCulture);
            }
        }
        
        internal static string MODULE_RESTAPI_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_RESTAPI_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_RESTAPI_TAGS {
            get {
                return ResourceManager.GetString("MODULE_RESTAPI_TAGS", resourceCulture);
            }
        }
        
        internal static string MODULE_SCO_CONNECTOR_DESCRIPTION {
            get {
                return ResourceManager.GetString("MODULE_SCO_CONNECTOR_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string MODULE_SCO_CONNECTOR_DESCRIPTION_LONG {
            get {
                return ResourceManager.GetString("MODULE_SCO_CONNECTOR_DESCRIPTION_LONG", resourceCulture);
            }
        }
        
        internal static string MODULE_SCO_CONNECTOR_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_SCO_CONNECTOR_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_SCO_CONNECTOR_TAGS {
            get {
                return ResourceManager.GetString("MODULE_SCO_CONNECTOR_TAGS", resourceCulture);
            }
        }
        
        internal static string MODULE_SCRIPTINGHOST_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_SCRIPTINGHOST_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_SCSM_CONNECTOR_DESCRIPTION {
            get {
                return ResourceManager.GetString("MODULE_SCSM_CONNECTOR_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string MODULE_SCSM_CONNECTOR_DESCRIPTION_LONG {
            get {
                return ResourceManager.GetString("MODULE_SCSM_CONNECTOR_DESCRIPTION_LONG", resourceCulture);
            }
        }
        
        internal static string MODULE_SCSM_CONNECTOR_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_SCSM_CONNECTOR_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_SCSM_CONNECTOR_TAGS {
            get {
                return ResourceManager.GetString("MODULE_SCSM_CONNECTOR_TAGS", resourceCulture);
            }
        }
        
        internal static string MODULE_SERIAL_CONNECTOR_DESCRIPTION {
            get {
                return ResourceManager.GetString("MODULE_SERIAL_CONNECTOR_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string MODULE_SERIAL_CONNECTOR_DESCRIPTION_LONG {
            get {
                return ResourceManager.GetString("MODULE_SERIAL_CONNECTOR_DESCRIPTION_LONG", resourceCulture);
            }
        }
        
        internal static string MODULE_SERIAL_CONNECTOR_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_SERIAL_CONNECTOR_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_SERIAL_CONNECTOR_TAGS {
            get {
                return ResourceManager.GetString("MODULE_SERIAL_CONNECTOR_TAGS", resourceCulture);
            }
        }
        
        internal static string MODULE_SERVICENOWCONNECTOR_DESCRIPTION {
            get {
                return ResourceManager.GetString("MODULE_SERVICENOWCONNECTOR_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string MODULE_SERVICENOWCONNECTOR_DESCRIPTION_LONG {
            get {
                return ResourceManager.GetString("MODULE_SERVICENOWCONNECTOR_DESCRIPTION_LONG", resourceCulture);
            }
        }
        
        internal static string MODULE_SERVICENOWCONNECTOR_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_SERVICENOWCONNECTOR_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_SERVICENOWCONNECTOR_TAGS {
            get {
                return ResourceManager.GetString("MODULE_SERVICENOWCONNECTOR_TAGS", resourceCulture);
            }
        }
        
        internal static string MODULE_SMPP_DESCRIPTION {
            get {
                return ResourceManager.GetString("MODULE_SMPP_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string MODULE_SMPP_DESCRIPTION_LONG {
            get {
                return ResourceManager.GetString("MODULE_SMPP_DESCRIPTION_LONG", resourceCulture);
            }
        }
        
        internal static string MODULE_SMPP_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_SMPP_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_SMPP_TAGS {
            get {
                return ResourceManager.GetString("MODULE_SMPP_TAGS", resourceCulture);
            }
        }
        
        internal static string MODULE_SMSFINDERSMSSERVER_DESCRIPTION {
            get {
                return ResourceManager.GetString("MODULE_SMSFINDERSMSSERVER_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string MODULE_SMSFINDERSMSSERVER_DESCRIPTION_LONG {
            get {
                return ResourceManager.GetString("MODULE_SMSFINDERSMSSERVER_DESCRIPTION_LONG", resourceCulture);
            }
        }
        
        internal static string MODULE_SMSFINDERSMSSERVER_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_SMSFINDERSMSSERVER_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_SMSFINDERSMSSERVER_TAGS {
            get {
                return ResourceManager.GetString("MODULE_SMSFINDERSMSSERVER_TAGS", resourceCulture);
            }
        }
        
        internal static string MODULE_SMSMMS_DESCRIPTION {
            get {
                return ResourceManager.GetString("MODULE_SMSMMS_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string MODULE_SMSMMS_DESCRIPTION_LONG {
            get {
                return ResourceManager.GetString("MODULE_SMSMMS_DESCRIPTION_LONG", resourceCulture);
            }
        }
        
        internal static string MODULE_SMSMMS_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_SMSMMS_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_SMSMMS_TAGS {
            get {
                return ResourceManager.GetString("MODULE_SMSMMS_TAGS", resourceCulture);
            }
        }
        
        internal static string MODULE_SMTP_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_SMTP_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_SNMPCONNECTOR_DESCRIPTION {
            get {
                return ResourceManager.GetString("MODULE_SNMPCONNECTOR_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string MODULE_SNMPCONNECTOR_DESCRIPTION_LONG {
            get {
                return ResourceManager.GetString("MODULE_SNMPCONNECTOR_DESCRIPTION_LONG", resourceCulture);
            }
        }
        
        internal static string MODULE_SNMPCONNECTOR_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_SNMPCONNECTOR_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_SNMPCONNECTOR_TAGS {
            get {
                return ResourceManager.GetString("MODULE_SNMPCONNECTOR_TAGS", resourceCulture);
            }
        }
        
        internal static string MODULE_TASKSCHEDULERMODULE_DESCRIPTION {
            get {
                return ResourceManager.GetString("MODULE_TASKSCHEDULERMODULE_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string MODULE_TASKSCHEDULERMODULE_DESCRIPTION_LONG {
            get {
                return ResourceManager.GetString("MODULE_TASKSCHEDULERMODULE_DESCRIPTION_LONG", resourceCulture);
            }
        }
        
        internal static string MODULE_TASKSCHEDULERMODULE_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_TASKSCHEDULERMODULE_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_TASKSCHEDULERMODULE_TAGS {
            get {
                return ResourceManager.GetString("MODULE_TASKSCHEDULERMODULE_TAGS", resourceCulture);
            }
        }
        
        internal static string MODULE_UCP_DESCRIPTION {
            get {
                return ResourceManager.GetString("MODULE_UCP_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string MODULE_UCP_DESCRIPTION_LONG {
            get {
                return ResourceManager.GetString("MODULE_UCP_DESCRIPTION_LONG", resourceCulture);
            }
        }
        
        internal static string MODULE_UCP_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_UCP_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_UCP_TAGS {
            get {
                return ResourceManager.GetString("MODULE_UCP_TAGS", resourceCulture);
            }
        }
        
        internal static string MODULE_VOIPMODULE_DESCRIPTION {
            get {
                return ResourceManager.GetString("MODULE_VOIPMODULE_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string MODULE_VOIPMODULE_DESCRIPTION_LONG {
            get {
                return ResourceManager.GetString("MODULE_VOIPMODULE_DESCRIPTION_LONG", resourceCulture);
            }
        }
        
        internal static string MODULE_VOIPMODULE_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_VOIPMODULE_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_VOIPMODULE_TAGS {
            get {
                return ResourceManager.GetString("MODULE_VOIPMODULE_TAGS", resourceCulture);
            }
        }
        
        internal static string MODULE_WEBCONNECTOR_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_WEBCONNECTOR_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_WEBPORTAL_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_WEBPORTAL_DISPLAY", resourceCulture);
            }
        }
        
        internal static string MODULE_WEBSERVICE_DISPLAY {
            get {
                return ResourceManager.GetString("MODULE_WEBSERVICE_DISPLAY", resourceCulture);
            }
        }
        
        internal static string PAGE_CLOUD_TEAMS_DESCRIPTION_LONG {
            get {
                return ResourceManager.GetString("PAGE_CLOUD_TEAMS_DESCRIPTION_LONG", resourceCulture);
            }
        }
    }
}
#pragma warning restore 1591
