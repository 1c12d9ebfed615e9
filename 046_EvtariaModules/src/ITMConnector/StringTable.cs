namespace Evtaria.Modules.ITMConnector {
    
    
    /// <summary>
    ///   The ITM connector's texts (StringTable.resx), looked up for the current UI culture or the
    ///   one set in Culture.
    /// </summary>
    internal class StringTable {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Evtaria.Modules.ITMConnector.StringTable", typeof(StringTable).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
        
        internal static string INFO_COMMAND_EXECUTED { get { return ResourceManager.GetString("INFO_COMMAND_EXECUTED", resourceCulture); } }
        internal static string INFO_COMMAND_FAILED { get { return ResourceManager.GetString("INFO_COMMAND_FAILED", resourceCulture); } }
        internal static string INFO_COMMAND_RECEIVED { get { return ResourceManager.GetString("INFO_COMMAND_RECEIVED", resourceCulture); } }
        internal static string INFO_COMMAND_REJECTED { get { return ResourceManager.GetString("INFO_COMMAND_REJECTED", resourceCulture); } }
        internal static string LOG_ERROR_AUTHENTICATION { get { return ResourceManager.GetString("LOG_ERROR_AUTHENTICATION", resourceCulture); } }
        internal static string LOG_ERROR_CONNECTION_PROBLEM { get { return ResourceManager.GetString("LOG_ERROR_CONNECTION_PROBLEM", resourceCulture); } }
        internal static string LOG_ERROR_CONNECTION_UNKNOWN { get { return ResourceManager.GetString("LOG_ERROR_CONNECTION_UNKNOWN", resourceCulture); } }
        internal static string LOG_ERROR_DATABASE { get { return ResourceManager.GetString("LOG_ERROR_DATABASE", resourceCulture); } }
        internal static string LOG_ERROR_EXCEPTION_UNKNOWN_XMLFILE { get { return ResourceManager.GetString("LOG_ERROR_EXCEPTION_UNKNOWN_XMLFILE", resourceCulture); } }
        internal static string LOG_ERROR_FILE_NOT_FOUND { get { return ResourceManager.GetString("LOG_ERROR_FILE_NOT_FOUND", resourceCulture); } }
        internal static string LOG_ERROR_GENERIC_ISSUE_CONNECTOREXIT { get { return ResourceManager.GetString("LOG_ERROR_GENERIC_ISSUE_CONNECTOREXIT", resourceCulture); } }
        internal static string LOG_ERROR_GENERIC_ISSUE_CONNECTORSETUP { get { return ResourceManager.GetString("LOG_ERROR_GENERIC_ISSUE_CONNECTORSETUP", resourceCulture); } }
        internal static string LOG_ERROR_GENERIC_ISSUE_HANDLEMESSAGE { get { return ResourceManager.GetString("LOG_ERROR_GENERIC_ISSUE_HANDLEMESSAGE", resourceCulture); } }
        internal static string LOG_ERROR_GENERIC_ISSUE_POLL_EVENTS { get { return ResourceManager.GetString("LOG_ERROR_GENERIC_ISSUE_POLL_EVENTS", resourceCulture); } }
        internal static string LOG_ERROR_HTTP_STATUS { get { return ResourceManager.GetString("LOG_ERROR_HTTP_STATUS", resourceCulture); } }
        internal static string LOG_ERROR_HUB_ALIAS { get { return ResourceManager.GetString("LOG_ERROR_HUB_ALIAS", resourceCulture); } }
        internal static string LOG_ERROR_INTERNAL_SERVER { get { return ResourceManager.GetString("LOG_ERROR_INTERNAL_SERVER", resourceCulture); } }
        internal static string LOG_ERROR_INVALID_EVENT_SOURCES { get { return ResourceManager.GetString("LOG_ERROR_INVALID_EVENT_SOURCES", resourceCulture); } }
        internal static string LOG_ERROR_IO { get { return ResourceManager.GetString("LOG_ERROR_IO", resourceCulture); } }
        internal static string LOG_ERROR_MISSING_PRIVILEGES { get { return ResourceManager.GetString("LOG_ERROR_MISSING_PRIVILEGES", resourceCulture); } }
        internal static string LOG_ERROR_NO_EVENT_SOURCES { get { return ResourceManager.GetString("LOG_ERROR_NO_EVENT_SOURCES", resourceCulture); } }
        internal static string LOG_ERROR_PROTOCOL { get { return ResourceManager.GetString("LOG_ERROR_PROTOCOL", resourceCulture); } }
        internal static string LOG_ERROR_RESPONSE_MEMORY { get { return ResourceManager.GetString("LOG_ERROR_RESPONSE_MEMORY", resourceCulture); } }
        internal static string LOG_ERROR_SEND_EVENT { get { return ResourceManager.GetString("LOG_ERROR_SEND_EVENT", resourceCulture); } }
        internal static string LOG_ERROR_SERVICE_SECURITY { get { return ResourceManager.GetString("LOG_ERROR_SERVICE_SECURITY", resourceCulture); } }
        internal static string LOG_ERROR_SERVICE_URIFORMAT { get { return ResourceManager.GetString("LOG_ERROR_SERVICE_URIFORMAT", resourceCulture); } }
        internal static string LOG_ERROR_XML_PARSER { get { return ResourceManager.GetString("LOG_ERROR_XML_PARSER", resourceCulture); } }
        internal static string LOG_INFO_EVENT_CLOSED { get { return ResourceManager.GetString("LOG_INFO_EVENT_CLOSED", resourceCulture); } }
        internal static string LOG_INFO_EVENT_SENT { get { return ResourceManager.GetString("LOG_INFO_EVENT_SENT", resourceCulture); } }
        internal static string LOG_INFO_INIT { get { return ResourceManager.GetString("LOG_INFO_INIT", resourceCulture); } }
        internal static string SERVICE_DESCRIPTION { get { return ResourceManager.GetString("SERVICE_DESCRIPTION", resourceCulture); } }
        internal static string SERVICE_DISPLAY_NAME { get { return ResourceManager.GetString("SERVICE_DISPLAY_NAME", resourceCulture); } }
        internal static string SERVICE_NAME { get { return ResourceManager.GetString("SERVICE_NAME", resourceCulture); } }
        internal static string SERVICE_STATUS_CONNECTION_ERROR { get { return ResourceManager.GetString("SERVICE_STATUS_CONNECTION_ERROR", resourceCulture); } }
        internal static string STATUS_EVENT_PARM_VALUES_UPDATED { get { return ResourceManager.GetString("STATUS_EVENT_PARM_VALUES_UPDATED", resourceCulture); } }
        internal static string STATUS_EXCEPTION { get { return ResourceManager.GetString("STATUS_EXCEPTION", resourceCulture); } }
        internal static string STATUS_UNKNOWN_COMMAND { get { return ResourceManager.GetString("STATUS_UNKNOWN_COMMAND", resourceCulture); } }
    }
}
