/*
 * Connects a sub-service to an OPC UA server, watches configured nodes and turns their values into
 * connector event messages. Initialize loads the UA application configuration, picks or creates a
 * client certificate, opens a Session and then calls UpdateSubscription. UpdateSubscription syncs
 * the configured nodes with the database, reads each node once, adds monitored items and sends an
 * initial event. Later, monitored-item notifications are queued in PublishedNotifications and
 * drained by the fast data-change callback, which sends an event when a value's text changes.
 * m_session, m_subscription and m_connection are shared by all of these steps, so a session must
 * exist before any subscription work.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.ServiceModel;
using System.Security.Cryptography.X509Certificates;
using System.Linq;
using System.Net.Sockets;
using System.Globalization;
using System.Security;
using Evtaria.Common.Conversion;
using Evtaria.Common.Logging;
using Evtaria.Models.Opc;
using Evtaria.Modules.OPCConnector.OpcUa;
using Evtaria.Xml;
using Opc.Ua;
using Opc.Ua.Client;
using Opc.Ua.Configuration;
using Evtaria.Common.IO;
using Evtaria.Common.Security;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.OPC;

namespace Evtaria.Modules.OPCConnector
{
    /// <summary>
    /// OPC UA flavour of OpcServiceBase: the base supplies ServerAddress, Logger, SubService,
    /// EventPublishInterval and MaxSize, and this class drives the session and subscription
    /// lifecycle from them.
    /// </summary>
    internal class OpcServiceUa : OpcServiceBase
    {
        /// <summary>
        /// Windows certificate store used for client certificates when the application certificate
        /// store is a directory; GetInstalledClientCertificates splits it at the first separator
        /// into StoreLocation "LocalMachine" and store name "OPC UA Client Certificates".
        /// </summary>
        internal const string DEFAULT_CLIENT_CERTIFICATES_STORE = @"LocalMachine\OPC UA Client Certificates";

        /// <summary>
        /// Folder under the module base directory that holds the default client and server
        /// certificate folders; each of those gets "private" (PFX) and "certs" (DER) subfolders.
        /// </summary>
        internal const string DEFAULT_CERTIFICATE_STORES_FOLDER = "CertificateStores";
        internal const string DEFAULT_CLIENT_CERTIFICATES_FOLDER = "Client Certificates";
        internal const string DEFAULT_SERVER_CERTIFICATES_FOLDER = "Trusted Server Certificates";

        /// <summary>
        /// Configuration file name, resolved against the module base directory by
        /// OpcUaConfigurationFilePath.
        /// </summary>
        internal const string OPC_UA_CONFIG_FILE = "OpcUaConfig.xml";

        internal const string DEFAULT_CLIENT_CERTIFICATE_CN = "CN = EnterpriseAlert";
        /// <summary>
        /// File name of the self-signed client certificate, written to and read from the "private"
        /// subfolder of the client certificate location.
        /// </summary>
        internal const string DEFAULT_CLIENT_CERTIFICATE_FILENAME_PFX = "OPC@EnterpriseAlert (Self signed).pfx";
        internal const string DEFAULT_CLIENT_CERTIFICATE_FILENAME_CER = "OPC@EnterpriseAlert (Self signed).der";

        /// <summary>
        /// Current session; null before CreateSession and after Uninitialize or CloseSession, which
        /// CheckConnection and the subscription methods test for.
        /// </summary>
        private Session m_session;
        /// <summary>
        /// The single subscription of this service; created lazily by UpdateSubscription and
        /// removed again by Uninitialize.
        /// </summary>
        private Subscription m_subscription;
        /// <summary>
        /// Handler removed from the subscription at the start of each UpdateSubscription and
        /// reassigned near its end.
        /// </summary>
        private FastDataChangeNotificationEventHandler m_dataChangeHandler;

        /// <summary>
        /// Nodes as stored in the database for this sub-service, reloaded on every synchronization;
        /// UpdateSubscription iterates it and ReadSubscribedValuesAndCreateEvent indexes into it.
        /// </summary>
        private List<OpcSubscribedNode> m_listSubscribedNodes;

        /// <summary>
        /// Queue of monitored-item notifications, filled by MonitoredItem_NotificationHandler and
        /// drained by subscription_FastDataChanged; created on the first notification.
        /// </summary>
        private PublishedNotifications m_publishedNotifications;
        /// <summary>
        /// Wrapper around the session that keeps the client-side monitored items and their last
        /// values; replaced each time a session is created.
        /// </summary>
        private UaClientConnection m_connection;

        private bool m_bInitializeAfterSave;

        #region Config Parameters

        /// <summary>
        /// Node list from the configuration; SynchronizeConfigParametersWithDbParameters rewrites
        /// NameSpace and OldNameSpace on these objects in place.
        /// </summary>
        [ConfigurationParam]
        public SubscriptionParameterConfig[] SubscriptionParameter { get; set; }

        [ConfigurationParam]
        public bool UseSecurity { get; set; }

        [ConfigurationParam]
        public string Username { get; set; }

        /// <summary>
        /// Marked for encrypted storage; CreateSession uses it only when Username is set too.
        /// </summary>
        [ConfigurationParam(Encrypt = true)]
        public string Password { get; set; }

        private string m_strClientCertificate = null;
        /// <summary>
        /// The getter checks the stored name against the installed certificates and substitutes the
        /// first installed name when it is empty or no longer installed. Each read reloads the UA
        /// configuration file and may create a self-signed certificate, because
        /// GetInstalledClientCertificateNames does both. When the lookup fails it returns null and
        /// the stored value is returned unchanged.
        /// </summary>
        [ConfigurationParam]
        public string ClientCertificate
        {
            get
            {
                string[] aInstalledNames = GetInstalledClientCertificateNames();

                if (aInstalledNames != null && aInstalledNames.Length > 0)
                {
                    // Example: the stored name "Old Cert" is not among {"A","B"}, so the property
                    // now holds and returns "A".
                    if (string.IsNullOrEmpty(m_strClientCertificate) || !aInstalledNames.Contains(m_strClientCertificate))
                    {
                        m_strClientCertificate = aInstalledNames[0];
                    }
                }
                return m_strClientCertificate;
            }
            set
            {
                m_strClientCertificate = value;
            }
        }

        [ConfigurationParam]
        public bool AllowUntrustedServerCertificate { get; set; }

        [ConfigurationParam]
        public bool VerifyDomainInServerCertificate { get; set; }
        #endregion

        /// <summary>
        /// Returns the current OPC-UA Configuration File path
        /// </summary>
        private static string OpcUaConfigurationFilePath => Path.Combine(OPCConnectorMainModule.MainModule.BaseDirectory, OPC_UA_CONFIG_FILE);

        public OpcServiceUa(OPCConnectorSubService subService) : base(subService)
        {
            
        }

        /// <summary>
        /// Runs the whole connection setup and never lets an exception escape: every failure is
        /// logged and mapped to a Failed service status with a status key. The service status is
        /// set to Running once the session exists, so a failure inside UpdateSubscription still
        /// overrides it with Failed.
        /// </summary>
        public override void Initialize()
        {
            // Declared outside the try so the catch blocks can pass it to the install-instruction
            // helpers; it stays null when loading the configuration fails, and those helpers then
            // return an empty string.
            ApplicationConfiguration uaAppConfig = null;
            try
            {
                Logger.LogInfo("Start initalization of OPC UA Connection...");

                // first load the app configuration to get resolve the client and server certificate file paths
                uaAppConfig = LoadApplicationConfiguration();

                // second create the folder structur for the client and server certificates
                try
                {
                    // Folder creation errors are ignored, so a read-only base directory does not
                    // stop a connection attempt that may not need those folders.
                    CreateCertificateFolders(uaAppConfig);
                }
                catch { }

                EndpointConfiguration endpointConfig = EndpointConfiguration.Create();

                // Asks the server for its endpoint description; UseSecurity selects which kind of
                // endpoint is requested, and the returned ServerCertificate is used below when the
                // server is trusted automatically.
                var serverEndpoint = DiscoveryHelper.GetEndPointDescription(ServerAddress, UseSecurity);

                ConfiguredEndpoint endpoint;
                if (UseSecurity)
                {
                    Logger.LogInfoFormat("Security mode is enabled. Using configured application certificate {0}...", ClientCertificate);

                    // load and assign configured application certificate
                    X509Certificate2 clientCertificate = GetClientCertificateByName(uaAppConfig, ClientCertificate);
                    uaAppConfig.SecurityConfiguration.ApplicationCertificate.Certificate = clientCertificate;

                    // add certificate validation flag for exported client certificate
                    uaAppConfig.SecurityConfiguration.ApplicationCertificate.ValidationOptions |= CertificateValidationOptions.SuppressHostNameInvalid;
                    
                    // export public key of client certificate for server trust check
                    ExportClientCertificateToFile(uaAppConfig, clientCertificate, true);
                }
                else
                {
                    Logger.LogInfoFormat("Security mode is disabled. Using self signed application certificate {0}...", DEFAULT_CLIENT_CERTIFICATE_FILENAME_PFX);

                    // load and assign self signed application certificate
                    X509Certificate2 clientCertificate = LoadOrCreateSelfSignedClientCertificate(uaAppConfig);
                    uaAppConfig.SecurityConfiguration.ApplicationCertificate.Certificate = clientCertificate;
                    uaAppConfig.SecurityConfiguration.AutoAcceptUntrustedCertificates = true;
                }

                // The server certificate from discovery is added to the trusted list and the
                // validator is refreshed, so a server whose certificate is not installed locally
                // can still be reached. This happens whenever security is off, or when it is on
                // and AllowUntrustedServerCertificate is set.
                if (!UseSecurity || AllowUntrustedServerCertificate)
                {
                    var serverCertificate = new X509Certificate2(serverEndpoint.ServerCertificate);
                    uaAppConfig.SecurityConfiguration.TrustedPeerCertificates.TrustedCertificates.Add(serverCertificate);
                    uaAppConfig.SecurityConfiguration.AutoAcceptUntrustedCertificates = true;
                    // Update reloads the validator from the configuration; without it the
                    // certificate added above and the auto-accept flag would not be applied to
                    // validation.
                    uaAppConfig.CertificateValidator.Update(uaAppConfig);

                    Logger.LogInfo("Accepting any Server certificate.");
                }

                endpoint = new ConfiguredEndpoint(null, serverEndpoint, endpointConfig);

                Logger.LogDebugFormat("Endpoint created. URL: {0}", endpoint.EndpointUrl);

                // CreateSession throws on failure, so the status is only set to Running once a
                // session exists.
                CreateSession(uaAppConfig, endpoint);

                SubService.SetServiceStatus(ServiceHealths.Running);
                Logger.LogInfo("Session Created.");

                UpdateSubscription();

                Logger.LogInfo("Subscription created. Initialization successful.");
            }
            catch (ServiceResultException ex)
            {
                // Maps UA status codes to log text and status keys; codes not listed fall through
                // to the generic "unable to connect" status.
                switch (ex.StatusCode)
                {
                    case StatusCodes.BadTcpInternalError:
                        Logger.LogErrorFormat("Server not reachable. Please, verify the configured server address '{0}': {1}", ServerAddress, 
                            Logger.FormatExceptionLogString(ex));
                        SubService.SetServiceStatus(ServiceHealths.Failed, ex, "STATUS_ERROR_SERVER_NOT_REACHABLE");
                        break;
                    case StatusCodes.BadInvalidArgument:
                        Logger.LogErrorFormat("Url is invalid. Please, verify the configured server address '{0}': {1}", ServerAddress,
                            Logger.FormatExceptionLogString(ex));
                        SubService.SetServiceStatus(ServiceHealths.Failed, ex, "STATUS_ERROR_INVALID_URL");
                        break;
                    case StatusCodes.BadCertificateInvalid:
                    case StatusCodes.BadCertificateHostNameInvalid:
                        Logger.LogErrorFormat("Error validating server certificate. {0}: {1}", GetServerCertificateInstallInstructions(uaAppConfig), Logger.FormatExceptionLogString(ex));
                        SubService.SetServiceStatus(ServiceHealths.Failed, ex, "STATUS_ERROR_SERVER_CERTIFICATE_INVALID");
                        break;
                    case StatusCodes.BadCertificateUntrusted:
                        Logger.LogErrorFormat("Server certificate is not trusted. {0}: {1}", GetServerCertificateInstallInstructions(uaAppConfig), Logger.FormatExceptionLogString(ex));
                        SubService.SetServiceStatus(ServiceHealths.Failed, ex, "STATUS_ERROR_SERVER_CERTIFICATE_UNTRUSTED");
                        break;
                    case StatusCodes.BadConfigurationError:
                        // Only this exact message text is treated as a missing client certificate;
                        // any other configuration error points the user to the configuration file.
                        if (ex.Message == "ApplicationCertificate cannot be found.")
                        {
                            Logger.LogErrorFormat("Client certificate not found. Please, verify the configured client certificate '{0}': {1}", ClientCertificate,
                                Logger.FormatExceptionLogString(ex));
                            SubService.SetServiceStatus(ServiceHealths.Failed, ex, "STATUS_ERROR_CERTIFICATE_NOT_FOUND");
                        }
                        else
                        {
                            Logger.LogErrorFormat("Configuration invalid. Please, verify the OPC-UA configuration file '{0}': {1}", OpcUaConfigurationFilePath,
                                Logger.FormatExceptionLogString(ex));
                            SubService.SetServiceStatus(ServiceHealths.Failed, ex, "STATUS_ERROR_CONFIGURATION_INVALID");
                        }
                        break;
                    case StatusCodes.BadUserAccessDenied:
                        Logger.LogErrorFormat("Could not connect to server. Access denied. Please, check username and password: {0}",
                            Logger.FormatExceptionLogString(ex));
                        SubService.SetServiceStatus(ServiceHealths.Failed, ex, "STATUS_ERROR_ACCESS_DENIED");
                        break;
                    case StatusCodes.BadRequestTimeout:
                        Logger.LogErrorFormat("Timeout occurs while connecting to server: {0}",
                            Logger.FormatExceptionLogString(ex));
                        SubService.SetServiceStatus(ServiceHealths.Failed, ex, "STATUS_ERROR_TIMEOUT");
                        break;
                    case StatusCodes.BadSecureChannelClosed:
                        Logger.LogErrorFormat("Server rejects certificate. {0}: {1}", GetClientCertificateInstallInstructions(uaAppConfig),
                            Logger.FormatExceptionLogString(ex));
                        SubService.SetServiceStatus(ServiceHealths.Failed, ex, "STATUS_ERROR_CERTIFICATE_REJECTED");
                        break;
                    case StatusCodes.BadSecurityModeRejected:
                        Logger.LogErrorFormat("Server does not support secure mode. Please disable secure mode and exchange the certificates between client and server.: {0}",
                            Logger.FormatExceptionLogString(ex));
                        SubService.SetServiceStatus(ServiceHealths.Failed, ex, "STATUS_ERROR_SECUREMODE_NOT_SUPPORTED");
                        break;
                    default:
                        SubService.SetServiceStatus(ServiceHealths.Failed, ex, "STATUS_ERROR_UNABLE_TO_CONNECT");
                        Logger.LogErrorFormat("Generic Error while connecting to server: {0}",
                            Logger.FormatExceptionLogString(ex));
                        break;
                }
            }
            catch (Evtaria.Modules.OPCConnector.OpcUa.ExceptionNode exNode)
            {
                // Example: nodes "Temp1" in namespace "2" and "Level" in namespace "3" produce
                // "Temp1 (2), Level (3)".
                string strNodes = string.Join(", ", exNode.Nodes.Select(n => string.Format("{0} ({1})", n.DataItem.NodeId, n.DataItem.NameSpace)).ToArray());
                Logger.LogErrorFormat("One or more nodes subscriptions reported errors: {0}. Error Type: {1}", strNodes, exNode.ErrorType.ToString());
                // Unknown node ids get their own status key; every other node failure is reported
                // as a connectivity problem.
                SubService.SetServiceStatus(ServiceHealths.Failed, exNode.ErrorType == ServerCallResults.BadNodeId ? "STATUS_ERROR_NODE_BAD_ID" : "STATUS_ERROR_NODE_CONNECTIVITY", strNodes);
            }
            catch (FileNotFoundException ex)
            {
                Logger.LogErrorFormat("OPC-UA Configuration file not found. Please verify that the configuration file exists '{0}': {1}", OpcUaConfigurationFilePath,
                    Logger.FormatExceptionLogString(ex));
                SubService.SetServiceStatus(ServiceHealths.Failed, ex, "STATUS_ERROR_CONFIGURATION_NOT_FOUND");
            }
            catch (UriFormatException ex)
            {
                Logger.LogErrorFormat("Server address is invalid: {0}", Logger.FormatExceptionLogString(ex));
                SubService.SetServiceStatus(ServiceHealths.Failed, ex, "STATUS_ERROR_INVALID_URL");
            }
            catch (CommunicationException ex)
            {
                Logger.LogErrorFormat("CommunicationError occurs while connecting to server: {0}", Logger.FormatExceptionLogString(ex));
                SubService.SetServiceStatus(ServiceHealths.Failed, ex, "STATUS_ERROR_UNABLE_TO_CONNECT");
            }
            catch (SocketException ex)
            {
                Logger.LogErrorFormat("Socket exception occurs while connecting to server: {0}", Logger.FormatExceptionLogString(ex));
                SubService.SetServiceStatus(ServiceHealths.Failed, ex, "STATUS_ERROR_UNABLE_TO_CONNECT");
            }
            catch (TimeoutException ex)
            {
                Logger.LogErrorFormat("A timeout occurs while connecting to server: {0}", Logger.FormatExceptionLogString(ex));
                SubService.SetServiceStatus(ServiceHealths.Failed, ex, "STATUS_ERROR_TIMEOUT");
            }
            catch (Exception ex)
            {
                SubService.SetServiceStatus(ServiceHealths.Failed, ex, "STATUS_ERROR_UNKNOWN");
                Logger.LogErrorFormat("Unknown exception occurs while connecting to server: {0}", Logger.FormatExceptionLogString(ex));
            }
        }

        /// <summary>
        /// Deletes the subscription on the server while the session is still open, then closes and
        /// disposes the session, and disposes the subscription last. PerformServerCall also calls
        /// this after connection-level errors, so it has to work when the session is already
        /// broken. Deleting the subscription only happens when it was actually created on the
        /// server.
        /// </summary>
        public override void Uninitialize()
        {
            Logger.LogDebug("Removing Subscriptions and close session...");

            SubService.SetServiceStatus(ServiceHealths.Stopping);

            if (m_subscription != null)
            {
                if (m_subscription.Created)
                    m_subscription.Delete(true);
            }

            if (m_session != null)
            {
                m_session.Close();
                m_session.Dispose();
                m_session = null;
            }

            if (m_subscription != null)
            {
                m_subscription.Dispose();
                m_subscription = null;
            }

            SubService.SetServiceStatus(ServiceHealths.Stopped);
            Logger.LogDebug("Service successfully uninitialized.");
        }

        /// <summary>
        /// Rebuilds the monitored items from the current configuration; it has no catch, so
        /// ExceptionNode and server errors reach the caller.
        /// </summary>
        public override void Refresh()
        {
            UpdateSubscription();
        }

        /// <summary>
        /// False both when no session exists and when the session reports itself as disconnected.
        /// </summary>
        public override bool CheckConnection()
        {
            if (m_session == null)
                return false;

            return m_session.Connected;
        }
        /// <summary>
        /// No incoming message types are supported: status messages are ignored silently and every
        /// other type is answered with a "rejected" status.
        /// </summary>
        public override void HandleMessage(CXMLMessage xmlMessage)
        {
            string strMsgType = xmlMessage.GetNodeValue("mm_message/mm_header/@type");
            Logger.LogDebug("Handle Message was called, but will be ignored. Message type: " + strMsgType);
            if (strMsgType != "status")
            {
                OPCConnectorMainModule.MainModule.SendStatusMessage(xmlMessage, "rejected", -1, string.Format(StringTable.ERROR_UNABLE_TO_HANDLE_MESSAGE, StringTable.ERROR_MESSAGE_HANDLING_NOT_SUPPORTED));
            }
        }

        public override void AddSpecialConfiguration(CXMLMessage xmlMessage)
        {

        }

        #region Security

        /// <summary>
        /// Configures the application with a configuration file.
        /// </summary>
        /// <returns>An application configuration object</returns>
        private ApplicationConfiguration LoadApplicationConfiguration()
        {
            Logger.LogDebugFormat("Loading OPC UA configuration from '{0}'...", OpcUaConfigurationFilePath);

            ApplicationConfiguration appConfig = LoadApplicationConfiguration(OpcUaConfigurationFilePath);

            Logger.LogDebug("Application configuration loaded successfully.");

            return appConfig;
        }

        /// <summary>
        /// Throws FileNotFoundException before touching the library so callers get a distinct error
        /// for a missing file.
        /// </summary>
        private static ApplicationConfiguration LoadApplicationConfiguration(string strOpcUAConfigFile)
        {
            if (!File.Exists(strOpcUAConfigFile))
            {
                throw new FileNotFoundException("The configuration file of the OpcUA application was not found.", strOpcUAConfigFile);
            }

            // Changes the working directory of the whole process to the module base directory
            // before loading, so anything resolved against the working directory while loading
            // resolves there.
            Directory.SetCurrentDirectory(OPCConnectorMainModule.MainModule.BaseDirectory);

            ApplicationInstance application = new ApplicationInstance();
            // The second argument is passed as true, which is the library's flag for application
            // instances that run as a service.
            return application.LoadApplicationConfiguration(strOpcUAConfigFile, true);
        }

        private static string DefaultCertificateStoresFolderPath => Path.Combine(OPCConnectorMainModule.MainModule.BaseDirectory, DEFAULT_CERTIFICATE_STORES_FOLDER);
        private static string DefaultClientCertificatesFolderPath => Path.Combine(DefaultCertificateStoresFolderPath, DEFAULT_CLIENT_CERTIFICATES_FOLDER);
        private static string DefaultServerCertificatesFolderPath => Path.Combine(DefaultCertificateStoresFolderPath, DEFAULT_SERVER_CERTIFICATES_FOLDER);

        /// <summary>
        /// Retrieves the folder path of the certificates in the PFX format
        /// </summary>
        /// <param name="strCertificatesFolder"></param>
        /// <returns></returns>
        private static string GetCertificateFolderPathPfx(string strCertificatesFolder)
        {
            string strCertificatesFolderPath = Path.Combine(strCertificatesFolder, "private");
            IOHelper.CreateDirectory(strCertificatesFolderPath);

            return strCertificatesFolderPath;
        }

        /// <summary>
        /// Retrieves the folder path of the certificates in the CER format
        /// </summary>
        /// <param name="strCertificatesFolder"></param>
        /// <returns></returns>
        private static string GetCertificateFolderPathCer(string strCertificatesFolder)
        {
            string strCertificatesFolderPath = Path.Combine(strCertificatesFolder, "certs");
            IOHelper.CreateDirectory(strCertificatesFolderPath);

            return strCertificatesFolderPath;
        }

        /// <summary>
        /// Retrieves instructions to obtain and install the client certificate on the server
        /// </summary>
        /// <param name="appConfig"></param>
        /// <returns></returns>
        private string GetClientCertificateInstallInstructions(ApplicationConfiguration appConfig)
        {
            if (appConfig == null)
                return "";
            
            if (!UseSecurity)
                return "";
            
            GetClientCertificateStorageLocation(appConfig, out var strLocation, out var bIsKeyStore);
            if (bIsKeyStore)
            {
                return string.Format("Please export the client certificate '{0}' from the windows keystore (path='{1}') and install it in the trusted certificates folder of your OPC server.", ClientCertificate, strLocation);
            }
            else
            {
                string strCertPath = GetCertificateFilePathByName(GetCertificateFolderPathCer(strLocation), ClientCertificate);
                if (string.IsNullOrEmpty(strCertPath))
                {
                    strCertPath = strLocation;
                }

                return string.Format("Please copy the client certificate from '{0}' and install it in the trusted certificates folder of your OPC server.", strCertPath);
            }
        }

        /// <summary>
        /// Retrieves instructions to obtain and install the server certificate on the client
        /// </summary>
        /// <param name="appConfig"></param>
        /// <returns></returns>
        private string GetServerCertificateInstallInstructions(ApplicationConfiguration appConfig)
        {
            if (appConfig == null)
                return "";

            if (!UseSecurity || AllowUntrustedServerCertificate)
                return "";

            GetServerCertificateStorageLocation(appConfig, out var strLocation, out var bIsKeyStore);
            if (bIsKeyStore)
            {
                return string.Format("Please import the certificate of your OPC Server into the windows keystore (path='{0}').", strLocation);
            }

            return string.Format("Please copy the certificate of your OPC Server into the windows folder '{0}'.", GetCertificateFolderPathCer(strLocation));
        }

        /// <summary>
        /// Returns all installed client certificates which can be used for OPC UA authentification
        /// </summary>
        /// <returns></returns>
        private static List<X509Certificate2> GetInstalledClientCertificates(ApplicationConfiguration appConfig, string strExtension = ".pfx")
        {
            List<X509Certificate2> listCertificates = new List<X509Certificate2>();

            //get configured store path
            GetClientCertificateStorageLocation(appConfig, out var strStorePath, out bool bIsKeyStore);

            if (bIsKeyStore)
            {
                if (!string.IsNullOrEmpty(strStorePath))
                {
                    // Splits at the first separator only: "LocalMachine\My" gives location
                    // LocalMachine and store "My", while a bare "My" keeps the LocalMachine
                    // default and uses "My" as the store name.
                    var aStoreParts = strStorePath.Split(new char[] { Path.DirectorySeparatorChar }, 2, StringSplitOptions.RemoveEmptyEntries);
                    StoreLocation storeLocation = StoreLocation.LocalMachine;
                    string strStoreName = aStoreParts[0];
                    if (aStoreParts.Length > 1)
                    {
                        // An unrecognised location text falls back to LocalMachine instead of
                        // failing.
                        storeLocation = EnumHelper.ParseToEnum(aStoreParts[0], StoreLocation.LocalMachine);
                        strStoreName = aStoreParts[1];
                    }

                    try
                    {
                        foreach (X509Certificate2 cert in CertificateManager.GetCertificatesInStore(storeLocation, strStoreName))
                        {
                            if (cert.HasPrivateKey)
                            {
                                if (!listCertificates.Exists(c => c.Thumbprint.Equals(cert.Thumbprint, StringComparison.CurrentCultureIgnoreCase)))
                                {
                                    listCertificates.Add(cert);
                                }
                            }
                        }
                    }
                    catch (System.Security.Cryptography.CryptographicException ex)
                    {
                        // A missing store surfaces as this message; it is logged with the store
                        // and configuration paths, and every other cryptographic error goes to the
                        // generic handler.
                        if (!ex.Message.Contains("The system cannot find the file specified"))
                        {
                            OPCConnectorMainModule.MainModule.HandleException(ex, ExceptionLevel.LogOnly);
                        }
                        else
                        {
                            OPCConnectorMainModule.MainModule.Logger.LogErrorFormat("Could not load application certificates from store {0} configured in '{1}'. Store not found.", strStorePath, OpcUaConfigurationFilePath);
                        }
                    }
                    catch (Exception ex)
                    {
                        OPCConnectorMainModule.MainModule.HandleException(ex, ExceptionLevel.LogOnly);
                    }
                }

                // get the default configuration path
                string strCertificatePath = GetCertificateFolderPathPfx(DefaultClientCertificatesFolderPath);
                // Loaded with the Exportable flag so the certificate's key can later be exported
                // again.
                foreach (X509Certificate2 cert in CertificateManager.GetCertificatesInFolder(strCertificatePath, "*" + strExtension, X509KeyStorageFlags.Exportable))
                {
                    if (cert.HasPrivateKey)
                    {
                        if (!listCertificates.Exists(c => c.Thumbprint.Equals(cert.Thumbprint, StringComparison.CurrentCultureIgnoreCase)))
                        {
                            listCertificates.Add(cert);
                        }
                    }
                }
            }
            else
            {
                // get configured directory
                if (!string.IsNullOrEmpty(appConfig.SecurityConfiguration.ApplicationCertificate.StorePath) && Directory.Exists(appConfig.SecurityConfiguration.ApplicationCertificate.StorePath))
                {
                    foreach (X509Certificate2 cert in CertificateManager.GetCertificatesInFolder(appConfig.SecurityConfiguration.ApplicationCertificate.StorePath, "*" + strExtension, X509KeyStorageFlags.Exportable))
                    {
                        // only certificates with private key may be used as user certificate.
                        if (cert.HasPrivateKey)
                        {
                            listCertificates.Add(cert);
                        }
                    }
                }

                // get the default configuration storage localMachine\OPC UA Client Certificates*
                var aStoreParts = DEFAULT_CLIENT_CERTIFICATES_STORE.Split(new char[] { Path.DirectorySeparatorChar }, 2, StringSplitOptions.RemoveEmptyEntries);
                StoreLocation storeLocation = StoreLocation.LocalMachine;
                string strStoreName = aStoreParts[0];
                if (aStoreParts.Length > 1)
                {
                    storeLocation = EnumHelper.ParseToEnum(aStoreParts[0], StoreLocation.LocalMachine);
                    strStoreName = aStoreParts[1];
                }

                try
                {
                    foreach (X509Certificate2 cert in CertificateManager.GetCertificatesInStore(storeLocation, strStoreName))
                    {
                        if (cert.HasPrivateKey)
                        {
                            if (!listCertificates.Exists(c => c.Thumbprint.Equals(cert.Thumbprint, StringComparison.CurrentCultureIgnoreCase)))
                            {
                                listCertificates.Add(cert);
                            }
                        }
                    }
                }
                catch (System.Security.Cryptography.CryptographicException ex)
                {
                    // A missing default store is expected on machines where it was never created,
                    // so that case is ignored silently here.
                    if (!ex.Message.Contains("The system cannot find the file specified"))
                    {
                        OPCConnectorMainModule.MainModule.HandleException(ex, ExceptionLevel.LogOnly);
                    }
                }
                catch (Exception ex)
                {
                    OPCConnectorMainModule.MainModule.HandleException(ex, ExceptionLevel.LogOnly);
                }
            }

            return listCertificates;
        }

        /// <summary>
        /// Returns a list of all certificate names which are installed
        /// </summary>
        /// <returns></returns>
        static internal string[] GetInstalledClientCertificateNames()
        {
            try
            {
                ApplicationConfiguration appConfig = LoadApplicationConfiguration(OpcUaConfigurationFilePath);

                // Get all installed certificates which can be used for authentication
                List<X509Certificate2> listInstalledCerts = GetInstalledClientCertificates(appConfig);
                if (listInstalledCerts.Count == 0)
                {
                    // auto create self signed application certificate if none is installed...
                    listInstalledCerts.Add(LoadOrCreateSelfSignedClientCertificate(appConfig));
                }

                return listInstalledCerts.Select(cert => GetCertificateName(cert)).ToArray();
            }
            catch (Exception ex)
            {
                OPCConnectorMainModule.MainModule.HandleException(ex, ExceptionLevel.LogOnly);
                return null;
            }
        }

        /// <summary>
        /// Returns a proper name for a certificate
        /// </summary>
        /// <param name="cert"></param>
        /// <returns></returns>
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

            strName = cert.GetNameInfo(X509NameType.DnsName, true);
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
        /// Returns the installed client certificate with the given friendly name
        /// </summary>
        /// <param name="appConfig"></param>
        /// <param name="strName"></param>
        /// <param name="strExtension"></param>
        /// <returns></returns>
        private X509Certificate2 GetClientCertificateByName(ApplicationConfiguration appConfig, string strName, string strExtension = ".pfx")
        {
            List<X509Certificate2> listInstalledCerts    = GetInstalledClientCertificates(appConfig, strExtension);
            return listInstalledCerts.FirstOrDefault(cert => strName.Equals(GetCertificateName(cert), StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Retrieves the full path to the certificate file name, where the certificate (friendly name) is stored
        /// </summary>
        /// <param name="strFolderPath"></param>
        /// <param name="strName"></param>
        /// <returns></returns>
        private string GetCertificateFilePathByName(string strFolderPath, string strName)
        {
            foreach (string strFile in Directory.GetFiles(strFolderPath))
            {
                try
                {
                    X509Certificate2 cert = new X509Certificate2(strFile, "");
                    if (strName.Equals(GetCertificateName(cert), StringComparison.CurrentCultureIgnoreCase))
                    {
                        return strFile;
                    }
                }
                catch { }
            }

            return null;
        }

        /// <summary>
        /// Reuses the self-signed PFX in the "private" subfolder when it still has a private key
        /// and the current time lies between NotBefore and NotAfter. Otherwise it creates a new
        /// certificate and overwrites the file with a PFX export that has no password.
        /// </summary>
        private static X509Certificate2 LoadOrCreateSelfSignedClientCertificate(ApplicationConfiguration appConfig)
        {
            //get configured store path
            GetClientCertificateStorageLocation(appConfig, out string strStorePath, out bool bIsKeyStore);
            // For a key store configuration strStorePath becomes the
            // DEFAULT_CLIENT_CERTIFICATES_STORE text, which the next lines use as a folder path.
            if (string.IsNullOrEmpty(strStorePath) | bIsKeyStore)
            {
                strStorePath = bIsKeyStore ? DEFAULT_CLIENT_CERTIFICATES_STORE : DefaultClientCertificatesFolderPath;
            }

            X509Certificate2 cert = null;
            string clientCertificatePath = Path.Combine(GetCertificateFolderPathPfx(strStorePath), DEFAULT_CLIENT_CERTIFICATE_FILENAME_PFX);
            if (File.Exists(clientCertificatePath))
            {
                cert = new X509Certificate2(clientCertificatePath, "", X509KeyStorageFlags.Exportable);
                if (!cert.HasPrivateKey)
                {
                    cert = null;
                }

                if (cert != null && (cert.NotBefore.CompareTo(DateTime.Now) > 0 || cert.NotAfter.CompareTo(DateTime.Now) < 0))
                {
                    cert = null;
                }
            }

            if (cert == null)
            {
                // The last two arguments are the key size (2048) and the lifetime value (60)
                // passed to the library factory; no domain names are added.
                cert = CertificateFactory.CreateCertificate(
                        "http://opc-client.example",
                        "Enterprise Alert",
                        "Enterprise Alert OPC Client",
                        new List<string>(),
                        2048,
                        60
                        );

                File.WriteAllBytes(clientCertificatePath, cert.Export(X509ContentType.Pfx));
            }

            return cert;
        }

        /// <summary>
        /// Exports the public key of the client certificate for trusting it on the OPC server
        /// </summary>
        /// <param name="appConfig"></param>
        /// <param name="cert"></param>
        /// <param name="bCheckIfFileExists"></param>
        private void ExportClientCertificateToFile(ApplicationConfiguration appConfig, X509Certificate2 cert, bool bCheckIfFileExists)
        {
            try
            {
                GetClientCertificateStorageLocation(appConfig, out string strStorePath, out bool bIsKeyStore);
                if (string.IsNullOrEmpty(strStorePath))
                {
                    strStorePath = DefaultClientCertificatesFolderPath;
                }

                // do not export certificate keys which are stored in windows key store
                if (bIsKeyStore)
                {
                    return;
                }

                string strCertPath = GetCertificateFilePathByName(GetCertificateFolderPathPfx(strStorePath), ClientCertificate);
                if (string.IsNullOrEmpty(strCertPath)) {
                    return;
                }

                string strCertFileName = Path.GetFileNameWithoutExtension(strCertPath) + ".der";

                string strCertExportPath = Path.Combine(GetCertificateFolderPathCer(strStorePath), strCertFileName);
                // With bCheckIfFileExists set, an existing export is left untouched even if the
                // certificate has changed.
                if (bCheckIfFileExists && File.Exists(strCertExportPath))
                    return;

                File.WriteAllBytes(strCertExportPath, cert.Export(X509ContentType.Cert));
            }
            catch (Exception ex)
            {
                Logger.LogWarnFormat("Could not export client certificate to file: " + Logger.FormatExceptionLogString(ex));
            }
        }

        /// <summary>
        /// Get the configured path (windows key store path or file path) where the application certificate is installed
        /// </summary>
        /// <param name="appConfig"></param>
        /// <param name="strPath"></param>
        /// <param name="bIsKeyStore"></param>
        private static void GetClientCertificateStorageLocation(ApplicationConfiguration appConfig, out string strPath, out bool bIsKeyStore)
        {
            strPath = DefaultClientCertificatesFolderPath;
            bIsKeyStore = false;

            if ("Directory".Equals(appConfig.SecurityConfiguration.ApplicationCertificate.StoreType, StringComparison.CurrentCultureIgnoreCase))
            {
                if (!string.IsNullOrEmpty(appConfig.SecurityConfiguration.ApplicationCertificate.StorePath))
                {
                    strPath = appConfig.SecurityConfiguration.ApplicationCertificate.StorePath;
                    if (!Path.IsPathRooted(strPath))
                    {
                        strPath = Path.Combine(OPCConnectorMainModule.MainModule.BaseDirectory, strPath);
                    }

                    try { IOHelper.CreateDirectory(strPath); }
                    catch { strPath = DefaultClientCertificatesFolderPath; }
                }

                if (!Directory.Exists(strPath))
                {
                    try { IOHelper.CreateDirectory(strPath); }
                    catch { }
                }
            }
            else
            {
                bIsKeyStore = true;
                strPath = appConfig.SecurityConfiguration.ApplicationCertificate.StorePath;
            }
        }

        /// <summary>
        /// Get the configured path (windows key store path or file path) where the trusted server certificate are installed
        /// </summary>
        /// <param name="appConfig"></param>
        /// <param name="strPath"></param>
        /// <param name="bIsKeyStore"></param>
        private static void GetServerCertificateStorageLocation(ApplicationConfiguration appConfig, out string strPath, out bool bIsKeyStore)
        {
            strPath = DefaultServerCertificatesFolderPath;
            bIsKeyStore = false;

            if ("Directory".Equals(appConfig.SecurityConfiguration.TrustedPeerCertificates.StoreType, StringComparison.CurrentCultureIgnoreCase))
            {
                if (!string.IsNullOrEmpty(appConfig.SecurityConfiguration.TrustedPeerCertificates.StorePath))
                {
                    strPath = appConfig.SecurityConfiguration.TrustedPeerCertificates.StorePath;
                    if (!Path.IsPathRooted(strPath))
                    {
                        strPath = Path.Combine(OPCConnectorMainModule.MainModule.BaseDirectory, strPath);
                    }

                    try { IOHelper.CreateDirectory(strPath); }
                    catch { strPath = DefaultClientCertificatesFolderPath; }
                }

                if (!Directory.Exists(strPath))
                {
                    try { IOHelper.CreateDirectory(strPath); }
                    catch { }
                }
            }
            else
            {
                bIsKeyStore = true;
                strPath = appConfig.SecurityConfiguration.TrustedPeerCertificates.StorePath;
            }
        }

        /// <summary>
        /// Create the main folder structure of the file storages for OPC-UA certificates
        /// </summary>
        /// <param name="appConfig"></param>
        private static void CreateCertificateFolders(ApplicationConfiguration appConfig)
        {
            List<string> folderPathsCer = new List<string>();
            List<string> folderPathsPfx = new List<string>();
            if ("Directory".Equals(appConfig.SecurityConfiguration.TrustedPeerCertificates.StoreType, StringComparison.CurrentCultureIgnoreCase))
            {
                folderPathsCer.Add(appConfig.SecurityConfiguration.TrustedPeerCertificates.StorePath);
            }
            if ("Directory".Equals(appConfig.SecurityConfiguration.TrustedIssuerCertificates.StoreType, StringComparison.CurrentCultureIgnoreCase))
            {
                folderPathsCer.Add(appConfig.SecurityConfiguration.TrustedIssuerCertificates.StorePath);
            }
            if ("Directory".Equals(appConfig.SecurityConfiguration.RejectedCertificateStore.StoreType, StringComparison.CurrentCultureIgnoreCase))
            {
                folderPathsCer.Add(appConfig.SecurityConfiguration.RejectedCertificateStore.StorePath);
            }
            if ("Directory".Equals(appConfig.SecurityConfiguration.ApplicationCertificate.StoreType, StringComparison.CurrentCultureIgnoreCase))
            {
                folderPathsCer.Add(appConfig.SecurityConfiguration.ApplicationCertificate.StorePath);
                folderPathsPfx.Add(appConfig.SecurityConfiguration.ApplicationCertificate.StorePath);
            }

            folderPathsCer.Add(DefaultClientCertificatesFolderPath);
            folderPathsPfx.Add(DefaultClientCertificatesFolderPath);

            folderPathsCer.Add(DefaultServerCertificatesFolderPath);

            foreach (string strFolderPath in folderPathsCer)
            {
                if (string.IsNullOrEmpty(strFolderPath))
                {
                    continue;
                }

                string strFolder = strFolderPath;
                if (!Path.IsPathRooted(strFolderPath))
                {
                    strFolder = Path.Combine(OPCConnectorMainModule.MainModule.BaseDirectory, strFolderPath);
                }

                try
                {
                    GetCertificateFolderPathCer(strFolder);
                }
                catch { }
            }

            foreach (string strFolderPath in folderPathsPfx)
            {
                if (string.IsNullOrEmpty(strFolderPath))
                {
                    continue;
                }

                string strFolder = strFolderPath;
                if (!Path.IsPathRooted(strFolderPath))
                {
                    strFolder = Path.Combine(OPCConnectorMainModule.MainModule.BaseDirectory, strFolderPath);
                }

                try
                {
                    GetCertificateFolderPathPfx(strFolder);
                }
                catch { }
            }
        }
        #endregion

        #region Communication
        /// <summary>
        /// Detaches all session handlers before closing so that events raised while the session
        /// shuts down are not delivered to this service.
        /// </summary>
        private void CloseSession()
        {
            if (m_session != null)
            {
                m_session.KeepAlive -= m_session_KeepAlive;
                m_session.Notification -= m_session_Notification;
                m_session.PublishError -= m_session_PublishError;
                m_session.RenewUserIdentity -= m_session_RenewUserIdentity;
                m_session.SessionClosing -= m_session_SessionClosing;
                m_session.SubscriptionsChanged -= m_session_SubscriptionsChanged;

                m_session.Close();
                m_session.Dispose();
                m_session = null;
            }
        }

        /// <summary>
        /// Closes any previous session first so only one session exists per service.
        /// PerformServerCall is told to rethrow, so a connection failure reaches Initialize's
        /// status-code mapping and no handlers are attached.
        /// </summary>
        private void CreateSession(ApplicationConfiguration appConfig, ConfiguredEndpoint endPoint)
        {
            Logger.LogDebug("Creating new session");

            CloseSession();

            try
            {
                // UA default is anonymous always, if no username/password is given
                UserIdentity user = null;
                // Both a non-blank user name and a non-empty password are needed; with either
                // missing the session is opened anonymously.
                if (!string.IsNullOrWhiteSpace(Username) && !string.IsNullOrEmpty(Password))
                {
                    user = new UserIdentity(Username, Password);
                }

                // Domain checking of the server certificate only applies on secured connections.
                bool bCheckDomain = UseSecurity && VerifyDomainInServerCertificate;

                PerformServerCall("CreateSession", () =>
                {
                    // Arguments after the endpoint: no endpoint update before connecting, the
                    // domain check flag, the sub-service name as session name, 0 as session
                    // timeout, the identity and no preferred locales.
                    m_session = Session.Create(appConfig, endPoint, false, bCheckDomain, SubService.Name, 0, user, null);
                }, null, true);

                // m_connection must be rebuilt for each session, because it keeps the session it
                // was created with.
                m_connection = new UaClientConnection(Logger, m_session);

                m_session.KeepAlive += m_session_KeepAlive;
                m_session.Notification += m_session_Notification;
                m_session.PublishError += m_session_PublishError;
                m_session.RenewUserIdentity += m_session_RenewUserIdentity;
                m_session.SessionClosing += m_session_SessionClosing;
                m_session.SubscriptionsChanged += m_session_SubscriptionsChanged;
            }
            catch (Exception ex)
            {
                Logger.LogError("Colud not create Session", ex.Message);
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
        /// Keeps the current identity unchanged whenever the session asks for a renewed one.
        /// </summary>
        private IUserIdentity m_session_RenewUserIdentity(Session session, IUserIdentity identity)
        {
            return identity;
        }

        private void m_session_PublishError(Session session, PublishErrorEventArgs e)
        {

        }

        private void m_session_Notification(Session session, NotificationEventArgs e)
        {
            // Only notifications that belong to this service's own subscription are considered.
            if (e.NotificationMessage != null && e.Subscription != null)
            {
                if (e.Subscription == m_subscription)
                {
                    var listNotifications = e.NotificationMessage.GetDataChanges(false);

                    foreach (var notification in listNotifications)
                    {

                    }
                }
            }
        }

        private void m_session_KeepAlive(Session session, KeepAliveEventArgs e)
        {
            
        }

        /// <summary>
        /// Builds the one subscription on the session and creates it on the server, throwing
        /// BadNoSubscription when the server did not create it. Any subscriptions already on the
        /// session are removed first, so exactly one subscription remains.
        /// </summary>
        private void CreateSubscription()
        {
            Logger.LogDebug("Start creating subscription...");

            if (m_session == null)
            {
                Logger.LogError("Cannot create subscription, session is null.");
                return;
            }

            m_subscription = new Subscription();
            m_subscription.DisplayName = null;
            // The publishing interval comes from the base class's EventPublishInterval, and the
            // notification limit per publish comes from MaxSize.
            m_subscription.PublishingInterval = EventPublishInterval;
            m_subscription.KeepAliveCount = 10;
            // 100 is ten times the keep-alive count of 10, above the minimum of three times that
            // OPC UA requires between lifetime and keep-alive counts.
            m_subscription.LifetimeCount = 100;
            m_subscription.MaxNotificationsPerPublish = (uint)MaxSize;
            m_subscription.PublishingEnabled = true;
            // Both source and server timestamps are requested; GenerateEventFromMonitoredItems
            // needs both of them.
            m_subscription.TimestampsToReturn = TimestampsToReturn.Both;

            m_connection.Subscription = m_subscription;
            
            if (m_session.SubscriptionCount > 0)
            {
                Logger.LogWarn("Subscription is null, but there are subscriptions in sessions.");
                m_session.RemoveSubscriptions(m_session.Subscriptions);
            }

            m_session.AddSubscription(m_subscription);
            m_subscription.Create();

            if (!m_subscription.Created)
            {
                Logger.LogError("Subscription could not been created!");
                throw new ServiceResultException(StatusCodes.BadNoSubscription);
            }

            StringBuilder nsBuilder = new StringBuilder();
            if (m_session != null && m_session.NamespaceUris != null)
            {
                // Logs the namespace table, for example "2: urn:...", so namespace indexes in the
                // node configuration can be matched against URIs.
                for (int i = 0; i < m_session.NamespaceUris.Count; i++)
                {
                    nsBuilder.AppendFormat("{0}: {1}\r\n", i, m_session.NamespaceUris.GetString((uint)i));
                }
            }
            Logger.LogDebugFormat("\r\nSession Namespace Uris:\r\n{0}", nsBuilder.ToString());

            Logger.LogDebug("Subscription created successfully.");
        }

        /// <summary>
        /// Update subscription
        /// </summary>
        private void UpdateSubscription()
        {
            Logger.LogDebug("Start updating subscription...");

            if (m_session == null)
            {
                Logger.LogError("Cannot update subscription, session is null.");
                return;
            }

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

            // Clears the server-side items and the client-side list together so the two lists stay
            // in step.
            m_subscription.RemoveItems(m_subscription.MonitoredItems);
            m_connection.MonitoredItems.Clear();

            SynchronizeConfigParametersWithDbParameters(false);

            foreach (OpcSubscribedNode subsNode in m_listSubscribedNodes)
            {
                // Nodes whose GenerateEvents setting is not Event are neither monitored nor read.
                if (subsNode.GenerateEvents == (int)OpcEventOnDataChange.Event)
                {
                    ExpandedNodeId nodeId = null;
                    try
                    {
                        nodeId = ParseNodeID(subsNode.NodeId, subsNode.NodeIdTyp, subsNode.NameSpace);
                    }
                    catch (Exception ex)
                    {
                        // A node id that cannot be parsed is skipped with a warning instead of
                        // failing the whole subscription.
                        Logger.LogWarnFormat("Could not pares NodeID '{0}'. Error: {1}", subsNode.NodeId, Logger.FormatExceptionLogString(ex));
                        continue;
                    }

                    if (nodeId == null)
                    {
                        continue;
                    }

                    // create new monitored item
                    var clientId = ExpandedNodeId.ToNodeId(nodeId, m_session.NamespaceUris);
                    var monitoredItem = new MonitoredItem();
                    var item = new UaClientMonitoredItem 
                    {
                        MonitoredItem = monitoredItem,
                        DataItem = subsNode,
                        Id = clientId,
                        ExpandedId = nodeId
                    };

                    // read inital value
                    if (monitoredItem.LastValue == null)
                        ReadValue(item);

                    m_connection.MonitoredItems.Add(item);

                    monitoredItem.StartNodeId = ExpandedNodeId.ToNodeId(nodeId, m_session.NamespaceUris);
                    Logger.LogDebugFormat("-- Subscribing to node: {0}", GetNodeIdString(monitoredItem.StartNodeId));
                    monitoredItem.AttributeId = Attributes.Value;
                    // QueueSize 1 with DiscardOldest keeps only the newest sample per item on the
                    // server.
                    monitoredItem.SamplingInterval = MaxSize;
                    monitoredItem.QueueSize = 1;
                    monitoredItem.DiscardOldest = true;

                    var filter = new DataChangeFilter();
                    // StatusValue triggers on changes of either status or value, not on
                    // timestamp-only changes.
                    filter.Trigger = DataChangeTrigger.StatusValue;

                    var deadbandSupported = item.DeadbandSupported();
                    // When the item reports that it does not support a deadband, the node's
                    // deadband is cleared so the filter below uses none.
                    if (deadbandSupported == false)
                    {
                        subsNode.Deadband = null;
                        subsNode.DeadbandTyp = (int)OpcDeadbandType.None;
                    }

                    if (subsNode.Deadband == null)
                        filter.DeadbandType = (uint)DeadbandType.None;
                    else
                    {
                        // An absolute deadband suppresses changes smaller than the configured
                        // value; for example, with 0.5 a move from 10.0 to 10.3 is not reported.
                        filter.DeadbandType = (uint)DeadbandType.Absolute;
                        filter.DeadbandValue = subsNode.Deadband.Value;
                    }
                   
                    monitoredItem.Filter = filter;
                    // Notifications are queued by this handler and processed later in
                    // subscription_FastDataChanged.
                    monitoredItem.Notification += MonitoredItem_NotificationHandler;

                    m_subscription.AddItem(monitoredItem);
                    Logger.LogDebugFormat("Add node '{0}' to subscription.", subsNode.NodeId);
                }
            }

            // read inital values for monitored items, where no response immediately came on item subscription
            ReadUnreadMonitoredItems();

            // check if one or more bad ids 
            var aBadIdItems = m_connection.MonitoredItems.Where(m => m.CallResult == ServerCallResults.BadNodeId).ToList();
            // Unknown node ids are checked first, so they take priority over connection errors in
            // the reported status.
            if (aBadIdItems.Count > 0)
                throw new ExceptionNode(aBadIdItems, ServerCallResults.BadNodeId);


            // check for failed results
            var aFailedOnConnectionItems = m_connection.MonitoredItems.Where(m => !m.IsLastServerCallOK).ToList();
            if (aFailedOnConnectionItems.Count > 0)
                throw new ExceptionNode(aFailedOnConnectionItems, ServerCallResults.ConnectionError);
                
            // Sends one event with all initial values, marked InitialRead, before any change
            // notifications arrive.
            GenerateEventFromMonitoredItems(ReadValueType.InitialRead);

            // add event handlers
            m_dataChangeHandler = new FastDataChangeNotificationEventHandler(subscription_DataChanged);
            m_subscription.FastDataChangeCallback += new FastDataChangeNotificationEventHandler(subscription_FastDataChanged);

            m_subscription.PublishStatusChanged += m_subscription_PublishStatusChanged;
            m_subscription.StateChanged += m_subscription_StateChanged;
            
            SubService.MainModule.SendInfoMessage(SubService, "information", StringTable.STATUS_EVENT_PARM_VALUES_UPDATED, 0);

            // apply subscription and monitored item changes
            m_subscription.ApplyChanges();

            foreach (var item in m_connection.MonitoredItems)
            {
                if (item.MonitoredItem.Created)
                    Logger.LogDebug($"Node subscribed: {item.GetId()}, Type: {item.GetDataType()}, Deadband: {item.DataItem.Deadband} (type: {item.DataItem.DeadbandTyp})");
                else
                    Logger.LogError($"Error subscribing node: {item.GetId()}, Type: {item.GetDataType()}, Deadband: {item.DataItem.Deadband} (type: {item.DataItem.DeadbandTyp}), Error: {item.MonitoredItem.Status?.Error}, Code: {item.MonitoredItem.Status?.Error?.StatusCode}");
            }

            Logger.LogDebug("Subscription successfully updated.");
        }

        /// <summary>
        /// Gets the sunscribed node display name from values from configuration parameter, eventParameter and Namespace.
        /// </summary>
        /// <param name="configParam"></param>
        /// <param name="subscribedNode"></param>
        /// <param name="bIsUpdating"></param>
        /// <returns></returns>
        private string GetSubscribedNodeDisplayName(SubscriptionParameterConfig configParam, OpcSubscribedNode subscribedNode, bool bIsUpdating)
        {
            if (bIsUpdating && !string.IsNullOrWhiteSpace(configParam.NodeDisplayName))
                return configParam.NodeDisplayName;
            
            if (subscribedNode != null && !string.IsNullOrWhiteSpace(subscribedNode.DisplayName))
                return subscribedNode.DisplayName;

            string strDisplayName = configParam.NodeID;
            if (!string.IsNullOrEmpty(configParam.NameSpace)) strDisplayName = string.Format("{0} ({1})", strDisplayName, configParam.NameSpace);
            return strDisplayName;
        }

        /// <summary>
        /// Sync the OPCItems configured in config with the OPCItems in the connector UI DB table.
        /// </summary>
        private void SynchronizeConfigParametersWithDbParameters(bool bIsUpdating)
        {
            if (SubscriptionParameter == null)
                return;

            //Get Connector Items from DB
            m_listSubscribedNodes = OpcSubscriptionDataManager.GetSubscribedNodesForService(SubService.UniqueID);

            if (m_session != null)
            {
                foreach (var configParam in SubscriptionParameter)
                {
                    // NumberStyles.None accepts digits only, so "2" is treated as an index while "
                    // 2" or a URI is not.
                    if (uint.TryParse(configParam.NameSpace, NumberStyles.None, CultureInfo.InvariantCulture, out uint nNameSpaceIx))
                    {
                        string strNamespace = null;
                        try
                        {
                            // An index outside the session's namespace table throws or returns
                            // nothing; in that case the configured index is kept as it is.
                            strNamespace = m_session.NamespaceUris.GetString(nNameSpaceIx);
                        }
                        catch { }

                        if (!string.IsNullOrEmpty(strNamespace))
                        {
                            // Example: NameSpace "2" with table entry "urn:plant" becomes
                            // "urn:plant", and OldNameSpace keeps "2" so database rows stored
                            // under the index still match.
                            configParam.OldNameSpace = configParam.NameSpace;
                            configParam.NameSpace = strNamespace;
                        }
                    }
                }
            }
            List<OpcSubscribedNode> listCurrent = new List<OpcSubscribedNode>();
            foreach (var configParam in SubscriptionParameter)
            {
                // Event parameter name pattern "namespace;type=id"; for example
                // "urn:plant;1=Temp1" for a node whose type value is 1.
                string strScEventParmName = configParam.NameSpace + ';' + ((int)configParam.NodeIDType).ToString() + '=' + configParam.NodeID;
                OpcSubscribedNode subsItem = null;

                // check if db item exists
                if (m_listSubscribedNodes != null)
                {
                    // A row matches when its namespace equals either the current or the former
                    // namespace and the node id is the same.
                    subsItem = m_listSubscribedNodes.FirstOrDefault(n => (n.NameSpace == configParam.NameSpace || n.NameSpace == configParam.OldNameSpace) && n.NodeId == configParam.NodeID);
                    if (subsItem != null)
                    {
                        subsItem.DisplayName = GetSubscribedNodeDisplayName(configParam, subsItem, bIsUpdating);
                        configParam.NodeDisplayName = subsItem.DisplayName;
                        subsItem.Deadband = configParam.DeadBand;
                        listCurrent.Add(subsItem);
                        // Rows found via an index namespace get their namespace and event
                        // parameter name rewritten in the database, but only when the row already
                        // has an event parameter id.
                        if (!string.IsNullOrEmpty(configParam.OldNameSpace) && subsItem.EventParameterID != 0)
                        {
                            OpcSubscriptionDataManager.UpdateNodeNamespace(SubService.UniqueID, subsItem.EventParameterID, configParam.NameSpace, strScEventParmName);
                        }
                    }
                }

                // item not exists create it
                if (subsItem == null)
                {
                    // New rows start with event generation enabled, an absolute deadband type and
                    // event parameter id 0. subsItem is still null while this initializer runs, so
                    // the display name comes from the configuration.
                    subsItem = new OpcSubscribedNode()
                    {
                        //set default values from config
                        NameSpace = configParam.NameSpace,
                        Deadband = configParam.DeadBand,
                        DeadbandTyp = (int)OpcDeadbandType.Absolute,
                        NodeIdTyp = (int)configParam.NodeIDType,
                        NodeId = configParam.NodeID,

                        // overwrite default values
                        GenerateEvents = (int)OpcEventOnDataChange.Event,

                        //set new values
                        UniqueConnectionID = SubService.UniqueID,
                        DisplayName = GetSubscribedNodeDisplayName(configParam, subsItem, bIsUpdating),
                        EventParameterID = 0,
                        EventParameterName = strScEventParmName
                    };

                    listCurrent.Add(subsItem);
                }
            }

            // sync items from config with items at db
            OpcSubscriptionDataManager.SyncSubscribedNodes(SubService.UniqueID, listCurrent);

            // get synced items from db
            m_listSubscribedNodes = OpcSubscriptionDataManager.GetSubscribedNodesForService(SubService.UniqueID);
        }

        /// <summary>
        /// Read all monitored items, where no value has been read yet
        /// </summary>
        private void ReadUnreadMonitoredItems()
        {
            // read values of monitored items, if no value has been read yet
            foreach (var item in m_connection.MonitoredItems)
            {
                if (item.LastValue == null)
                    ReadValue(item);
            }
        }

        /// <summary>
        /// Reads the value of the monitored item
        /// </summary>
        /// <param name="item"></param>
        private void ReadValue(UaClientMonitoredItem item)
        {
            if (item.CallResult != ServerCallResults.BadNodeId)
            {
                DataValue dataValue = null;
                ServerCallResults callResult = PerformServerCall("ReadValue", () => 
                {
                    dataValue = m_session.ReadValue(item.Id);
                }, item.Id ?? (NodeId)item.DataItem?.NodeId);

                item.CallResult = callResult;
                item.LastValue = dataValue;

                if (dataValue == null)
                {
                    Logger.LogWarn($"No Value for {item.DataItem?.NodeId} retrieved, CallResult: {callResult}.");
                    if (callResult == ServerCallResults.OK)
                    {
                        Logger.LogWarn($"No Value retrieved, but positive call result. Changing CallResult to {ServerCallResults.BadNodeId}.");
                        item.CallResult = ServerCallResults.BadNodeId;
                    }
                }
                else
                {
                    Logger.LogDebug($"Value read: {ToDebugString((NodeId)item.DataItem?.NodeId, dataValue)}, CallResult: {callResult}");
                    
                    if (dataValue.WrappedValue.TypeInfo == null || dataValue.WrappedValue.TypeInfo.BuiltInType == BuiltInType.Null)
                    {
                        Logger.LogWarn($"No valid Value type for {item.DataItem?.NodeId} retrieved, CallResult: {callResult}.");
                        if (callResult == ServerCallResults.OK)
                        {
                            Logger.LogWarn($"No valid Value type retrieved, but positive call result. Changing CallResult to {ServerCallResults.BadNodeId}.");
                            item.CallResult = ServerCallResults.BadNodeId;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ignores the notification passed in and drains the queue filled by
        /// MonitoredItem_NotificationHandler instead. The queue is copied and then cleared so the
        /// list is not iterated while notifications are being added. An event is only sent when at
        /// least one item's text value changed.
        /// </summary>
        private void subscription_FastDataChanged(Subscription subscription, DataChangeNotification dataChangeNotification, IList<string> target)
        {
            Logger.LogDebug("Data change notification received.");

            // check if changes available
            if (m_publishedNotifications == null || m_publishedNotifications.Count() == 0)
            {
                Logger.LogDebug("No data changes available.");
            }
            else
            {
                // update saved values
                var dataChanges = new List<MonitoredItemDataChange>(m_publishedNotifications.DataChanges);

                m_publishedNotifications.Clear();
                var bValueChanged = false;

                foreach (var dataChange in dataChanges)
                {
                    var bValueOfItemChanged = m_connection.UpdateValue(dataChange.MonitoredItem.StartNodeId, dataChange.Notification.Value);
                    // Accumulates with OR so a single changed item is enough to send the event.
                    bValueChanged |= bValueOfItemChanged;

                    // trace current values for all items
                    if (bValueOfItemChanged)
                        Logger.LogDebugFormat("Changed: " + ToDebugString(dataChange.MonitoredItem.StartNodeId, dataChange.Notification.Value));
                    else
                        Logger.LogDebugFormat("Not changed: " + ToDebugString(dataChange.MonitoredItem.StartNodeId, dataChange.Notification.Value));
                }
            
                if (!bValueChanged)
                {
                    Logger.LogDebug("No event generated because no values have changed.");
                }
                else
                    GenerateEventFromMonitoredItems(ReadValueType.ValueChanged);
            }
        }

        /// <summary>
        /// Sends one event containing the last value of every monitored item. Nothing is sent when
        /// there are no items or every item is BadNodeId. The timestamp is the server timestamp of
        /// the item with the newest source timestamp, or the current UTC time when no item has a
        /// value.
        /// </summary>
        private void GenerateEventFromMonitoredItems(ReadValueType readValueType)
        {
            if (m_connection != null && m_connection.MonitoredItems != null && m_connection.MonitoredItems.Count > 0 && m_connection.MonitoredItems.Count(m => m.CallResult != ServerCallResults.BadNodeId) > 0)
            {
                // create XML message
                UaClientMonitoredItem latestEvent = m_connection.MonitoredItems.Where(m => m.LastValue != null).OrderByDescending(m => m.LastValue.SourceTimestamp).FirstOrDefault();
                DateTime currentTime = DateTime.UtcNow;

                if (latestEvent == null)
                    Logger.LogWarn("A timestamp could not be retrieved for generating an event");
                else
                    currentTime = latestEvent.LastValue.ServerTimestamp;

                CXMLMessage xmlMessage = CXMLMessage.CreateEventMessage();

                xmlMessage.SetTimestamp(currentTime);

                xmlMessage.PutNode("mm_message/mm_header/@service_from", SubService.MainModule.GetServiceFrom(SubService));
                xmlMessage.PutNode("mm_message/mm_header/@timestamp", currentTime.ToString("yyyy-MM-dd HH:mm:ss"));
                xmlMessage.PutNode("mm_message/mm_event/@type", "ConnectorEvent");
                xmlMessage.PutNode("mm_message/mm_event/@name", "NewConnectorEvent");
                xmlMessage.PutEventParameter("ReadType", readValueType.ToString());

                XmlEventParameterCollection updatedEventParameter = new XmlEventParameterCollection();
                foreach (var item in m_connection.MonitoredItems)
                {
                    string strEventParameterName = item.GetEventParameterName();
                    // DateTime values are written as typed DateTime parameters; everything else is
                    // written as invariant text from GetStringValue.
                    if (item.LastValue != null && item.LastValue.Value != null && item.LastValue.Value.GetType() == typeof(DateTime))
                        updatedEventParameter.SetParamIfHasValue(strEventParameterName, (DateTime)item.LastValue.Value, Evtaria.Xml.XmlEventParameterTypes.DateTime);
                    else
                        updatedEventParameter.SetParamIfNotEmpty(strEventParameterName, GetStringValue(item.LastValue));
                }

                xmlMessage.PutEventParameters(updatedEventParameter);

                xmlMessage.PutNode("mm_message/mm_header/@service_from_guid", SubService.ServiceID.ToString());

                // The event timestamp is passed along with the message.
                SubService.MainModule.SendMessage(xmlMessage, currentTime, SubService, "SendMessage", true);
            }
            else
            {
                Logger.LogInfo("There are no monitored nodes to generate an event for.");
            }
        }

        /// <summary>
        /// Runs one server operation and converts an exception into a ServerCallResults value after
        /// logging it. Unknown node ids return BadNodeId at once. Session, TCP and
        /// connection-closed errors are logged as connection errors and then tear the service down
        /// with Uninitialize. With bThrowException set, the exception is rethrown after logging,
        /// before any teardown.
        /// </summary>
        private ServerCallResults PerformServerCall(string strOperation, Action action, NodeId nodeId = null, bool bThrowException = false)
        {
            try
            {
                Logger.LogDebugFormat("Performing {0}", strOperation);
                action();
                return ServerCallResults.OK;
            }
            catch (Exception ex)
            {
                string strExMsg;
                ServerCallResults callResult = ServerCallResults.UnknownError;
                bool bReinitConnection = false;
                
                if (ex is ServiceResultException)
                {
                    ServiceResultException sEx = ex as ServiceResultException;

                    if (sEx.StatusCode == 0x80340000)       // BadNodeIdUnknown
                    {
                        Logger.LogErrorFormat(string.Format("Server does not recognize node '{0}'", nodeId));
                        return ServerCallResults.BadNodeId;
                    }

                    StringBuilder strGebSrvExBuilder = new StringBuilder();
                    switch (sEx.StatusCode)
                    {
                        case 0x80250000:    // BadSessionIdInvalid
                        case 0x80820000:    // BadTcpInternalError
                        case 0x80AE0000:    // BadConnectionClosed
                            bReinitConnection = true;
                            callResult = ServerCallResults.ConnectionError;
                            strGebSrvExBuilder.AppendLine("Connection error. Connector will be reinitialized. Details:");
                            break;
                        // This code and the two below are all treated as timeouts and get no extra
                        // heading text.
                        case 0x00AA0000:
                        case 0x800A0000:      // BadTimeout
                        case 0x80850000:      // BadRequestTimeout
                            callResult = ServerCallResults.Timeout;
                            break;
                        default:
                            strGebSrvExBuilder.AppendLine("General error:");
                            break;
                    }
                    strGebSrvExBuilder.AppendFormat("\tStatusCode: {0} ({1})\r\n", sEx.StatusCode, StatusCodes.GetBrowseName(sEx.StatusCode));

                    if (!string.IsNullOrEmpty(sEx.AdditionalInfo))
                        strGebSrvExBuilder.AppendFormat("\tAdditionalInfo: {0}\r\n", sEx.AdditionalInfo);

                    strExMsg = strGebSrvExBuilder.ToString();
                }
                else
                {
                    strExMsg = "General non-service error.";
                }

                StringBuilder strBuilderError = new StringBuilder();
                strBuilderError.AppendFormat("Error performing {0}. ", strOperation);
                strBuilderError.AppendFormat("{0}\r\n", strExMsg);

                strBuilderError.AppendLine(Logger.FormatExceptionLogString(ex));

                Logger.LogError(strBuilderError.ToString());

                if (bThrowException)
                    throw ex;

                if (bReinitConnection)
                    Uninitialize();

                return callResult;
            }
        }

        /// <summary>
        /// Returns the string value of the OPC-UA data value
        /// </summary>
        /// <param name="dataValue"></param>
        private static string GetStringValue(DataValue dataValue)
        {
            // Null data values and null values both give an empty string, which SetParamIfNotEmpty
            // then leaves out of the event.
            if (dataValue == null || dataValue.Value == null)
                return "";

            // Floating-point and decimal values are formatted with the invariant culture, so 1.5
            // becomes "1.5" on every machine. UpdateValue compares these strings, so the culture
            // cannot make the same value look changed.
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
                
            return dataValue.WrappedValue.ToString();
        }

        /// <summary>
        /// Builds a log line with the value, wrapped value, type, status and both timestamps; for a
        /// null value only the node id is shown.
        /// </summary>
        internal static string ToDebugString(NodeId nodeId, DataValue dataValue)
        {
            if (dataValue == null) return $"NodeId: {nodeId}, Value: {dataValue}";
            return $"NodeId: {nodeId}, Value: {dataValue.Value}, Wrapped: {dataValue.WrappedValue}, Type: {dataValue.WrappedValue.TypeInfo}, StatusCode: {dataValue.StatusCode}, Server Time: {dataValue.ServerTimestamp}, Source Time: {dataValue.SourceTimestamp}";
        }

        #region Notification handler

        /// <summary>
        /// Runs for every monitored-item notification and only queues it; processing happens in
        /// subscription_FastDataChanged. The as-cast leaves Notification null when the value is not
        /// a MonitoredItemNotification.
        /// </summary>
        private void MonitoredItem_NotificationHandler(MonitoredItem monitoredItem, MonitoredItemNotificationEventArgs args)
        {
            if (m_publishedNotifications == null) m_publishedNotifications = new PublishedNotifications();

            var n = args.NotificationValue as MonitoredItemNotification;

            var monitoredItemDataChange = new MonitoredItemDataChange
            {
                MonitoredItem = monitoredItem,
                Args = args,
                Notification = n
            };

            m_publishedNotifications.AddDataChange(monitoredItemDataChange);
        }

        #endregion

        private void m_subscription_StateChanged(Subscription subscription, SubscriptionStateChangedEventArgs e)
        {

        }

        private void m_subscription_PublishStatusChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Forwards the item notifications to ReadSubscribedValuesAndCreateEvent.
        /// </summary>
        private void subscription_DataChanged(Subscription subscription, DataChangeNotification dataChangeNotification, IList<string> target)
        {
            ReadSubscribedValuesAndCreateEvent(dataChangeNotification.MonitoredItems);
        }

        /// <summary>
        /// Turns stored node data into an ExpandedNodeId. A namespace that parses as a ushort is
        /// used as an index, anything else is used as a namespace URI. Id types 0 to 3 are numeric,
        /// string, GUID and opaque, matching the OPC UA IdType order. Any other type returns null,
        /// and malformed numbers or GUIDs throw for the caller to catch.
        /// </summary>
        private ExpandedNodeId ParseNodeID(string strNodeId, int nIdType, string strNamespace)
        {
            if (ushort.TryParse(strNamespace, NumberStyles.None, CultureInfo.InvariantCulture, out ushort nNamespaceIx))
            {
                switch (nIdType)
                {
                    case 0:
                        return new ExpandedNodeId(uint.Parse(strNodeId), nNamespaceIx);
                    case 1:
                        return new ExpandedNodeId(strNodeId, nNamespaceIx);
                    case 2:
                        return new ExpandedNodeId(new NodeId(Guid.Parse(strNodeId), nNamespaceIx));
                    case 3:
                        // The opaque form skips the first two characters and reads hex pairs after
                        // them; for example "0x0A0B" has length 6, which gives 2 bytes read from
                        // positions 2 and 4.
                        var bytes = new Byte[strNodeId.Length / 2 - 1];
                        for (int i = 0; i < bytes.Length; i++)
                        {
                            bytes[i] = (Byte)Convert.ToInt32(strNodeId.Substring(i * 2 + 2, 2), 16);
                        }
                        return new ExpandedNodeId(bytes, nNamespaceIx);
                }
            }
            else
            {
                switch (nIdType)
                {
                    case 0:
                        return new ExpandedNodeId(uint.Parse(strNodeId), strNamespace);
                    case 1:
                        return new ExpandedNodeId(strNodeId, strNamespace);
                    case 2:
                        return new ExpandedNodeId(new NodeId(Guid.Parse(strNodeId)), strNamespace);
                    case 3:
                        var bytes = new Byte[strNodeId.Length / 2 - 1];
                        for (int i = 0; i < bytes.Length; i++)
                        {
                            bytes[i] = (Byte)Convert.ToInt32(strNodeId.Substring(i * 2 + 2, 2), 16);
                        }
                        return new ExpandedNodeId(bytes, strNamespace);
                }
            }
            return null;
        }

        /// <summary>
        /// Builds and sends a ValueChanged event straight from one notification batch while holding
        /// a lock on SubService. The notification at position ix is paired with the subscribed node
        /// at the same position in m_listSubscribedNodes, so both lists are assumed to be in the
        /// same order. Any error is logged and not rethrown.
        /// </summary>
        private void ReadSubscribedValuesAndCreateEvent(MonitoredItemNotificationCollection monitoredItems)
        {
            if (monitoredItems == null || monitoredItems.Count == 0)
                return;

            try
            {
                lock (SubService)
                {
                    Logger.LogDebug("** Datachange Notification received");

                    CXMLMessage xmlMessage = CXMLMessage.CreateEventMessage();

                    xmlMessage.PutNode("mm_message/mm_header/@service_from", SubService.MainModule.GetServiceFrom(SubService));
                    xmlMessage.PutNode("mm_message/mm_header/@timestamp", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"));
                    xmlMessage.PutNode("mm_message/mm_event/@type", "ConnectorEvent");
                    xmlMessage.PutNode("mm_message/mm_event/@name", "NewConnectorEvent");
                    xmlMessage.PutEventParameter("ReadType", ReadValueType.ValueChanged.ToString());

                    XmlEventParameterCollection updatedEventParameter = new XmlEventParameterCollection();
                    //Check for node change notifications
                    for (int ix = 0; ix < monitoredItems.Count; ix++)
                    {
                        MonitoredItemNotification miData = monitoredItems[ix];
                        OpcSubscribedNode nodeParams = m_listSubscribedNodes[ix];

                        ExpandedNodeId nodeId = null;
                        try
                        {
                            nodeId = ParseNodeID(nodeParams.NodeId, nodeParams.NodeIdTyp, nodeParams.NameSpace.Trim());
                        }
                        catch (Exception ex)
                        {
                            Logger.LogDebugFormat("Could not pares NodeID '{0}'. Error: {1}", nodeParams.NodeId, Logger.FormatExceptionLogString(ex));
                            continue;
                        }

                        if (nodeId == null)
                        {
                            continue;
                        }

                        NodeId nidSubscribed = ExpandedNodeId.ToNodeId(nodeId, m_session.NamespaceUris);

                        Logger.LogDebugFormat("Change: {2} for '{0}'. NodeInfo: {1}.", nodeParams.NodeId, GetNodeIdString(nidSubscribed), GetStringValue(miData.Value));

                        // The parameter name is XML-escaped because it is made of namespace and
                        // node id text.
                        string strScEventParmName = SecurityElement.Escape(nodeParams.NameSpace.Trim() + ';' + nodeParams.NodeIdTyp + '=' + nodeParams.NodeId);
                        if (miData.Value != null && miData.Value.Value != null && miData.Value.Value.GetType() == typeof(DateTime))
                            updatedEventParameter.SetParamIfHasValue(strScEventParmName, (DateTime)miData.Value.Value, Evtaria.Xml.XmlEventParameterTypes.DateTime);
                        else
                            updatedEventParameter.SetParamIfNotEmpty(strScEventParmName, GetStringValue(miData.Value));
                    }

                    xmlMessage.PutEventParameters(updatedEventParameter);

                    xmlMessage.PutNode("mm_message/mm_header/@service_from_guid", SubService.ServiceID.ToString());

                    SubService.MainModule.SendMessage(xmlMessage);
                }
            }
            catch (Exception ex)
            {
                Logger.LogErrorFormat("Error receiving monitored item notification: Error: {0}", Logger.FormatExceptionLogString(ex));
            }
        }

        /// <summary>
        /// Returns an empty string for a null node so log lines can include it unconditionally.
        /// </summary>
        private string GetNodeIdString(NodeId nodeId)
        {
            string strNodeInfo = "";
            if (nodeId != null)
                strNodeInfo = string.Format("Identifier: {0}, NameSpaceIndex: {1}, IDType: {2}, IsNullNodeId: {3}.", nodeId.Identifier, nodeId.NamespaceIndex, nodeId.IdType, nodeId.IsNullNodeId);
            return strNodeInfo;
        }

        private void MonitoredItem_Notification(MonitoredItem monitoredItem, MonitoredItemNotificationEventArgs e)
        {
            
        }

        /// <summary>
        /// Syncs with bIsUpdating set, so display names edited in the configuration replace those
        /// in the database.
        /// </summary>
        public override void AfterConfigurationUpdate()
        {
            SynchronizeConfigParametersWithDbParameters(true);
            m_bInitializeAfterSave = true;
        }

        #endregion

        #region PulibshedNotifications
        /// <summary>
        /// One queued notification: the monitored item, the raw event arguments and the
        /// notification cast from them.
        /// </summary>
        public class MonitoredItemDataChange
        {
            public MonitoredItemNotificationEventArgs Args { get; set; }
            public MonitoredItem MonitoredItem { get; set; }
            public MonitoredItemNotification Notification { get; set; }
        }

        /// <summary>
        /// Notification queue shared between the notification threads and the publish callback.
        /// Count, Clear and AddDataChange take the same lock, so adding and clearing never
        /// interleave within one call.
        /// </summary>
        public class PublishedNotifications
        {
            public PublishedNotifications()
            {
                DataChanges = new List<MonitoredItemDataChange>();
            }

            private object m_objLock = new object();

            public List<MonitoredItemDataChange> DataChanges { get; private set; }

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
        }
        #endregion

        /// <summary>
        /// Client-side view of one session: the monitored items with their last values, and the
        /// subscription they belong to.
        /// </summary>
        private class UaClientConnection
        {
            public Session Session { get; }

            public CTraceLogger Logger { get; }

            public Subscription Subscription { get; set; }

            private List<UaClientMonitoredItem> m_listMonitoredItems = new List<UaClientMonitoredItem>();

            public UaClientConnection(CTraceLogger logger, Session session)
            {
                Logger = logger;
                Session = session;
            }

            public List<UaClientMonitoredItem> MonitoredItems => m_listMonitoredItems;

            /// <summary>
            /// Finds the item by identifier and namespace index, marks its CallResult as OK and
            /// replaces LastValue only when the text form differs. Returns false for null input,
            /// for an unknown node, or when only status or timestamps changed; for example 21.5
            /// followed by 21.5 with a new timestamp gives false.
            /// </summary>
            public bool UpdateValue(NodeId nodeId, DataValue value)
            {
                if (value == null || nodeId == null)
                    // no value changed
                    return false;

                var item = m_listMonitoredItems.FirstOrDefault(m => m.Id.Identifier.Equals(nodeId.Identifier) && m.Id.NamespaceIndex == nodeId.NamespaceIndex);
                if (item == null)
                {
                    Logger.LogDebug("Monitored Item not found: " + nodeId?.ToString());
                    return false;
                }

                item.CallResult = ServerCallResults.OK;

                if (OpcServiceUa.GetStringValue(value) != OpcServiceUa.GetStringValue(item.LastValue))
                {
                    Logger.LogDebugFormat("Last Value: " + OpcServiceUa.ToDebugString(item.Id, item.LastValue));
                    Logger.LogDebugFormat("New Value: " + OpcServiceUa.ToDebugString(nodeId, value));
                    item.LastValue = value;
                    return true;
                }
                
                // no value changed
                return false;
            }
        }

        /// <summary>
        /// Its name is written into the "ReadType" event parameter to tell the first read apart
        /// from later changes.
        /// </summary>
        private enum ReadValueType
        {
            ValueChanged,
            InitialRead
        };
    }
}
