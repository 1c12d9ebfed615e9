namespace Resources {
    using System;
    
    
    internal partial class StringTable {
        
        /// <summary>
        ///   Looks up a localized string similar to Web-Service.
        /// </summary>
        internal static string COMPONENT_DISPLAYNAME_WEBSERVICE {
            get {
                return ResourceManager.GetString("COMPONENT_DISPLAYNAME_WEBSERVICE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select conditions!.
        /// </summary>
        internal static string CONDITIONS_SELECT {
            get {
                return ResourceManager.GetString("CONDITIONS_SELECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Conditions need Match: All conditions.
        /// </summary>
        internal static string CONDITIONS_TYPECHANGE_AND {
            get {
                return ResourceManager.GetString("CONDITIONS_TYPECHANGE_AND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Conditions need Match: Any condition.
        /// </summary>
        internal static string CONDITIONS_TYPECHANGE_OR {
            get {
                return ResourceManager.GetString("CONDITIONS_TYPECHANGE_OR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ungroup conditions.
        /// </summary>
        internal static string CONDITIONS_UNGROUP {
            get {
                return ResourceManager.GetString("CONDITIONS_UNGROUP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The conditions could not be created or edited, because conditions were selected plus their parent conditions. Please deselect the parent conditions..
        /// </summary>
        internal static string CONDITIONS_UNSELECT {
            get {
                return ResourceManager.GetString("CONDITIONS_UNSELECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete.
        /// </summary>
        internal static string CONDITION_REMOVE {
            get {
                return ResourceManager.GetString("CONDITION_REMOVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select a condition.
        /// </summary>
        internal static string CONDITION_SELECT {
            get {
                return ResourceManager.GetString("CONDITION_SELECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Condition needs match: All conditions.
        /// </summary>
        internal static string CONDITION_TYPE_AND {
            get {
                return ResourceManager.GetString("CONDITION_TYPE_AND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Condition needs match: At least one condition.
        /// </summary>
        internal static string CONDITION_TYPE_OR {
            get {
                return ResourceManager.GetString("CONDITION_TYPE_OR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The condition could not be created or edited, because conditions were selected plus their parent conditions. Please deselect the parent conditions..
        /// </summary>
        internal static string CONDITION_UNSELECT {
            get {
                return ResourceManager.GetString("CONDITION_UNSELECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Activate.
        /// </summary>
        internal static string CONFIG_ACTIVATE {
            get {
                return ResourceManager.GetString("CONFIG_ACTIVATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Active now.
        /// </summary>
        internal static string CONFIG_ACTIVATED {
            get {
                return ResourceManager.GetString("CONFIG_ACTIVATED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Domain {0}.
        /// </summary>
        internal static string CONFIG_AD_LABEL_DOMAIN {
            get {
                return ResourceManager.GetString("CONFIG_AD_LABEL_DOMAIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Search user...
        /// </summary>
        internal static string CONFIG_AD_MENU_QUERY_AD {
            get {
                return ResourceManager.GetString("CONFIG_AD_MENU_QUERY_AD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configuration.
        /// </summary>
        internal static string CONFIG_AD_TAB_CONFIG {
            get {
                return ResourceManager.GetString("CONFIG_AD_TAB_CONFIG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The domain name that the search should be performed to do the identity provider configuration.
        ///The format is [domainname].[domain_suffix], eg. contoso.local.
        ///The user who starts the backend service must have the permission to connect this domain..
        /// </summary>
        internal static string CONFIG_AD_TAB_CONFIG_TOOLTIP {
            get {
                return ResourceManager.GetString("CONFIG_AD_TAB_CONFIG_TOOLTIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Synchronize now.
        /// </summary>
        internal static string CONFIG_AD_TAB_SYNCHRONIZATION {
            get {
                return ResourceManager.GetString("CONFIG_AD_TAB_SYNCHRONIZATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Synchronizes the users manually from the active directory. Only member of administration group &apos;Users manager&apos; are able to create new users, all other users will be updated..
        /// </summary>
        internal static string CONFIG_AD_TAB_SYNCHRONIZATION_TOOLTIP {
            get {
                return ResourceManager.GetString("CONFIG_AD_TAB_SYNCHRONIZATION_TOOLTIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error occurred when querying Event Monitors. Please check BMC Server address..
        /// </summary>
        internal static string CONFIG_BMCBPPM_ERROR_QUERYING_EM {
            get {
                return ResourceManager.GetString("CONFIG_BMCBPPM_ERROR_QUERYING_EM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No event monitors found. Please enter a BMC Server address to query for event monitors..
        /// </summary>
        internal static string CONFIG_BMCBPPM_NO_EM {
            get {
                return ResourceManager.GetString("CONFIG_BMCBPPM_NO_EM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No more queries to perform..
        /// </summary>
        internal static string CONFIG_BMCBPPM_NO_MORE_EM_AVAILABLE {
            get {
                return ResourceManager.GetString("CONFIG_BMCBPPM_NO_MORE_EM_AVAILABLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Querying event monitors..
        /// </summary>
        internal static string CONFIG_BMCBPPM_QUERYING_EM {
            get {
                return ResourceManager.GetString("CONFIG_BMCBPPM_QUERYING_EM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select an event monitor..
        /// </summary>
        internal static string CONFIG_BMCBPPM_SELECT_EM {
            get {
                return ResourceManager.GetString("CONFIG_BMCBPPM_SELECT_EM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown validation error, probably caused by invalid DNS field. Server or port could not be resolved..
        /// </summary>
        internal static string CONFIG_BMCBPPM_VALIDATION_ERROR {
            get {
                return ResourceManager.GetString("CONFIG_BMCBPPM_VALIDATION_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Validation succeeded..
        /// </summary>
        internal static string CONFIG_BMCBPPM_VALIDATION_SUCCESS {
            get {
                return ResourceManager.GetString("CONFIG_BMCBPPM_VALIDATION_SUCCESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown validation error..
        /// </summary>
        internal static string CONFIG_BMCBPPM_VALIDATION_UNKNOWNERROR {
            get {
                return ResourceManager.GetString("CONFIG_BMCBPPM_VALIDATION_UNKNOWNERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Download WSDL.
        /// </summary>
        internal static string CONFIG_BMCR_DOWNLOAD_WSDL {
            get {
                return ResourceManager.GetString("CONFIG_BMCR_DOWNLOAD_WSDL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Finish.
        /// </summary>
        internal static string CONFIG_CONTINUE_WIZARD {
            get {
                return ResourceManager.GetString("CONFIG_CONTINUE_WIZARD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy.
        /// </summary>
        internal static string CONFIG_COPY {
            get {
                return ResourceManager.GetString("CONFIG_COPY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;name&gt;_copy_&lt;timestamp&gt; eg. &apos;{0} _copy_{1}&apos;.
        /// </summary>
        internal static string CONFIG_COPY_FORMAT_STRING {
            get {
                return ResourceManager.GetString("CONFIG_COPY_FORMAT_STRING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deactivate.
        /// </summary>
        internal static string CONFIG_DEACTIVATE {
            get {
                return ResourceManager.GetString("CONFIG_DEACTIVATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deactivated.
        /// </summary>
        internal static string CONFIG_DEACTIVATED {
            get {
                return ResourceManager.GetString("CONFIG_DEACTIVATED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete.
        /// </summary>
        internal static string CONFIG_DELETE {
            get {
                return ResourceManager.GetString("CONFIG_DELETE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to find the requested item. Setting the connection status to &apos;Unknown&apos;..
        /// </summary>
        internal static string CONFIG_ERROR_ITEM_NOT_FOUND {
            get {
                return ResourceManager.GetString("CONFIG_ERROR_ITEM_NOT_FOUND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to query server..
        /// </summary>
        internal static string CONFIG_ERROR_STATUS_GENERAL {
            get {
                return ResourceManager.GetString("CONFIG_ERROR_STATUS_GENERAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Queried server not responding..
        /// </summary>
        internal static string CONFIG_ERROR_STATUS_NOTRESPONDING {
            get {
                return ResourceManager.GetString("CONFIG_ERROR_STATUS_NOTRESPONDING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The request timed out. Setting the connection status to &apos;Unknown&apos;..
        /// </summary>
        internal static string CONFIG_ERROR_TIMEOUT {
            get {
                return ResourceManager.GetString("CONFIG_ERROR_TIMEOUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Received unknown error when fetching item from database..
        /// </summary>
        internal static string CONFIG_ERROR_UNKNOWN {
            get {
                return ResourceManager.GetString("CONFIG_ERROR_UNKNOWN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to all.
        /// </summary>
        internal static string CONFIG_FILTER_ALL {
            get {
                return ResourceManager.GetString("CONFIG_FILTER_ALL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Search...
        /// </summary>
        internal static string CONFIG_GALLERY_SEARCH_WATERMARK {
            get {
                return ResourceManager.GetString("CONFIG_GALLERY_SEARCH_WATERMARK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kernel.
        /// </summary>
        internal static string CONFIG_GENERAL_COMPONENT_KERNEL {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_COMPONENT_KERNEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deactivate and delete item?.
        /// </summary>
        internal static string CONFIG_GENERAL_CONFIRM_DELETE_HEADLINE {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_CONFIRM_DELETE_HEADLINE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you really want to deactivate and delete this item?.
        /// </summary>
        internal static string CONFIG_GENERAL_CONFIRM_DELETE_TEXT {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_CONFIRM_DELETE_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Database Configuration.
        /// </summary>
        internal static string CONFIG_GENERAL_DB_CONFIG {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_DB_CONFIG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Can not parse the date or time. Please only use chars 0-9 .
        /// </summary>
        internal static string CONFIG_GENERAL_ERROR_DATETIME {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_ERROR_DATETIME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deleting not possible.
        /// </summary>
        internal static string CONFIG_GENERAL_ERROR_DELETING_RUNNING_HEADLINE {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_ERROR_DELETING_RUNNING_HEADLINE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This connection is running...Please stop this connection before deleting.
        /// </summary>
        internal static string CONFIG_GENERAL_ERROR_DELETING_RUNNING_TEXT {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_ERROR_DELETING_RUNNING_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kernel.
        /// </summary>
        internal static string CONFIG_GENERAL_FILE_LOGGING_CORE {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_FILE_LOGGING_CORE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enterprise Server.
        /// </summary>
        internal static string CONFIG_GENERAL_FILE_LOGGING_ES {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_FILE_LOGGING_ES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IT Automation.
        /// </summary>
        internal static string CONFIG_GENERAL_FILE_LOGGING_IT_AUTOMATION {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_FILE_LOGGING_IT_AUTOMATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Notification Collector.
        /// </summary>
        internal static string CONFIG_GENERAL_FILE_LOGGING_NC {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_FILE_LOGGING_NC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Account info.
        /// </summary>
        internal static string CONFIG_GENERAL_HEADER_CONNECTIONS {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_HEADER_CONNECTIONS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Account name.
        /// </summary>
        internal static string CONFIG_GENERAL_HEADER_NAME {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_HEADER_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deleting started..
        /// </summary>
        internal static string CONFIG_GENERAL_INFO_DELETING_STARTED_HEADLINE {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_INFO_DELETING_STARTED_HEADLINE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The corresponding component has to be restarted after deleting was successful.
        ///Go to status page or service to restart the affected service..
        /// </summary>
        internal static string CONFIG_GENERAL_INFO_DELETING_STARTED_TEXT {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_INFO_DELETING_STARTED_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatically deletes old log files that are no longer needed..
        /// </summary>
        internal static string CONFIG_GENERAL_LOGCLEANER_DESCRIPTION {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_LOGCLEANER_DESCRIPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum age of a single log for deletion (days).
        /// </summary>
        internal static string CONFIG_GENERAL_LOGCLEANER_FILEAGE {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_LOGCLEANER_FILEAGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Age of the files to make them deletable. Files older than the defined value will be deleted automatically..
        /// </summary>
        internal static string CONFIG_GENERAL_LOGCLEANER_FILEAGE_TOOLTIP {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_LOGCLEANER_FILEAGE_TOOLTIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum accumulated size of all logs (MB).
        /// </summary>
        internal static string CONFIG_GENERAL_LOGCLEANER_FOLDERSIZE {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_LOGCLEANER_FOLDERSIZE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The size of all folders including sub-folders will be calculated. When their size exceeds the configured value, the oldest files will be deleted..
        /// </summary>
        internal static string CONFIG_GENERAL_LOGCLEANER_FOLDERSIZE_TOOLTIP {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_LOGCLEANER_FOLDERSIZE_TOOLTIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete task time interval (minutes).
        /// </summary>
        internal static string CONFIG_GENERAL_LOGCLEANER_TASKTIMEINTERVALL {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_LOGCLEANER_TASKTIMEINTERVALL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This value defines how often the log cleaner task will run..
        /// </summary>
        internal static string CONFIG_GENERAL_LOGCLEANER_TASKTIMEINTERVALL_TOOLTIP {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_LOGCLEANER_TASKTIMEINTERVALL_TOOLTIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Log cleaner.
        /// </summary>
        internal static string CONFIG_GENERAL_LOGCLEANER_TITLE {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_LOGCLEANER_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Logging.
        /// </summary>
        internal static string CONFIG_GENERAL_LOGGING {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_LOGGING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Off.
        /// </summary>
        internal static string CONFIG_GENERAL_LOGGING_INACTIVE {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_LOGGING_INACTIVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Normal.
        /// </summary>
        internal static string CONFIG_GENERAL_LOGGING_NORMAL {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_LOGGING_NORMAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Debug.
        /// </summary>
        internal static string CONFIG_GENERAL_LOGGING_VERBOSE {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_LOGGING_VERBOSE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Log path.
        /// </summary>
        internal static string CONFIG_GENERAL_LOG_PATH {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_LOG_PATH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Registration &amp; external URL.
        /// </summary>
        internal static string CONFIG_GENERAL_PUBLIC_DNS {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_PUBLIC_DNS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to URL of the external access (registration service etc.).
        /// </summary>
        internal static string CONFIG_GENERAL_PUBLIC_DNS_FIELD {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_PUBLIC_DNS_FIELD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Define the URL (e.g.: https://my_papm.company.local) of the Portal Server system for connections from outside of the local company network..
        /// </summary>
        internal static string CONFIG_GENERAL_PUBLIC_DNS_FIELD_TOOLTIP {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_PUBLIC_DNS_FIELD_TOOLTIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please enter only the DNS name without http(s) part [dnsname].[domain_suffix]. Please configure your internal DNS to resolve the DNS name to your local IP address..
        /// </summary>
        internal static string CONFIG_GENERAL_PUBLIC_DNS_NO_PROTOCOL {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_PUBLIC_DNS_NO_PROTOCOL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Required for the UA/MoP &amp; other services to register with the server..
        /// </summary>
        internal static string CONFIG_GENERAL_PUBLIC_DNS_REGISTER {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_PUBLIC_DNS_REGISTER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The Public Cloud registration &amp; external URL is required..
        /// </summary>
        internal static string CONFIG_GENERAL_PUBLIC_DNS_REQUIRED {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_PUBLIC_DNS_REQUIRED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Logging.
        /// </summary>
        internal static string CONFIG_GENERAL_TAB_LOGGING {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_TAB_LOGGING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Splitting.
        /// </summary>
        internal static string CONFIG_GENERAL_TAB_SPLITTING {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_TAB_SPLITTING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to not valid.
        /// </summary>
        internal static string CONFIG_INVALID_BAGDE {
            get {
                return ResourceManager.GetString("CONFIG_INVALID_BAGDE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All required fields are filled properly..
        /// </summary>
        internal static string CONFIG_INVALID_TEXT {
            get {
                return ResourceManager.GetString("CONFIG_INVALID_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        internal static string CONFIG_ITAUT_TYPE {
            get {
                return ResourceManager.GetString("CONFIG_ITAUT_TYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There are no items to show in this view..
        /// </summary>
        internal static string CONFIG_LIST_NO_ITEMS {
            get {
                return ResourceManager.GetString("CONFIG_LIST_NO_ITEMS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There are no number format rules defined..
        /// </summary>
        internal static string CONFIG_LIST_NO_NUMBER_FORMAT_RULES {
            get {
                return ResourceManager.GetString("CONFIG_LIST_NO_NUMBER_FORMAT_RULES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is no OPC subscription found with severity {0} and status {1}. Please delete this OPC group..
        /// </summary>
        internal static string CONFIG_LIST_NO_OPC_SUBSCRIPTIONS {
            get {
                return ResourceManager.GetString("CONFIG_LIST_NO_OPC_SUBSCRIPTIONS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Media.
        /// </summary>
        internal static string CONFIG_MEDIA {
            get {
                return ResourceManager.GetString("CONFIG_MEDIA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        internal static string CONFIG_NAME {
            get {
                return ResourceManager.GetString("CONFIG_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Channel.
        /// </summary>
        internal static string CONFIG_NEW_CHANNEL {
            get {
                return ResourceManager.GetString("CONFIG_NEW_CHANNEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New channel.
        /// </summary>
        internal static string CONFIG_NEW_CHANNEL_WIZARD {
            get {
                return ResourceManager.GetString("CONFIG_NEW_CHANNEL_WIZARD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connection.
        /// </summary>
        internal static string CONFIG_NEW_CONNECTION {
            get {
                return ResourceManager.GetString("CONFIG_NEW_CONNECTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New account.
        /// </summary>
        internal static string CONFIG_NEW_CONNECTION_WIZARD {
            get {
                return ResourceManager.GetString("CONFIG_NEW_CONNECTION_WIZARD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remote IT Automation.
        /// </summary>
        internal static string CONFIG_NEW_IT_AUTOMATION {
            get {
                return ResourceManager.GetString("CONFIG_NEW_IT_AUTOMATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} -Script.
        /// </summary>
        internal static string CONFIG_NEW_SCRIPT {
            get {
                return ResourceManager.GetString("CONFIG_NEW_SCRIPT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source.
        /// </summary>
        internal static string CONFIG_NEW_SOURCE {
            get {
                return ResourceManager.GetString("CONFIG_NEW_SOURCE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New source.
        /// </summary>
        internal static string CONFIG_NEW_SOURCE_WIZARD {
            get {
                return ResourceManager.GetString("CONFIG_NEW_SOURCE_WIZARD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error occurred when querying searches. Please check server address..
        /// </summary>
        internal static string CONFIG_OMS_ERROR_QUERYING_SEARCHES {
            get {
                return ResourceManager.GetString("CONFIG_OMS_ERROR_QUERYING_SEARCHES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No more queries to perform..
        /// </summary>
        internal static string CONFIG_OMS_NO_MORE_SEARCHES_AVAILABLE {
            get {
                return ResourceManager.GetString("CONFIG_OMS_NO_MORE_SEARCHES_AVAILABLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No OMS queries found. Please enter a server address to query for OMS saved searches..
        /// </summary>
        internal static string CONFIG_OMS_NO_QUERIES {
            get {
                return ResourceManager.GetString("CONFIG_OMS_NO_QUERIES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Querying searches..
        /// </summary>
        internal static string CONFIG_OMS_QUERYING_SEARCHES {
            get {
                return ResourceManager.GetString("CONFIG_OMS_QUERYING_SEARCHES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select a search..
        /// </summary>
        internal static string CONFIG_OMS_SELECT_SEARCH {
            get {
                return ResourceManager.GetString("CONFIG_OMS_SELECT_SEARCH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Microsoft Log Analytics API Endpoint [workspace id]. Please prefix the workspace id with https://.
        /// </summary>
        internal static string CONFIG_OMS_URL {
            get {
                return ResourceManager.GetString("CONFIG_OMS_URL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown validation error, probably caused by invalid server name..
        /// </summary>
        internal static string CONFIG_OMS_VALIDATION_ERROR {
            get {
                return ResourceManager.GetString("CONFIG_OMS_VALIDATION_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Validation succeeded..
        /// </summary>
        internal static string CONFIG_OMS_VALIDATION_SUCCESS {
            get {
                return ResourceManager.GetString("CONFIG_OMS_VALIDATION_SUCCESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown validation error..
        /// </summary>
        internal static string CONFIG_OMS_VALIDATION_UNKNOWNERROR {
            get {
                return ResourceManager.GetString("CONFIG_OMS_VALIDATION_UNKNOWNERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save.
        /// </summary>
        internal static string CONFIG_SAVE {
            get {
                return ResourceManager.GetString("CONFIG_SAVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error uploading file to server..
        /// </summary>
        internal static string CONFIG_SDK_ERROR_UPLOAD_FILE {
            get {
                return ResourceManager.GetString("CONFIG_SDK_ERROR_UPLOAD_FILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Upload jar/apk.
        /// </summary>
        internal static string CONFIG_SDK_LABEL_UPLOAD {
            get {
                return ResourceManager.GetString("CONFIG_SDK_LABEL_UPLOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Download example code.
        /// </summary>
        internal static string CONFIG_SDK_TEMPLATE_DOWNLOAD {
            get {
                return ResourceManager.GetString("CONFIG_SDK_TEMPLATE_DOWNLOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Drag the current plugin here..
        /// </summary>
        internal static string CONFIG_SDK_UPLOAD_WATERMARK {
            get {
                return ResourceManager.GetString("CONFIG_SDK_UPLOAD_WATERMARK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Api Endpoint [url].
        /// </summary>
        internal static string CONFIG_SDK_URL {
            get {
                return ResourceManager.GetString("CONFIG_SDK_URL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update set.
        /// </summary>
        internal static string CONFIG_SERVICENOW_DOWNLOAD_UPDATESET {
            get {
                return ResourceManager.GetString("CONFIG_SERVICENOW_DOWNLOAD_UPDATESET", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please download the SOAP template to immediately begin developing the SOAP call body based on the WSDL below. The template primes the webservice to give you the exact code you need to perform your desired function..
        /// </summary>
        internal static string CONFIG_SOAP_TEMPLATE_URL {
            get {
                return ResourceManager.GetString("CONFIG_SOAP_TEMPLATE_URL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source type.
        /// </summary>
        internal static string CONFIG_SOURCE_TYPE {
            get {
                return ResourceManager.GetString("CONFIG_SOURCE_TYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status.
        /// </summary>
        internal static string CONFIG_STATUS {
            get {
                return ResourceManager.GetString("CONFIG_STATUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        internal static string CONFIG_STATUS_OK {
            get {
                return ResourceManager.GetString("CONFIG_STATUS_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Android (Standard).
        /// </summary>
        internal static string CONFIG_SUBTYPE_ANDROID {
            get {
                return ResourceManager.GetString("CONFIG_SUBTYPE_ANDROID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Blackberry.
        /// </summary>
        internal static string CONFIG_SUBTYPE_BLACKBERRY {
            get {
                return ResourceManager.GetString("CONFIG_SUBTYPE_BLACKBERRY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cisco UC Manager.
        /// </summary>
        internal static string CONFIG_SUBTYPE_CISCO {
            get {
                return ResourceManager.GetString("CONFIG_SUBTYPE_CISCO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exchange Web Services (EWS).
        /// </summary>
        internal static string CONFIG_SUBTYPE_EXCHANGE {
            get {
                return ResourceManager.GetString("CONFIG_SUBTYPE_EXCHANGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Internet-Mail (SMTP).
        /// </summary>
        internal static string CONFIG_SUBTYPE_INTERNETMAIL {
            get {
                return ResourceManager.GetString("CONFIG_SUBTYPE_INTERNETMAIL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to .NET based (iOS).
        /// </summary>
        internal static string CONFIG_SUBTYPE_IPHONE {
            get {
                return ResourceManager.GetString("CONFIG_SUBTYPE_IPHONE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Windows Phone.
        /// </summary>
        internal static string CONFIG_SUBTYPE_WINDOWSPHONE {
            get {
                return ResourceManager.GetString("CONFIG_SUBTYPE_WINDOWSPHONE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tags.
        /// </summary>
        internal static string CONFIG_TAGS {
            get {
                return ResourceManager.GetString("CONFIG_TAGS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        internal static string CONFIG_TYPE {
            get {
                return ResourceManager.GetString("CONFIG_TYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to e-Mail.
        /// </summary>
        internal static string CONFIG_TYPE_MEDIA_EMAIL {
            get {
                return ResourceManager.GetString("CONFIG_TYPE_MEDIA_EMAIL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fax.
        /// </summary>
        internal static string CONFIG_TYPE_MEDIA_FAX {
            get {
                return ResourceManager.GetString("CONFIG_TYPE_MEDIA_FAX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lync.
        /// </summary>
        internal static string CONFIG_TYPE_MEDIA_LYNC {
            get {
                return ResourceManager.GetString("CONFIG_TYPE_MEDIA_LYNC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Paging.
        /// </summary>
        internal static string CONFIG_TYPE_MEDIA_PAGING {
            get {
                return ResourceManager.GetString("CONFIG_TYPE_MEDIA_PAGING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mobile App.
        /// </summary>
        internal static string CONFIG_TYPE_MEDIA_PUSH {
            get {
                return ResourceManager.GetString("CONFIG_TYPE_MEDIA_PUSH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SMS.
        /// </summary>
        internal static string CONFIG_TYPE_MEDIA_SMS {
            get {
                return ResourceManager.GetString("CONFIG_TYPE_MEDIA_SMS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VoIP.
        /// </summary>
        internal static string CONFIG_TYPE_MEDIA_VOIP {
            get {
                return ResourceManager.GetString("CONFIG_TYPE_MEDIA_VOIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AD.
        /// </summary>
        internal static string CONFIG_UA_ACTION_AD {
            get {
                return ResourceManager.GetString("CONFIG_UA_ACTION_AD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear sessions.
        /// </summary>
        internal static string CONFIG_UA_ACTION_CLEAR_SESSIONS {
            get {
                return ResourceManager.GetString("CONFIG_UA_ACTION_CLEAR_SESSIONS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you really want to clear all mobile sessions? All mobile users will be logged out..
        /// </summary>
        internal static string CONFIG_UA_ACTION_CLEAR_SESSIONS_CONFIRMATION {
            get {
                return ResourceManager.GetString("CONFIG_UA_ACTION_CLEAR_SESSIONS_CONFIRMATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to clear mobile sessions..
        /// </summary>
        internal static string CONFIG_UA_CLEAR_MOBILE_SESSIONS_ERROR {
            get {
                return ResourceManager.GetString("CONFIG_UA_CLEAR_MOBILE_SESSIONS_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear sessions.
        /// </summary>
        internal static string CONFIG_UA_CLEAR_MOBILE_SESSIONS_ERROR_TITLE {
            get {
                return ResourceManager.GetString("CONFIG_UA_CLEAR_MOBILE_SESSIONS_ERROR_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All mobile sessions have been purged..
        /// </summary>
        internal static string CONFIG_UA_CLEAR_MOBILE_SESSIONS_SUCCESS {
            get {
                return ResourceManager.GetString("CONFIG_UA_CLEAR_MOBILE_SESSIONS_SUCCESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The mobile app identity access token lifetime must have the format [days:hours:minutes].
        ///Allowed ranges: days [0-60], hours [0-23], minutes [0-59]. The values will be applied only on future users logins on mobile app..
        /// </summary>
        internal static string CONFIG_UA_IDENTITY_ACCESS_TOKEN_LIFETIME_INVALID {
            get {
                return ResourceManager.GetString("CONFIG_UA_IDENTITY_ACCESS_TOKEN_LIFETIME_INVALID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The mobile app identity refresh token lifetime must have the format [days:hours:minutes].
        ///Allowed ranges: days [0-60], hours [0-23], minutes [0-59]. The values will be applied only on future users logins on mobile app..
        /// </summary>
        internal static string CONFIG_UA_IDENTITY_REFRESH_TOKEN_LIFETIME_INVALID {
            get {
                return ResourceManager.GetString("CONFIG_UA_IDENTITY_REFRESH_TOKEN_LIFETIME_INVALID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Loading..
        /// </summary>
        internal static string CONFIG_UA_LOADING {
            get {
                return ResourceManager.GetString("CONFIG_UA_LOADING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to perform request..
        /// </summary>
        internal static string CONFIG_UA_LOAD_ERROR {
            get {
                return ResourceManager.GetString("CONFIG_UA_LOAD_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mobile App.
        /// </summary>
        internal static string CONFIG_UA_MOBILEAPP {
            get {
                return ResourceManager.GetString("CONFIG_UA_MOBILEAPP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Client Identifier.
        /// </summary>
        internal static string CONFIG_UA_MOBILEAPP_ADFS_APP_CLIENT_IDENTIFIER {
            get {
                return ResourceManager.GetString("CONFIG_UA_MOBILEAPP_ADFS_APP_CLIENT_IDENTIFIER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Endpoint URL.
        /// </summary>
        internal static string CONFIG_UA_MOBILEAPP_ADFS_ENDPOINT_URL {
            get {
                return ResourceManager.GetString("CONFIG_UA_MOBILEAPP_ADFS_ENDPOINT_URL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Application Name.
        /// </summary>
        internal static string CONFIG_UA_MOBILEAPP_APPLICATION_IIS {
            get {
                return ResourceManager.GetString("CONFIG_UA_MOBILEAPP_APPLICATION_IIS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Application name of the mobile app. This application should be related to the &quot;MobileApp&quot; application pool..
        /// </summary>
        internal static string CONFIG_UA_MOBILEAPP_APPLICATION_IIS_TOOLTIP {
            get {
                return ResourceManager.GetString("CONFIG_UA_MOBILEAPP_APPLICATION_IIS_TOOLTIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AD Federation Services.
        /// </summary>
        internal static string CONFIG_UA_MOBILEAPP_AUTH_ADFS {
            get {
                return ResourceManager.GetString("CONFIG_UA_MOBILEAPP_AUTH_ADFS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enterprise Alert.
        /// </summary>
        internal static string CONFIG_UA_MOBILEAPP_AUTH_EA {
            get {
                return ResourceManager.GetString("CONFIG_UA_MOBILEAPP_AUTH_EA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DNS.
        /// </summary>
        internal static string CONFIG_UA_MOBILEAPP_DNS {
            get {
                return ResourceManager.GetString("CONFIG_UA_MOBILEAPP_DNS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DNS or IP address (only required if signed self-certificate is used).
        /// </summary>
        internal static string CONFIG_UA_MOBILEAPP_DNS_TOOLTIP {
            get {
                return ResourceManager.GetString("CONFIG_UA_MOBILEAPP_DNS_TOOLTIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Identity Provider.
        /// </summary>
        internal static string CONFIG_UA_MOBILEAPP_IDENTITYPROV {
            get {
                return ResourceManager.GetString("CONFIG_UA_MOBILEAPP_IDENTITYPROV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Authentication is needed to get the użser identity..
        /// </summary>
        internal static string CONFIG_UA_MOBILEAPP_IDENTITYPROV_TOOLTIP {
            get {
                return ResourceManager.GetString("CONFIG_UA_MOBILEAPP_IDENTITYPROV_TOOLTIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Identity Access Token Lifetime.
        /// </summary>
        internal static string CONFIG_UA_MOBILEAPP_IDENTITY_ACCESS_TOKEN_LIFETIME {
            get {
                return ResourceManager.GetString("CONFIG_UA_MOBILEAPP_IDENTITY_ACCESS_TOKEN_LIFETIME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to It is the amount of time a &quot;access token&quot; is valid. If the &quot;access token&quot; expires, the Mobile App will try to refresh the token before the login is required again. Format&quot;[days]:[hours]:[minutes]&quot; [valid values interval: days [0-60], hours [0-23], minutes [0-59]] (eg. 0:1:30 means that the &quot;access token&quot; is valid for 1 hour and 30 minutes).
        ///The values will be applied only on future users logins on mobile app..
        /// </summary>
        internal static string CONFIG_UA_MOBILEAPP_IDENTITY_ACCESS_TOKEN_LIFETIME_TOOLTIP {
            get {
                return ResourceManager.GetString("CONFIG_UA_MOBILEAPP_IDENTITY_ACCESS_TOKEN_LIFETIME_TOOLTIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Identity Refresh Token Lifetime.
        /// </summary>
        internal static string CONFIG_UA_MOBILEAPP_IDENTITY_REFRESH_TOKEN_LIFETIME {
            get {
                return ResourceManager.GetString("CONFIG_UA_MOBILEAPP_IDENTITY_REFRESH_TOKEN_LIFETIME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to It is the amount of time a &quot;refresh token&quot; is valid. ATTENTION: It has to be greater than Identity access token lifetime! It is not recommended to set a time longer then 7 days! Format&quot;[days]:[hours]:[minutes]&quot; [valid values interval: days [0-60], hours [0-23], minutes [0-59]] (eg. 1:1:30 means that the &quot;access token&quot; is valid for 1 day, 1 hour and 30 minutes). This timeout ensures that the user will be logged off on renewal of his &quot;access token&quot;.
        ///The values will be applied only on future users logins on mobile app..
        /// </summary>
        internal static string CONFIG_UA_MOBILEAPP_IDENTITY_REFRESH_TOKEN_LIFETIME_TOOLTIP {
            get {
                return ResourceManager.GetString("CONFIG_UA_MOBILEAPP_IDENTITY_REFRESH_TOKEN_LIFETIME_TOOLTIP", resourceCulture);
            }
        }
    }
}
