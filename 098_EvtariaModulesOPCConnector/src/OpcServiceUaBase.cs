/*
 * Connects a sub-service to an OPC UA server and turns every connection failure into a logged hint
 * and a service status. Initialize loads the application configuration from a file in the main
 * module's base directory and rebuilds the certificate manager. It then discovers the endpoint and
 * opens a session through Connect. Finally it takes subscription nodes and events from the derived
 * class and hands them to the connection. OpcConnection is the shared state: Connect replaces it,
 * while Uninitialize and CloseConnection clear it. Refresh and UpdateSubscription do nothing while
 * it is null, and CheckConnection then returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.ServiceModel;
using Evtaria.Models.Opc;
using Evtaria.Modules.OPCConnector.OpcUa;
using Evtaria.Xml;
using Opc.Ua;
using Opc.Ua.Configuration;

namespace Evtaria.Modules.OPCConnector
{
    /// <summary>
    /// The base class for OPC UA connections.
    /// </summary>
    abstract class OpcServiceUaBase : OpcServiceBase
    {
        /// <summary>
        /// Only a file name; OpcUaConfigurationFilePath joins it with the main module's base
        /// directory.
        /// </summary>
        internal const string OPC_UA_CONFIG_FILE = @"OpcUaConfig.xml";

        #region Configuration Properties

        /// <summary>
        /// Required for the connection to the OPC UA server. The encryption level of security.
        /// </summary>
        [ConfigurationParam]
        public bool UseSecurity { get; set; }

        /// <summary>
        /// The username when connecting to the OPC UA server.
        /// Required only when there is a user token on the server.
        /// May be left empty for anonymous access.
        /// </summary>
        [ConfigurationParam]
        public string Username { get; set; }

        /// <summary>
        /// The password when connecting to the OPC UA server.
        /// Required only when there is a user token on the server.
        /// May be left empty for anonymous access.
        /// </summary>
        [ConfigurationParam(Encrypt = true)]
        public string Password { get; set; }

        /// <summary>
        /// Specifies the client certificate to be used to verify
        /// the client to the server during an application connection.
        /// </summary>
        [ConfigurationParam]
        public string ClientCertificate
        {
            // The value lives in the certificate manager, not in a field, so replacing
            // CertificateManager loses it unless it is copied across, as Initialize does.
            get => CertificateManager.ClientCertificate;
            set => CertificateManager.ClientCertificate = value;
        }

        /// <summary>
        /// Flag indicating whether or not to accept an invalid or untrusted server certificate.
        /// !Attenion! This is 'InSecure'. Do not use on a Production system.
        /// </summary>
        [ConfigurationParam]
        public bool AllowUntrustedServerCertificate { get; set; }

        /// <summary>
        /// Verify server certificate hostname.
        /// </summary>
        [ConfigurationParam]
        public bool VerifyDomainInServerCertificate { get; set; }

        /// <summary>
        /// Setting to configure the timeout used in communication with the server.
        /// </summary>
        [ConfigurationParam]
        public int OperationTimeout { get; set; }

        /// <summary>
        /// Preferred locales for localized strings. Delimiter semicolon.
        /// Empty value is treated as "Any".
        /// Example: "de-DE;en-GB;en-US;de-AT;en-AU"
        /// </summary>
        [ConfigurationParam]
        public string PreferredLocals { get; set; }

        #endregion Configuration Properties

        /// <summary>
        /// AfterConfigurationChange sets this, and only the last step of a fully successful
        /// Initialize clears it, so it stays true after any failed initialization.
        /// </summary>
        protected bool ConfigurationChanged { get; set; } = false;
        /// <summary>
        /// Null when the configuration file was missing at construction; every Initialize replaces
        /// it with a freshly loaded configuration.
        /// </summary>
        private ApplicationConfiguration AppConfig { get; set; }
        private UaCertificateManager CertificateManager { get; set; }

        private static string OpcUaConfigurationFilePath
        {
            get
            {
                // Evaluated on each access, so it always reflects the main module's base directory
                // at that moment.
                MainModule mm = (MainModule)OPCConnectorMainModule.MainModule;
                return System.IO.Path.Combine(mm.BaseDirectory, OPC_UA_CONFIG_FILE);
            }
        }

        public OpcServiceUaBase(OPCConnectorSubService subService) : base(subService)
        {
            // A missing configuration file is left to Initialize, whose handlers report it as the
            // service's status. The manager holds ClientCertificate's value before Initialize runs.
            AppConfig = System.IO.File.Exists(OpcUaConfigurationFilePath) ? LoadApplicationConfiguration() : null;
            CertificateManager = new UaCertificateManager(AppConfig);
        }

        /// <summary>
        /// Initializes the service.
        /// </summary>
        public override void Initialize()
        {
            // Each catch below logs and sets an error status instead of rethrowing, so a failing
            // step inside this try ends as a status whose key tells which kind of failure it was.
            try
            {
                Logger.LogInfo("Start initalization of OPC UA Connection...");

                // The configuration and certificate manager are rebuilt on every initialization,
                // so edits to the configuration file take effect on the next Initialize without
                // recreating the service. The configured client certificate is carried over.
                string strClientCertificate = ClientCertificate;
                // Throws FileNotFoundException when the file is gone; the matching catch below
                // reports it with its own status key.
                AppConfig = LoadApplicationConfiguration();
                CertificateManager = new UaCertificateManager(AppConfig) { ClientCertificate = strClientCertificate };

                // The endpoint's transport settings come from the library defaults, not from the
                // configuration file.
                EndpointConfiguration endpointConfiguration = EndpointConfiguration.Create();
                // Discovery must come before the certificate manager is initialized, because the
                // manager is given the server certificate carried in this endpoint description.
                var endPoint = DiscoveryHelper.GetEndPointDescription(ServerAddress, UseSecurity);

                CertificateManager.Initialize(Logger, UseSecurity, AllowUntrustedServerCertificate, endPoint.ServerCertificate);

                // The null first argument leaves the endpoint outside any endpoint collection.
                var configuredEndpoint = new ConfiguredEndpoint(null, endPoint, endpointConfiguration);
                Logger.LogDebugFormat("Endpoint created. URL: {0}", configuredEndpoint.EndpointUrl);

                // Connect closes any previous session first, so calling Initialize again does not
                // leave an old session open.
                Connect(AppConfig, configuredEndpoint);

                // The status becomes OK as soon as the session exists; if subscription setup then
                // fails, a catch below overwrites it with an error status.
                SubService.SetServiceStatus(ServiceHealths.OK);

                Logger.LogInfo("Session Created.");

                // Both lists are assigned before UpdateSubscription so that it works on what the
                // derived class just returned; the events list is null unless
                // RefreshSubscriptionEvents is overridden.
                OpcConnection.SubscriptionNodes = RefreshSubscriptionNodes();
                OpcConnection.SubscriptionEvents = RefreshSubscriptionEvents();
                UpdateSubscription();

                Logger.LogInfo("Subscription created. Initialization successful.");

                ConfigurationChanged = false;
            }
            catch (ServiceResultException ex)
            {
                // The hex cases are compared against the raw numeric status code, and the named
                // cases use the library's StatusCodes constants. Each case logs a hint for the
                // operator and sets a distinct status key.
                switch (ex.StatusCode)
                {
                    case 0x80820000:
                        Logger.LogErrorFormat("Server not reachable. Please, verify the configured server address '{0}': {1}", ServerAddress, Logger.FormatExceptionLogString(ex));
                        SubService.SetServiceStatus(ServiceHealths.Error, ex, "STATUS_ERROR_SERVER_NOT_REACHABLE");
                        break;

                    case 0x80AB0000:
                        Logger.LogErrorFormat("Url is invalid. Please, verify the configured server address '{0}': {1}", ServerAddress, Logger.FormatExceptionLogString(ex));
                        SubService.SetServiceStatus(ServiceHealths.Error, ex, "STATUS_ERROR_INVALID_URL");
                        break;

                    // Both of these certificate failures share one status key and point to the
                    // server certificate install instructions; an untrusted certificate gets its
                    // own key below.
                    case StatusCodes.BadCertificateInvalid:
                    case StatusCodes.BadCertificateHostNameInvalid:
                        Logger.LogErrorFormat("Error validating server certificate. {0}: {1}", CertificateManager.GetServerCertificateInstallInstructions(), Logger.FormatExceptionLogString(ex));
                        SubService.SetServiceStatus(ServiceHealths.Error, ex, "STATUS_ERROR_SERVER_CERTIFICATE_INVALID");
                        break;

                    case StatusCodes.BadCertificateUntrusted:
                        Logger.LogErrorFormat("Server certificate is not trusted. {0}: {1}", CertificateManager.GetServerCertificateInstallInstructions(), Logger.FormatExceptionLogString(ex));
                        SubService.SetServiceStatus(ServiceHealths.Error, ex, "STATUS_ERROR_SERVER_CERTIFICATE_UNTRUSTED");
                        break;

                    // This one code covers two situations, told apart only by the exact exception
                    // message; any other message under this code is reported as an invalid
                    // configuration file.
                    case 0x80890000:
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

                    case 0x80850000:
                        Logger.LogErrorFormat("Timeout occurs while connecting to server: {0}", Logger.FormatExceptionLogString(ex));
                        SubService.SetServiceStatus(ServiceHealths.Error, ex, "STATUS_ERROR_TIMEOUT");
                        break;

                    // Unlike the server certificate cases, this one logs the client certificate
                    // install instructions.
                    case 0x80860000:
                        Logger.LogErrorFormat("Server rejects certificate. {0}: {1}", CertificateManager.GetClientCertificateInstallInstructions(), Logger.FormatExceptionLogString(ex));
                        SubService.SetServiceStatus(ServiceHealths.Error, ex, "STATUS_ERROR_CERTIFICATE_REJECTED");
                        break;                   

                    case 0x80540000:
                        Logger.LogErrorFormat("Server does not support secure mode. Please disable secure mode and exchange the certificates between client and server.: {0}", Logger.FormatExceptionLogString(ex));
                        SubService.SetServiceStatus(ServiceHealths.Error, ex, "STATUS_ERROR_SECUREMODE_NOT_SUPPORTED");
                        break;

                    // Codes not listed here get the generic unable-to-connect key, the same one
                    // used for the communication and socket exceptions below.
                    default:
                        SubService.SetServiceStatus(ServiceHealths.Error, ex, "STATUS_ERROR_UNABLE_TO_CONNECT");
                        Logger.LogErrorFormat("Generic Error while connecting to server: {0}", Logger.FormatExceptionLogString(ex));
                        break;
                }
            }
            catch (UaNodeException ex)
            {
                // Each failing node appears as its id followed by its namespace in parentheses, so
                // two nodes give a list like "A (x), B (y)".
                string nodeList = string.Join(", ", ex.Nodes.Select(n => $"{n.SubscriptionNode.NodeId} ({n.SubscriptionNode.Namespace})").ToArray());
                Logger.LogErrorFormat("One or more nodes subscriptions reported errors: {0}. Error Type: {1}", nodeList, ex.ErrorType.ToString());
                // Only a bad node id gets its own status key; every other error type is reported
                // as a connectivity problem. The node list is passed in place of the exception.
                this.SubService.SetServiceStatus(
                    ServiceHealths.Error,
                    ex.ErrorType == ServerCallResults.BadNodeId ? "STATUS_ERROR_NODE_BAD_ID" : "STATUS_ERROR_NODE_CONNECTIVITY",
                    nodeList);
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
            catch (CommunicationException ex)
            {
                Logger.LogErrorFormat("CommunicationError occurs while connecting to server: {0}", Logger.FormatExceptionLogString(ex));
                SubService.SetServiceStatus(ServiceHealths.Error, ex, "STATUS_ERROR_UNABLE_TO_CONNECT");
            }
            catch (SocketException ex)
            {
                Logger.LogErrorFormat("Socket exception occurs while connecting to server: {0}", Logger.FormatExceptionLogString(ex));
                SubService.SetServiceStatus(ServiceHealths.Error, ex, "STATUS_ERROR_UNABLE_TO_CONNECT");
            }
            catch (TimeoutException ex)
            {
                Logger.LogErrorFormat("A timeout occurs while connecting to server: {0}", Logger.FormatExceptionLogString(ex));
                SubService.SetServiceStatus(ServiceHealths.Error, ex, "STATUS_ERROR_TIMEOUT");
            }
            catch (Exception e)
            {
                // Anything not matched by the catches above ends here with the unknown-error
                // status.
                SubService.SetServiceStatus(ServiceHealths.Error, e, "STATUS_ERROR_UNKNOWN");
                Logger.LogErrorFormat("Unknown exception occurs while connecting to server: {0}", Logger.FormatExceptionLogString(e));
            }
        }

        internal static string[] GetInstalledClientCertificateNames()
        {
            // Being static, it loads the configuration without the instance's logging. It throws
            // FileNotFoundException when the file is missing, so the caller must handle that.
            return UaCertificateManager.GetInstalledClientCertificateNames(LoadApplicationConfiguration(OpcUaConfigurationFilePath));
        }

        public override void Uninitialize()
        {
            Logger.LogDebug("Removing Subscriptions and close session...");
            // The status passes through Starting while the connection is torn down and ends at
            // Stopped. Clearing OpcConnection makes CheckConnection return false afterwards.
            SubService.SetServiceStatus(ServiceHealths.Starting);
            OpcConnection?.Uninitialize();
            OpcConnection = null;
            SubService.SetServiceStatus(ServiceHealths.Stopped);
            Logger.LogDebug("Service successfully uninitialized.");
        }

        public override void Refresh()
        {
            // Without an open connection there is nothing to update, so a refresh before a
            // successful Initialize is skipped silently.
            if (OpcConnection != null)
            {
                OpcConnection.SubscriptionNodes = RefreshSubscriptionNodes();
                OpcConnection.SubscriptionEvents = RefreshSubscriptionEvents();
                UpdateSubscription();
            }
        }

        public override bool CheckConnection()
        {
            // A null connection yields null here, and GetValueOrDefault turns that into false.
            return (OpcConnection?.CheckConnection()).GetValueOrDefault();
        }

        public override void HandleMessage(CXMLMessage xmlMessage)
        {
            string strMessageType = xmlMessage.GetNodeValue("mm_message/mm_header/@type");
            Logger.LogDebug("Handle Message was called, but will be ignored. Message type: " + strMessageType);

            // Every message type except "status" is answered with a rejected status message and
            // error code -1; status messages are only logged.
            if (strMessageType != "status")
            {
                ((MainModule)OPCConnectorMainModule.MainModule).SendStatusMessage(xmlMessage, "rejected", -1, string.Format(StringTable.ERROR_UNABLE_TO_HANDLE_MESSAGE, StringTable.ERROR_MESSAGE_HANDLING_NOT_SUPPORTED));
            }            
        }

        public override void AddSpecialConfiguration(CXMLMessage xmlMessage)
        {
            // No special config available
        }

        public override void AfterConfigurationChange()
        {
            // Only records the change; nothing reconnects here.
            ConfigurationChanged = true;
        }

        private ApplicationConfiguration LoadApplicationConfiguration()
        {
            Logger.LogDebugFormat("Loading OPC UA configuration from '{0}'...", OpcUaConfigurationFilePath);
            ApplicationConfiguration configuration = LoadApplicationConfiguration(OpcUaConfigurationFilePath);
            Logger.LogDebug("Application configuration loaded successfully.");
            return configuration;
        }

        private static ApplicationConfiguration LoadApplicationConfiguration(string strOpcUAConfigFile)
        {
            // Checked first so that a missing file surfaces as FileNotFoundException carrying the
            // path, which Initialize reports with its own status key.
            if (!System.IO.File.Exists(strOpcUAConfigFile))
            {
                throw new System.IO.FileNotFoundException("The configuration file of the OpcUA application was not found.", strOpcUAConfigFile);
            }

            // Sets the process-wide current directory to the module's base directory before
            // loading, so relative paths met while loading resolve against it.
            System.IO.Directory.SetCurrentDirectory(((MainModule)OPCConnectorMainModule.MainModule).BaseDirectory);
            ApplicationInstance application = new ApplicationInstance();
            return application.LoadApplicationConfiguration(strOpcUAConfigFile, true);
        }

        #region Subscriptions

        /// <summary>
        /// Gets the list of subscription nodes.
        /// </summary>
        protected abstract List<OpcUaSubscriptionNode> RefreshSubscriptionNodes();

        /// <summary>
        /// Returns null when not overridden; Initialize and Refresh assign the result to the
        /// connection unchanged.
        /// </summary>
        protected virtual List<OpcUaEventSubscriptionInfo> RefreshSubscriptionEvents()
        {
            return null;
        }

        /// <summary>
        /// Empty default; derived classes override it to react when event subscription info
        /// changes.
        /// </summary>
        protected internal virtual void OnEventInfoUpdated(OpcUaEventSubscriptionInfo opcUaEventInfo)
        {
        }

        /// <summary>
        /// Empty default; derived classes override it to raise an event from a subscription event
        /// and its filter field values.
        /// </summary>
        protected internal virtual void RaiseEAEvent(OpcUaEventSubscriptionInfo subscriptionEvent, Dictionary<string, object> filterFields)
        {
        }

        /// <summary>
        /// Each derived class decides how a batch of node value changes is turned into events.
        /// </summary>
        protected internal abstract void RaiseEAEvents(List<UaNodeChangeInfo> nodeValues, ReadValueType readValueType);

        /// <summary>
        /// Gets the open OPC UA connection.
        /// </summary>
        protected UaClientConnection OpcConnection { get; private set; }

        /// <summary>
        /// Closes the session before dropping the reference; unlike Uninitialize, it leaves the
        /// service status untouched.
        /// </summary>
        private void CloseConnection()
        {
            if (OpcConnection != null)
            {
                OpcConnection.CloseSession();
                OpcConnection = null;
            }
        }

        private void Connect(ApplicationConfiguration appConfig, ConfiguredEndpoint endPoint)
        {
            Logger.LogDebug("Creating new session");

            // This runs before the try, so a failure while closing the old session skips the
            // logging below but still reaches Initialize.
            CloseConnection();

            try
            {
                // The connection is assigned before its session is created, so if CreateSession
                // throws, the field holds a connection without a session until the next Connect or
                // Uninitialize. MaxSize is cast to uint, and every monitored item gets a fixed
                // sampling interval of 1000.
                OpcConnection = new UaClientConnection(
                    this,
                    new ConnectionSettings()
                    {
                        Session = new SessionSettings()
                        {
                            KeepAliveTime = KeepAliveTime,
                            OperationTimeout = OperationTimeout
                        },
                        Subscription = new SubscriptionSettings()
                        {
                            MaxNotificationsPerPublish = (uint)MaxSize,
                            PublishingInterval = EventPublishInterval
                        },
                        MonitoredItem = new MonitoredItemSettings()
                        {
                            SamplingInterval = 1000
                        }
                    });

                UserIdentity userIdentity = null;
                // Credentials are passed only when the username has non-whitespace text and the
                // password is non-empty; otherwise userIdentity stays null when CreateSession is
                // called.
                if (!string.IsNullOrWhiteSpace(Username) && !string.IsNullOrEmpty(Password))
                {
                    userIdentity = new UserIdentity(Username, Password);
                }

                // Host name checking is enabled only in secure mode; with UseSecurity false,
                // VerifyDomainInServerCertificate has no effect.
                bool verifyDomain = UseSecurity && VerifyDomainInServerCertificate;

                // Entries are trimmed and empty ones dropped, so " de-DE; ;en-US" gives ["de-DE",
                // "en-US"]. A null setting passes null, while an empty string gives an empty
                // array.
                var localePref = PreferredLocals?.Split(';').Select(l => l.Trim()).Where(l => !string.IsNullOrEmpty(l)).ToArray();

                OpcConnection.CreateSession(appConfig, endPoint, SubService.Name, userIdentity, verifyDomain, localePref);
            }
            catch (Exception ex)
            {
                // Logs and rethrows, so the catch blocks in Initialize still classify the error.
                Logger.LogError("Colud not create Session", ex.Message);
                throw;
            }
        }

        protected virtual void UpdateSubscription()
        {
            // Does nothing while there is no connection.
            OpcConnection?.UpdateSubscription(true);
        }

        internal bool SendInfoMessage(string infoType, string description, int errorCode)
        {
            // Forwards to the sub-service's main module, passing the sub-service along, and
            // returns the main module's result unchanged.
            return SubService.MainModule.SendInfoMessage(SubService, infoType, description, errorCode);
        }
        #endregion Subscriptions
    }
}
