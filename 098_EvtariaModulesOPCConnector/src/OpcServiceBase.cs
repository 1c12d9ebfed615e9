/*
 * Base for the OPC service objects a sub service owns. It carries the connection settings shared
 * by the OPC variants, each marked as a configuration parameter with its default. It also defines
 * the lifecycle and message operations the sub service forwards to. An instance cannot be built
 * without an owning sub service, which supplies the logger and the main module.
 */
using System.Collections.Specialized;
using System.Globalization;
using Evtaria.Common.Logging;
using Evtaria.Xml;


namespace Evtaria.Modules.OPCConnector
{
    public abstract class OpcServiceBase
    {
        #region Members/Properties

        /// <summary>
        /// No default; while it is empty, OpcServiceClassic.EnsureConnector neither creates nor
        /// reconfigures a connector.
        /// </summary>
        private string m_strServerAddress = null;
        [ConfigurationParam]
        public string ServerAddress
        {
            get
            {
                return m_strServerAddress;
            }
            set
            {
                m_strServerAddress = value;
            }
        }

        /// <summary>
        /// OpcServiceClassic copies this and the following timing and reconnect settings onto its
        /// connector in SetConnectorProperties.
        /// </summary>
        private int m_iEventPublishInterval = 1000;
        [ConfigurationParam]
        public int EventPublishInterval
        {
            get
            {
                return m_iEventPublishInterval;
            }
            set
            {
                m_iEventPublishInterval = value;
            }
        }

        private int m_iKeepAliveTime = 30000;
        [ConfigurationParam]
        public int KeepAliveTime
        {
            get
            {
                return m_iKeepAliveTime;
            }
            set
            {
                m_iKeepAliveTime = value;
            }
        }

        /// <summary>
        /// OpcServiceClassic passes AutoAcknowledge, MaxSize and ConditionTicketAssociation only to
        /// an AE connector.
        /// </summary>
        private bool m_bAutoAcknowledge = false;
        [ConfigurationParam]
        public bool AutoAcknowledge
        {
            get
            {
                return m_bAutoAcknowledge;
            }
            set
            {
                m_bAutoAcknowledge = value;
            }
        }

        private int m_iMaxSize = 1024;
        [ConfigurationParam]
        public int MaxSize
        {
            get
            {
                return m_iMaxSize;
            }

            set
            {
                m_iMaxSize = value;
            }
        }

        private int m_iRefreshTimeout = 20000;
        [ConfigurationParam]
        public int RefreshTimeout
        {
            get
            {
                return m_iRefreshTimeout;
            }

            set
            {
                m_iRefreshTimeout = value;
            }
        }

        private bool m_bAutoReconnect = true;
        [ConfigurationParam]
        public bool AutoReconnect
        {
            get
            {
                return m_bAutoReconnect;
            }
            set
            {
                m_bAutoReconnect = value;
            }
        }

        private int m_iReconnectPeriod = 30000;
        [ConfigurationParam]
        public int ReconnectPeriod
        {
            get
            {
                return m_iReconnectPeriod;
            }
            set
            {
                m_iReconnectPeriod = value;
            }
        }

        private bool m_bConditionTicketAssociation = true;
        [ConfigurationParam]
        public bool ConditionTicketAssociation
        {
            get
            {
                return m_bConditionTicketAssociation;
            }
            set
            {
                m_bConditionTicketAssociation = value;
            }
        }

        /// <summary>
        /// Adds nothing by default; overrides may append their own entries to the displayed
        /// property list.
        /// </summary>
        protected internal virtual void AddDynamicProperties(NameValueCollection properties, CultureInfo culture) { }

        /// <summary>
        /// Returns the owning sub service's logger. If SubService has been set to null, a new
        /// CTraceLogger is created on every call.
        /// </summary>
        protected internal CTraceLogger Logger
        {
            get
            {
                if (SubService != null)
                    return ((SubService)SubService).Logger;

                return new CTraceLogger();
            }
        }

        public OPCConnectorSubService SubService { get; set; }

        #endregion


        #region Constructors

        /// <summary>
        /// Rejects a null owner so Logger and the derived classes can rely on SubService from
        /// construction on.
        /// </summary>
        public OpcServiceBase(OPCConnectorSubService subService)
        {
            if (subService == null)
                throw new System.ArgumentNullException ( "SubService" );

            this.SubService = subService;
        }

        #endregion


        #region Abstract Members

        /// <summary>
        /// The sub service calls this only when configuration changes while running, not at service
        /// start.
        /// </summary>
        public abstract void AfterConfigurationChange();

        public abstract void Initialize();

        public abstract void Uninitialize();

        public abstract void Refresh();

        public abstract bool CheckConnection();

        public abstract void HandleMessage(CXMLMessage xmlMessage);

        public abstract void AddSpecialConfiguration(CXMLMessage xmlMessage);

        #endregion
    }
}
