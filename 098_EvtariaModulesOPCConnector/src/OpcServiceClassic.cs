/*
 * Implements classic OPC access. Depending on the scheme of ServerAddress, it owns either an
 * Alarms and Events (AE) connector or a Data Access (DA) connector, never both, copies its
 * settings onto it and connects during Initialize. Incoming event messages are parsed, verified
 * and queued on an AE connector, while a DA connector only gets a transmitted reply. Event
 * parameter tables are reloaded from the database under a lock whenever Refresh runs, and a list
 * of discoverable servers is built once for the configuration interface.
 */
using System;
using System.Net;
using System.Text;
using System.Threading;

using Evtaria.Modules.OPCConnector.Connectors;
using Evtaria.Modules.OPCConnector.Events;

using Evtaria.Common;
using Evtaria.Common.ExceptionHandling;
using Evtaria.Xml;


namespace Evtaria.Modules.OPCConnector
{
    public class OpcServiceClassic : OpcServiceBase
    {
        #region Members/Properties

        /// <summary>
        /// Copied only onto a DA connector.
        /// </summary>
        private double m_fDeadband = 0.0;
        [ConfigurationParam]
        public double Deadband
        {
            get
            {
                return m_fDeadband;
            }

            set
            {
                m_fDeadband = value;
            }
        }

        /// <summary>
        /// This and ReattemptAcknowledgeInterval are copied only onto an AE connector.
        /// </summary>
        private int m_iMaxAcknowledgeAttempts = 3;
        [ConfigurationParam]
        public int MaxAcknowledgeAttempts
        {
            get
            {
                return m_iMaxAcknowledgeAttempts;
            }
            set
            {
                m_iMaxAcknowledgeAttempts = value;
            }
        }

        private int m_iReattemptAcknowledgeInterval = 30000;
        [ConfigurationParam]
        public int ReattemptAcknowledgeInterval
        {
            get
            {
                return m_iReattemptAcknowledgeInterval;
            }
            set
            {
                m_iReattemptAcknowledgeInterval = value;
            }
        }

        private OpcInterfaces.ServerDiscoverer m_serverDiscover;
        public OpcInterfaces.ServerDiscoverer ServerDiscoverer
        {
            get
            {
                return m_serverDiscover;
            }
        }

        /// <summary>
        /// Semicolon-separated server list, built on first request and kept afterwards, even when
        /// empty.
        /// </summary>
        private string m_strServers;

        private EventProviderData.EventParameterValuesDataTable m_dtEventParameterValues;
        /// <summary>
        /// The getter waits for a running reload and returns the current table reference. The
        /// setter takes no lock and is assigned inside SetEventParameterValues, which already holds
        /// it.
        /// </summary>
        public EventProviderData.EventParameterValuesDataTable EventParameterValues
        {
            get
            {
                lock (m_eventParameterLock)
                {
                    return m_dtEventParameterValues;
                }
            }
            set
            {
                m_dtEventParameterValues = value;
            }
        }

        private EventProviderData.EventParametersDataTable m_dtEventParameters;
        public EventProviderData.EventParametersDataTable EventParameters
        {
            get
            {
                lock (m_eventParameterLock)
                {
                    return m_dtEventParameters;
                }
            }

            set
            {
                m_dtEventParameters = value;
            }
        }

        /// <summary>
        /// The single active connector. AeConnector and DaConnector are typed views of it, so at
        /// most one of them is non-null.
        /// </summary>
        private BaseConnector m_connector;
        public BaseConnector Connector
        {
            get
            {
                return m_connector;
            }
        }

        public AeConnector AeConnector
        {
            get
            {
                return m_connector as AeConnector;
            }
        }
        public DaConnector DaConnector
        {
            get
            {
                return m_connector as DaConnector;
            }
        }
        /// <summary>
        /// Guards the two event parameter tables during a reload.
        /// </summary>
        object m_eventParameterLock = new object ();

        #endregion

        #region Constructors

        public OpcServiceClassic(OPCConnectorSubService subService)
            : base(subService)
        {
        }

        #endregion

        #region OpcServiceBase

        /// <summary>
        /// Only an active sub service connects; an inactive one disconnects an existing connection
        /// and leaves the health untouched. A failed Connect optionally starts background
        /// reconnection, reports a warning to the main module and then throws. The catch below then
        /// sets Error with the unable-to-connect status before the exception reaches the sub
        /// service.
        /// </summary>
        public override void Initialize()
        {
            try
            {
                if (SubService.IsActive)
                {
                    SubService.SetServiceStatus(ServiceHealths.Starting);

                    EnsureConnector();

                    // EnsureConnector leaves Connector unchanged when ServerAddress is empty or
                    // its scheme is not recognised, so this call uses whatever connector existed
                    // before.
                    if (!Connector.Connect())
                    {
                        if (Connector.AutoReconnect && !Connector.IgnoreReconnection)
                            Connector.StartReconnection();

                        SubService.MainModule.SendInfoMessage(SubService, "warning", StringTable.EVENT_WARN_UNABLE_TO_CONNECT, -1);

                        throw new OpcConnectorException(StringTable.EVENT_WARN_UNABLE_TO_CONNECT, null);
                    }

                    SubService.SetServiceStatus(ServiceHealths.OK);

                    Logger.LogDebug("Initialization successful");
                }
                else
                {
                    if (Connector != null && Connector.IsConnected)
                    {
                        Connector.Disconnect();
                    }
                }
            }
            catch (OpcConnectorException ex)
            {
                SubService.SetServiceStatus(ServiceHealths.Error, ex, "STATUS_ERROR_UNABLE_TO_CONNECT");
                Logger.LogErrorFormat("Could not connect to Server. Error:{0}", ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Disposes whichever connector exists and clears the reference; a later Initialize creates
        /// a new one through EnsureConnector. GC.Collect then forces a full garbage collection.
        /// </summary>
        public override void Uninitialize()
        {
            if (AeConnector != null)
            {
                AeConnector.Dispose();
                m_connector = null;
            }

            if (DaConnector != null)
            {
                DaConnector.Dispose();
                m_connector = null;
            }

            GC.Collect();
        }

        public override void HandleMessage(CXMLMessage xmlMessage)
        {
            // Applies the module's culture as this thread's UI culture so culture-dependent work
            // on this thread follows the configured language.
            OPCConnectorMainModule module = SubService.MainModule as OPCConnectorMainModule;

            if (module != null)
                Thread.CurrentThread.CurrentUICulture = module.CurrentCulture;

            int nMessageIndex = 0;
            int.TryParse(xmlMessage.GetNodeValue("mm_message/mm_header/@index"), out nMessageIndex);
            try
            {
                // Inner handlers map errors to replies: a null argument or a rejection answers
                // rejected, and an OpcConnectorException answers failed. Any other exception is
                // wrapped into an OpcConnectorException for the outer handler. With neither
                // connector present, the message is rejected as having no connector configured.
                try
                {
                    if (AeConnector != null)
                    {
                        
                        EventStatusMessage eventStatusMessage = AeConnector.ParseMessage(xmlMessage);
                        AeConnector.VerifyMessage(eventStatusMessage);
                        AeConnector.AddAeEventMessage(eventStatusMessage);
                    }
                    else if (DaConnector != null)
                    {
                        // Send an empty transmitted message since the DA connector has no use for single events
                        SubService.MainModule.SendStatusMessage(xmlMessage, "transmitted", 0, string.Empty);
                    }
                    else
                    {
                        throw new OpcConnectorRejectedException(StringTable.ERROR_NO_CONNECTOR_CONFIGURED, null);
                    }
                }
                catch (ArgumentNullException ex)
                {
                    SubService.MainModule.HandleException(ex, ExceptionLevel.Warning, ExceptionFlags.None, -1, SubService, SubService.Logger);
                    SubService.MainModule.SendStatusMessage(xmlMessage, "rejected", -1, string.Format(StringTable.ERROR_UNABLE_TO_HANDLE_MESSAGE, string.Format(StringTable.ERROR_STATE_ARGUMENT_NULL,ex.Message)));
                }
                catch (OpcConnectorRejectedException ex)
                {
                    SubService.MainModule.HandleException(ex, ExceptionLevel.Warning, ExceptionFlags.None, -1, SubService, SubService.Logger);
                    SubService.MainModule.SendStatusMessage(xmlMessage, "rejected", -1, string.Format(StringTable.ERROR_UNABLE_TO_HANDLE_MESSAGE, ex.Message));
                }
                catch (OpcConnectorException ex)
                {
                    SubService.MainModule.HandleException(ex, ExceptionLevel.Warning, ExceptionFlags.None, -1, SubService, SubService.Logger);
                    SubService.MainModule.SendStatusMessage(xmlMessage, "failed", -1, string.Format(StringTable.ERROR_UNABLE_TO_HANDLE_MESSAGE, ex.Message));
                }
                catch (Exception ex)
                {
                    throw new OpcConnectorException(StringTable.ERROR_GENERIC_HANDLE_MESSAGE, ex);
                }
            }
            catch (OpcConnectorException ex)
            {
                // Reached for wrapped unexpected errors and for OpcConnectorExceptions thrown
                // while replying in the inner handlers. The failed reply here carries the wrapping
                // exception's message, and errors from sending it are ignored.
                SubService.MainModule.HandleException(ex, ExceptionLevel.Warning, ExceptionFlags.None, -1, SubService, SubService.Logger);
                try
                {
                    SubService.MainModule.SendStatusMessage(xmlMessage, "failed", -1, ex.Message);
                }
                catch { }
            }
        }

        /// <summary>
        /// Server discovery runs only on the first call. The cached string, empty if discovery
        /// found nothing or failed, is offered as the selectable values of ServerAddress.
        /// </summary>
        public override void AddSpecialConfiguration(CXMLMessage xmlMessage)
        {
            if (m_strServers == null)
                m_strServers = GetServers();
            xmlMessage.PutConfigListParamAttribute
                (
                    SubService.MainModule.MMServiceName,
                    "Services",
                    "ServerAddress",
                    "values",
                    m_strServers
                );
        }

        /// <summary>
        /// Reloads the event parameter tables with the main module's current connection string
        /// before refreshing whichever connector exists.
        /// </summary>
        public override void Refresh()
        {
            SetEventParameterValues(((OPCConnectorMainModule)(SubService.MainModule)).DBConnectionString);

            if (AeConnector != null)
            {
                AeConnector.Refresh();
            }

            if (DaConnector != null)
            {
                DaConnector.Refresh();
            }
        }

        #endregion

        #region Helper Functions

        #region Server List

        /// <summary>
        /// Queries five specifications in turn: AE, DA 1.0, 2.0, 3.0 and XML DA 1.0. Each server
        /// found is appended followed by a semicolon, so two servers give A;B; with a trailing
        /// separator. A failure for one specification is logged and the others still run; the
        /// handler here covers creating the discoverer, which uses the process's default network
        /// credentials.
        /// </summary>
        private string GetServers()
        {
            StringBuilder sbServersAvailable = new StringBuilder ();

            try
            {
                m_serverDiscover = new OpcInterfaces.ServerDiscoverer ( System.Net.CredentialCache.DefaultNetworkCredentials, SubService.Logger );

                // AE
                GetServers ( sbServersAvailable, Opc.Specification.COM_AE_10 );

                // DA 1.0
                GetServers ( sbServersAvailable, Opc.Specification.COM_DA_10 );

                // DA 2.0
                GetServers ( sbServersAvailable, Opc.Specification.COM_DA_20 );

                // DA 3.0
                GetServers ( sbServersAvailable, Opc.Specification.COM_DA_30 );

                // XML DA 1.0
                GetServers ( sbServersAvailable, Opc.Specification.XML_DA_10  );

            }
            catch (Exception ex)
            {
                SubService.Logger.LogErrorFormat ( "Exception: {0}", ExceptionHelper.GetExceptionAsText ( ex ) );
            }


            return sbServersAvailable.ToString ();
        }

        /// <summary>
        /// Switches the shared discoverer to the given specification before searching, so calls
        /// must not overlap. FindServersByHost is called with null, and null entries are skipped.
        /// Nothing is appended when the discoverer was not created.
        /// </summary>
        private void GetServers(StringBuilder sbServers, Opc.Specification specification)
        {
            try
            {
                if (m_serverDiscover != null)
                {
                    m_serverDiscover.Specification = specification;

                    Opc.Server[] servers = m_serverDiscover.FindServersByHost ( null );
                    foreach (Opc.Server server in servers)
                    {
                        if (server != null)
                        {
                            sbServers.Append ( OpcInterfaces.ServerDiscoverer.GetDisplayServerUrl ( server ) );
                            sbServers.Append ( ";" );
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                SubService.Logger.LogErrorFormat ( "Exception: {0}", ExceptionHelper.GetExceptionAsText ( ex ) );
            }
        }

        #endregion

        /// <summary>
        /// Replaces both tables, filtered to provider name OPCConnector, inside one lock; callers
        /// of either getter wait until the reload has finished.
        /// </summary>
        public void SetEventParameterValues(string strDbConnectionString)
        {
            lock (m_eventParameterLock)
            {
                // update the event parameter list
                using (Evtaria.Modules.OPCConnector.EventProviderDataTableAdapters.EventParameterValuesTableAdapter eventParameterAdapter = new Evtaria.Modules.OPCConnector.EventProviderDataTableAdapters.EventParameterValuesTableAdapter())
                {
                    eventParameterAdapter.Initialize(strDbConnectionString);
                    EventParameterValues = eventParameterAdapter.GetDataByProviderName("OPCConnector");
                }

                // update event parameters
                using (Evtaria.Modules.OPCConnector.EventProviderDataTableAdapters.EventParametersTableAdapter eventParameterAdapter = new Evtaria.Modules.OPCConnector.EventProviderDataTableAdapters.EventParametersTableAdapter())
                {
                    eventParameterAdapter.Initialize(strDbConnectionString);
                    EventParameters = eventParameterAdapter.GetDataByProviderName("OPCConnector");
                }
            }
        }

        /// <summary>
        /// Chooses the connector from the URL scheme: opcae needs an AE connector, and opcda,
        /// opc.xmlda and http need a DA connector. A connector of the right kind is kept and only
        /// reconfigured, while one of the other kind is disposed and replaced. For example,
        /// changing the address from an opcda scheme to opcae disposes the DA connector and creates
        /// an AE one. Any other scheme keeps the current connector, whose properties are still
        /// updated.
        /// </summary>
        public void EnsureConnector()
        {
            if (!string.IsNullOrEmpty(ServerAddress))
            {
                Opc.URL serverUrl = OpcInterfaces.ServerDiscoverer.GetServerUrl(ServerAddress);

                if (serverUrl.Scheme == "opcae")
                {
                    if (AeConnector == null)
                    {
                        if (DaConnector != null)
                            DaConnector.Dispose();
                        m_connector = new AeConnector(SubService);
                    }
                }
                else if (
                        serverUrl.Scheme == "opcda" ||
                        serverUrl.Scheme == "opc.xmlda" ||
                        serverUrl.Scheme == "http"
                    )
                {
                    if (DaConnector == null)
                    {
                        if (AeConnector != null)
                            AeConnector.Dispose();
                        m_connector = new DaConnector(SubService);
                    }
                }

                SetConnectorProperties();
            }
        }

        /// <summary>
        /// Copies the common settings to any connector, with Active mirroring the sub service's
        /// IsActive state. It then sets the AE-only or DA-only extras for whichever kind is
        /// present.
        /// </summary>
        private void SetConnectorProperties()
        {
            if (Connector != null)
            {
                Connector.ServerAddress = ServerAddress;
                Connector.ReconnectPeriod = ReconnectPeriod;
                Connector.EventPublishInterval = EventPublishInterval;
                Connector.KeepAliveTime = KeepAliveTime;
                Connector.AutoReconnect = AutoReconnect;
                Connector.Active = SubService.IsActive;
                Connector.ReconnectPeriod = ReconnectPeriod;
                Connector.RefreshTimeout = RefreshTimeout;

                //AE PROPERTIES				
                if (AeConnector != null)
                {
                    AeConnector.ConditionTicketAssociation = ConditionTicketAssociation;
                    AeConnector.MaxAcknowledgeAttempts = MaxAcknowledgeAttempts;
                    AeConnector.AcknowledgeReattemptInterval = ReattemptAcknowledgeInterval;
                    AeConnector.AutoAcknowledge = AutoAcknowledge;
                    AeConnector.MaxSize = MaxSize;
                }

                //DA Properties
                if (DaConnector != null)
                {
                    DaConnector.Deadband = Deadband;
                }
            }
        }

        #endregion

        /// <summary>
        /// Without a connector there is no connection to report.
        /// </summary>
        public override bool CheckConnection()
        {

            if (Connector == null)
                return false;

            return Connector.IsConnected;
        }

        /// <summary>
        /// Does nothing; changed settings reach the connector through EnsureConnector on the next
        /// Initialize.
        /// </summary>
        public override void AfterConfigurationChange()
        {
        }
    }
}
