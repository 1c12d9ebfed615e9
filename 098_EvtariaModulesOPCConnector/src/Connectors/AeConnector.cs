/*
 * Connects to an OPC Alarms and Events server, subscribes with filters built from the configured
 * event parameters, and turns each incoming notification into an XML message for the main module.
 * Condition events can also be acknowledged on the server from a worker thread. Connect creates
 * the server wrapper through InitializeServer, connects it, builds the subscription in
 * InitializeSubscription and forces a refresh. The server's connect and disconnect events create
 * and dispose two ThreadProcessor workers: one drains a queue of EventStatusMessage objects and
 * acknowledges conditions, the other wakes on an interval and re-signals the first while messages
 * remain. Every access to that shared queue locks it, and DeinitializeServer tears down the
 * workers, subscription and server in that order.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Xml;

//OPC
using Opc.Ae;

//Evtaria
using Evtaria.Xml;
using Evtaria.Modules.OPCConnector.OpcInterfaces.Ae;
using static Evtaria.Modules.OPCConnector.OpcInterfaces.OpcServer;
using Evtaria.Modules.OPCConnector.Events;
using Evtaria.Modules.OPCConnector.Common;

namespace Evtaria.Modules.OPCConnector.Connectors
{
    /// <summary>
    /// Members such as ServerAddress, Name, EventParams, Logger, KeepAliveTime and the reconnection
    /// helpers come from BaseConnector. This class adds the A&amp;E server, the subscription, the
    /// notification handling and the acknowledgement queue.
    /// </summary>
    public class AeConnector : BaseConnector, IDisposable
    {
        #region OPC Event Handlers
        /// <summary>
        /// The server handler delegates are kept in fields so DeinitializeServer can remove exactly
        /// these instances from the server wrapper's events.
        /// </summary>
        OpcInterfaces.OpcServer.ServerConnected_EventHandler m_serverConnectedHandler = null;
        OpcInterfaces.OpcServer.ServerDisconnected_EventHandler m_serverDisconnectedHandler = null;
        OpcInterfaces.OpcServer.ServerShutdown_EventHandler m_serverShutDownHandler = null;
        OpcInterfaces.OpcServer.ServerNotAvailableEventHandler m_serverNotAvailableHandler = null;
        /// <summary>
        /// Kept so InitializeSubscription can detach this delegate from the old subscription before
        /// disposing it and attaching a new one.
        /// </summary>
        AeSubscription.EventSink_EventHandler m_aeSubscriptionEventHandler = null;
        #endregion

        #region Processing Event Messages 

        /// <summary>
        /// Worker that dequeues EventStatusMessage items and acknowledges conditions. It is created
        /// on each server connect and disposed and nulled on disconnect, so it is null while no
        /// connection exists.
        /// </summary>
        ThreadProcessor m_processorEventMessages = null;
        /// <summary>
        /// Worker whose wait interval is AcknowledgeReattemptInterval. It only re-signals the
        /// processing worker when messages are still queued, and it is started only when that
        /// interval is above zero.
        /// </summary>
        ThreadProcessor m_processorCheckEventMessages = null;
        
        #endregion

        #region Properties and other public data

        /// <summary>
        /// Holds the latest condition notification for each condition name, written by the
        /// notification handler under a lock on the dictionary. The getter returns the live
        /// dictionary itself.
        /// </summary>
        public Dictionary<string, EventNotification> LastConditionNotifications
        {
            get { return m_lastConditionNotifications; }
        }
        
        /// <summary>
        /// Replaced on every tracking notification. It starts as an empty EventNotification rather
        /// than null.
        /// </summary>
        public EventNotification LastTrackingNotification
        {
            get { return m_lastTrackingNotification; }
        }

        /// <summary>
        /// Replaced on every simple notification. It starts as an empty EventNotification rather
        /// than null.
        /// </summary>
        public EventNotification LastSimpleNotification
        {
            get { return m_lastSimpleNotification; }
        }

        public AeServer Server
        {
            get { return m_aeServer; }
        }
        public AeSubscription Subscription
        {
            get { return m_aeSubscription; }
        }

        /// <summary>
        /// True only when the server wrapper exists and reports itself connected. It is false
        /// before InitializeServer has run and after DeinitializeServer.
        /// </summary>
        public override bool IsConnected
        {
            get
            {
                if (m_aeServer != null && m_aeServer.IsConnected)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// True only when a subscription object exists and reports itself subscribed. It is false
        /// after InitializeSubscription disposes the old subscription and fails to build a new one.
        /// </summary>
        public override bool IsSubscribed
        {
            get
            {
                if (m_aeSubscription != null && m_aeSubscription.IsSubscribed)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// When false, queued condition messages are not acknowledged. The processor still sends a
        /// transmitted status whose description is ACK_RESULT_NO_ACK_CONFIGURED.
        /// </summary>
        public bool ConditionTicketAssociation
        {
            get { return m_bConditionTicketAssociation; }
            set { m_bConditionTicketAssociation = value; }
        }
        /// <summary>
        /// The default of -1 means no limit. Otherwise, a message whose AcknowledgmentAttempt
        /// reaches this value after a retryable failure is reported as failed instead of being
        /// queued again.
        /// </summary>
        public int MaxAcknowledgeAttempts
        {
            get { return m_iMaxAcknowledgeAttempts; }
            set { m_iMaxAcknowledgeAttempts = value; }
        }
        /// <summary>
        /// Becomes the checker worker's wait interval in the ServerConnected handler, so a change
        /// takes effect at the next connect. With the default 0 the checker is never started, and
        /// retries only happen when something else signals the processing worker.
        /// </summary>
        public int AcknowledgeReattemptInterval
        {
            get { return m_iAcknowledgeReattemptInterval; }
            set { m_iAcknowledgeReattemptInterval = value; }
        }
        /// <summary>
        /// Passed as the last SetState argument when a subscription is built, so a change takes
        /// effect at the next InitializeSubscription.
        /// </summary>
        public int MaxSize
        {
            get { return m_iMaxSize; }
            set { m_iMaxSize = value; }
        }
        /// <summary>
        /// When true, each condition notification is acknowledged through the subscription inside
        /// the notification handler, before the message is published. The result is added to the
        /// outgoing XML as the AutoAcknowledged parameter.
        /// </summary>
        public bool AutoAcknowledge
        {
            get { return m_bAutoAcknowledge; }
            set { m_bAutoAcknowledge = value; }
        }

        /// <summary>
        /// Connection is checked before subscription, so a disconnected server reports
        /// ConnectionError even if a subscription object still says it is subscribed.
        /// </summary>
        public override BaseConnector.ConnectorStatuses Status
        {
            get
            {
                if (!IsConnected)
                {
                    return ConnectorStatuses.ConnectionError;
                }
                else if (IsSubscribed)
                {
                    return ConnectorStatuses.OK;
                }
                else
                {
                    return ConnectorStatuses.NoSubscription;
                }
            }
        }

        #endregion

        /// <summary>
        /// Bounds for the severity filter. Configured values below 1 or above 1000 are clamped to
        /// them, and a reversed pair falls back to the full range.
        /// </summary>
        private const int MinSeverity = 1;
        private const int MaxSeverity = 1000;

        private Dictionary<string, EventNotification> m_lastConditionNotifications
            = new Dictionary<string, EventNotification>();
        private EventNotification m_lastTrackingNotification = new EventNotification();
        private EventNotification m_lastSimpleNotification = new EventNotification();
        
        private AeServer m_aeServer = null;
        private AeSubscription m_aeSubscription = null;
        private bool m_bConditionTicketAssociation = false;
        private int m_iMaxAcknowledgeAttempts = -1;
        private int m_iAcknowledgeReattemptInterval = 0;
        private int m_iMaxSize = 1024;
        private bool m_bAutoAcknowledge = false;
        /// <summary>
        /// Condition messages waiting for acknowledgement. The queue also serves as the lock object
        /// for every access from the notification thread and both workers.
        /// </summary>
        private Queue<EventStatusMessage> m_queueAeEventMessages = new Queue<EventStatusMessage>();

        #region Constructor

        /// <summary>
        /// ctor
        /// </summary>
        public AeConnector(OPCConnectorSubService opcConnectorService)
            : base(opcConnectorService)
        {
        }
        #endregion

        #region IConnector Interface

        /// <summary>
        /// Connect to the server and create subscription
        /// </summary>
        /// <returns></returns>
        public override bool Connect()
        {
            //Verify server address information
            //No server present - There is no server to connect
            if (string.IsNullOrEmpty(ServerAddress))
                return false;

            else if (ServerAddress.Equals("No server.", StringComparison.InvariantCultureIgnoreCase))
                return false;

            // The wrapper is created lazily. A first Connect, or a Connect after
            // DeinitializeServer or Refresh, builds it and wires its events; otherwise the
            // existing wrapper is reused.
            if (m_aeServer == null)
                InitializeServer();
            
     
            //Connect Server
            if (!m_aeServer.IsConnected)
            {
                // The ServerConnected handler wired in InitializeServer creates and starts the
                // processing workers when the wrapper raises that event.
                m_aeServer.Connect();
                if(m_aeServer.IsConnected)
                    Logger.LogDebug("Connected successfully: " + ServerAddress);
            }
         
            //Create Subscription
            if ((m_aeServer.IsConnected) && (m_aeSubscription == null || !m_aeSubscription.IsSubscribed))
            {
                // The subscription is rebuilt when it is missing or no longer subscribed.
                // InitializeSubscription disposes any old one first.
                InitializeSubscription();
                // The server is connected at this point, so InitializeSubscription has assigned a
                // new subscription object by the time it returns normally.
                if(m_aeSubscription.IsSubscribed )
                    Logger.LogDebug("Subscribe successfully: " + ServerAddress);
            }

            // A failed refresh is only logged as warning 13004. The method still returns true
            // because the connection and the subscription are up.
            if (m_aeServer.IsConnected && m_aeSubscription.IsSubscribed)
            {
                //Force a refresh
                if (!m_aeSubscription.Refresh(RefreshTimeout))
                    LogInfoWithEA(13004, string.Format(StringTable.INFO_ERROR_REFRESH, Name), ExceptionLevel.Warning);
                Logger.LogDebug("Connected and subscribed for: " + ServerAddress);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Create subscription with properties
        /// </summary>
        /// <returns></returns>
        public override bool InitializeSubscription()
        {
            //Set additional event paramter values based on connector type
            SetEventParameterValues();
            // Any existing subscription is detached from the handler and disposed first. Its
            // notifications then stop reaching this connector, even if the method later returns
            // false.
            if (m_aeSubscription != null)
            {
                if(m_aeSubscriptionEventHandler != null)
                    m_aeSubscription.EventNotificationHandler -= m_aeSubscriptionEventHandler;
                m_aeSubscription.Dispose();
                m_aeSubscription = null;
            }

            // Without a connected server the method returns false and leaves m_aeSubscription
            // null.
            if (m_aeServer == null || !m_aeServer.IsConnected)
                return false;

            //Necessary to prevent deadlock at the OPC A&E server (OPC Test Server AE does this).
            m_aeServer.KeepAliveInterval = 0;

            // A new handler delegate is created for each subscription and stored, so the next
            // rebuild can detach it.
            m_aeSubscription = new AeSubscription(m_aeServer, Name, Logger);
            m_aeSubscriptionEventHandler = new AeSubscription.EventSink_EventHandler(m_aeSubscription_EventNotificationHandler);
            m_aeSubscription.EventNotificationHandler += m_aeSubscriptionEventHandler;
            // The state comes from the base class Name, Active, EventPublishInterval and
            // KeepAliveTime values, plus MaxSize.
            m_aeSubscription.SetState(
                Name,
                Active,
                EventPublishInterval,
                KeepAliveTime,
                m_iMaxSize);

            //Add filters
            EventParameters.ConditionalValue[] areaList = EventParams.GetUniqueConditionalValues("Area");
            // Each distinct configured Area, Source and EventCategory value becomes one filter
            // entry. An empty list adds no entry of that kind.
            foreach (EventParameters.ConditionalValue vAreaItem in areaList)
                m_aeSubscription.FilterAddArea(vAreaItem.Value);

            EventParameters.ConditionalValue[] sourceList = EventParams.GetUniqueConditionalValues("Source");
            foreach (EventParameters.ConditionalValue vSourceItem in sourceList)
                m_aeSubscription.FilterAddSource(vSourceItem.Value);

            EventParameters.ConditionalValue[] categoryList = EventParams.GetUniqueConditionalValues("EventCategory");
            foreach (EventParameters.ConditionalValue vCategoryItem in categoryList)
                m_aeSubscription.FilterAddCategory(vCategoryItem.Value);

            EventParameters.ConditionalValue[] eventTypeList = EventParams.GetUniqueConditionalValues("EventType");
            // With no EventType parameter, all three types are let through. Otherwise
            // FilterSetEventType(0) clears the setting first, and only the parsed values are added
            // back.
            if (eventTypeList.Length == 0)
            {
                m_aeSubscription.FilterSetEventTypes(true,true,true);
            }
            else
            {
                m_aeSubscription.FilterSetEventType(0);
                foreach (EventParameters.ConditionalValue vEventTypeParam in eventTypeList)
                {
                    try
                    {
                        // Values must be numeric EventType codes. A non-numeric value is logged at
                        // debug level and skipped, so if none parse, the filter stays as
                        // FilterSetEventType(0) left it.
                        EventType vType = (EventType)int.Parse(vEventTypeParam.Value);
                        m_aeSubscription.FilterAddEventType(vType);
                    }
                    catch
                    {
                        Logger.LogDebugFormat("Event type value {0} is not supported.", vEventTypeParam.Value);
                    }
                }
            }


            // The filter starts from the full range 1 to 1000. Each side is replaced only by
            // configured values that parse as integers.
            int nLowSev = MinSeverity;
            int nHighSev = MaxSeverity;
            EventParameters.ConditionalValue[] arrLowSeverities = EventParams.GetUniqueConditionalValues("LowSeverity");
            EventParameters.ConditionalValue[] arrHighSeverities = EventParams.GetUniqueConditionalValues("HighSeverity");
            bool bLowHasEms = arrLowSeverities != null && arrLowSeverities.Length != 0;
            bool bHighHasEms = arrHighSeverities != null && arrHighSeverities.Length != 0;

            if (bLowHasEms)
            {
                // ctr counts the values that parsed, so the first one always replaces the default
                // and later ones replace it only when lower. Example: "50", "x", "20" give 20,
                // while "x" alone leaves 1.
                int ctr = 0;
                for (int i = 0; i < arrLowSeverities.Length; ++i)
                {
                    EventParameters.ConditionalValue convLowSev = arrLowSeverities[i];
                    int nSev;
                    if (int.TryParse(convLowSev.Value, out nSev))
                    {
                        if (nSev < nLowSev || ctr == 0)
                        {
                            // Use the most restrictive setting
                            nLowSev = nSev;
                        }
                        ++ctr;
                    }
                }
                // Zero or a negative low is raised to 1. A low above 1000 is not capped here; the
                // reversed-range check below resets it.
                if (nLowSev < MinSeverity)
                {
                    Logger.LogInfoFormat("Low severity event parameter {0} is less than minimum value {1}. Defaulting to minimum severity value.", nLowSev, MinSeverity);
                    nLowSev = MinSeverity;
                }
            }
            else
            {
                Logger.LogDebugFormat("No low severity event parameter available. Using default minimum value {0}. ", MinSeverity);
            }

            if (bHighHasEms)
            {
                // Mirrors the low loop: the first value that parses replaces 1000, and later ones
                // replace it only when higher. Example: "200", "700" give 700, while "2000" gives
                // 2000 and is then clamped to 1000.
                int ctr = 0;
                for (int i = 0; i < arrHighSeverities.Length; ++i)
                {
                    EventParameters.ConditionalValue convHighSev = arrHighSeverities[i];
                    int nSev;
                    if (int.TryParse(convHighSev.Value, out nSev))
                    {
                        if (nSev > nHighSev || ctr == 0)
                        {
                            nHighSev = nSev;
                        }
                        ++ctr;
                    }
                }
                if (nHighSev > MaxSeverity)
                {
                    Logger.LogInfoFormat("High severity event parameter {0} exceeds maximum value {1}. Defaulting to maximum severity value.", nHighSev, MaxSeverity);
                    nHighSev = MaxSeverity;
                }
            }
            else
            {
                Logger.LogDebugFormat("No high severity event parameter available. Using default minimum value {0}. ", MaxSeverity);
            }

            // Pay some heed to our configuration here, to counter incorrect configuration.
            if (nHighSev < nLowSev)
            {
                // Example: low 600 with high 400 resets the filter to 1 to 1000 rather than
                // swapping the two values.
                Logger.LogInfoFormat("The high severity event parameter value {0} is less than the low severity event parameter value {1}. The low and high severity will default to the minimum value {2} and maximum value {3} accordingly. ",
                    nHighSev, nLowSev, MinSeverity, MaxSeverity);
                nLowSev = MinSeverity;
                nHighSev = MaxSeverity;
            }

            Logger.LogDebugFormat("Setting low severity {0}, high severity {1}", nLowSev, nHighSev);
            m_aeSubscription.FilterSetSeverity(nLowSev, nHighSev);

            // KeepAliveInterval was set to 0 above and is restored to KeepAliveTime only when the
            // subscription is created. After a failed CreateSubscription it stays 0.
            if (m_aeSubscription.CreateSubscription())
            {
                m_aeServer.KeepAliveInterval = KeepAliveTime;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the server wrapper for the new ServerAddress without connecting it; the next
        /// Connect does that. DeinitializeServer first disposes the old workers, subscription and
        /// wrapper.
        /// </summary>
        public override void OnServerAddressChange()
        {
            DeinitializeServer();
            InitializeServer();
        }

        /// <summary>
        /// Initialize the server
        /// </summary>
        protected override void InitializeServer()
        {
            // IgnoreReconnection is reset to false each time a new server wrapper is built.
            IgnoreReconnection = false;
            m_aeServer = new AeServer(ServerAddress, null, Logger);
            m_serverConnectedHandler = new OpcInterfaces.OpcServer.ServerConnected_EventHandler(m_server_ServerConnected);
            m_serverDisconnectedHandler = new OpcInterfaces.OpcServer.ServerDisconnected_EventHandler(m_server_ServerDisconnected);
            m_serverShutDownHandler = new OpcInterfaces.OpcServer.ServerShutdown_EventHandler(m_server_OnServerShutdown);
            m_serverNotAvailableHandler = new OpcInterfaces.OpcServer.ServerNotAvailableEventHandler(m_server_ServerNotAvailable);
            // Connect calls this only when m_aeServer is null, and OnServerAddressChange calls
            // DeinitializeServer first, so each wrapper gets its four handlers once.
            m_aeServer.ServerConnected += m_serverConnectedHandler;
            m_aeServer.ServerDisconnected += m_serverDisconnectedHandler;
            m_aeServer.ServerShutdown += m_serverShutDownHandler;
            m_aeServer.ServerNotAvailable += m_serverNotAvailableHandler;
        }

        /// <summary>
        /// Deinitialize processing threads
        /// </summary>
        private void DeinitializeProcessingThreads()
        {
            // Each worker is disposed and nulled. A second call, for example from
            // DeinitializeServer after the disconnect handler has already run, finds nothing to
            // dispose.
            if (m_processorEventMessages != null)
            {
                m_processorEventMessages.Dispose();
                m_processorEventMessages = null;
            }

            if (m_processorCheckEventMessages != null)
            {
                m_processorCheckEventMessages.Dispose();
                m_processorCheckEventMessages = null;
            }
        }

        /// <summary>
        /// Deinitialize the server
        /// </summary>
        protected override void DeinitializeServer()
        {
            // A pending reconnection is cancelled only when none is already in progress.
            if (!ReconnectionInProgress)
            {
                CancelReconnection();
            }
            // Workers are stopped before the subscription and server are disposed, so no worker
            // keeps running against a disposed server.
            DeinitializeProcessingThreads();

            if (m_aeSubscription != null)
            {
                m_aeSubscription.Dispose();
                m_aeSubscription = null;
            }

            if (m_aeServer != null)
            {
                // The four handler fields are set and cleared together, so checking one of them
                // stands for all four.
                if (m_serverConnectedHandler != null)
                {
                    m_aeServer.ServerConnected -= m_serverConnectedHandler;
                    m_aeServer.ServerDisconnected -= m_serverDisconnectedHandler;
                    m_aeServer.ServerShutdown -= m_serverShutDownHandler;
                    m_aeServer.ServerNotAvailable -= m_serverNotAvailableHandler;
                    m_serverConnectedHandler = null;
                    m_serverDisconnectedHandler = null;
                    m_serverShutDownHandler = null;
                    m_serverNotAvailableHandler = null;
                }
                m_aeServer.Dispose();
                m_aeServer = null;
            }
        }

        /// <summary>
        /// Only disconnects. The wrapper, subscription and handlers stay in place, so a later
        /// Connect reuses the wrapper and rebuilds the subscription only if it is no longer
        /// subscribed.
        /// </summary>
        public override void Disconnect()
        {
            //Disconnect server
            if (m_aeServer != null && m_aeServer.IsConnected)
            {
                m_aeServer.Disconnect();
                Logger.LogDebug("Subservice disconnected from " + ServerAddress);
            }
        }

        /// <summary>
        /// Stops both workers when the server drops. Queued messages stay in the queue until a
        /// worker created on a later connect is signaled.
        /// </summary>
        private void m_server_ServerDisconnected(Opc.Server server)
        {
            DeinitializeProcessingThreads();
        }

        /// <summary>
        /// A fresh pair of workers is created on each connect. The disconnect handler and
        /// DeinitializeServer dispose them.
        /// </summary>
        private void m_server_ServerConnected(Opc.Server server)
        {
            //Create and start the event message processing thread.

            //Logger instance of the OPCConnnectorSubservice and not the Connector
            m_processorEventMessages = new ThreadProcessor(
                EventMessageProcessCallback, "Thread: A/E Event Message", Logger);

            m_processorCheckEventMessages = new ThreadProcessor(
                CheckEventMessagesProcessCallback, "Thread: Failed Event Message Checker", Logger);
            
            // The checker's wait interval is the acknowledgement retry interval. A message left in
            // the queue after a retryable failure is therefore retried when the checker next finds
            // the queue non-empty.
            m_processorCheckEventMessages.ProcessWaitInterval = m_iAcknowledgeReattemptInterval;

            if (m_iAcknowledgeReattemptInterval > 0)
            {
                m_processorCheckEventMessages.StartThread();
            }
            m_processorEventMessages.StartThread();
        }

        /// <summary>
        /// Alarm and Event Server specific Shutdown.  This method will set the Subscription 
        /// state to inactive and enter a reconnection loop 
        /// The Event Message processing thread will be shut down.
        /// </summary>
        /// <param name="reason">Reason for the shutdown</param>
        /// <param name="name">Component name</param>
        private void m_server_OnServerShutdown(string reason, string name)
        {
            Logger.LogDebugFormat("Server shut down. Reason: {0}; Name: {1}", reason, name);
            // The flag tells HandleShutdownOrUnavailability whether this was a server shutdown
            // (true) or an unavailable server (false, as in the handler below).
            HandleShutdownOrUnavailability(true);
        }

        /// <summary>
        /// Server handler ServerNotAvailable
        /// </summary>
        /// <param name="server">OPC Server instance</param>
        private void m_server_ServerNotAvailable(Opc.Server server)
        {
            Logger.LogDebug("ServerNotAvailable fired.");
            HandleShutdownOrUnavailability(false);
        }

        #endregion

        #region EventSink_AeEventCallback

        /// <summary>
        /// Event notification callback
        /// </summary>
        void m_aeSubscription_EventNotificationHandler(EventNotification notification, string strName, NameValueCollection col, bool bRefresh, bool bLastRefresh)
        {
            // Sets this callback thread's UI culture to the module culture before any localized
            // text is built.
            System.Threading.Thread.CurrentThread.CurrentUICulture = MainModule.CurrentCulture;
            
            bool bIsCondition = false;
            OpcEventMessage oEventMsg = null;
            CXMLMessage xmlMessage = null;
            Opc.Ae.Attribute[] Attributes = null;

            // Attributes stay null when the server has no attribute list for the notification's
            // category, and the message builders receive that null.
            if (Server.Attributes.ContainsKey(notification.EventCategory))
                Attributes = Server.Attributes[notification.EventCategory];

            // Each event type has its own message builder. Only condition events set bIsCondition
            // and can be auto-acknowledged. Unsupported types leave xmlMessage null, so nothing is
            // published.
            switch (notification.EventType)
            {
                case EventType.Simple:
                    oEventMsg = new AeSimpleEventMessage(Logger);
                    xmlMessage = (oEventMsg as AeSimpleEventMessage).CreateMessage(Subscription, notification, strName, col, Attributes, bRefresh, bLastRefresh);
                    lock (m_lastSimpleNotification)
                    {
                        m_lastSimpleNotification = notification;
                    }
                    break;
                case EventType.Tracking:
                    oEventMsg = new AeTrackingEventMessage(Logger);
                    xmlMessage = (oEventMsg as AeTrackingEventMessage).CreateMessage(Subscription, notification, strName, col, Attributes, bRefresh, bLastRefresh);
                    lock (m_lastTrackingNotification)
                    {
                        m_lastTrackingNotification = notification;
                    }
                    break;
                case EventType.Condition:
                    oEventMsg = new AeConditionEvent(Logger);
                    xmlMessage = (oEventMsg as AeConditionEvent).CreateMessage(Subscription, notification, strName, col, Attributes, bRefresh, bLastRefresh);
                    lock (m_lastConditionNotifications)
                    {
                        // Keyed by ConditionName only, so a later notification with the same name
                        // replaces the earlier entry whatever its source.
                        m_lastConditionNotifications[notification.ConditionName] = notification;
                    }
                    //Always store the entries according to the criteria.
                    Logger.LogDebugFormat("Active time received: {0}", notification.ActiveTime.ToString());
                    bIsCondition = true;
                    //Autoacknowledge
                    if (AutoAcknowledge)
                    {
                        // Acknowledged directly on the subscription, before publishing. The
                        // boolean result is formatted into the message rather than changing
                        // whether it is sent.
                        bool bResult = m_aeSubscription.AcknowledgeConditionEvent(notification);
                        xmlMessage.PutEventParameter("AutoAcknowledged", 
                            string.Format(StringTable.AUTO_ACK_PARAM, bResult));
                    }
                    break;
                default:
                    Logger.LogWarnFormat("Event type not supported: {0}", notification.EventType);
                    break;
            }

            if (xmlMessage != null)
            {
                Logger.LogDebugFormat("Event received: {0} ", oEventMsg.ToString());
            }

            //Ignore null messages
            if (xmlMessage!=null && PublishEvent)
            {
                
                // Add the subservice and service information
                xmlMessage.PutNode("mm_message/mm_header/@service_from", ((SubService)ConnectorService).MainModule.GetServiceFrom((SubService)ConnectorService));
                // The header's service_from and service_from_guid identify this sub-service as the
                // sender.
                xmlMessage.PutNode("mm_message/mm_header/@service_from_guid", ((SubService)ConnectorService).ServiceID.ToString());

                //Set the time
                if (notification.ActiveTime!=DateTime.MinValue &&
                    notification.ActiveTime!= DateTime.MaxValue)
                {
                    DateTime dtEventTimestamp = notification.ActiveTime;
                    // Local times are converted to UTC; Utc and Unspecified kinds are passed on
                    // unchanged.
                    if (dtEventTimestamp.Kind == DateTimeKind.Local)
                        dtEventTimestamp = dtEventTimestamp.ToUniversalTime();
                    
                    xmlMessage.SetTimestamp(dtEventTimestamp);
                    ((SubService)ConnectorService).MainModule.SendMessage(xmlMessage, dtEventTimestamp, "SendMessage");
                }
                else
                {
                    Logger.LogDebugFormat("No timestamp specified for {0}.", notification.SourceID);
                    ((SubService)ConnectorService).MainModule.SendMessage(xmlMessage);
                }


                // With DoAutoAcknowledgment set, each condition message gets closed-ticket meta
                // items and is parsed back into an EventStatusMessage, verified and queued for the
                // processing worker. Any exception, including a rejection by VerifyMessage, is
                // swallowed, and the message is then simply not queued.
                if (bIsCondition && Config.DoAutoAcknowledgment)
                {
                    //For testing auto acks
                    try
                    {
                        Random rnd = new Random(1000);
                        xmlMessage.PutMetaItem("EATicketID", rnd.Next(1000).ToString());
                        xmlMessage.PutMetaItem("EATicketStatus", TicketStatus.Closed.ToString());
                        xmlMessage.PutMetaItem("EAResolvedBy", Config.AutoAcknowledgmentResolvedBy);
                        EventStatusMessage aeEventMessage = ParseMessage(xmlMessage);
                        VerifyMessage(aeEventMessage);
                        AddAeEventMessage(aeEventMessage);
                    }
                    catch { }
                }
            }
        }


        #endregion

        #region Event Message Parse/Verify

        /// <summary>
        /// Convert the xml message to an A/E event message
        /// </summary>
        /// <param name="xmlMessage">Xml message of type XmlMessage</param>
        /// <returns>AeEventMessage</returns>
        public EventStatusMessage ParseMessage(CXMLMessage xmlMessage)
        {
            // A message is returned even when fields are missing. VerifyMessage is the step that
            // rejects incomplete messages.
            EventStatusMessage aeEventMessage = new EventStatusMessage(Logger);
            aeEventMessage.ParseMessage(xmlMessage);
            return aeEventMessage;
        }

        /// <summary>
        /// Verifies the event status message for completeness
        /// </summary>
        /// <param name="aeEventMessage"></param>
        public void VerifyMessage(EventStatusMessage aeEventMessage)
        {

            if (aeEventMessage == null)
                throw new ArgumentNullException("aeEventMessage");

            // Missing fields are detected by sentinels: -1 for TicketId and EventCategory,
            // ushort.MaxValue cast to EventType, DateTime.MaxValue for Time, and null or empty for
            // strings. The first failing check throws OpcConnectorRejectedException, which the
            // processing loop treats as final.
            if (aeEventMessage.TicketId == -1)
                throw new OpcConnectorRejectedException(StringTable.ERROR_STATE_NO_TICKET, null);
            
            if (string.IsNullOrEmpty(aeEventMessage.TicketStatus))
                throw new OpcConnectorRejectedException(StringTable.ERROR_STATE_NO_TICKET_STATUS, null);
            
            if (aeEventMessage.EventType == (EventType)ushort.MaxValue)
                throw new OpcConnectorRejectedException(StringTable.ERROR_STATE_NO_EVENT_TYPE, null);
            
            if (aeEventMessage.EventCategory == -1)
                throw new OpcConnectorRejectedException(StringTable.ERROR_STATE_NO_EVENT_CATEGORY, null);
            
            if (string.IsNullOrEmpty(aeEventMessage.Source))
                throw new OpcConnectorRejectedException(StringTable.ERROR_STATE_NO_SOURCE, null);
            
            if (aeEventMessage.Time == DateTime.MaxValue)
                throw new OpcConnectorRejectedException(StringTable.ERROR_STATE_NO_TIME, null);
        }

        #endregion

        /// <summary>
        /// Base disposal runs first, then DeinitializeServer. Because that method nulls each field
        /// it releases, a repeated call finds nothing left to release.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            DeinitializeServer();
        }

        /// <summary>
        /// Finalization runs the same Dispose path as an explicit call, including
        /// DeinitializeServer.
        /// </summary>
        ~AeConnector()
        {
            Dispose();
        }

        /// <summary>
        /// Registers the A&amp;E parameter names with EventParams. InitializeSubscription calls
        /// this first, so GetUniqueConditionalValues can see these names when the filters are read.
        /// </summary>
        public override void SetEventParameterValues()
        {
            List<string> lstAeParameters = new List<string>(EventParameters.AE_PARAMETERS);
            EventParams.SetEventParameterValues(lstAeParameters);
        }

        /// <summary>
        /// Refreshes the connection to the OPC server by trying to reconnect to the server immediately. 
        /// </summary>
        public override void Refresh()
        {
            // Unlike Disconnect, this discards the wrapper and subscription, so Connect rebuilds
            // both from the current settings.
            DeinitializeServer();
            Connect();
        }
        

        #region Event Message Queue and Processing 

        /// <summary>
        /// Callback from Notification with an event message
        /// </summary>
        /// <param name="aeEventMessage">The event message</param>
        public void AddAeEventMessage(EventStatusMessage aeEventMessage)
        {
            // Enqueue and signal both happen under the queue lock. m_processorEventMessages is
            // null between a disconnect and the next connect, so this needs a connected server.
            lock (m_queueAeEventMessages)
            {
                m_queueAeEventMessages.Enqueue(aeEventMessage);
                m_processorEventMessages.SignalProcessingThread();
            }
        }

        /// <summary>
        /// Run by the m_processorCheckEventMessages thread
        /// </summary>
        /// <param name="args"></param>
        private void CheckEventMessagesProcessCallback(ThreadProcessor.BaseProcessEventArgs args)
        {
            // Only ProcessEventArgs ticks do any work. When messages are still queued, the checker
            // wakes the processing worker, which is how retryable acknowledgements get another
            // attempt.
            if (args is ThreadProcessor.ProcessEventArgs)
            {
                lock (m_queueAeEventMessages)
                {
                    Logger.LogDebugFormat("Checking event messages - Count: {0}.", m_queueAeEventMessages.Count);
                    if (m_queueAeEventMessages.Count > 0)
                    {
                        m_processorEventMessages.SignalProcessingThread();
                    }
                }
            }
        }

        /// <summary>
        /// Event messages processing callback
        /// Run by the m_processorEventMessages thread
        /// </summary>
        /// <param name="args">ProcessEventArgs containing status message to be sent</param>
        private void EventMessageProcessCallback(ThreadProcessor.BaseProcessEventArgs args)
        {
            System.Threading.Thread.CurrentThread.CurrentUICulture = MainModule.CurrentCulture;
            // Start and terminate notifications need no work.
            if (args is ThreadProcessor.ProcessStartEventArgs)
            {
            }
            else if (args is ThreadProcessor.ProcessEventArgs)
            {
                EventStatusMessage aeEventMessage = null;
                int loopmax = 0;
                bool isRecheck = true;
                int loopCnt = 0;

                lock (m_queueAeEventMessages)
                {
                    //Stop CheckEventMessagesProcessCallback thread until there are no messages in the queue
                    m_processorCheckEventMessages.ResetProcessingThread();

                    try
                    {
                        //Bring up all Messages to the top that haven't been processed
                        for (int i = 0; i < m_queueAeEventMessages.Count; i++)
                        {
                            // Rotates the whole queue once, clearing CycleProcessed on each entry
                            // so every message gets one attempt in this pass. Count is read on
                            // each iteration but stays fixed, because each dequeue is matched by
                            // an enqueue.
                            EventStatusMessage ae = m_queueAeEventMessages.Dequeue();
                            ae.CycleProcessed = false;
                            m_queueAeEventMessages.Enqueue(ae);
                        }
                    }
                    catch { }

                    Logger.LogDebugFormat("Processing event messages - Count: {0}.", m_queueAeEventMessages.Count);
                    // loopmax is the queue length after the rotation.
                    loopmax = m_queueAeEventMessages.Count;

                    if (m_queueAeEventMessages.Count == 0)
                    {
                        Logger.LogDebug("No messages to process.");
                        return;
                    }
                }

                //loop this part in case we run into a snag and have to wait to process the message
                while (isRecheck == true)
                {
                    // Each iteration takes the head. A message already marked CycleProcessed was
                    // tried in this pass and sent to the back, so meeting it again means every
                    // message has had its turn. Example: with queue A, B where A fails retryably,
                    // A is re-enqueued, B succeeds, then marked A is at the head and the loop
                    // stops.
                    lock (m_queueAeEventMessages)
                    {
                        aeEventMessage = m_queueAeEventMessages.Peek();
                        if (aeEventMessage.CycleProcessed)
                        {
                            //we have cycled through all of the messages, so stop processing now.
                            break;
                        }
                        // The message is dequeued under the lock. AcknowledgmentAttempt lives on
                        // the message, so it keeps counting across passes and is compared with
                        // MaxAcknowledgeAttempts below.
                        m_queueAeEventMessages.Dequeue();

                        //We can get into infinite the loop so keep track of how many times we try this.
                        aeEventMessage.AcknowledgmentAttempt++;
                    }  //allow lock to go out of scope here before moving on to acknowledge


                    // The defaults describe a transmitted message with status 0. The catch blocks
                    // overwrite them.
                    int exitStatus = 0;
                    string resultCode = "transmitted";
                    string strDesc = string.Empty;
                    bool fExitPoolLoop = false;
                    try
                    {
                        //Don't acknowledge simple and tracking. Only conditions.
                        if (aeEventMessage.EventType == EventType.Condition)
                        {
                            // A false return from AcknowledgeCondition still counts as done, for
                            // example when the condition is already acknowledged, needs no ack or
                            // has an inapplicable ticket status. The message is reported as
                            // transmitted with the reason in the description.
                            if (ConditionTicketAssociation)
                            {
                                strDesc = StringTable.STATUS_DESCRIPTION_NO_ACK;
                                string strAckResult;
                                if (AcknowledgeCondition(aeEventMessage, out strAckResult))
                                {
                                    strDesc = StringTable.STATUS_DESCRIPTION_ACK;
                                }
                                else
                                {
                                    // STATUS_DESCRIPTION_NO_ACK is used as a format string, with
                                    // the reason text as argument 0.
                                    strDesc = string.Format(strDesc, strAckResult);
                                }
                            }
                            else
                            {
                                strDesc = StringTable.ACK_RESULT_NO_ACK_CONFIGURED;
                            }

                        }
                        // Simple and tracking messages reach this point without any server call
                        // and are reported as transmitted.
                        fExitPoolLoop = true;    //everything succeeded, drop out of the loop here.  
                    }
                    catch (OpcConnectorAcknowledgException oex)
                    {
                        //Error occurred during acknowledgement processing
                        //We leave the message in the queue and retry
                        
                        //Put the message back into the queue without flagging CycleProcessed
                        strDesc = oex.Message;
                    }
                    catch (OpcConnectorRejectedException rex)
                    {
                        //Rejected or malformed message or another reason.
                        //Error occurred during processing. Remove the message from the queue
                        //Set a flag so we don't retry.
                        resultCode = "rejected";
                        // A rejected message ends with status -1 and result "rejected", and it is
                        // also passed to HandleException as a warning. Only
                        // OpcConnectorAcknowledgException leaves fExitPoolLoop false so the
                        // message can be retried.
                        fExitPoolLoop = true;
                        exitStatus = -1;
                        strDesc = string.Format(StringTable.ERROR_UNABLE_TO_HANDLE_MESSAGE, rex.Message);

                        ((MainModule)MainModule).HandleException(rex
                            , ExceptionLevel.Warning
                            , ExceptionFlags.WriteEventLogEntry
                            , -1
                            , (SubService)ConnectorService
                            , Logger
                            );
                    }
                    catch (OpcConnectorException oex)
                    {
                        //Server problem
                        //Set a flag so we don't retry.
                        resultCode = "failed";
                        // Server-side failures end here as failed without a retry, for example an
                        // empty result array from AcknowledgeCondition.
                        fExitPoolLoop = true;
                        exitStatus = -1;

                        ((MainModule)MainModule).HandleException(oex
                            , ExceptionLevel.Warning
                            , ExceptionFlags.WriteEventLogEntry
                            , -1
                            , (SubService)ConnectorService
                            , Logger
                            );

                    }
                    catch (Exception ex)
                    {
                        //Unknown error
                        //Set a flag so we don't retry.
                        resultCode = "failed";
                        // Any other exception is also reported as failed with status -1, so the
                        // message is not retried.
                        fExitPoolLoop = true;
                        exitStatus = -1;

                        ((MainModule)MainModule).HandleException(ex
                            , ExceptionLevel.Warning
                            , ExceptionFlags.WriteEventLogEntry
                            , -1
                            , (SubService)ConnectorService
                            , Logger
                            );
                    }

                    // Marked before the retry decision. If the message goes back into the queue,
                    // this pass stops once it reaches the head again.
                    aeEventMessage.CycleProcessed = true;
                    if (!fExitPoolLoop)
                    {
                        //if we haven't exited due to success (or due to an exception that we won't handle), check some other stuff.
                        if (MaxAcknowledgeAttempts != -1)
                        {
                            // Example: with MaxAcknowledgeAttempts 3, the third retryable failure
                            // gives attempt 3 >= 3, so the message is reported failed instead of
                            // being re-enqueued.
                            if (aeEventMessage.AcknowledgmentAttempt >= MaxAcknowledgeAttempts)
                            {
                                fExitPoolLoop = true;
                                exitStatus = -1;
                                resultCode = "failed";
                                strDesc = string.Format(StringTable.ERROR_MAX_ACK_ATTEMPTS, MaxAcknowledgeAttempts);
                            }
                        }
                    }

                    if (fExitPoolLoop)
                    {
                        // Each finished message, whether it succeeded or not, sends one status
                        // message built from its original XML.
                        Logger.LogDebugFormat("Sending status - MsgIndex: {0}; Status: {1}; Description: {2};", aeEventMessage.Index, resultCode, strDesc);
                        ((MainModule)MainModule).SendStatusMessage(aeEventMessage.OriginalXMLMessage, resultCode, exitStatus, strDesc);
                    }
                    else
                    {
                        lock (m_queueAeEventMessages)
                        {
                            // Re-enqueued at the back with CycleProcessed set, so it waits for the
                            // next signaled pass.
                            m_queueAeEventMessages.Enqueue(aeEventMessage);
                        }
                        //Don't remove the message from the queue until we have processed it successfully or got an error
                        // that we should not retry from.
                        //An event message with pending ack will then be processed later.
                        Logger.LogDebugFormat("Not processed: - MsgIndex: {0}; Description: {1};", aeEventMessage.Index, strDesc);
                    }
                    lock (m_queueAeEventMessages)
                    {
                        // The loop also ends when the queue empties.
                        if (m_queueAeEventMessages.Count == 0)
                            isRecheck = false;
                    }
                    if (loopCnt > loopmax)
                        isRecheck = false;
                        
                }
            }// args is ThreadProcessor.ProcessEventArgs
            else if (args is ThreadProcessor.ProcessTerminateEventArgs)
            {
            }

        }
          

        #endregion   
    
        /// <summary>
        /// Returns true only when the server reports success for the acknowledgement. A false
        /// return with strResult set means no acknowledgement is needed.
        /// OpcConnectorAcknowledgException means try again later, while
        /// OpcConnectorRejectedException and OpcConnectorException mean give up, as
        /// EventMessageProcessCallback handles them.
        /// </summary>
        public bool AcknowledgeCondition(EventStatusMessage aeEventMessage, out string strResult)
        {
            #region Pre check
            //for very rare conditions where message is a tracking or simple but still references a condition variable, don't acknowledge anything
            if (aeEventMessage.EventType == EventType.Simple ||
                aeEventMessage.EventType == EventType.Tracking)
            {
                //these change nothing.
                SetResult(out strResult, StringTable.ACK_RESULT_SIMPLE_TRACKING);
                return false;
            }

            //Verly ticket status
            if (!aeEventMessage.TicketStatus.Equals(TicketStatus.Accepted.ToString(), StringComparison.InvariantCultureIgnoreCase) &&
                !aeEventMessage.TicketStatus.Equals(TicketStatus.Closed.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                // Only Accepted or Closed ticket statuses, compared case-insensitively, go on to
                // an acknowledgement. Any other status returns false and names that status in
                // strResult.
                SetResult(out strResult, string.Format(StringTable.ACK_RESULT_TICKET_STATUS_NOT_APPL, aeEventMessage.TicketStatus));
                return false;
            }

            // DateTime.MaxValue or an empty condition or subcondition name counts as missing and
            // rejects the message for good.
            if (aeEventMessage.ActiveTime == DateTime.MaxValue)
                throw new OpcConnectorRejectedException(StringTable.ERROR_STATE_NO_ACTIVE_TIME, null);
           
            if (string.IsNullOrEmpty(aeEventMessage.ConditionName))
                throw new OpcConnectorRejectedException(StringTable.ERROR_STATE_NO_CONDITION, null);

            if (string.IsNullOrEmpty(aeEventMessage.SubConditionName))
                throw new OpcConnectorRejectedException(StringTable.ERROR_STATE_NO_SUBCONDITION, null);

            Logger.LogDebugFormat("Handling condition: {0}", aeEventMessage.ToString());
            #endregion

            #region do the ack if required

            // This check comes after validation, so a message without a condition name is rejected
            // even if it needs no acknowledgement.
            if (!aeEventMessage.AckRequired)
            {
                SetResult(out strResult, StringTable.ACK_RESULT_NO_ACK);
                return false;
            }

            var queryResults = new List<BrowseElement>();
            // The source is browsed to find a fully qualified name for the state lookup. Only the
            // first match is used, and the plain source name is kept when the browse finds
            // nothing.
            Server.QueryAreaOrSource(aeEventMessage.Source, queryResults, null, BrowseType.Source, Config.MaxItemsToBrowseAtATime);

            string sqn = aeEventMessage.Source; //qualified source name, used to read the condition state
            if (queryResults.Count > 0)
                sqn = queryResults[0].QualifiedName;

            #region debugging the acknowledge (see what the current condition state is)
            // The acknowledgement is sent with the message's ActiveTime and cookie.
            DateTime dtAckTime = aeEventMessage.ActiveTime;
            string strConditionStatus = string.Empty;
            // A null state skips these checks, and the acknowledgement is still attempted.
            Condition cds = Server.GetConditionState(sqn, aeEventMessage.ConditionName, aeEventMessage.EventCategory);
            if (cds != null)
            {
                // Bit 1 is enabled, bit 2 is active and bit 4 is acknowledged, matching the OPC
                // A&E condition state flags.
                bool bEnabled = ((cds.State & 1) == 1);
                bool bActive = ((cds.State & 2) == 2);
                bool bAcknowledged = ((cds.State & 4) == 4);

                //Skip this condition if the state was already acknowledged

                if (bAcknowledged)
                {
                    // Acknowledged elsewhere: returns false, which the caller reports as
                    // transmitted.
                    SetResult(out strResult, StringTable.ACK_RESULT_CONDITION_ACK);
                    return false; //message got ack'ed elsewhere, so don't use it.
                }

                // A disabled condition throws the retryable exception, so the message stays queued
                // until the condition is enabled or MaxAcknowledgeAttempts is reached.
                if (!bEnabled)
                {
                    throw new OpcConnectorAcknowledgException(StringTable.ACK_RESULT_CONDITION_NOT_ENABLE);
                }

                strConditionStatus = "Current condition status - Enabled: " + bEnabled + "; Active: " + bActive + "; Acknowledged: " + bAcknowledged + "; ";
                Logger.LogDebug(strConditionStatus);
            }
            #endregion

            var eventAckResult = new EventAcknowledgement();
            eventAckResult.ConditionName = aeEventMessage.ConditionName;
            // SourceName is the source as received, not the qualified name used for the state
            // lookup.
            eventAckResult.SourceName = aeEventMessage.Source;
            eventAckResult.Cookie = aeEventMessage.Cookie;
            eventAckResult.ActiveTime = dtAckTime;
            Logger.LogDebugFormat("Active time {0}", dtAckTime.ToString());

            Logger.LogDebug("Doing acknowledgment: " + aeEventMessage.ToString());

            // Sends ResolvedBy and StatusBody as the acknowledger ID and comment, with a
            // one-element acknowledgement array.
            Opc.ResultID[] acknowledgeResultIds = Server.Server.AcknowledgeCondition(aeEventMessage.ResolvedBy, aeEventMessage.StatusBody, new EventAcknowledgement[] { eventAckResult });
            // Getting no result at all is treated as a server problem and is not retried.
            if (acknowledgeResultIds == null || acknowledgeResultIds.Length == 0)
            {
                throw new OpcConnectorException(StringTable.ERROR_NO_ACK_RESULTS, null);
            }

            foreach (Opc.ResultID acknowledgeResultId in acknowledgeResultIds)
            {
                Logger.LogDebugFormat("Acknowledgment result: {0}, {1}, {2}, {3}", acknowledgeResultId.Failed(), acknowledgeResultId.Succeeded(), acknowledgeResultId.Name, acknowledgeResultId.Code);
                // Any failed result throws the retryable exception, carrying the code, the name,
                // the message text and the condition state gathered above.
                if (acknowledgeResultId.Failed())
                {
                    throw new OpcConnectorAcknowledgException(string.Format(StringTable.ERROR_ACKNOWLEDGMENT_FAILED, acknowledgeResultId.Code,
                        acknowledgeResultId.Name.ToString(), aeEventMessage.ToString(), strConditionStatus));
                }
            }
            //Acknowledged ok
            strResult = string.Empty;
            return true;
            #endregion
        }

    }
}
