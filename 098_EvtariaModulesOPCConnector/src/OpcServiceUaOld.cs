/*
 * Connects to an OPC UA server through the OPC UA .NET client stack, subscribes to configured
 * nodes and turns their values into connector event messages. Initialize loads the XML application
 * configuration, picks or creates a client certificate, resolves the server endpoint, and then
 * calls CreateSession and UpdateSubscription; each failure there is logged and turned into a
 * service status key rather than thrown. UpdateSubscription merges the configured
 * SubscriptionParameter entries with the nodes stored in the database, adds one monitored item per
 * node, reads the initial values and sends one InitialRead event. After that, monitored-item
 * notifications are queued in a PublishedNotifications buffer and drained by the fast data-change
 * callback, which sends a ValueChanged event only when the string form of some value differs. The
 * session, subscription and connection live in shared fields that Uninitialize and CloseSession
 * tear down in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Evtaria.Modules.OPCConnector
{
    /// <summary>
    /// OPC UA implementation of the connector service. The base class supplies ServerAddress,
    /// EventPublishInterval, MaxSize, Logger and SubService, and it calls Initialize, Refresh,
    /// CheckConnection and Uninitialize.
    /// </summary>
    internal class OpcServiceUaOld : OpcServiceBase
    {
        /// <summary>
        /// Holds one session together with its subscription and the list of monitored items built
        /// by UpdateSubscription. UpdateValue looks items up in that list to record values that
        /// arrive in notifications.
        /// </summary>
        private class UaClientConnection
        {
            public Opc.Ua.Client.Session Session { get; }
            public Common.Logging.CTraceLogger Logger { get; }
            /// <summary>
            /// Settable because the subscription is created after the connection object, in
            /// CreateSubscription.
            /// </summary>
            public Opc.Ua.Client.Subscription Subscription { get; set; }
            public UaClientConnection(Common.Logging.CTraceLogger logger, Opc.Ua.Client.Session session)
            {
                Logger = logger;
                Session = session;
            }

            /// <summary>
            /// Cleared and refilled on every UpdateSubscription. MonitoredItems returns this same
            /// list, so callers that add or clear through the property change the connection's
            /// state directly.
            /// </summary>
            private List<OpcUa.UaClientMonitoredItem> m_listMonitoredItems = new List<OpcUa.UaClientMonitoredItem>();
            public List<OpcUa.UaClientMonitoredItem> MonitoredItems => m_listMonitoredItems;

            /// <summary>
            /// Returns true only when the new value's string form differs from the stored one.
            /// Example: stored 1.5 and incoming 1.5 with a newer timestamp give "1.5" == "1.5", so
            /// the result is false and the old LastValue, with its old timestamps, is kept.
            /// </summary>
            public bool UpdateValue(Opc.Ua.NodeId nodeId, Opc.Ua.DataValue value)
            {
                // A null value or node id counts as "not changed" and leaves every item untouched.
                if (value == null || nodeId == null)
                    return false;
                // Items are matched on Identifier and NamespaceIndex rather than on the whole
                // NodeId. If two items share a node, only the first one found is updated.
                var item = m_listMonitoredItems.FirstOrDefault(m => m.Id.Identifier.Equals(nodeId.Identifier) && m.Id.NamespaceIndex == nodeId.NamespaceIndex);
                if (item == null)
                {
                    Logger.LogDebug("Monitored Item not found: " + nodeId);
                    return false;
                }

                // Any notification that reaches a known item marks it OK, even if the value is
                // unchanged. This clears an earlier timeout or connection error that ReadValue may
                // have recorded.
                item.CallResult = Modules.OPCConnector.OpcUa.ServerCallResults.OK;

                // The comparison goes through GetStringValue, so only the formatted value counts.
                // A change in status code or timestamp alone does not count as a change.
                var strNew = GetStringValue(value);
                var strLast = GetStringValue(item.LastValue);

                if (strNew != strLast)
                {
                    Logger.LogDebugFormat($"Last Value: {ToDebugString(item.Id, item.LastValue)}");
                    Logger.LogDebugFormat($"New Value: {ToDebugString(nodeId, value)}");
                    // LastValue is replaced only on a real change. GenerateEventFromMonitoredItems
                    // later takes its timestamp from these stored values.
                    item.LastValue = value;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Written as "Location\StoreName". GetInstalledClientCertificates splits it at the first
        /// directory separator into a StoreLocation and a store name.
        /// </summary>
        internal const string DEFAULT_CLIENT_CERTIFICATES_STORE = @"LocalMachine\OPC UA Client Certificates";
        /// <summary>
        /// Root of the default certificate folders, combined with BaseDirectory by the
        /// Default...FolderPath properties below.
        /// </summary>
        internal const string DEFAULT_CERTIFICATE_STORES_FOLDER = "CertificateStores";
        internal const string DEFAULT_CLIENT_CERTIFICATES_FOLDER = "Client Certificates";
        internal const string DEFAULT_SERVER_CERTIFICATES_FOLDER = "Trusted Server Certificates";
        /// <summary>
        /// Resolved against BaseDirectory by OpcUaConfigurationFilePath. If the file is missing,
        /// LoadApplicationConfiguration throws FileNotFoundException.
        /// </summary>
        internal const string OPC_UA_CONFIG_FILE = "OpcUaConfig.xml";
        internal const string DEFAULT_CLIENT_CERTIFICATE_CN = "CN = EnterpriseAlert";
        /// <summary>
        /// File name that LoadOrCreateSelfSignedClientCertificate reads from, or writes to, the
        /// "private" subfolder of the client certificate folder.
        /// </summary>
        internal const string DEFAULT_CLIENT_CERTIFICATE_FILENAME_PFX = "OPC@EnterpriseAlert (Self signed).pfx";
        internal const string DEFAULT_CLIENT_CERTIFICATE_FILENAME_CER = "OPC@EnterpriseAlert (Self signed).der";
        #region Private Fields
        /// <summary>
        /// Null before CreateSession and after CloseSession. CheckConnection, CreateSubscription
        /// and UpdateSubscription all test it before use.
        /// </summary>
        private Opc.Ua.Client.Session m_session;
        /// <summary>
        /// Created on the first UpdateSubscription, reused by later refreshes, and deleted and
        /// disposed only in Uninitialize.
        /// </summary>
        private Opc.Ua.Client.Subscription m_subscription;
        /// <summary>
        /// Detached from the subscription at the start of each UpdateSubscription and assigned
        /// again near its end.
        /// </summary>
        private Opc.Ua.Client.FastDataChangeNotificationEventHandler m_dataChangeHandler;
        /// <summary>
        /// Reloaded from the database by SynchronizeConfigParametersWithDbParameters.
        /// UpdateSubscription iterates it, and ReadSubscribedValuesAndCreateEvent indexes it by
        /// position.
        /// </summary>
        private List<Models.Opc.OpcUaSubscriptionParameterInfo> m_listSubscribedNodes;
        /// <summary>
        /// Filled from monitored-item notification callbacks and drained by
        /// subscription_FastDataChanged. Created on the first notification, so it may still be null
        /// when the first fast callback runs.
        /// </summary>
        private PublishedNotifications m_publishedNotifications;
        /// <summary>
        /// Recreated for every new session in CreateSession. Its MonitoredItems list is the source
        /// for event generation.
        /// </summary>
        private UaClientConnection m_connection;
        /// <summary>
        /// Set by AfterConfigurationChange after the stored nodes have been synchronized.
        /// </summary>
        private bool m_bInitializeAfterSave;
        #endregion

        #region Public Properties
        /// <summary>
        /// One entry per node to monitor. While the session is open, synchronization may rewrite an
        /// entry's NameSpace from a numeric index to the namespace URI.
        /// </summary>
        [ConfigurationParam]
        public OpcUa.SubscriptionParameterConfig[] SubscriptionParameter { get; set; }

        [ConfigurationParam]
        public bool UseSecurity { get; set; }

        [ConfigurationParam]
        public string Username { get; set; }

        [ConfigurationParam(Encrypt = true)]
        public string Password { get; set; }

        /// <summary>
        /// Backing value for ClientCertificate. It may be replaced by the getter when the stored
        /// name is not among the installed certificates.
        /// </summary>
        private string m_strClientCertificate = null;
        /// <summary>
        /// The getter falls back to the first installed certificate name whenever the stored name
        /// is empty or no longer installed. For example, stored "A" with installed ["B", "C"]
        /// returns "B" and keeps it. Every read loads the configuration file and scans the stores,
        /// and it may create the self-signed certificate file.
        /// </summary>
        [ConfigurationParam]
        public string ClientCertificate
        {
            get
            {
                var certs = GetInstalledClientCertificateNames();
                // When the lookup fails (null) or finds nothing, the stored value is returned
                // unchanged, which may be null.
                if (certs != null && certs.Length > 0)
                {
                    if (string.IsNullOrEmpty(m_strClientCertificate) || !certs.Contains(m_strClientCertificate))
                        m_strClientCertificate = certs[0];
                }
                return m_strClientCertificate;
            }
            set { m_strClientCertificate = value; }
        }

        [ConfigurationParam]
        public bool AllowUntrustedServerCertificate { get; set; }

        [ConfigurationParam]
        public bool VerifyDomainInServerCertificate { get; set; }

        /// <summary>
        /// Full path of the OPC UA XML configuration, always under the module's base directory.
        /// </summary>
        private static string OpcUaConfigurationFilePath
        {
            get
            {
                return System.IO.Path.Combine(OPCConnectorMainModule.MainModule.BaseDirectory, OPC_UA_CONFIG_FILE);
            }
        }
        #endregion

        #region Constructor
        public OpcServiceUaOld(OPCConnectorSubService subService) : base(subService)
        {

        }
        #endregion

        #region Public Methods
        /// <summary>
        /// The steps run in a fixed order: load the configuration, prepare the certificates, fetch
        /// the endpoint, set up trust, create the session, then build the subscription. Every
        /// exception is caught below and turned into a health status with a string key, so callers
        /// never see a failure from this method.
        /// </summary>
        public override void Initialize()
        {
            Opc.Ua.ApplicationConfiguration appConfig = null;
            try
            {
                Logger.LogInfo("Start initalization of OPC UA Connection...");


                // Throws FileNotFoundException when the configuration file is missing; the
                // matching catch below reports STATUS_ERROR_CONFIGURATION_NOT_FOUND.
                appConfig = LoadApplicationConfiguration();
                // Failures while creating the certificate folders are swallowed, so the connection
                // attempt goes ahead even when a folder cannot be created.
                try
                {
                    // create folders in case they do not exist
                    CreateCertificateFolders(appConfig);
                }
                catch
                {
                    //Ignore
                }

                Opc.Ua.EndpointConfiguration endpointConfiguration = Opc.Ua.EndpointConfiguration.Create();
                // The endpoint description chosen for ServerAddress and UseSecurity also carries
                // the server certificate that is trusted further down.
                var endpointDescription = OpcUa.DiscoveryHelper.GetEndPointDescription(ServerAddress, UseSecurity);

                // In secure mode, the client certificate is chosen by name from the installed
                // certificates. In non-secure mode, a self-signed certificate from the default
                // file is used.
                if (UseSecurity)
                {
                    Logger.LogInfoFormat("Security mode is enabled. Using configured application certificate {0}...", ClientCertificate);
                    // Returns null when no installed certificate's computed name matches
                    // ClientCertificate.
                    var cert = GetClientCertificateByName(appConfig, ClientCertificate);
                    appConfig.SecurityConfiguration.ApplicationCertificate.Certificate = cert;
                    // Adds host-name mismatch suppression to the existing validation options
                    // without clearing the other flags.
                    appConfig.SecurityConfiguration.ApplicationCertificate.ValidationOptions |= Opc.Ua.CertificateValidationOptions.SuppressHostNameInvalid;
                    
                    // Writes a DER copy of the chosen certificate into the "certs" folder only if
                    // none exists yet. GetClientCertificateInstallInstructions points
                    // administrators to that file.
                    ExportClientCertificateToFile(appConfig, cert, true);
                }
                else
                {
                    Logger.LogInfoFormat("Security mode is disabled. Using self signed application certificate {0}...", DEFAULT_CLIENT_CERTIFICATE_FILENAME_PFX);
                    // Reuses the self-signed pfx while it is valid and has a private key;
                    // otherwise it creates and saves a new one.
                    var cert = LoadOrCreateSelfSignedClientCertificate(appConfig);
                    appConfig.SecurityConfiguration.ApplicationCertificate.Certificate = cert;
                    appConfig.SecurityConfiguration.AutoAcceptUntrustedCertificates = true;
                }

                // trust any server certificate
                if (UseSecurity == false || AllowUntrustedServerCertificate)
                {
                    // Runs when security is off or untrusted server certificates are allowed. The
                    // endpoint's own certificate is added to the trusted peers, so it passes
                    // validation without a manual copy.
                    var cert = new X509Certificate2(endpointDescription.ServerCertificate);
                    appConfig.SecurityConfiguration.TrustedPeerCertificates.TrustedCertificates.Add(cert);

                    appConfig.SecurityConfiguration.AutoAcceptUntrustedCertificates = true;
                    // Updating the validator makes the changed trust list and the auto-accept flag
                    // apply to the session created next.
                    appConfig.CertificateValidator.Update(appConfig);

                    Logger.LogInfo("Accepting any Server certificate.");
                }

                Opc.Ua.ConfiguredEndpoint endpoint = new Opc.Ua.ConfiguredEndpoint(null, endpointDescription, endpointConfiguration);

                Logger.LogDebugFormat("Endpoint created. URL: {0}", endpoint.EndpointUrl);

                // CreateSession rethrows any failure into the status mapping below. The health is
                // set to Healthy before the subscription step, so a node error afterwards
                // overwrites it with an error status.
                CreateSession(appConfig, endpoint);
                SubService.SetServiceStatus(ServiceHealths.Healthy);
                Logger.LogInfo("Session Created.");
                // Can throw UaNodeException when configured nodes are unknown to the server or
                // could not be read; that is handled by the matching catch below.
                UpdateSubscription();
                Logger.LogInfo("Subscription created. Initialization successful.");
            }
            catch (Opc.Ua.ServiceResultException ex)
            {
                // Each known status code gets its own log text and status key. Any other service
                // error falls through to STATUS_ERROR_UNABLE_TO_CONNECT.
                var statusCode = ex.StatusCode;
                switch (statusCode)
                {
                    case Opc.Ua.StatusCodes.BadTcpInternalError:
                        Logger.LogErrorFormat("Server not reachable. Please, verify the configured server address '{0}': {1}", ServerAddress, Logger.FormatExceptionLogString(ex));
                        SubService.SetServiceStatus(ServiceHealths.Error, ex, "STATUS_ERROR_SERVER_NOT_REACHABLE");
                        break;
                    case Opc.Ua.StatusCodes.BadInvalidArgument:
                        Logger.LogErrorFormat("Url is invalid. Please, verify the configured server address '{0}': {1}", ServerAddress, Logger.FormatExceptionLogString(ex));
                        SubService.SetServiceStatus(ServiceHealths.Error, ex, "STATUS_ERROR_INVALID_URL");
                        break;
                    case Opc.Ua.StatusCodes.BadCertificateInvalid:
                    case Opc.Ua.StatusCodes.BadCertificateHostNameInvalid:
                        // The instructions are empty when security is off or untrusted server
                        // certificates are allowed, so only the prefix text is logged then.
                        Logger.LogErrorFormat("Error validating server certificate. {0}: {1}", GetServerCertificateInstallInstructions(appConfig), Logger.FormatExceptionLogString(ex));
                        SubService.SetServiceStatus(ServiceHealths.Error, ex, "STATUS_ERROR_SERVER_CERTIFICATE_INVALID");
                        break;
                    case Opc.Ua.StatusCodes.BadCertificateUntrusted:
                        Logger.LogErrorFormat("Server certificate is not trusted. {0}: {1}", GetServerCertificateInstallInstructions(appConfig), Logger.FormatExceptionLogString(ex));
                        SubService.SetServiceStatus(ServiceHealths.Error, ex, "STATUS_ERROR_SERVER_CERTIFICATE_UNTRUSTED");
                        break;
                    case Opc.Ua.StatusCodes.BadConfigurationError:
                        // A missing application certificate is told apart from other configuration
                        // errors only by this exact exception message text.
                        if (ex.Message == "ApplicationCertificate cannot be found.")
                        {
                            Logger.LogErrorFormat("Client certificate not found. Please, verify the configured client certificate '{0}': {1}", ClientCertificate, Logger.FormatExceptionLogString(ex));
                            SubService.SetServiceStatus(ServiceHealths.Error, ex, "STATUS_ERROR_CERTIFICATE_NOT_FOUND");
                        }
                        else
                        {
                            Logger.LogErrorFormat("Configuration invalid. Please, verify the OPC-UA configuration file '{0}': {1}", OpcUaConfigurationFilePath, Logger.FormatExceptionLogString(ex));
                            SubService.SetServiceStatus(ServiceHealths.Error, ex, "STATUS_ERROR_CONFIGURATION_INVALID");
                        }
                        break;
                    case Opc.Ua.StatusCodes.BadUserAccessDenied:
                        Logger.LogErrorFormat("Could not connect to server. Access denied. Please, check username and password: {0}", Logger.FormatExceptionLogString(ex));
                        SubService.SetServiceStatus(ServiceHealths.Error, ex, "STATUS_ERROR_ACCESS_DENIED");
                        break;
                    case Opc.Ua.StatusCodes.BadRequestTimeout:
                        Logger.LogErrorFormat("Timeout occurs while connecting to server: {0}", Logger.FormatExceptionLogString(ex));
                        SubService.SetServiceStatus(ServiceHealths.Error, ex, "STATUS_ERROR_TIMEOUT");
                        break;
                    case Opc.Ua.StatusCodes.BadSecureChannelClosed:
                        // Here the hint shows where the client certificate lies and that it must
                        // be installed on the server side.
                        Logger.LogErrorFormat("Server rejects certificate. {0}: {1}", GetClientCertificateInstallInstructions(appConfig), Logger.FormatExceptionLogString(ex));
                        SubService.SetServiceStatus(ServiceHealths.Error, ex, "STATUS_ERROR_CERTIFICATE_REJECTED");
                        break;
                    case Opc.Ua.StatusCodes.BadSecurityModeRejected:
                        Logger.LogErrorFormat("Server does not support secure mode. Please disable secure mode and exchange the certificates between client and server.: {0}", Logger.FormatExceptionLogString(ex));
                        SubService.SetServiceStatus(ServiceHealths.Error, ex, "STATUS_ERROR_SECUREMODE_NOT_SUPPORTED");
                        break;
                    default:
                        SubService.SetServiceStatus(ServiceHealths.Error, ex, "STATUS_ERROR_UNABLE_TO_CONNECT");
                        Logger.LogErrorFormat("Generic Error while connecting to server: {0}", Logger.FormatExceptionLogString(ex));
                        break;
                }
            }
            catch (OpcUa.UaNodeException ex)
            {
                // Lists the failing nodes as "NodeId (Namespace)" joined by commas, for example
                // "1001 (2), Pump.Speed (3)".
                var sNodes = string.Join(", ", ex.Nodes.Select(n =>
                     $"{n.SubscriptionNode.NodeId} ({n.SubscriptionNode.Namespace})").ToArray());

                Logger.LogErrorFormat("One or more nodes subscriptions reported errors: {0}. Error Type: {1}", sNodes, ex.ErrorType.ToString());
                // BadNodeId gets its own status key. Every other error type is reported as a
                // connectivity problem, and the node list is passed as detail.
                SubService.SetServiceStatus(ServiceHealths.Error, ex.ErrorType == OpcUa.ServerCallResults.BadNodeId ? "STATUS_ERROR_NODE_BAD_ID" : "STATUS_ERROR_NODE_CONNECTIVITY", sNodes);
            }
            catch (System.IO.FileNotFoundException ex)
            {
                Logger.LogErrorFormat("OPC-UA Configuration file not found. Please verify that the configuration file exists '{0}': {1}", OpcUaConfigurationFilePath, Logger.FormatExceptionLogString(ex));
                SubService.SetServiceStatus(ServiceHealths.Error, ex, "STATUS_ERROR_CONFIGURATION_NOT_FOUND");
            }
            catch (UriFormatException ex)
            {
                Logger.LogErrorFormat("Server address is invalid: {0}", Logger.FormatExceptionLogString(ex));
                SubService.SetServiceStatus(ServiceHealths.Error, ex, "STATUS_ERROR_INVALID_URL");
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                Logger.LogErrorFormat("CommunicationError occurs while connecting to server: {0}", Logger.FormatExceptionLogString(ex));
                SubService.SetServiceStatus(ServiceHealths.Error, ex, "STATUS_ERROR_UNABLE_TO_CONNECT");
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                Logger.LogErrorFormat("Socket exception occurs while connecting to server: {0}", Logger.FormatExceptionLogString(ex));
                SubService.SetServiceStatus(ServiceHealths.Error, ex, "STATUS_ERROR_UNABLE_TO_CONNECT");
            }
            catch (TimeoutException ex)
            {
                Logger.LogErrorFormat("A timeout occurs while connecting to server: {0}", Logger.FormatExceptionLogString(ex));
                SubService.SetServiceStatus(ServiceHealths.Error, ex, "STATUS_ERROR_TIMEOUT");
            }
            catch (Exception ex)
            {
                SubService.SetServiceStatus(ServiceHealths.Error, ex, "STATUS_ERROR_UNKNOWN");
                Logger.LogErrorFormat("Unknown exception occurs while connecting to server: {0}", Logger.FormatExceptionLogString(ex));
            }
        }

        /// <summary>
        /// The subscription is deleted on the server while the session is still open, then the
        /// session is closed, and only then is the local subscription object disposed.
        /// PerformServerCall also calls this method after connection errors.
        /// </summary>
        public override void Uninitialize()
        {
            Logger.LogDebug("Removing Subscriptions and close session...");
            SubService.SetServiceStatus(ServiceHealths.Stopping);
            if (m_subscription != null)
            {
                // Delete is attempted only if the server actually created the subscription.
                if (m_subscription.Created)
                    m_subscription.Delete(true);
            }
            CloseSession();
            if (m_subscription != null)
            {
                m_subscription.Dispose();
                // Clearing the field makes the next UpdateSubscription build a new subscription on
                // the new session.
                m_subscription = null;
            }
            SubService.SetServiceStatus(ServiceHealths.Disabled);
            Logger.LogDebug("Service successfully uninitialized.");
        }

        /// <summary>
        /// Rebuilds all monitored items and sends a fresh InitialRead event. It does nothing but
        /// log an error when there is no session.
        /// </summary>
        public override void Refresh()
        {
            UpdateSubscription();
        }

        /// <summary>
        /// Reports false, and logs why, for the first failing check in this order: no session,
        /// session not connected, keep-alive stopped.
        /// </summary>
        public override bool CheckConnection()
        {
            if (m_session == null)
            {
                Logger.LogError("Session is null.");
                return false;
            }
            else if (!m_session.Connected)
            {
                Logger.LogError("Session is not connected.");
                return false;
            }

            else if (m_session.KeepAliveStopped)
            {
                Logger.LogError("Session keep alive is stopped.");
                return false;
            }


            return true;
        }

        /// <summary>
        /// Incoming messages are never processed. Every type except "status" is answered with a
        /// "rejected" status message, and status messages are only logged.
        /// </summary>
        public override void HandleMessage(Evtaria.Xml.CXMLMessage xmlMessage)
        {
            string type = xmlMessage.GetNodeValue("mm_message/mm_header/@type");
            Logger.LogDebug("Handle Message was called, but will be ignored. Message type: " + type);

            if ("status" != type)
            {
                OPCConnectorMainModule.MainModule.SendStatusMessage(xmlMessage, "rejected", -1,
                    string.Format(StringTable.ERROR_UNABLE_TO_HANDLE_MESSAGE, StringTable.ERROR_MESSAGE_HANDLING_NOT_SUPPORTED));
            }
        }

        public override void AddSpecialConfiguration(Evtaria.Xml.CXMLMessage xmlMessage)
        {

        }
        #endregion

        #region Private Static Methods
        /// <summary>
        /// Instance wrapper that adds debug logging around the static loader for the fixed
        /// configuration path.
        /// </summary>
        private Opc.Ua.ApplicationConfiguration LoadApplicationConfiguration()
        {
            Logger.LogDebugFormat("Loading OPC UA configuration from '{0}'...", OpcUaConfigurationFilePath);
            var appConfig = LoadApplicationConfiguration(OpcUaConfigurationFilePath);
            Logger.LogDebug("Application configuration loaded successfully.");
            return appConfig;
        }

        /// <summary>
        /// Throws FileNotFoundException for a missing file. Before loading, it sets the
        /// process-wide current directory to BaseDirectory, so relative paths inside the XML, and
        /// later relative Directory.Exists checks, resolve there.
        /// </summary>
        private static Opc.Ua.ApplicationConfiguration LoadApplicationConfiguration(string strOpcUAConfigFile)
        {
            if (!System.IO.File.Exists(strOpcUAConfigFile))
            {
                throw new System.IO.FileNotFoundException("The configuration file of the OpcUA application was not found.", strOpcUAConfigFile);
            }

            System.IO.Directory.SetCurrentDirectory(OPCConnectorMainModule.MainModule.BaseDirectory);
            var configuration = new Opc.Ua.Configuration.ApplicationInstance();
            return configuration.LoadApplicationConfiguration(strOpcUAConfigFile, true);
        }

        /// <summary>
        /// For example, BaseDirectory "C:\App" gives "C:\App\CertificateStores", "...\Client
        /// Certificates" and "...\Trusted Server Certificates".
        /// </summary>
        private static string DefaultCertificateStoresFolderPath => System.IO.Path.Combine(OPCConnectorMainModule.MainModule.BaseDirectory, DEFAULT_CERTIFICATE_STORES_FOLDER);
        private static string DefaultClientCertificatesFolderPath => System.IO.Path.Combine(DefaultCertificateStoresFolderPath, DEFAULT_CLIENT_CERTIFICATES_FOLDER);
        private static string DefaultServerCertificatesFolderPath => System.IO.Path.Combine(DefaultCertificateStoresFolderPath, DEFAULT_SERVER_CERTIFICATES_FOLDER);

        /// <summary>
        /// Returns the "private" subfolder, for example "...\Client Certificates\private", and
        /// creates it if it is missing. Callers use it for both lookup and setup.
        /// </summary>
        private static string GetCertificateFolderPathPfx(string strCertificatesFolder)
        {
            string strFolder = System.IO.Path.Combine(strCertificatesFolder, "private");
            Common.IO.IOHelper.CreateDirectory(strFolder);
            return strFolder;
        }
        /// <summary>
        /// Returns the "certs" subfolder used for public certificate files, creating it if it is
        /// missing.
        /// </summary>
        private static string GetCertificateFolderPathCer(string strCertificatesFolder)
        {
            string strFolder = System.IO.Path.Combine(strCertificatesFolder, "certs");
            Common.IO.IOHelper.CreateDirectory(strFolder);
            return strFolder;
        }


        /// <summary>
        /// Builds the hint for a rejected client certificate. It is empty without a configuration
        /// or in non-secure mode. For a key store it names the store path; for a folder it names
        /// the matching file in "certs", or the folder itself when no file there matches
        /// ClientCertificate.
        /// </summary>
        private string GetClientCertificateInstallInstructions(Opc.Ua.ApplicationConfiguration appConfig)
        {
            if (appConfig == null) return "";
            if (!UseSecurity) return "";
            GetClientCertificateStorageLocation(appConfig, out string strPath, out bool bIsKeyStore);
            if (bIsKeyStore)
            {
                return $"Please export the client certificate '{ClientCertificate}' from the windows keystore (path='{strPath}') and install it in the trusted certificates folder of your OPC server.";
            }
            else
            {
                // Opens every file in the "certs" folder and returns the first whose computed
                // certificate name matches the configured name.
                string strCerPath = GetCertificateFilePathByName(GetCertificateFolderPathCer(strPath), ClientCertificate);
                if (string.IsNullOrEmpty(strCerPath))
                {
                    strCerPath = strPath;
                }
                return $"Please copy the client certificate from '{strCerPath}' and install it in the trusted certificates folder of your OPC server.";
            }
        }

        /// <summary>
        /// Builds the hint for an untrusted or invalid server certificate. It is empty whenever
        /// server certificates are trusted automatically, as in Initialize.
        /// </summary>
        private string GetServerCertificateInstallInstructions(Opc.Ua.ApplicationConfiguration appConfig)
        {
            if (appConfig == null) return "";
            if (!UseSecurity || AllowUntrustedServerCertificate) return "";
            GetServerCertificateStorageLocation(appConfig, out string strPath, out bool bIsKeyStore);
            if (bIsKeyStore)
            {
                return $"Please import the certificate of your OPC Server into the windows keystore (path='{strPath}').";
            }
            else
                return $"Please copy the certificate of your OPC Server into the windows folder '{GetCertificateFolderPathCer(strPath)}'.";
        }

        /// <summary>
        /// Collects every certificate that has a private key. In key-store mode it reads the
        /// configured Windows store and then the pfx files in the default private folder. In
        /// directory mode it reads the configured folder and then the default Windows store. Later
        /// sources skip any thumbprint already in the list, compared case-insensitively.
        /// </summary>
        private static List<X509Certificate2> GetInstalledClientCertificates(Opc.Ua.ApplicationConfiguration appConfig, string strExtension = ".pfx")
        {
            var clientCertificate = new List<X509Certificate2>();
            GetClientCertificateStorageLocation(appConfig, out string strPath, out bool bIsKeyStore);
            if (bIsKeyStore)
            {
                if (!string.IsNullOrEmpty(strPath))
                {
                    // Splits at most once at the first separator: "LocalMachine\My" gives location
                    // LocalMachine and store "My", while a bare "My" keeps the LocalMachine
                    // default.
                    var parts = strPath.Split(new char[] { System.IO.Path.DirectorySeparatorChar }, 2, StringSplitOptions.RemoveEmptyEntries);
                    StoreLocation storeLocation = StoreLocation.LocalMachine;
                    string strStoreName = parts[0];
                    if (parts.Length > 1)
                    {
                        // A location text that cannot be parsed falls back to LocalMachine instead
                        // of failing.
                        storeLocation = Common.Conversion.EnumHelper.ParseToEnum(parts[0], StoreLocation.LocalMachine);
                        strStoreName = parts[1];
                    }
                    try
                    {
                        foreach (var cert in Common.Security.CertificateManager.GetCertificatesInStore(storeLocation, strStoreName))
                        {
                            if (cert.HasPrivateKey)
                            {
                                if (!clientCertificate.Exists(c => c.Thumbprint.Equals(cert.Thumbprint, StringComparison.CurrentCultureIgnoreCase)))
                                {
                                    clientCertificate.Add(cert);
                                }
                            }
                        }
                    }
                    catch (System.Security.Cryptography.CryptographicException ex)
                    {
                        // A store that does not exist is only logged. Other cryptographic errors
                        // go to HandleException, and in both cases the scan goes on with the
                        // default folder.
                        if (!ex.Message.Contains("The system cannot find the file specified"))
                        {
                            OPCConnectorMainModule.MainModule.HandleException(ex, ExceptionLevel.FileError, 0, null);
                        }
                        else
                        {
                            OPCConnectorMainModule.MainModule.Logger.LogErrorFormat("Could not load application certificates from store {0} configured in '{1}'. Store not found.", strPath, OpcUaConfigurationFilePath);
                        }
                    }
                    catch (Exception ex)
                    {
                        OPCConnectorMainModule.MainModule.HandleException(ex, ExceptionLevel.FileError, 0, null);
                    }
                }
                // In key-store mode, pfx files in the default private folder are also offered; the
                // folder is created if it is missing.
                var strFolderPath = GetCertificateFolderPathPfx(DefaultClientCertificatesFolderPath);
                // The Exportable flag lets these certificates be exported later as DER or pfx.
                foreach (var cert in Common.Security.CertificateManager.GetCertificatesInFolder(strFolderPath, "*" + strExtension, X509KeyStorageFlags.Exportable))
                {
                    if (cert.HasPrivateKey)
                    {
                        if (!clientCertificate.Exists(c => c.Thumbprint.Equals(cert.Thumbprint, StringComparison.CurrentCultureIgnoreCase)))
                        {
                            clientCertificate.Add(cert);
                        }
                    }
                }
            }
            else
            {
                // A relative StorePath is checked against the current directory, which
                // LoadApplicationConfiguration has set to BaseDirectory.
                if (!string.IsNullOrEmpty(appConfig.SecurityConfiguration.ApplicationCertificate.StorePath)
                    && System.IO.Directory.Exists(appConfig.SecurityConfiguration.ApplicationCertificate.StorePath))
                {
                    // The first source goes into an empty list, so no thumbprint check is made
                    // here.
                    foreach (var cert in Common.Security.CertificateManager.GetCertificatesInFolder(appConfig.SecurityConfiguration.ApplicationCertificate.StorePath, "*" + strExtension, X509KeyStorageFlags.Exportable))
                    {
                        if (cert.HasPrivateKey)
                        {
                            clientCertificate.Add(cert);
                        }
                    }
                }

                // In directory mode, the default Windows store is searched as well. Its path
                // splits into LocalMachine and "OPC UA Client Certificates".
                var storeParts = DEFAULT_CLIENT_CERTIFICATES_STORE.Split(new char[] { System.IO.Path.DirectorySeparatorChar }, 2, StringSplitOptions.RemoveEmptyEntries);
                StoreLocation storeLoc = StoreLocation.LocalMachine;
                string strName = storeParts[0];
                if (storeParts.Length > 1)
                {
                    storeLoc = Common.Conversion.EnumHelper.ParseToEnum(storeParts[0], StoreLocation.LocalMachine);
                    strName = storeParts[1];
                }

                try
                {
                    foreach (var cert in Common.Security.CertificateManager.GetCertificatesInStore(storeLoc, strName))
                    {
                        if (cert.HasPrivateKey)
                        {
                            if (!clientCertificate.Exists(c => c.Thumbprint.Equals(cert.Thumbprint, StringComparison.CurrentCultureIgnoreCase)))
                            {
                                clientCertificate.Add(cert);
                            }
                        }
                    }
                }
                catch (System.Security.Cryptography.CryptographicException ex)
                {
                    // A missing default store is skipped without logging. Any other error goes to
                    // HandleException.
                    if (!ex.Message.Contains("The system cannot find the file specified"))
                    {
                        OPCConnectorMainModule.MainModule.HandleException(ex, ExceptionLevel.FileError, 0, null);
                    }
                }
                catch (Exception ex)
                {
                    OPCConnectorMainModule.MainModule.HandleException(ex, ExceptionLevel.FileError, 0, null);
                }
            }

            return clientCertificate;
        }

        /// <summary>
        /// Used by the ClientCertificate getter. It loads the configuration on every call and, when
        /// nothing is installed, loads or creates the self-signed certificate, so a successful
        /// result is never empty. It returns null after reporting any exception.
        /// </summary>
        internal static string[] GetInstalledClientCertificateNames()
        {
            try
            {
                var appConfig = LoadApplicationConfiguration(OpcUaConfigurationFilePath);

                var clientCertificate = GetInstalledClientCertificates(appConfig);
                if (clientCertificate.Count == 0)
                {
                    clientCertificate.Add(LoadOrCreateSelfSignedClientCertificate(appConfig));
                }

                // Names come from GetCertificateName, the same rule GetClientCertificateByName
                // uses to match, so a selected name can be resolved back to its certificate.
                return clientCertificate.Select(cert => GetCertificateName(cert)).ToArray();
            }
            catch (Exception ex)
            {
                OPCConnectorMainModule.MainModule.HandleException(ex, ExceptionLevel.FileError, 0, null);
                return null;
            }
        }


        /// <summary>
        /// Returns the first non-empty value among FriendlyName, Subject, Issuer and the
        /// GetNameInfo variants, with the thumbprint as the final fallback. These names serve as
        /// selection keys, so two certificates with the same name cannot be told apart.
        /// </summary>
        private static string GetCertificateName(X509Certificate2 cert)
        {
            string strName = cert.FriendlyName;
            if (!string.IsNullOrEmpty(strName))
                return strName;

            strName = cert.Subject;
            if (!string.IsNullOrEmpty(strName))
                return strName;

            strName = cert.Issuer;
            if (!string.IsNullOrEmpty(strName))
                return strName;
            cert.GetNameInfo(X509NameType.DnsName, true);
            if (!string.IsNullOrEmpty(strName))
                return strName;

            strName = cert.GetNameInfo(X509NameType.SimpleName, true);
            if (!string.IsNullOrEmpty(strName))
                return strName;

            strName = cert.GetNameInfo(X509NameType.EmailName, true);
            if (!string.IsNullOrEmpty(strName))
                return strName;

            strName = cert.GetNameInfo(X509NameType.UrlName, true);
            if (!string.IsNullOrEmpty(strName))
                return strName;

            strName = cert.GetNameInfo(X509NameType.UpnName, true);
            if (!string.IsNullOrEmpty(strName))
                return strName;

            strName = cert.Thumbprint;
            return strName;
        }

        /// <summary>
        /// Returns the first installed certificate whose computed name equals strName, ignoring
        /// case, or null if none does. strName must not be null, because Equals is called on it.
        /// </summary>
        private X509Certificate2 GetClientCertificateByName(Opc.Ua.ApplicationConfiguration appConfig, string strName, string strExtension = ".pfx")
        {
            var certs = GetInstalledClientCertificates(appConfig, strExtension);
            return certs.FirstOrDefault(cert => strName.Equals(GetCertificateName(cert), StringComparison.CurrentCultureIgnoreCase));


        }


        /// <summary>
        /// The folder must exist, since Directory.GetFiles throws otherwise; callers get it from
        /// the GetCertificateFolderPath helpers, which create it. Each file is opened with an empty
        /// password, files that fail to load are skipped, and null means no match.
        /// </summary>
        private string GetCertificateFilePathByName(string strFolderPath, string strName)
        {
            var files = System.IO.Directory.GetFiles(strFolderPath);
            foreach (var filename in files)
            {
                try
                {

                    var cert = new X509Certificate2(filename, "");
                    if (strName.Equals(GetCertificateName(cert), StringComparison.CurrentCultureIgnoreCase))
                    {
                        return filename;
                    }
                }
                catch
                {

                }
            }
            return null;
        }

        /// <summary>
        /// Returns a usable self-signed client certificate: the default pfx is reused when present,
        /// the file loads and carries a private key, and the current time lies between NotBefore
        /// and NotAfter. Otherwise a new certificate is created and overwrites the file.
        /// </summary>
        private static X509Certificate2 LoadOrCreateSelfSignedClientCertificate(Opc.Ua.ApplicationConfiguration appConfig)
        {
            GetClientCertificateStorageLocation(appConfig, out string strPath, out bool bIsKeyStore);

            // An empty configured path or key-store mode switches to the default location before
            // the private subfolder is derived.
            if (string.IsNullOrEmpty(strPath) || bIsKeyStore)
            {
                // no private folder found, assume default location
                strPath = bIsKeyStore ? DEFAULT_CLIENT_CERTIFICATES_STORE : DefaultClientCertificatesFolderPath;
            }

            X509Certificate2 appCertificate = null;
            string strFilePath = System.IO.Path.Combine(GetCertificateFolderPathPfx(strPath), DEFAULT_CLIENT_CERTIFICATE_FILENAME_PFX);
            // A missing file, a missing private key or an expired or not-yet-valid certificate all
            // leave appCertificate null, which triggers creation below.
            if (System.IO.File.Exists(strFilePath))
            {
                appCertificate = new X509Certificate2(strFilePath, "", X509KeyStorageFlags.Exportable);
                if (!appCertificate.HasPrivateKey)
                {
                    appCertificate = null;
                }
                else if (appCertificate.NotBefore.CompareTo(System.DateTime.Now) > 0 ||
                    appCertificate.NotAfter.CompareTo(System.DateTime.Now) < 0)
                {
                    appCertificate = null;
                }
            }
            if (appCertificate == null)
            {
                // Creates a new self-signed certificate with no domain names and a 2048-bit key.
                appCertificate = Opc.Ua.CertificateFactory.CreateCertificate(
                  "http://www.opcclient.example",
                  "Enterprise Alert",
                  "Enterprise Alert OPC Client",
                  new List<string>(),
                  2048,
                  60);
                // Saved as pfx without a password, matching the empty password used when the file
                // is read back above.
                System.IO.File.WriteAllBytes(strFilePath, appCertificate.Export(X509ContentType.Pfx));
            }
            return appCertificate;
        }

        /// <summary>
        /// In directory mode, writes the public part of cert as a DER file into "certs", named
        /// after the pfx file that matches ClientCertificate. For example, "private\Client A.pfx"
        /// gives "certs\Client A.der". It does nothing in key-store mode or when no pfx matches,
        /// and failures are only logged as warnings.
        /// </summary>
        private void ExportClientCertificateToFile(Opc.Ua.ApplicationConfiguration appConfig, X509Certificate2 cert, bool bCheckIfFileExists)
        {
            try
            {
                GetClientCertificateStorageLocation(appConfig, out string strPath, out bool bIsKeyStore);

                if (string.IsNullOrEmpty(strPath))
                {
                    // no private folder found, assume default location
                    strPath = DefaultClientCertificatesFolderPath;
                }
                if (bIsKeyStore)
                {
                    return;
                }
                var pfxFilepath = GetCertificateFilePathByName(GetCertificateFolderPathPfx(strPath), ClientCertificate);
                if (string.IsNullOrEmpty(pfxFilepath))
                    return;
                var cerFileName = System.IO.Path.GetFileNameWithoutExtension(pfxFilepath) + ".der";
                string strFilePath = System.IO.Path.Combine(GetCertificateFolderPathCer(strPath), cerFileName);
                // With bCheckIfFileExists set, an existing DER file is kept rather than
                // overwritten.
                if (bCheckIfFileExists && System.IO.File.Exists(strFilePath))
                    return;
                System.IO.File.WriteAllBytes(strFilePath, cert.Export(X509ContentType.Cert));
            }
            catch (Exception ex)
            {
                Logger.LogWarnFormat("Could not export client certificate to file: " + Logger.FormatExceptionLogString(ex));
            }
        }

        /// <summary>
        /// A "Directory" store type, compared ignoring case, yields a folder path: a relative
        /// StorePath is rooted at BaseDirectory and created, for example "pki\own" becomes
        /// "&lt;Base&gt;\pki\own", and the default folder is used if creation fails. Any other type
        /// marks a key store and passes StorePath through unchanged, possibly empty.
        /// </summary>
        private static void GetClientCertificateStorageLocation(Opc.Ua.ApplicationConfiguration appConfig, out string strPath, out bool bIsKeyStore)
        {
            strPath = DefaultClientCertificatesFolderPath;
            bIsKeyStore = false;
            if ("Directory".Equals(appConfig.SecurityConfiguration.ApplicationCertificate.StoreType, StringComparison.CurrentCultureIgnoreCase))
            {
                if (!string.IsNullOrEmpty(appConfig.SecurityConfiguration.ApplicationCertificate.StorePath))
                {
                    strPath = appConfig.SecurityConfiguration.ApplicationCertificate.StorePath;
                    if (!System.IO.Path.IsPathRooted(strPath)) strPath = System.IO.Path.Combine(OPCConnectorMainModule.MainModule.BaseDirectory, strPath);
                    try
                    {
                        Common.IO.IOHelper.CreateDirectory(strPath);
                    }
                    catch
                    {
                        strPath = DefaultClientCertificatesFolderPath;
                    }
                }
                // Makes sure the folder exists, even the default one; a failure here is ignored
                // and noticed only when the folder is used.
                if (!System.IO.Directory.Exists(strPath))
                {
                    try
                    {
                        Common.IO.IOHelper.CreateDirectory(strPath);
                    }
                    catch
                    {
                        //Ignore
                    }
                }
            }
            else
            {
                bIsKeyStore = true;
                strPath = appConfig.SecurityConfiguration.ApplicationCertificate.StorePath;
            }
        }
        /// <summary>
        /// Same rule as the client variant, applied to the trusted peer store; the result drives
        /// GetServerCertificateInstallInstructions.
        /// </summary>
        private static void GetServerCertificateStorageLocation(Opc.Ua.ApplicationConfiguration appConfig, out string strPath, out bool bIsKeyStore)
        {
            strPath = DefaultServerCertificatesFolderPath;
            bIsKeyStore = false;
            if ("Directory".Equals(appConfig.SecurityConfiguration.TrustedPeerCertificates.StoreType, StringComparison.CurrentCultureIgnoreCase))
            {
                if (!string.IsNullOrEmpty(appConfig.SecurityConfiguration.TrustedPeerCertificates.StorePath))
                {
                    strPath = appConfig.SecurityConfiguration.TrustedPeerCertificates.StorePath;
                    if (!System.IO.Path.IsPathRooted(strPath)) strPath = System.IO.Path.Combine(OPCConnectorMainModule.MainModule.BaseDirectory, strPath);
                    try
                    {
                        Common.IO.IOHelper.CreateDirectory(strPath);
                    }
                    catch
                    {
                        strPath = DefaultClientCertificatesFolderPath;
                    }
                }
                if (!System.IO.Directory.Exists(strPath))
                {
                    try
                    {
                        Common.IO.IOHelper.CreateDirectory(strPath);
                    }
                    catch
                    {
                        //Ignore
                    }
                }
            }
            else
            {
                bIsKeyStore = true;
                strPath = appConfig.SecurityConfiguration.TrustedPeerCertificates.StorePath;
            }
        }

        /// <summary>
        /// Creates a "certs" subfolder for every directory-type store and the default folders, and
        /// a "private" subfolder only for the application certificate store and the default client
        /// folder. Empty paths are skipped, relative ones are rooted at BaseDirectory, and each
        /// failure is ignored on its own.
        /// </summary>
        private static void CreateCertificateFolders(Opc.Ua.ApplicationConfiguration appConfig)
        {
            var paths = new List<string>();
            var paths2 = new List<string>();
            if ("Directory".Equals(appConfig.SecurityConfiguration.TrustedPeerCertificates.StoreType, StringComparison.CurrentCultureIgnoreCase))
            {
                paths.Add(appConfig.SecurityConfiguration.TrustedPeerCertificates.StorePath);
            }
            if ("Directory".Equals(appConfig.SecurityConfiguration.TrustedIssuerCertificates.StoreType, StringComparison.CurrentCultureIgnoreCase))
            {
                paths.Add(appConfig.SecurityConfiguration.TrustedIssuerCertificates.StorePath);
            }
            if ("Directory".Equals(appConfig.SecurityConfiguration.RejectedCertificateStore.StoreType, StringComparison.CurrentCultureIgnoreCase))
            {
                paths.Add(appConfig.SecurityConfiguration.RejectedCertificateStore.StorePath);
            }
            if ("Directory".Equals(appConfig.SecurityConfiguration.ApplicationCertificate.StoreType, StringComparison.CurrentCultureIgnoreCase))
            {
                paths.Add(appConfig.SecurityConfiguration.ApplicationCertificate.StorePath);
                paths2.Add(appConfig.SecurityConfiguration.ApplicationCertificate.StorePath);
            }
            paths.Add(DefaultClientCertificatesFolderPath);
            paths2.Add(DefaultClientCertificatesFolderPath);
            paths.Add(DefaultServerCertificatesFolderPath);
            foreach (var path in paths)
            {
                if (string.IsNullOrEmpty(path))
                    continue;
                string strFullPath = path;
                if (!System.IO.Path.IsPathRooted(path)) strFullPath = System.IO.Path.Combine(OPCConnectorMainModule.MainModule.BaseDirectory, path);
                try
                {
                    GetCertificateFolderPathCer(strFullPath);
                }
                catch
                {
                    //Ignore
                }
            }
            foreach (var path in paths2)
            {
                if (string.IsNullOrEmpty(path))
                    continue;
                string strFullPath = path;
                if (!System.IO.Path.IsPathRooted(path)) strFullPath = System.IO.Path.Combine(OPCConnectorMainModule.MainModule.BaseDirectory, path);
                try
                {
                    GetCertificateFolderPathPfx(strFullPath);
                }
                catch
                {
                    //Ignore
                }
            }
        }



        #endregion

        #region Private Methods
        /// <summary>
        /// Handlers are removed before Close so that callbacks raised while closing do not reach
        /// this instance. Nulling the field makes later checks treat the connection as gone.
        /// </summary>
        private void CloseSession()
        {
            if (m_session != null)
            {
                // deregister event handlers
                m_session.KeepAlive -= m_session_KeepAlive;
                m_session.Notification -= m_session_Notification;
                m_session.PublishError -= m_session_PublishError;
                m_session.RenewUserIdentity -= m_session_RenewUserIdentity;
                m_session.SessionClosing -= m_session_SessionClosing;
                m_session.SubscriptionsChanged -= m_session_SubscriptionsChanged;

                // close session;
                m_session.Close();
                m_session.Dispose();
                m_session = null;
            }
        }

        /// <summary>
        /// Always closes any existing session first. Credentials are used only when the user name
        /// is not blank and the password is not empty; otherwise the session is anonymous (null
        /// identity). A failure is logged and rethrown into Initialize's status mapping.
        /// </summary>
        private void CreateSession(Opc.Ua.ApplicationConfiguration appConfig, Opc.Ua.ConfiguredEndpoint endPoint)
        {
            Logger.LogDebug("Creating new session");
            CloseSession();
            try
            {
                Opc.Ua.UserIdentity user = null;

                if (!string.IsNullOrWhiteSpace(Username) && !string.IsNullOrEmpty(Password))
                {
                    user = new Opc.Ua.UserIdentity(Username, Password);
                }

                // The server certificate's domain is checked only when security is on and domain
                // verification is configured.
                bool bCheckDomain = UseSecurity && VerifyDomainInServerCertificate;
                // Passing true for bThrowException makes PerformServerCall rethrow, so a failed
                // Create never reaches the code below with a null session.
                PerformServerCall("CreateSession", () =>
                {
                    // The session is named after the sub-service, which lets it be told apart on
                    // the server.
                    m_session = Opc.Ua.Client.Session.Create(appConfig, endPoint, false, bCheckDomain, SubService.Name, 0, user,
                        null);
                }, null, true);

                // The connection wrapper is tied to this session, so monitored items from an older
                // session are dropped along with it.
                m_connection = new UaClientConnection(Logger, m_session);
                // A keep-alive every 30000 ms feeds m_session_KeepAlive, which reports non-running
                // server states.
                m_session.KeepAliveInterval = 30000;

                // register event handlers 
                m_session.KeepAlive += m_session_KeepAlive;
                m_session.Notification += m_session_Notification;
                m_session.PublishError += m_session_PublishError;
                m_session.RenewUserIdentity += m_session_RenewUserIdentity;
                m_session.SessionClosing += m_session_SessionClosing;
                m_session.SubscriptionsChanged += m_session_SubscriptionsChanged;
            }
            catch (Exception sre)
            {
                Logger.LogError("Colud not create Session", sre.Message);
                throw;
            }
        }

        private void m_session_SubscriptionsChanged(object sender, EventArgs e)
        {
        }

        private void m_session_SessionClosing(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Returns the existing identity unchanged whenever the stack asks for renewal.
        /// </summary>
        private Opc.Ua.IUserIdentity m_session_RenewUserIdentity(Opc.Ua.Client.Session session, Opc.Ua.IUserIdentity identity)
        {
            return identity;
        }

        /// <summary>
        /// Events from a session that is no longer current are ignored. Status codes in the list
        /// below are reported to the sub-service as a failed connection, and any other bad status
        /// is only logged as a warning. Good statuses are ignored.
        /// </summary>
        private void m_session_PublishError(Opc.Ua.Client.Session session, Opc.Ua.Client.PublishErrorEventArgs e)
        {
            if (session != m_session)
                return;

            var badStatuses = new uint[] {
                 0x80260000, //BadSessionClosed
                 0x800C0000, //BadShutdown
                 0x80AE0000, //BadConnectionClosed
                 0x80050000, //BadCommunicationError
                 0x80AD0000, //BadDisconnect
                 0x80790000, //BadNoSubscription
                 0x80310000, //BadNoCommunication
                 0x808A0000, //BadNotConnected
                 0x80810000, //BadTcpNotEnoughResources
                 0x80030000, //BadOutOfMemory
                 0x808D0000, //BadOutOfService
                 0x800D0000, //BadServerNotConnected
                 0x80820000, //BadTcpInternalError
                 0x80560000, //BadTooManySessions
                 0x80770000, //BadTooManySubscriptions
                 0x80010000  //BadUnexpectedError
            };

            // The status code is compared exactly against the list. A match reports the failure
            // and returns, so the generic warning below is skipped.
            if (badStatuses.Contains(e.Status.Code))
            {
                Logger.LogError(string.Format("Session Publishing Error: {0}. Restarting connection...", e.Status));
                SubService.ReportFailedConnectionAccess(new ApplicationException(string.Format("Session Publishing Error: {0}.", e.Status)));
                return;
            }

            if (Opc.Ua.StatusCode.IsBad(e.Status.Code))
                Logger.LogWarn(string.Format("Session Publishing Error ignored: {0}", e.Status));
        }

        /// <summary>
        /// Only notifications that belong to the current subscription are looked at.
        /// </summary>
        private void m_session_Notification(Opc.Ua.Client.Session session, Opc.Ua.Client.NotificationEventArgs e)
        {

            if (e.NotificationMessage != null && e.Subscription != null)
            {
                if (e.Subscription == m_subscription)
                {
                    IList<Opc.Ua.MonitoredItemNotification> dataChanges = e.NotificationMessage.GetDataChanges(false);

                    foreach (var dataChange in dataChanges)
                    {
                    }

                }
            }
        }

        /// <summary>
        /// Events from old sessions are ignored. Any server state other than Running is reported to
        /// the sub-service as a failed connection.
        /// </summary>
        private void m_session_KeepAlive(Opc.Ua.Client.Session session, Opc.Ua.Client.KeepAliveEventArgs e)
        {
            if (session != m_session)
                return;

            if (e.CurrentState != Opc.Ua.ServerState.Running)
            {
                Logger.LogError(string.Format("Keep alive state is {0}, status: {1}. Restarting connection...", e.CurrentState, e.Status));
                SubService.ReportFailedConnectionAccess(new ApplicationException(string.Format("Session keep alive state is {0}, status: {1}.", e.CurrentState, e.Status)));
            }
        }

        /// <summary>
        /// Builds the single subscription for the session. MaxSize limits notifications per
        /// publish, and EventPublishInterval sets how often the server publishes. It throws
        /// BadNoSubscription if the server does not create it, and returns without effect when
        /// there is no session.
        /// </summary>
        private void CreateSubscription()
        {
            Logger.LogDebug("Start creating subscription...");

            if (m_session == null)
            {
                Logger.LogError("Cannot create subscription, session is null.");
                return;
            }

            m_subscription = new Opc.Ua.Client.Subscription();
            m_subscription.DisplayName = null;
            m_subscription.PublishingInterval = this.EventPublishInterval;
            m_subscription.KeepAliveCount = 10;
            m_subscription.LifetimeCount = 100;
            m_subscription.MaxNotificationsPerPublish = (uint)MaxSize;
            m_subscription.PublishingEnabled = true;
            m_subscription.TimestampsToReturn = Opc.Ua.TimestampsToReturn.Both;
            m_connection.Subscription = m_subscription;

            // Leftover subscriptions on the session are removed, so this subscription is the only
            // one that publishes.
            if (m_session.SubscriptionCount > 0)
            {
                Logger.LogWarn("Subscription is null, but there are subscriptions in sessions.");
                m_session.RemoveSubscriptions(m_session.Subscriptions);
            }

            m_session.AddSubscription(m_subscription);
            // Create sends the subscription to the server. Created reflects whether the server
            // accepted it.
            m_subscription.Create();
            if (!m_subscription.Created)
            {
                Logger.LogError("Subscription could not been created!");
                throw new Opc.Ua.ServiceResultException(Opc.Ua.StatusCodes.BadNoSubscription);
            }

            // Logs the session's namespace table as "index: uri" lines, which helps map the
            // numeric namespaces in the configuration to URIs.
            StringBuilder sb = new StringBuilder();
            if (m_session != null && m_session.NamespaceUris != null)
            {
                for (int i = 0; i < m_session.NamespaceUris.Count; i++)
                {
                    sb.AppendFormat("{0}: {1}\r\n", i, m_session.NamespaceUris.GetString(Convert.ToUInt32(i)));
                }
            }
            Logger.LogDebugFormat("\r\nSession Namespace Uris:\r\n{0}", sb.ToString());

            Logger.LogDebug("Subscription created successfully.");
        }

        /// <summary>
        /// Rebuilds the monitored items in this order: detach the old handler, make sure a
        /// subscription exists, clear the items, sync nodes with the database, add an item per
        /// node, read the values, check for errors, send the InitialRead event, attach handlers,
        /// and apply the changes on the server. It throws UaNodeException before ApplyChanges when
        /// any node is bad.
        /// </summary>
        private void UpdateSubscription()
        {
            Logger.LogDebug("Start updating subscription...");

            if (m_session == null)
            {
                Logger.LogError("Cannot update subscription, session is null.");
                return;
            }
            // The stored handler is removed first, so it is not attached twice after a refresh.
            if (m_dataChangeHandler != null)
            {
                if (m_subscription != null)
                    m_subscription.FastDataChangeCallback -= m_dataChangeHandler;
                m_dataChangeHandler = null;
            }
            if (m_subscription == null)
            {
                CreateSubscription();
            }

            // Items are removed from the subscription and the local list together. The server-side
            // removal takes effect at ApplyChanges below.
            m_subscription.RemoveItems(m_subscription.MonitoredItems);
            m_connection.MonitoredItems.Clear();
            
            // Refreshes m_listSubscribedNodes from SubscriptionParameter and the database before
            // it is iterated.
            SynchronizeConfigParametersWithDbParameters(false);

            foreach (var subscribedNode in m_listSubscribedNodes)
            {
                // Nodes with GenerateEvents turned off are neither monitored nor sent in events.
                if (subscribedNode.GenerateEvents)
                {
                    OpcUa.UaClientMonitoredItem clientItem;
                    Opc.Ua.NodeId nodeId;
                    Opc.Ua.Client.MonitoredItem item;
                    Opc.Ua.ExpandedNodeId expandedNodeId = null;

                    try
                    {
                        // ParseNodeID throws on malformed ids, for example a non-numeric numeric
                        // id. Such nodes are skipped with a warning instead of failing the whole
                        // update.
                        expandedNodeId = ParseNodeID(subscribedNode.NodeId, subscribedNode.NodeIdType, subscribedNode.Namespace);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogWarnFormat("Could not pares NodeID '{0}'. Error: {1}", subscribedNode.NodeId, Logger.FormatExceptionLogString(ex));
                        continue;
                    }

                    if (expandedNodeId == null)
                    {
                        continue; // problem with parsing nodeid
                    }
                    else
                    {
                        // Converts the namespace URI or index into this session's namespace index,
                        // which UpdateValue later uses for matching.
                        nodeId = Opc.Ua.ExpandedNodeId.ToNodeId(expandedNodeId, m_session.NamespaceUris);

                        item = new Opc.Ua.Client.MonitoredItem();
                        clientItem = new OpcUa.UaClientMonitoredItem()
                        {
                            MonitoredItem = item,
                            SubscriptionNode = subscribedNode,
                            Id = nodeId,
                            ExpandedId = expandedNodeId
                        };
                        // Reads the current value synchronously, so the InitialRead event has
                        // values before the first notification arrives.
                        if (clientItem.MonitoredItem.LastValue == null)
                            ReadValue(clientItem);
                        m_connection.MonitoredItems.Add(clientItem);

                        item.StartNodeId = Opc.Ua.ExpandedNodeId.ToNodeId(expandedNodeId, m_session.NamespaceUris);

                        Logger.LogDebugFormat("-- Subscribing to node: {0}", GetNodeIdString(item.StartNodeId));
                        item.AttributeId = Opc.Ua.Attributes.Value;
                        // MaxSize also serves as the sampling interval here, besides limiting
                        // notifications per publish in CreateSubscription.
                        item.SamplingInterval = MaxSize;
                        // Queue size 1 with DiscardOldest keeps only the newest sample between two
                        // publishes.
                        item.QueueSize = 1;
                        item.DiscardOldest = true;

                        var filter = new Opc.Ua.DataChangeFilter();
                        // StatusValue triggers notifications on a value or status change, but not
                        // on a timestamp-only change.
                        filter.Trigger = Opc.Ua.DataChangeTrigger.StatusValue;

                        // For types without deadband support, the deadband is cleared in the
                        // stored node info, so no Absolute filter is sent for them.
                        if (clientItem.DeadbandSupported() == false)
                        {
                            subscribedNode.Deadband = null;
                            subscribedNode.DeadbandType = 0;
                        }

                        if (subscribedNode.Deadband == null)
                        {
                            filter.DeadbandType = (uint)Opc.Ua.DeadbandType.None;
                        }
                        else
                        {
                            // An absolute deadband of 0.5 starting from 10.0 suppresses a change
                            // to 10.4 and reports a change to 10.6.
                            filter.DeadbandType = (uint)Opc.Ua.DeadbandType.Absolute;
                            filter.DeadbandValue = (double)subscribedNode.Deadband;
                        }



                        item.Filter = filter;
                        // The notification handler only queues changes. Processing happens in the
                        // fast data-change callback after each publish.
                        item.Notification += MonitoredItem_NotificationHandler;

                        m_subscription.AddItem(item);
                        Logger.LogDebugFormat("Add node '{0}' to subscription.", subscribedNode.NodeId);
                    }
                }
            }

            // Retries the read for items whose earlier read returned no value.
            ReadUnreadMonitoredItems();

            // Nodes the server does not know abort the update before any event is sent. Other
            // failed reads then raise ConnectionError.
            var badItems = m_connection.MonitoredItems.Where(m => m.CallResult == OpcUa.ServerCallResults.BadNodeId).ToList();
            if (badItems.Count > 0)
                throw new OpcUa.UaNodeException(badItems, OpcUa.ServerCallResults.BadNodeId);

            var errorItems = m_connection.MonitoredItems.Where(m => m.IsLastServerCallOK == false).ToList();
            if (errorItems.Count > 0)
                throw new OpcUa.UaNodeException(errorItems, OpcUa.ServerCallResults.ConnectionError);

            // Sends one event that carries every monitored node's current value.
            GenerateEventFromMonitoredItems(ReadValueType.InitialRead);

            m_dataChangeHandler = new Opc.Ua.Client.FastDataChangeNotificationEventHandler(subscription_DataChanged);
            // The fast callback drains the notification buffer filled by
            // MonitoredItem_NotificationHandler.
            m_subscription.FastDataChangeCallback += new Opc.Ua.Client.FastDataChangeNotificationEventHandler(subscription_FastDataChanged);
            m_subscription.PublishStatusChanged += m_subscription_PublishStatusChanged;
            m_subscription.StateChanged += new Opc.Ua.Client.SubscriptionStateChangedEventHandler(m_subscription_StateChanged);

            SubService.MainModule.SendInfoMessage(SubService, "information", StringTable.STATUS_EVENT_PARM_VALUES_UPDATED, 0);

            // Sends the queued item removals and additions to the server. Each item's Created flag
            // is valid only after this call.
            m_subscription.ApplyChanges();


            foreach (var monitored in m_connection.MonitoredItems)
            {
                if (monitored.MonitoredItem.Created)
                    Logger.LogDebug(string.Format("Node subscribed: {0}, Type: {1}, Deadband: {2} (type: {3})", monitored, monitored.GetDataType(), monitored.SubscriptionNode.Deadband, monitored.SubscriptionNode.DeadbandType));
                else
                    Logger.LogError(string.Format("Error subscribing node: {0}, Type: {1}, Deadband: {2} (type: {3}), Error: {4}, Code: {5}", monitored, monitored.GetDataType(), monitored.SubscriptionNode.Deadband, monitored.SubscriptionNode.DeadbandType, monitored.MonitoredItem.Status?.Error, monitored.MonitoredItem.Status?.Error?.StatusCode));
            }

            Logger.LogDebug("Subscription successfully updated.");
        }

        /// <summary>
        /// Chooses the display name in this order: during an update, the configured
        /// NodeDisplayName; then the name stored in the database; otherwise "NodeID (Namespace)",
        /// for example "Pump.Speed (2)".
        /// </summary>
        private string GetSubscribedNodeDisplayName(OpcUa.SubscriptionParameterConfig configParam, Models.Opc.OpcUaSubscriptionParameterInfo subscribedNode, bool bIsUpdating)
        {
            if (bIsUpdating && !string.IsNullOrWhiteSpace(configParam.NodeDisplayName))
                return configParam.NodeDisplayName;
            if (subscribedNode != null && !string.IsNullOrWhiteSpace(subscribedNode.DisplayName))
                return subscribedNode.DisplayName;

            string displayName = configParam.NodeID;
            if (!string.IsNullOrEmpty(configParam.NameSpace))
                displayName = string.Format("{0} ({1})", displayName, configParam.NameSpace);
            return displayName;
        }

        /// <summary>
        /// Loads the stored nodes, matches each configured entry to one by namespace and NodeID,
        /// then writes the merged list back and reloads it. It does nothing when
        /// SubscriptionParameter is null.
        /// </summary>
        private void SynchronizeConfigParametersWithDbParameters(bool bIsUpdating)
        {
            if (SubscriptionParameter == null)
                return;

            m_listSubscribedNodes = Evtaria.DataAccess.EA.OPC.OpcSubscriptionDataManager.GetSubscribedNodesForService(SubService.UniqueID);

            if (m_session != null)
            {
                // update namespace index
                foreach (var configParam in SubscriptionParameter)
                {
                    // Only a plain digit string such as "2" is taken as an index. It is replaced
                    // by the URI at that index in the session table and the old text is kept in
                    // OldNameSpace; an index the table cannot resolve leaves the entry unchanged.
                    if (uint.TryParse(configParam.NameSpace, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out var nNameSpaceIndex))
                    {
                        string strNamespaceName = null;
                        try
                        {
                            strNamespaceName = m_session.NamespaceUris.GetString(nNameSpaceIndex);
                        }
                        catch { }
                        if (!string.IsNullOrEmpty(strNamespaceName))
                        {
                            // Keeping the old index text lets database rows stored under the
                            // numeric namespace still match below.
                            configParam.OldNameSpace = configParam.NameSpace;
                            configParam.NameSpace = strNamespaceName;
                        }
                    }
                }
            }

            // update accordingly
            var listSubscribedNodes = new List<Models.Opc.OpcUaSubscriptionParameterInfo>();
            foreach (var configParam in SubscriptionParameter)
            {
                // Key in the form "namespace;type=nodeid". For example, namespace "2", type 1 and
                // NodeID "Pump.Speed" give "2;1=Pump.Speed". New nodes store it as their
                // EventParameterName.
                var uniqueID = configParam.NameSpace + ';' + ((int)configParam.NodeIDType).ToString() + '=' + configParam.NodeID;

                Models.Opc.OpcUaSubscriptionParameterInfo subscribedNode = null;
                if (m_listSubscribedNodes != null)
                {
                    // Matches on the new or the old namespace text, so a node stored as "2" is
                    // found after the namespace was rewritten to a URI.
                    subscribedNode = m_listSubscribedNodes.FirstOrDefault(n =>
                       (n.Namespace == configParam.NameSpace || n.Namespace == configParam.OldNameSpace) && n.NodeId == configParam.NodeID);
                }

                if (subscribedNode != null)
                {
                    // update item
                    subscribedNode.DisplayName = GetSubscribedNodeDisplayName(configParam, subscribedNode, bIsUpdating);
                    configParam.NodeDisplayName = subscribedNode.DisplayName;
                    // The deadband is always taken from the configuration, overriding the stored
                    // value.
                    subscribedNode.Deadband = configParam.DeadBand;
                    listSubscribedNodes.Add(subscribedNode);

                    // When the namespace was rewritten and the node already has an event parameter
                    // (ID not 0), that parameter's namespace and key are updated in the database.
                    if (!string.IsNullOrEmpty(configParam.OldNameSpace) && subscribedNode.EventParameterID != 0)
                    {
                        // update namespace for existing event parameter
                        Evtaria.DataAccess.EA.OPC.OpcSubscriptionDataManager.UpdateNodeNamespace(SubService.UniqueID, subscribedNode.EventParameterID, configParam.NameSpace, uniqueID);
                    }
                }

                if (subscribedNode == null)
                {
                    // new item
                    subscribedNode = new Models.Opc.OpcUaSubscriptionParameterInfo()
                    {
                        Namespace = configParam.NameSpace,
                        Deadband = configParam.DeadBand,
                        DeadbandType = (int)Opc.Ua.DeadbandType.Absolute,
                        NodeIdType = (int)configParam.NodeIDType,
                        NodeId = configParam.NodeID,
                        GenerateEvents = true,
                        UniqueConnectionID = SubService.UniqueID,
                        DisplayName = GetSubscribedNodeDisplayName(configParam, subscribedNode, bIsUpdating),
                        EventParameterID = 0,
                        EventParameterName = uniqueID
                    };
                    listSubscribedNodes.Add(subscribedNode);
                }

            }

            // Configured entries that match nothing are added here. The list is reloaded
            // afterwards so the in-memory nodes reflect what was stored.
            Evtaria.DataAccess.EA.OPC.OpcSubscriptionDataManager.SyncSubscribedNodes(SubService.UniqueID, listSubscribedNodes);
            m_listSubscribedNodes = Evtaria.DataAccess.EA.OPC.OpcSubscriptionDataManager.GetSubscribedNodesForService(SubService.UniqueID);
        }



        /// <summary>
        /// Reads every item that still lacks a value. Items already marked BadNodeId are skipped
        /// inside ReadValue.
        /// </summary>
        private void ReadUnreadMonitoredItems()
        {
            foreach (var item in m_connection.MonitoredItems)
            {
                if (item.LastValue == null)
                    ReadValue(item);
            }
        }

        /// <summary>
        /// reads the value from the server and stores it in the associated monitored item
        /// </summary>
        /// <param name="item"></param>
        private void ReadValue(OpcUa.UaClientMonitoredItem item)
        {
            // The condition reduces to "CallResult is not BadNodeId", so known-bad nodes are never
            // read again. The result and the value are stored even when the value is null.
            if (item.CallResult == OpcUa.ServerCallResults.None ||
                item.CallResult != OpcUa.ServerCallResults.BadNodeId)
            {
                Opc.Ua.DataValue value = null;
                var callResult = OpcUa.ServerCallResults.None;

                callResult = PerformServerCall("ReadValue", () =>
                {
                    value = m_session.ReadValue(item.Id);
                }, item.Id ?? item.SubscriptionNode?.NodeId, false);

                item.CallResult = callResult;
                item.LastValue = value;

                // A successful call that returns no value is downgraded to BadNodeId, which makes
                // UpdateSubscription abort with a node error.
                if (value == null)
                {
                    Logger.LogWarn(string.Format("No Value for {0} retrieved, CallResult: {1}.", item.SubscriptionNode?.NodeId, callResult));

                    if (callResult == OpcUa.ServerCallResults.OK)
                    {
                        Logger.LogWarn(string.Format("No Value retrieved, but positive call result. Changing CallResult to {0}.", OpcUa.ServerCallResults.BadNodeId));
                        item.CallResult = OpcUa.ServerCallResults.BadNodeId;
                    }
                }
                else
                {
                    Logger.LogDebug(string.Format("Value read: {0}, CallResult: {1}", ToDebugString(item.SubscriptionNode?.NodeId, value), callResult));

                    // A value whose type is missing or Null is treated like no value and is
                    // downgraded in the same way.
                    if (value.WrappedValue.TypeInfo == null || value.WrappedValue.TypeInfo.BuiltInType == Opc.Ua.BuiltInType.Null)
                    {
                        Logger.LogWarn(string.Format("No valid Value type for {0} retrieved, CallResult: {1}.", item.SubscriptionNode?.NodeId, callResult));

                        if (callResult == OpcUa.ServerCallResults.OK)
                        {
                            Logger.LogWarn(string.Format("No valid Value type retrieved, but positive call result. Changing CallResult to {0}.", OpcUa.ServerCallResults.BadNodeId));
                            item.CallResult = OpcUa.ServerCallResults.BadNodeId;
                        }
                    }

                }

            }
        }

        /// <summary>
        /// Ignores the notification argument and works on the buffered per-item changes. It copies
        /// and clears the buffer, applies each change through UpdateValue, and sends one
        /// ValueChanged event with all current values only when at least one value changed.
        /// </summary>
        private void subscription_FastDataChanged(Opc.Ua.Client.Subscription subscription, Opc.Ua.DataChangeNotification dataChangeNotification, IList<string> target)
        {
            Logger.LogDebug("Data change notification received.");
            if (m_publishedNotifications == null || m_publishedNotifications.Count() == 0)
            {
                Logger.LogDebug("No data changes available.");
                return;
            }

            // A snapshot is copied before clearing, so processing does not run over the live list.
            List<MonitoredItemDataChange> listItems = new List<MonitoredItemDataChange>(m_publishedNotifications.DataChanges);
            m_publishedNotifications.Clear();

            // update monitored items in configuration class
            bool bHasValueChanged = false;
            foreach (var item in listItems)
            {
                bool bChanged = m_connection.UpdateValue(item.MonitoredItem.StartNodeId, item.Notification.Value);
                // Once a change is found the flag stays set, but UpdateValue is still called for
                // every item so all stored values get updated.
                bHasValueChanged = bHasValueChanged || bChanged;
                if (bChanged)
                    Logger.LogDebugFormat("Changed: " + ToDebugString(item.MonitoredItem.StartNodeId, item.Notification.Value));
                else
                    Logger.LogDebugFormat("Not changed: " + ToDebugString(item.MonitoredItem.StartNodeId, item.Notification.Value));
            }

            if (!bHasValueChanged)
            {
                Logger.LogDebug("No event generated because no values have changed.");
                return;
            }

            GenerateEventFromMonitoredItems(ReadValueType.ValueChanged);
        }

        /// <summary>
        /// Sends no event when there are no items or every item is BadNodeId. Otherwise it builds a
        /// ConnectorEvent with the read type and one parameter per monitored item and passes it to
        /// the main module.
        /// </summary>
        private void GenerateEventFromMonitoredItems(ReadValueType readValueType)
        {
            if (!(m_connection != null && m_connection.MonitoredItems != null && m_connection.MonitoredItems.Count > 0) || m_connection.MonitoredItems.Count(m => m.CallResult != OpcUa.ServerCallResults.BadNodeId) == 0)
            {
                Logger.LogInfo("There are no monitored nodes to generate an event for.");
                return;
            }

            // Uses the ServerTimestamp of the item with the latest SourceTimestamp. For example, A
            // (source 10:00, server 10:01) and B (source 10:05, server 10:06) give 10:06. Without
            // any value, the current UTC time is used.
            var item = m_connection.MonitoredItems.Where(m => m.LastValue != null).OrderByDescending(m => m.LastValue.SourceTimestamp).FirstOrDefault();
            var timestamp = DateTime.UtcNow;

            if (item == null)
                Logger.LogWarn("A timestamp could not be retrieved for generating an event");
            else
                timestamp = item.LastValue.ServerTimestamp;

            var xmlMessage = Evtaria.Xml.CXMLMessage.CreateEventMessage();
            xmlMessage.SetTimestamp(timestamp);
            xmlMessage.PutNode("mm_message/mm_header/@service_from", SubService.MainModule.GetServiceFrom(SubService));
            // The header timestamp has only second precision.
            xmlMessage.PutNode("mm_message/mm_header/@timestamp", timestamp.ToString("yyyy-MM-dd HH:mm:ss"));

            xmlMessage.PutNode("mm_message/mm_event/@type", "ConnectorEvent");
            xmlMessage.PutNode("mm_message/mm_event/@name", "NewConnectorEvent");

            xmlMessage.PutEventParameter("ReadType", readValueType.ToString());

            var listParameters = new Evtaria.Xml.XmlEventParameterCollection();
            foreach (var monitoredItem in m_connection.MonitoredItems)
            {
                // Parameter names come from the stored node info, so they are stable across
                // sessions.
                var strParamName = OpcUa.UaExtensions.GetEventParameterName(monitoredItem.SubscriptionNode, true);
                // DateTime values are sent as typed DateTime parameters. Everything else is sent
                // as text, and empty text is left out.
                if (monitoredItem.LastValue != null && monitoredItem.LastValue.Value != null && monitoredItem.LastValue.Value.GetType() == typeof(DateTime))
                    listParameters.SetParamIfHasValue(strParamName, (DateTime?)monitoredItem.LastValue.Value, Evtaria.Xml.XmlEventParameterTypes.DateTime);
                else
                    listParameters.SetParamIfNotEmpty(strParamName, GetStringValue(monitoredItem.LastValue), Evtaria.Xml.XmlEventParameterTypes.String);
            }
            xmlMessage.PutEventParameters(listParameters, true);

            xmlMessage.PutNode("mm_message/mm_header/@service_from_guid", SubService.ServiceID.ToString());
            SubService.MainModule.SendMessage(xmlMessage, timestamp, SubService, "SendMessage", true);
        }

        /// <summary>
        /// Runs the action and returns OK on success. BadNodeIdUnknown returns BadNodeId and is
        /// never rethrown. Connection codes give ConnectionError, timeout codes give Timeout, and
        /// anything else gives UnknownError. Every failure is logged, and with bThrowException the
        /// original exception is rethrown.
        /// </summary>
        private OpcUa.ServerCallResults PerformServerCall(string strOperation, Action action, Opc.Ua.NodeId nodeId = null, bool bThrowException = false)
        {
            try
            {
                Logger.LogDebugFormat($"Performing {strOperation}");
                action.Invoke();
                return OpcUa.ServerCallResults.OK;
            }
            catch (Exception ex)
            {
                string strError;
                OpcUa.ServerCallResults result = OpcUa.ServerCallResults.UnknownError;
                bool bError = false;

                if (ex is Opc.Ua.ServiceResultException)
                {
                    var sex = ex as Opc.Ua.ServiceResultException;
                    if (sex.StatusCode == Opc.Ua.StatusCodes.BadNodeIdUnknown)
                    {
                        Logger.LogErrorFormat($"Server does not recognize node '{nodeId}'");
                        return OpcUa.ServerCallResults.BadNodeId;
                    }

                    StringBuilder sb = new StringBuilder();
                    switch (sex.StatusCode)
                    {
                        case Opc.Ua.StatusCodes.BadSessionIdInvalid:
                        case Opc.Ua.StatusCodes.BadTcpInternalError:
                        case Opc.Ua.StatusCodes.BadConnectionClosed:
                            bError = true;
                            result = OpcUa.ServerCallResults.ConnectionError;
                            sb.AppendLine("Connection error. Connector will be reinitialized. Details:");
                            break;
                        // These status codes count as timeouts and do not trigger a teardown.
                        case Opc.Ua.StatusCodes.BadTimeout:
                        case Opc.Ua.StatusCodes.BadRequestTimeout:
                        case 0x00AA0000:
                            result = OpcUa.ServerCallResults.Timeout;
                            break;
                        default:
                            sb.AppendLine("General error:");
                            break;
                    }

                    sb.AppendFormat("\tStatusCode: {0} ({1})\r\n", sex.StatusCode, Opc.Ua.StatusCodes.GetBrowseName(sex.StatusCode));
                    if (!string.IsNullOrEmpty(sex.AdditionalInfo))
                        sb.AppendFormat("\tAdditionalInfo: {0}\r\n", sex.AdditionalInfo);

                    strError = sb.ToString();
                }
                else
                {
                    strError = "General non-service error.";
                }
                var sbLog = new StringBuilder();
                sbLog.AppendFormat($"Error performing {strOperation}. ");
                sbLog.AppendFormat("{0}\r\n", strError);
                sbLog.AppendLine(Logger.FormatExceptionLogString(ex));
                Logger.LogError(sbLog.ToString());

                // Rethrowing here skips the Uninitialize below, leaving teardown to the caller.
                if (bThrowException)
                    throw;

                // After a connection error the session and subscription are torn down here, and
                // the caller only receives ConnectionError.
                if (bError)
                    Uninitialize();
                return result;
            }
        }

        /// <summary>
        /// Formats values for change detection and for event text. Null gives an empty string;
        /// float, double and decimal are formatted with the invariant culture, for example 3.5
        /// becomes "3.5"; all other types use the wrapped value's ToString.
        /// </summary>
        private static string GetStringValue(Opc.Ua.DataValue dataValue)
        {
            if (dataValue == null || dataValue.Value == null)
                return "";

            // make sure decimal separator is "." in german/austrian country setting 
            if (dataValue.Value is float)
            {
                return ((float)dataValue.Value).ToString(CultureInfo.InvariantCulture);
            }
            else if (dataValue.Value is double)
            {
                return ((double)dataValue.Value).ToString(CultureInfo.InvariantCulture);
            }
            else if (dataValue.Value is decimal)
            {
                return ((decimal)dataValue.Value).ToString(CultureInfo.InvariantCulture);
            }
            else
                return dataValue.WrappedValue.ToString();

        }

        /// <summary>
        /// Log helper that prints the node and either the null value or its wrapped value, type,
        /// status and both timestamps.
        /// </summary>
        internal static string ToDebugString(Opc.Ua.NodeId nodeId, Opc.Ua.DataValue dataValue)
        {
            if (dataValue == null)
                return String.Format("NodeId: {0}, Value: {1}", nodeId, dataValue);
            else
                return String.Format("NodeId: {0}, Value: {1}, Wrapped: {2}, Type: {3}, StatusCode: {4}, Server Time: {5}, Source Time: {6}",
                    nodeId, dataValue.Value, dataValue.WrappedValue, dataValue.WrappedValue.TypeInfo, dataValue.StatusCode, dataValue.ServerTimestamp, dataValue.SourceTimestamp);
        }

        /// <summary>
        /// Only buffers the change for the fast callback; no values or events are handled here. The
        /// buffer is created lazily on the first notification.
        /// </summary>
        private void MonitoredItem_NotificationHandler(Opc.Ua.Client.MonitoredItem monitoredItem, Opc.Ua.Client.MonitoredItemNotificationEventArgs args)
        {
            if (m_publishedNotifications == null)
                m_publishedNotifications = new PublishedNotifications();

            var notification = args.NotificationValue as Opc.Ua.MonitoredItemNotification;

            var dataChange = new MonitoredItemDataChange()
            {
                MonitoredItem = monitoredItem,
                Args = args,
                Notification = notification
            };
            m_publishedNotifications.AddDataChange(dataChange);
        }

        private void m_subscription_StateChanged(Opc.Ua.Client.Subscription subscription, Opc.Ua.Client.SubscriptionStateChangedEventArgs e)
        {
        }

        void m_subscription_PublishStatusChanged(object sender, EventArgs e)
        {
            string strMessage = string.Format("PublishingStopped: {0}, PublishingEnabled: {1}.",
                m_subscription.PublishingStopped, m_subscription.PublishingEnabled);
            if (m_subscription.PublishingStopped || !m_subscription.PublishingEnabled)
            {
            }
        }

        /// <summary>
        /// Passes the per-item notifications on to ReadSubscribedValuesAndCreateEvent.
        /// </summary>
        private void subscription_DataChanged(Opc.Ua.Client.Subscription subscription, Opc.Ua.DataChangeNotification dataChangeNotification, IList<string> target)
        {
            ReadSubscribedValuesAndCreateEvent(dataChangeNotification.MonitoredItems);
        }

        /// <summary>
        /// A namespace made of digits only becomes a namespace index; any other text is kept as a
        /// namespace URI. Type 0 is numeric, 1 string, 2 Guid and 3 a hex byte string; any other
        /// type gives null, and malformed ids throw.
        /// </summary>
        private Opc.Ua.ExpandedNodeId ParseNodeID(string strNodeId, int nIdType, string strNamespace)
        {
            ushort nNamespaceIdx;
            if (ushort.TryParse(strNamespace, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out nNamespaceIdx))
            {
                switch (nIdType)
                {
                    case 0: return new Opc.Ua.ExpandedNodeId(UInt32.Parse(strNodeId), nNamespaceIdx);
                    case 1: return new Opc.Ua.ExpandedNodeId(strNodeId, nNamespaceIdx);
                    case 2: return new Opc.Ua.ExpandedNodeId(new Opc.Ua.NodeId(Guid.Parse(strNodeId), nNamespaceIdx));
                    case 3:
                        {
                            // Skips the first two characters and reads the rest as hex pairs. For
                            // example, "0x0A1B" has length 6, so 6/2-1 gives 2 bytes, taken from
                            // "0A" and "1B".
                            var arrBytes = new Byte[strNodeId.Length / 2 - 1];
                            for (int i = 0; i < arrBytes.Length; i++)
                            {
                                arrBytes[i] = (byte)Convert.ToInt32(strNodeId.Substring(i * 2 + 2, 2), 16);
                            }
                            return new Opc.Ua.ExpandedNodeId(arrBytes, nNamespaceIdx);
                        }
                    default: break;
                }
            }
            else
            {
                switch (nIdType)
                {
                    case 0: return new Opc.Ua.ExpandedNodeId(UInt32.Parse(strNodeId), strNamespace);
                    case 1: return new Opc.Ua.ExpandedNodeId(strNodeId, strNamespace);
                    case 2: return new Opc.Ua.ExpandedNodeId(new Opc.Ua.NodeId(Guid.Parse(strNodeId)), strNamespace);
                    case 3:
                        {
                            var arrBytes = new Byte[strNodeId.Length / 2 - 1];
                            for (int i = 0; i < arrBytes.Length; i++)
                            {
                                arrBytes[i] = (byte)Convert.ToInt32(strNodeId.Substring(i * 2 + 2, 2), 16);
                            }
                            return new Opc.Ua.ExpandedNodeId(arrBytes, strNamespace);
                        }
                    default: break;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds one ValueChanged event straight from a notification batch while holding a lock on
        /// SubService. Exceptions are only logged, so a bad batch never escapes the callback.
        /// </summary>
        private void ReadSubscribedValuesAndCreateEvent(Opc.Ua.MonitoredItemNotificationCollection monitoredItems)
        {
            if (monitoredItems == null || monitoredItems.Count == 0)
                return;

            try
            {

                lock (SubService)
                {
                    Logger.LogDebug("** Datachange Notification received");

                    var xmlMessage = Evtaria.Xml.CXMLMessage.CreateEventMessage();
                    DateTime? timestamp = null;

                    xmlMessage.PutNode("mm_message/mm_header/@service_from", SubService.MainModule.GetServiceFrom(SubService));
                    xmlMessage.PutNode("mm_message/mm_header/@timestamp", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"));

                    xmlMessage.PutNode("mm_message/mm_event/@type", "ConnectorEvent");
                    xmlMessage.PutNode("mm_message/mm_event/@name", "NewConnectorEvent");

                    xmlMessage.PutEventParameter("ReadType", ReadValueType.ValueChanged.ToString());

                    var listParameters = new Evtaria.Xml.XmlEventParameterCollection();
                    for (int i = 0; i < monitoredItems.Count; i++)
                    {
                        var msgItem = monitoredItems[i];
                        // Pairs the i-th notification with the i-th stored node by position, so
                        // both must be in the same order and the node list must have at least as
                        // many entries.
                        var ourItem = m_listSubscribedNodes[i];

                        Opc.Ua.ExpandedNodeId id = null;

                        try
                        {
                            id = ParseNodeID(ourItem.NodeId, ourItem.NodeIdType, ourItem.Namespace.Trim());
                        }
                        catch (Exception ex)
                        {
                            Logger.LogDebugFormat("Could not pares NodeID '{0}'. Error: {1}", ourItem.NodeId, Logger.FormatExceptionLogString(ex));
                            continue;
                        }
                        if (id == null)
                        {
                            continue;
                        }

                        var nodeId = Opc.Ua.ExpandedNodeId.ToNodeId(id, m_session.NamespaceUris);

                        Logger.LogDebugFormat("Change: {2} for '{0}'. NodeInfo: {1}.", ourItem.NodeId, GetNodeIdString(nodeId), GetStringValue(msgItem.Value));
                        // Parameter name in the form "namespace;type=nodeid", XML-escaped, so for
                        // example "2;1=A<B" becomes "2;1=A&lt;B".
                        string strParameterName = System.Security.SecurityElement.Escape(ourItem.Namespace.Trim() + ';' + ourItem.NodeIdType + '=' + ourItem.NodeId);
                        if (msgItem.Value != null && msgItem.Value.Value != null && msgItem.Value.Value.GetType() == typeof(DateTime))
                            listParameters.SetParamIfHasValue(strParameterName, (DateTime?)msgItem.Value.Value, Evtaria.Xml.XmlEventParameterTypes.DateTime);
                        else
                            listParameters.SetParamIfNotEmpty(strParameterName, GetStringValue(msgItem.Value), Evtaria.Xml.XmlEventParameterTypes.String);
                    }
                    xmlMessage.PutEventParameters(listParameters, true);

                    xmlMessage.PutNode("mm_message/mm_header/@service_from_guid", SubService.ServiceID.ToString());

                    if (timestamp == null)
                    {
                        SubService.MainModule.SendMessage(xmlMessage);
                    }
                    else
                    {
                        xmlMessage.SetTimestamp((DateTime)timestamp);
                        SubService.MainModule.SendMessage(xmlMessage, timestamp, "SendMessage");
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogErrorFormat("Error receiving monitored item notification: Error: {0}", Logger.FormatExceptionLogString(ex));
            }
        }

        /// <summary>
        /// Log helper that returns an empty string for a null node id.
        /// </summary>
        private string GetNodeIdString(Opc.Ua.NodeId nodeId)
        {
            string strResult = "";
            if (nodeId != null)
                strResult = string.Format("Identifier: {0}, NameSpaceIndex: {1}, IDType: {2}, IsNullNodeId: {3}.", nodeId.Identifier, nodeId.NamespaceIndex, nodeId.IdType, nodeId.IsNullNodeId);
            return strResult;
        }

        private void MonitoredItem_Notification(Opc.Ua.Client.MonitoredItem monitoredItem, Opc.Ua.Client.MonitoredItemNotificationEventArgs e)
        {
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// Runs the node synchronization with the update flag, so configured display names take
        /// precedence. The subscription itself is not rebuilt here.
        /// </summary>
        public override void AfterConfigurationChange()
        {
            SynchronizeConfigParametersWithDbParameters(true);
            m_bInitializeAfterSave = true;
        }
        #endregion

        /// <summary>
        /// One buffered notification together with the monitored item that raised it.
        /// </summary>
        public class MonitoredItemDataChange
        {
            public Opc.Ua.Client.MonitoredItemNotificationEventArgs Args { get; set; }
            public Opc.Ua.Client.MonitoredItem MonitoredItem { get; set; }
            public Opc.Ua.MonitoredItemNotification Notification { get; set; }
        }

        /// <summary>
        /// Thread-safe buffer of pending data changes shared between the notification handler and
        /// the fast data-change callback. Count, Clear and AddDataChange each take m_objLock.
        /// </summary>
        public class PublishedNotifications
        {

            #region Public Constructors
            public PublishedNotifications()
            {
                DataChanges = new List<MonitoredItemDataChange>();
            }
            #endregion
            #region Public Properties
            public List<MonitoredItemDataChange> DataChanges { get; private set; }
            #endregion

            #region Public Methods

            public int Count()
            {
                lock (m_objLock)
                {
                    return DataChanges.Count;
                }
            }

            public void Clear()
            {
                lock (m_objLock)
                {
                    DataChanges.Clear();
                }
            }

            public void AddDataChange(MonitoredItemDataChange dataChange)
            {
                lock (m_objLock)
                {
                    DataChanges.Add(dataChange);
                }
            }
            /// <summary>
            /// The field initializer runs before the constructor body, so the lock object exists
            /// before any method can use it.
            /// </summary>
            private object m_objLock = new object();
            #endregion
        }


        /// <summary>
        /// Written as text into each event's ReadType parameter, so receivers can tell initial
        /// reads from value changes.
        /// </summary>
        private enum ReadValueType
        {
            ValueChanged,
            InitialRead
        }
    }
}
