using System;
using System.Threading;
using Evtaria.Common.Logging;
using static Evtaria.Modules.OPCConnector.OpcInterfaces.OpcServer;
using Evtaria.Xml;
using Opc;
using Opc.Da;
using Evtaria.Common.Enums;

namespace Evtaria.Modules.OPCConnector.Connectors
{
    /// <summary>
    /// Base class for the OPC server connectors.
    /// </summary>
    public abstract class BaseConnector: IDisposable
    {
        #region Enums

        /// <summary>
        /// Status of the connection.
        /// </summary>
        public enum ConnectorStatuses
        {
            OK                      = 0, //Connected and subscribed
            NoSubscription          = 1, //Connected but no subscription
            NoSubscriptionItems     = 2, //Connected but no subscription items
            SubscriptionError       = 3, //Connected but subscription error has occurred.
            ErrorQueryingServer     = 4, //OPC Error trying to connect
            ConnectionError         = 5, //Connection unsuccessful
            UnknownError            = 6  //Unknown error
        }

        #endregion Enums

        #region Members

        #region Public

        /// <summary>
        /// Is the connector connected?
        /// </summary>
        public abstract bool IsConnected { get; }

        /// <summary>
        /// Is the connector subscribed?
        /// </summary>
        public abstract bool IsSubscribed { get; }

        #endregion Public

        #region Private

        /// <summary>
        /// Holds the current reconnect thread. StartReconnection stops any previous one before it
        /// replaces this field, so only one reconnect loop runs per connector.
        /// </summary>
        private ThreadProcessor m_threadProcessorReconnect = null;
        private OPCConnectorSubService m_opcConnectorService = null;
        private bool m_bAutoReconnect = false;

        #endregion Private

        #endregion Members

        /// <summary>
        /// The status of the connection.
        /// </summary>
        public abstract ConnectorStatuses Status { get; }

        /// <summary>
        /// Connect to the OPC server.
        /// </summary>
        /// <returns>True if the server is connected successfully.</returns>
        public abstract bool Connect();

        /// <summary>
        /// Disconnect from the OPC server.
        /// </summary>
        public abstract void Disconnect();
        
        /// <summary>
        /// Callback for address change.
        /// </summary>
        public abstract void OnServerAddressChange();

        /// <summary>
        /// Initializes the OPC server.
        /// </summary>
        protected abstract void InitializeServer();

        /// <summary>
        /// Deinitializes the OPC server.
        /// </summary>
        protected abstract void DeinitializeServer();

        /// <summary>
        /// Refreshes connection and subscription.
        /// </summary>
        public abstract void Refresh();
        
        /// <summary>
        /// Sets the current values of event parameters.
        /// </summary>
        public abstract void SetEventParameterValues();

        /// <summary>
        /// Handle unsubscription and resubscription if something changes in the configuration.
        /// </summary>
        /// <returns>True on success.</returns>
        public abstract bool InitializeSubscription();

        #region Properties

        #region Protected Properties

        /// <summary>
        /// Get the logger instance.
        /// </summary>
        protected CTraceLogger Logger { get { return ConnectorService.Logger; } }

        #endregion Protected Properties

        /// <summary>
        /// Timeout value for refreshing the connection.
        /// </summary>
        public int RefreshTimeout
        {
            get { return m_iRefreshTimeout; }
            set { m_iRefreshTimeout = value; }
        }
        /// <summary>
        /// Passed by DaConnector to the subscription refresh after subscribing. The default is
        /// 20000.
        /// </summary>
        private int m_iRefreshTimeout = 20000;
        
        /// <summary>
        /// Handle to the subservice.
        /// </summary>
        public OPCConnectorSubService ConnectorService
        {
            get { return m_opcConnectorService; }
        }

        /// <summary>
        /// For storing message parameters.
        /// </summary>
        public EventParameters EventParams
        {
            get { return m_eventParameters; }
        }
        private EventParameters m_eventParameters = null;

        /// <summary>
        /// Handle to module for shortcut.
        /// </summary>
        public OPCConnectorMainModule MainModule { get { return (OPCConnectorMainModule)ConnectorService.MainModule; } }

        /// <summary>
        /// If true, the OPC items will be monitored for changes. If false, they will not.
        /// </summary>
        public bool PublishEvent
        {
            get { return m_bPublishEvent; }
            set { m_bPublishEvent = value; }
        }
        /// <summary>
        /// If true, the OPC items will be monitored for changes. If false, they will not.
        /// </summary>
        private bool m_bPublishEvent = true;

        /// <summary>
        /// If true, the server will start from the begining.
        /// </summary>
        public bool Active
        {
            get { return m_bActive; }
            set { m_bActive = value; }
        }
        /// <summary>
        /// If true, the server will start from the begining.
        /// </summary>
        private bool m_bActive = false;

        /// <summary>
        /// The address of the OPC server.
        /// </summary>
        public string ServerAddress
        {
            get { return m_strServerAddress; }
            set 
            {
                if (m_strServerAddress != value)
                {
                    m_strServerAddress = value;
                    //trigger event OnServerAddressChange
                    OnServerAddressChange();
                }
            }
        }
        /// <summary>
        /// The address of the OPC server.
        /// </summary>
        private string m_strServerAddress = "";

        /// <summary>
        /// The interval for checking the OPC server for changes.
        /// </summary>
        public int EventPublishInterval
        {
            get { return m_iEventPublishInterval; }
            set { m_iEventPublishInterval = value; }
        }
        private int m_iEventPublishInterval = 0;

        /// <summary>
        /// The interval for checking the status of the OPC server.
        /// </summary>
        public int KeepAliveTime
        {
            get { return m_iKeepAliveTime; }
            set { m_iKeepAliveTime = value; }
        }
        private int m_iKeepAliveTime = 0;

        /// <summary>
        /// To ignore reconnection when specific errors are triggered.
        /// </summary>
        public bool IgnoreReconnection { get; protected set; }

        /// <summary>
        /// Status of reconnection.
        /// </summary>
        public bool Reconnecting
        {
            get
            {
                // True for the whole life of the reconnect thread, including while it waits
                // between attempts. ReconnectionInProgress is true only while an attempt callback
                // is running.
                if (m_threadProcessorReconnect != null && m_threadProcessorReconnect.IsProcessing)
                {
                    return true;
                }

                return false;
            }
        }
        /// <summary>
        /// Whether or not the reconnection should execute again after each interval has elapsed.
        /// </summary>
        public bool AutoReconnect
        {
            get { return m_bAutoReconnect; }
            set { m_bAutoReconnect = value; }
        }
        /// <summary>
        /// Interval to check for reconnection.
        /// </summary>
        public int ReconnectPeriod
        {
            get { return m_iReconnectPeriod; }
            set { m_iReconnectPeriod = value; }
        }
        /// <summary>
        /// Becomes the thread processor's wait interval, so it is the pause between reconnect
        /// attempts. The default is 30000.
        /// </summary>
        private int m_iReconnectPeriod = 30000;

        /// <summary>
        /// Whether or not reconnection is in progress.
        /// </summary>
        public bool ReconnectionInProgress { get { return m_bOnReconnection; } }
        /// <summary>
        /// Set only while CallbackReconnection runs. Code reached from inside an attempt can check
        /// it and avoid stopping the thread it is running on.
        /// </summary>
        private bool m_bOnReconnection = false;

        /// <summary>
        /// Name of connector.
        /// </summary>
        public string Name { get { return ConnectorService.Name; } }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public BaseConnector(OPCConnectorSubService connectorService)
        {
            m_opcConnectorService = connectorService;
            // The as-cast gives null when the sub-service's OPC service is not an
            // OpcServiceClassic. EventParameters then receives null.
            m_eventParameters = new EventParameters(ConnectorService.OpcService as OpcServiceClassic);
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Cancels the reconnection task.
        /// </summary>
        public void CancelReconnection()
        {
            if (m_threadProcessorReconnect != null)
            {
                m_threadProcessorReconnect.StopThread();
            }
        }

        /// <summary>
        /// Starts the reconnection task.
        /// </summary>
        public void StartReconnection()
        {
            // A start request that arrives during an attempt is ignored, so the running loop is
            // not cancelled from within itself.
            if (ReconnectionInProgress) return;
            if (IsConnected) return;

            // Stops any earlier loop, so two threads never call Connect at the same time.
            CancelReconnection();

            if (AutoReconnect)
            {
                // The first attempt runs on the start event. Later attempts run each time the wait
                // interval times out, until one succeeds.
                m_threadProcessorReconnect = new ThreadProcessor(CallbackReconnection, "THREAD: Reconnect", Logger);
                m_threadProcessorReconnect.ProcessWaitInterval = m_iReconnectPeriod;
                m_threadProcessorReconnect.StartThread();
            }
            else
            {
                Logger.LogError("Cannot start reconnect because AutoReconnect is false.");
            }
        }
        
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Callback for reconnection task.
        /// </summary>
        /// <param name="args">Arguments for processing thread.</param>
        private void CallbackReconnection(ThreadProcessor.BaseProcessEventArgs args)
        {
            // Marks this attempt as in progress, so DeinitializeServer, reached through Connect,
            // does not cancel this thread.
            m_bOnReconnection = true;

            if (args is ThreadProcessor.ProcessStartEventArgs)
            {
                Logger.LogDebug("Starting reconnection.");

                if (Connect())
                {
                    //done processing ... the thread processor will terminate
                    Logger.LogDebug("Reconnected.");

                    (args as ThreadProcessor.ProcessStartEventArgs).Cancel = true;
                }
                else
                {
                    Logger.LogDebug("Reconnection unsuccessful. Sleeping until next attempt.");
                }
            }
            else if (args is ThreadProcessor.ProcessEventArgs)
            {
                ThreadProcessor.ProcessEventArgs pArgs = args as ThreadProcessor.ProcessEventArgs;

                // Only a wait timeout triggers a retry. Other wakeups of the processor do nothing
                // here.
                if (pArgs.Timeout)
                {
                    // Another path may have connected the server in the meantime. The loop then
                    // ends without a new Connect.
                    if (IsConnected)
                    {
                        //done processing ... the thread processor will terminate
                        Logger.LogDebug("Already connected.");
                        pArgs.Cancel = true;
                    }
                    else
                    {
                        if (Connect())
                        {
                            //done processing ... the thread processor will terminate
                            Logger.LogDebug("Reconnected.");
                            (args as ThreadProcessor.ProcessEventArgs).Cancel = true;
                        }
                        else
                        {
                            Logger.LogDebug("Reconnection unsuccessful. Sleeping until next attempt.");
                        }
                    }
                }
            }
            else if (args is ThreadProcessor.ProcessTerminateEventArgs)
            {
                Logger.LogDebug("Reconnection exit.");
            }

            m_bOnReconnection = false;
        }

        #endregion Private Methods

        /// <summary>
        /// Shutdown or set off reconnection detect when there are unavailability issues.
        /// </summary>
        /// <param name="bShuttingDown">Whether the command is server shutdown.</param>
        protected void HandleShutdownOrUnavailability(bool bShuttingDown)
        {
            // Server callbacks arrive on threads that do not carry the module's culture. Setting
            // it here makes the StringTable text come out in the configured language.
            System.Threading.Thread.CurrentThread.CurrentUICulture = MainModule.CurrentCulture;

            ConnectorService.MainModule.SendInfoMessage(ConnectorService, "information", StringTable.EVENT_WARN_DISCONNECT, (int)EMMErrorCode.mmecOK);

            Logger.LogDebug("Deinitializing.");

            // Tears down the server object, so the next Connect builds a fresh one instead of
            // reusing a dead handle.
            DeinitializeServer();

            Logger.LogDebug("Deinitializing complete.");

            // Inactive connectors are only torn down. Reconnection needs both Active and
            // AutoReconnect.
            if (Active)
            {
                if (AutoReconnect)
                {
                    Logger.LogDebug("Auto-connecting.");

                    StartReconnection();
                }
                else
                {
                    Logger.LogWarn("AutoReconnect not set. Server will not be reconnected to.");
                }
            }
            else
            {
                Logger.LogDebug("Server is inactive.");
            }
        }

        /// <summary>
        /// Set the result and log it.
        /// </summary>
        /// <param name="strResult">Resulting string.</param>
        /// <param name="strDescription">The message.</param>
        protected void SetResult(out string strResult, string strDescription)
        {
            strResult = strDescription;

            Logger.LogDebug(strResult);
        }

        /// <summary>
        /// For logging an event so it appears in the Event Analyzer.
        /// </summary>
        /// <param name="iErrorCode">Error code for the event.</param>
        /// <param name="strMessage">Message for logging.</param>
        /// <param name="exceptionLevel">ExceptionLevel for logging.</param>
        protected void LogInfoWithEA(int iErrorCode, string strMessage, ExceptionLevel exceptionLevel)
        {
            // The message is wrapped in an Exception only because HandleException is the path that
            // forwards entries to the Event Analyzer.
            MainModule.HandleException(new Exception(strMessage), exceptionLevel, ExceptionFlags.SendInfoMessage, iErrorCode, ConnectorService, Logger);
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~BaseConnector()
        {
            // The finalizer reuses Dispose, so a collected connector still stops its reconnect
            // thread.
            Dispose();
        }

        /// <summary>
        /// Destruction of resources.
        /// </summary>
        public virtual void Dispose()
        {
            // Derived classes call this first, so the reconnect loop stops before their server
            // objects are released.
            CancelReconnection();
        }
    }
}
