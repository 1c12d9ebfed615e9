/*
 * Adapts one configured OPC connection to the connector framework. The ConnectionType setting
 * creates the matching OPC service object, and the framework callbacks for initialization,
 * shutdown, messages, health checks, configuration display, properties and refresh are forwarded
 * to it. Third-party polling is switched off, so work arrives only as messages. Health is
 * coordinated with the OPC service through SetServiceStatus: this class sets Starting before
 * initialization and then reads back what the service left there to decide success.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;

using Evtaria.Modules.EA;
using Evtaria.Xml;
using Evtaria.Common.Logging;


namespace Evtaria.Modules.OPCConnector
{
    public class OPCConnectorSubService : ConnectorSubServiceV2
    {
        #region Members/Properties

        /// <summary>
        /// The getter derives the type from the exact runtime type of the current OPC service; no
        /// service, or any other type, reads as ClassicOPC. Each set replaces the service with a
        /// new instance whose own parameters start at their defaults. An unlisted value leaves no
        /// service at all.
        /// </summary>
        [ConfigurationParam]
        public OpcConnectionType ConnectionType
        {
            get
            {
                if (m_OpcService == null)
                    return OpcConnectionType.ClassicOPC;

                else if (m_OpcService.GetType () == typeof ( OpcServiceClassic ))
                    return OpcConnectionType.ClassicOPC;

                else if (m_OpcService.GetType () == typeof ( OpcServiceUaV2 ))
                    return OpcConnectionType.OpcUA;

                return OpcConnectionType.ClassicOPC;
            }
            set
            {
                switch ( value )
                {
                    case OpcConnectionType.ClassicOPC:
                        m_OpcService = new OpcServiceClassic ( this );
                        break;

                    case OpcConnectionType.OpcUA:
                        m_OpcService = new OpcServiceUaV2 ( this );
                        break;
					
					default:
                        m_OpcService = null;
                        break;
                }
            }
        }

        public Guid m_UniqueID;
        /// <summary>
        /// The setter never keeps Guid.Empty: assigning it generates a new identifier, so a
        /// configuration without an ID receives a fresh one.
        /// </summary>
        [ConfigurationParam]
        public Guid UniqueID
        {
            get
            {
                return m_UniqueID;
            }
            set
            {
                if ( value == Guid.Empty )
                {
                    m_UniqueID = Guid.NewGuid ();
                }
                else
                {
                    m_UniqueID = value;
                }
            }
        }

        private OpcServiceBase m_OpcService;
        /// <summary>
        /// Read-only for configuration; only the ConnectionType setter replaces it.
        /// </summary>
        [ConfigurationObject]
        public OpcServiceBase OpcService
        {
            get
            {
                return m_OpcService;
            }
        }

        #endregion

        #region ConnectorSource Implementation

        protected override ConnectorServiceSettings ConnectorSource_GetSettings()
        {
            ConnectorServiceSettings settings = new ConnectorServiceSettings ();

            settings.ThirdPartyPolling = false;

            return settings;
        }

        /// <summary>
        /// Returns a fixed result constructed with 0, since polling is switched off in the settings
        /// above.
        /// </summary>
        protected override ConnectorServicePollingResult ConnectorSource_PullThirdPartyItems()
        {
            return new ConnectorServicePollingResult ( 0 );
        }

        /// <summary>
        /// Lets code in this assembly report a lost connection to the framework.
        /// </summary>
        internal void ReportFailedConnectionAccess(Exception ex)
        {
            // Health is set before the failure is handed on, so it already reads
            // Error when HandleFailedConnectionAccess runs.
            SetServiceStatus ( ServiceHealths.Error );
            HandleFailedConnectionAccess ( ex );
        }

        /// <summary>
        /// The OPC service is told its settings changed only on a reconfiguration, not at service
        /// start. The processing service type is then set to the enum name, such as ClassicOPC or
        /// OpcUA, before the base completes.
        /// </summary>
        protected override bool AfterConfigure(bool bServiceStart)
        {
            if ( !bServiceStart )
            {
                OpcServiceBase opcService = OpcService;
                if ( opcService != null )
                    opcService.AfterConfigurationChange ();
            }

            Processing.SetServiceType ( ConnectionType.ToString () );				

            return base.AfterConfigure ( bServiceStart );
        }

        protected override ConnectorServiceTaskResult ConnectorSource_Initialize()
        {
            try
            {
                // The service may change health during Initialize. Starting becomes OK,
                // OK and Warning are kept, and any other state makes
                // initialization fail.
                SetServiceStatus ( ServiceHealths.Starting );

                Logger.LogDebug ( this, "Init", string.Empty, "Trying to initialize the Product Connector" );

                // With no OPC service this throws, and the handler below turns that into Error.
                // OpcServiceClassic sets Starting and then OK or Error itself. An inactive classic
                // service leaves Starting untouched, so the first branch below turns it into OK.
                OpcService.Initialize ();


                if ( ServiceStatus.ServiceHealth == ServiceHealths.Starting )
                {
                    SetServiceStatus ( ServiceHealths.OK );

                    Logger.LogInfo ( this, "Init", string.Empty, "Product Connector successfully initialized." );
                }
                else if ( ServiceStatus.ServiceHealth == ServiceHealths.OK )
                {
                    SetServiceStatus ( ServiceHealths.OK );

                    Logger.LogDebug ( this, "Init", string.Empty, "Product Connector successfully initialized." );
                }
                else if ( ServiceStatus.ServiceHealth == ServiceHealths.Warning )
                {
                    Logger.LogWarn ( this, "Init", string.Empty, "Product Connector initialized with warnings." );
                }
                else
                {
                    Logger.LogWarn ( this, "Init", string.Empty, "Product Connector was not successfully initialized." );

                    return new ConnectorServiceTaskResult ( false );
                }

                return new ConnectorServiceTaskResult ( true );

            }
            catch (Exception ex)
            {
                // This overwrites any health the OPC service set before throwing, such as the
                // Error of a failed connection.
                SetServiceStatus ( ServiceHealths.Error, ex, "STATUS_ERROR_UNKNOWN" );
                throw;
            }
        }

        /// <summary>
        /// Any failure during shutdown marks the service Error and is rethrown to the framework.
        /// </summary>
        protected override ConnectorServiceTaskResult ConnectorSource_Uninitialize()
        {
            try
            {
                OpcService.Uninitialize ();

                return new ConnectorServiceTaskResult ( true );
            }
            catch (Exception ex)
            {
                SetServiceStatus ( ServiceHealths.Error, ex, "STATUS_ERROR_UNKNOWN" );
                throw;
            }
        }

        /// <summary>
        /// Without an OPC service the message is dropped and no status reply is sent from here.
        /// </summary>
        protected override void HandleMessage(CXMLMessage xmlMessage)
        {
            if ( OpcService != null )
                OpcService.HandleMessage ( xmlMessage );

        }

        /// <summary>
        /// Every message goes to the OPC service, which sends its own status reply. The batch is
        /// always reported as fully handled, including when no service exists.
        /// </summary>
        protected override ConnectorServiceHandleResult<CXMLMessage> ConnectorSource_HandleMessages(CXMLMessage[] arrayMessages)
        {
            foreach ( CXMLMessage xmlMessage in arrayMessages )
            {
                if ( OpcService != null )
                    OpcService.HandleMessage ( xmlMessage );
            }

            return new ConnectorServiceHandleResult<CXMLMessage> ()
            {
                HandledItems = arrayMessages,
                WasSuccessful = true
            };
        }

        /// <summary>
        /// No OPC service counts as an unhealthy connection.
        /// </summary>
        protected override ConnectorServiceTaskResult ConnectorSource_CheckConnectionHealth()
        {
            if ( OpcService != null )
                return new ConnectorServiceTaskResult ()
                {
                    WasSuccessful = OpcService.CheckConnection ()
                };

            return new ConnectorServiceTaskResult ()
            {
                WasSuccessful = false
            };
        }

        protected override void AddSpecialConfigInformation(CXMLMessage xmlMessage)
        {
            base.AddSpecialConfigInformation ( xmlMessage );

            if ( OpcService == null )
                return;

            OpcService.AddSpecialConfiguration ( xmlMessage );
        }

        /// <summary>
        /// Adds a localized Status entry before the OPC service appends its own properties.
        /// </summary>
        protected override NameValueCollection GetDynamicProperties(CultureInfo culture)
        {
            NameValueCollection properties = base.GetDynamicProperties ( culture );

            properties.Add ( "Status", ServiceStatusToString ( culture ) );

            if (OpcService != null)
                OpcService.AddDynamicProperties ( properties, culture );

            return properties;
        }

        #endregion


        /// <summary>
        /// Called by the main module for each sub service when event parameter data or database
        /// settings change.
        /// </summary>
        public void Refresh()
        {
            if ( OpcService != null )
                OpcService.Refresh ();
        }
    }
}
