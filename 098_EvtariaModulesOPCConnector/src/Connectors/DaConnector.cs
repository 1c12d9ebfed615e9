/*
 * Connects one sub-service to an OPC DA server, subscribes to the item names held in its event
 * parameters, and forwards each value change or read to the main module as an XML message. Connect
 * creates the server handle through InitializeServer only when none exists. It then connects the
 * handle and calls InitializeSubscription, which replaces any earlier subscription and wires
 * DataChanged and ItemRead to the message-building handlers. The server handle, the subscription
 * and the four server event delegates are fields that the caller's thread and the worker thread
 * started by DeinitializeServer both read and clear. Shutdown and unavailability callbacks go to
 * the base class, which deinitializes and may start the reconnection thread that calls Connect
 * again.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Threading;
using Evtaria.Common;
using Evtaria.Common.Enums;
using Evtaria.Modules.OPCConnector.Events;
using Evtaria.Modules.OPCConnector.OpcInterfaces.Da;
using static Evtaria.Modules.OPCConnector.OpcInterfaces.OpcServer;
using Evtaria.Xml;
using Opc;
using Opc.Da;
using Evtaria.Modules.OPCConnector.Connectors;

namespace Evtaria.Modules.OPCConnector.Connectors
{
    /// <summary>
    /// Wraps access to the OPC DA server.
    /// </summary>
    public class DaConnector : BaseConnector
    {
        #region Event Handlers

        #region Private Members

        /// <summary>
        /// Callback for OPC DA server connected event.
        /// </summary>
        private ServerConnected_EventHandler m_serverConnectedHandler;

        /// <summary>
        /// Callback for OPC DA server disconnected event.
        /// </summary>
        private ServerDisconnected_EventHandler m_serverDisconnectedHandler;

        /// <summary>
        /// Callback for OPC DA server shutting down.
        /// </summary>
        private ServerShutdown_EventHandler m_serverShutDownHandler;

        /// <summary>
        /// Callback for OPC DA server not available.
        /// </summary>
        private ServerNotAvailableEventHandler m_serverNotAvailableHandler;

        /// <summary>
        /// Callback for OPC DA subscription events.
        /// </summary>
        private DaSubscription.DataChangedDelegate m_daSubscriptionEventHandler;

        /// <summary>
        /// Callback for OPC DA reading an item's value.
        /// </summary>
        private DaSubscription.ItemReadDelegate m_daSubscriptionItemReadEventHandler;

        /// <summary>
        /// Handle to OPC DA subscription.
        /// </summary>
        private DaSubscription m_daSubscription;

        /// <summary>
        /// Whether all DA items are to be retrieved.
        /// </summary>
        public bool GetAllItems
        {
            get { return m_bGetAllItems; }
            set { m_bGetAllItems = value; }
        }
        /// <summary>
        /// Whether all DA items are to be retrieved.
        /// </summary>
        private bool m_bGetAllItems = false;

        #endregion Private Members

        #endregion Event Handlers

        #region Properties

        #region Public Properties

        /// <summary>
        /// Handle to DA server.
        /// </summary>
        public DaServer Server { get { return m_daServer; } }

        /// <summary>
        /// Handle to DA subscription.
        /// </summary>
        public DaSubscription Subscription { get { return m_daSubscription; } }

        /// <summary>
        /// Is the connector connected?
        /// </summary>
        public override bool IsConnected
        {
            get
            {
                // True only when a handle exists and reports itself connected. After
                // DeinitializeServer nulls the handle, this reads as disconnected.
                if (m_daServer != null && m_daServer.IsConnected)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Is the connector subscribed?
        /// </summary>
        public override bool IsSubscribed
        {
            get
            {
                // Only the presence of a subscription object counts here. Its own IsSubscribed
                // state is not checked, unlike in Connect, which resubscribes when that state is
                // false.
                if (m_daSubscription != null)
                {
                    return true;
                }

                return false;
            }
        }
        
        /// <summary>
        /// Gets or sets the Deadband.
        /// </summary>
        public double Deadband
        {
            get { return m_fDeadband; }
            set { m_fDeadband = value; }
        }
        
        #endregion Public Properties

        #region Private Members

        /// <summary>
        /// Whether or not the subscribing has successfully occurred.
        /// </summary>
        private bool m_bConnectedSubscriptionError = false;

        /// <summary>
        /// Flag set when no subscription items are found.
        /// </summary>
        private bool m_bNoSubscriptionItems = false;
        
        /// <summary>
        /// Handle to OPC DA server.
        /// </summary>
        private DaServer m_daServer = null;

        /// <summary>
        /// The deadband.
        /// </summary>
        private double m_fDeadband = 0.0;

        /// <summary>
        /// Status of OPC DA server.
        /// </summary>
        public bool ServerStatusError { get; set; }

        #endregion Private Members

        /// <summary>
        /// Status of the connection.
        /// </summary>
        public override ConnectorStatuses Status
        {
            get
            {
                // When disconnected, the flags are tested in priority order: a server status error
                // outranks missing items, which outranks a subscription error, and with no flag
                // set the result is ConnectionError. Example: InitializeSubscription finds no
                // items, sets m_bNoSubscriptionItems and deinitializes the server, so IsConnected
                // is false and this returns NoSubscriptionItems.
                if (!IsConnected)
                {
                    if (ServerStatusError)
                    {
                        return ConnectorStatuses.ErrorQueryingServer;
                    }
                    else if (m_bNoSubscriptionItems)
                    {
                        return ConnectorStatuses.NoSubscriptionItems;
                    }
                    else if (m_bConnectedSubscriptionError)
                    {
                        return ConnectorStatuses.SubscriptionError;
                    }
                    else
                    {
                        return ConnectorStatuses.ConnectionError;
                    }
                }
                else
                {
                    // While connected, the error flags are ignored. Only whether a subscription
                    // object exists separates OK from NoSubscription.
                    if (IsSubscribed)
                    {
                        return ConnectorStatuses.OK;
                    }
                    else
                    {
                        return ConnectorStatuses.NoSubscription;
                    }
                }
            }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initialize Da, and pass it a handle to the service.
        /// </summary>
        /// <param name="opcConnectorService">The sub-service.</param>
        public DaConnector(OPCConnectorSubService opcConnectorService): base(opcConnectorService)
        {
            // GetAllItems turns on only when the appSettings key "getAllDAItems" is exactly "1". A
            // missing key or any other text leaves it false.
            string s = ConfigurationManager.AppSettings["getAllDAItems"];
            if (s != null && s.Equals("1"))
                m_bGetAllItems = true;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Connects to the OPC DA server.
        /// </summary>
        /// <returns>Whether or not connection was established and subscribed.</returns>
        public override bool Connect()
        {
            // Clearing these two flags first makes Status report only errors from this attempt.
            // The no-items flag is reset later, inside InitializeSubscription.
            ServerStatusError = false;
            m_bConnectedSubscriptionError = false;

            // An empty address returns false before any server handle is created.
            if (string.IsNullOrEmpty(ServerAddress))
            {
                return false;
            }

            // The literal text "No server." in any letter case is likewise treated as no address,
            // and false is returned.
            if (ServerAddress.Equals("No server.", StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }

            // The handle is built lazily, so a Connect after DeinitializeServer, which nulls
            // m_daServer, creates a fresh handle with newly attached event delegates.
            if (m_daServer == null)
            {
                InitializeServer();
            }

            if (m_daServer == null) return false;

            if (!m_daServer.IsConnected)
            {
                // A connection that succeeds but reports a server status error is torn down at
                // once, and ServerStatusError is set. Status then reports ErrorQueryingServer
                // instead of ConnectionError.
                if (m_daServer.Connect())
                {
                    if (m_daServer.ServerStatusError)
                    {
                        ServerStatusError = true;
                        DeinitializeServer();
                        return false;
                    }
                }

                // m_daServer is tested again before use because DeinitializeServer sets it to
                // null, and the shutdown and unavailability callbacks reach DeinitializeServer.
                if (m_daServer != null && m_daServer.IsConnected)
                {
                    Logger.LogDebug("Connected successfully: " + ServerAddress);
                }
            }

            if (m_daServer != null && m_daServer.IsConnected)
            {
                // Resubscribes only when there is no subscription or it is no longer subscribed.
                // Repeated Connect calls on a healthy connection therefore keep the existing
                // subscription.
                if (m_daSubscription == null || !m_daSubscription.IsSubscribed)
                {
                    if (!InitializeSubscription())
                    {
                        // InitializeSubscription deinitializes the server whenever it fails, so
                        // IsConnected becomes false. This flag then lets Status report
                        // SubscriptionError, unless the no-items flag outranks it.
                        m_bConnectedSubscriptionError = true;
                    }
                }
            }

            // Success needs both a live connection and an active subscription. Reaching it stops
            // any reconnection thread; every other outcome returns false, so the reconnection loop
            // tries again after its period.
            if (m_daServer != null && m_daServer.IsConnected && m_daSubscription != null && m_daSubscription.IsSubscribed)
            {
                Logger.LogDebug("Connected and subscribed for: " + ServerAddress);

                CancelReconnection();
                return true;
            }

            return false;//not completely connected and subscribed
        }

        /// <summary>
        /// Set up subscription for the configured item array.
        /// </summary>
        public override bool InitializeSubscription()
        {
            // Clears the no-items flag and reloads the event parameter values, so the item list
            // built below reflects the current configuration.
            m_bNoSubscriptionItems = false;
            SetEventParameterValues();

            // The old subscription's delegates are detached before disposal so it can no longer
            // deliver values into this connector. Nulling the field makes IsSubscribed false if
            // the method returns early below.
            if (m_daSubscription != null)
            {
                if (m_daSubscriptionEventHandler != null)
                    m_daSubscription.DataChanged -= m_daSubscriptionEventHandler;

                if (m_daSubscriptionItemReadEventHandler != null)
                    m_daSubscription.ItemRead -= m_daSubscriptionItemReadEventHandler;

                m_daSubscription.Dispose();
                m_daSubscription = null;
            }

            if (m_daServer == null || !m_daServer.IsConnected)
            {
                return false;
            }

            // Keep-alive is set to 0 while the subscription is built. It is set to KeepAliveTime
            // only after CreateSubscription succeeds.
            m_daServer.KeepAliveInterval = 0;
            m_daSubscription = new DaSubscription(m_daServer, Name, Logger);

            m_daSubscriptionEventHandler = new DaSubscription.DataChangedDelegate(m_daSubscription_DataChanged);
            m_daSubscription.DataChanged += m_daSubscriptionEventHandler;

            m_daSubscriptionItemReadEventHandler = new DaSubscription.ItemReadDelegate(m_daSubscription_ValueRead);
            m_daSubscription.ItemRead += m_daSubscriptionItemReadEventHandler;

            List<Opc.Da.Item> items = new List<Opc.Da.Item>();

            // Each unique conditional value of the "ItemName" parameter becomes one DA item
            // identifier. For example, three unique names produce an array of three items.
            EventParameters.ConditionalValue[] uniqueItems = EventParams.GetUniqueConditionalValues("ItemName");
            if (uniqueItems == null || uniqueItems.Length == 0) Logger.LogDebug("No item names");

            foreach (var value in uniqueItems)
            {
                ItemIdentifier item = new ItemIdentifier(value.Value);

                items.Add(new Opc.Da.Item(item));
            }

            bool bBadName = false;
            // The count test short-circuits, so CreateSubscription is never called with an empty
            // list. The call receives the publish interval, the keep-alive time and the deadband
            // converted to float, and reports a rejected item name through bBadName.
            if (items.Count > 0 && m_daSubscription.CreateSubscription(EventPublishInterval, KeepAliveTime, System.Convert.ToSingle(Deadband), items.ToArray(), out bBadName))
            {
                m_daServer.KeepAliveInterval = KeepAliveTime;
                
                // If the initial refresh does not complete within RefreshTimeout (20000 ms by
                // default), this is only reported as a warning with code 13005. The subscription
                // still counts as successful.
                if (!m_daSubscription.Refresh(RefreshTimeout))
                {
                    LogInfoWithEA(13005, 
                        string.Format(StringTable.INFO_ERROR_READ, Name),
                        ExceptionLevel.Warning);
                }

                return true;
            }
            else
            {
                // No items, or a rejected item name, marks the configuration itself as the cause:
                // the no-items flag drives Status to NoSubscriptionItems, and IgnoreReconnection
                // is set. Every failure, including a CreateSubscription failure with valid names,
                // then deinitializes the server.
                if (items.Count == 0 | bBadName)
                {
                    m_bNoSubscriptionItems = true;
                    IgnoreReconnection = true;
                }

                DeinitializeServer();
                return false;
            }
        }

        /// <summary>
        /// Handle change in the subscribed item.
        /// </summary>
        /// <param name="args"></param>
        private void m_daSubscription_DataChanged(DaSubscription.DataChangedEventArgs args)
        {
            // Sets this callback thread's UI culture to the module culture, so culture-dependent
            // text produced while handling the change matches the module.
            System.Threading.Thread.CurrentThread.CurrentUICulture = MainModule.CurrentCulture;
            m_daServer.ResetCheckStatus();

            // A change without a value result is only logged; no message is sent.
            if (args.ItemValueResult != null)
            {
                //On result ...
                DaItemEventMessage messageDa = new DaItemEventMessage(Logger);

                CXMLMessage messageXML = messageDa.CreateMessage(
                    args.SubscriptionHandle,
                    args.requestHandle,
                    args.ItemValueResult,
                    Name);

                Logger.LogDebugFormat("DataChanged event: {0}", messageDa.ToString());

                // The message is built and logged even when PublishEvent is false. Only the
                // sending is suppressed.
                if (messageXML != null && PublishEvent)
                {
                    // Stamps the sending service's name and GUID into the message header before
                    // the message is sent.
                    messageXML.PutNode("mm_message/mm_header/@service_from", ConnectorService.MainModule.GetServiceFrom(ConnectorService));
                    messageXML.PutNode("mm_message/mm_header/@service_from_guid", ConnectorService.ServiceID.ToString());

                    // The item timestamp is used only when it is specified and is neither
                    // DateTime.MinValue nor MaxValue. Otherwise the message goes through the
                    // SendMessage overload without a timestamp.
                    if (args.ItemValueResult.TimestampSpecified && args.ItemValueResult.Timestamp != DateTime.MinValue && args.ItemValueResult.Timestamp != DateTime.MaxValue)
                    {
                        DateTime dtTimestamp = args.ItemValueResult.Timestamp;
                        // Local-kind times are converted to UTC, while UTC and unspecified kinds
                        // pass unchanged. Example: Local 10:00 at UTC+2 becomes 08:00 UTC.
                        if (dtTimestamp.Kind == DateTimeKind.Local) dtTimestamp = dtTimestamp.ToUniversalTime();

                        messageXML.SetTimestamp(dtTimestamp);

                        ConnectorService.MainModule.SendMessage(messageXML, dtTimestamp, "SendMessage");
                    }
                    else
                    {
                        Logger.LogDebugFormat("No timestamp specified for {0} ({1}).", args.ItemValueResult.ItemName, args.ItemValueResult.ItemPath);

                        ConnectorService.MainModule.SendMessage(messageXML);
                    }
                }
            }
            else
            {
                Logger.LogDebug("ItemValueResult is null.");
            }
        }

        /// <summary>
        /// Item value is read or each refresh, even if the value has not changed
        /// </summary>
        /// <param name="itemValueResult">The value read.</param>
        private void m_daSubscription_ValueRead(ItemValueResult itemValueResult)
        {
            // Unlike DataChanged, this handler does not set the UI culture, and it writes only
            // service_from_guid into the header. Timestamp handling is the same.
            m_daServer.ResetCheckStatus();

            if (itemValueResult != null)
            {
                DaItemEventMessage messageDa = new DaItemEventMessage(Logger);
                // This CreateMessage overload takes only the value result and the connector name,
                // with no subscription or request handles.
                CXMLMessage messageXML = messageDa.CreateMessage(itemValueResult, Name);

                Logger.LogDebugFormat("Value read: {0}", messageDa.ToString());

                if (messageXML != null && PublishEvent)
                {
                    messageXML.PutNode("mm_message/mm_header/@service_from_guid", ConnectorService.ServiceID.ToString());

                    if (itemValueResult.TimestampSpecified && itemValueResult.Timestamp != DateTime.MinValue && itemValueResult.Timestamp != DateTime.MaxValue)
                    {
                        DateTime dtTimestamp = itemValueResult.Timestamp;
                        if (dtTimestamp.Kind == DateTimeKind.Local) dtTimestamp = dtTimestamp.ToUniversalTime();

                        messageXML.SetTimestamp(dtTimestamp);

                        ConnectorService.MainModule.SendMessage(messageXML, dtTimestamp, "SendMessage");
                    }
                    else
                    {
                        Logger.LogDebugFormat("No timestamp specified for {0} ({1}).", itemValueResult.ItemName, itemValueResult.ItemPath);

                        ConnectorService.MainModule.SendMessage(messageXML);
                    }
                }
            }
        }

        /// <summary>
        /// Callback for server address change.
        /// </summary>
        public override void OnServerAddressChange()
        {
            // An address change only rebuilds the handle and does not connect; connecting waits
            // for the next Connect. The ServerAddress setter calls this only when the value
            // actually differs.
            DeinitializeServer();
            InitializeServer();
        }
        
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Initialized the server handle.
        /// </summary>
        protected override void InitializeServer()
        {
            // A fresh handle clears IgnoreReconnection, which an earlier no-items or bad-name
            // failure may have set.
            IgnoreReconnection = false;

            m_daServer = new DaServer(ServerAddress, null, Logger);

            // The delegates are kept in fields so that DeinitializeServer can unsubscribe the same
            // instances later.
            m_serverConnectedHandler = new ServerConnected_EventHandler(m_server_ServerConnected);
            m_serverDisconnectedHandler = new ServerDisconnected_EventHandler(m_server_ServerDisconnected);
            m_serverShutDownHandler = new ServerShutdown_EventHandler(m_server_OnServerShutdown);
            m_serverNotAvailableHandler = new ServerNotAvailableEventHandler(m_server_ServerNotAvailable);

            m_daServer.ServerConnected += m_serverConnectedHandler;
            m_daServer.ServerDisconnected += m_serverDisconnectedHandler;
            m_daServer.ServerShutdown += m_serverShutDownHandler;
            m_daServer.ServerNotAvailable += m_serverNotAvailableHandler;
        }

        /// <summary>
        /// Destroys the server handle.
        /// </summary>
        protected override void DeinitializeServer()
        {
            // When this runs inside the reconnection callback, for example after a failed Connect,
            // the reconnection thread is left running so it retries after ReconnectPeriod.
            if (!ReconnectionInProgress)
            {
                CancelReconnection();
            }

            if (m_daServer == null) return;



            // Teardown runs on a separate thread while the caller waits up to 30000 ms for this
            // event. The fields are first copied into locals, so the worker disposes the objects
            // it was handed even if the fields change meanwhile.
            AutoResetEvent deinitializeComplete = new AutoResetEvent(false);

            DaServer daServer = m_daServer;
            DaSubscription daSubscription = m_daSubscription;
            ServerConnected_EventHandler connectedHandler = m_serverConnectedHandler;
            ServerDisconnected_EventHandler disconnectedHandler = m_serverDisconnectedHandler;
            ServerShutdown_EventHandler shutDownHandler = m_serverShutDownHandler;
            ServerNotAvailableEventHandler notAvailableHandler = m_serverNotAvailableHandler;

            Thread thread = new Thread(() =>
            {
                try
                {
                    Logger.LogDebug("Check " + daServer.NetworkErrorDetected.ToString());

                    // When the server reports a network error, disposal of the subscription and
                    // the server and removal of the delegates are all skipped. Only the m_daServer
                    // field is cleared afterwards.
                    if (!daServer.NetworkErrorDetected)
                    {
                        if (daSubscription != null)
                        {
                            daSubscription.Dispose();
                        }

                        // CompareExchange clears the field only if it still holds the copied
                        // subscription, so one created meanwhile is not wiped.
                        Interlocked.CompareExchange(ref m_daSubscription, null, daSubscription);

                        if (daServer != null)
                        {
                            // All four delegates are removed together, keyed on the connected one,
                            // because InitializeServer assigns the four at once.
                            if (connectedHandler != null)
                            {
                                daServer.ServerConnected -= connectedHandler;
                                daServer.ServerDisconnected -= disconnectedHandler;
                                daServer.ServerShutdown -= shutDownHandler;
                                daServer.ServerNotAvailable -= notAvailableHandler;

                                Interlocked.CompareExchange(ref m_serverConnectedHandler, null, connectedHandler);
                                Interlocked.CompareExchange(ref m_serverDisconnectedHandler, null, disconnectedHandler);
                                Interlocked.CompareExchange(ref m_serverShutDownHandler, null, shutDownHandler);
                                Interlocked.CompareExchange(ref m_serverNotAvailableHandler, null, notAvailableHandler);
                            }

                            daServer.Dispose();
                        }
                    }

                    Interlocked.CompareExchange(ref m_daServer, null, daServer);
                }
                catch (Exception exception)
                {
                    OpcExceptionHelper.HandleOpcException(string.Empty, exception);
                }
                finally
                {
                    // Signalled in finally, so an exception during disposal does not keep the
                    // caller waiting the full 30 seconds.
                    deinitializeComplete.Set();
                }
            });

            thread.Start();

            try
            {
                // With a single handle this behaves as a plain wait. On a 30000 ms timeout the
                // worker is left running and is not joined; after a signal, Join(10) gives it a
                // short moment to exit.
                if (AutoResetEvent.WaitAll(new WaitHandle[] { deinitializeComplete }, 30000, false))
                {
                    thread.Join(10);
                }
            }
            catch (Exception exception)
            {
                OpcExceptionHelper.HandleOpcException(string.Empty, exception);
            }
            finally
            {
                // The fields are cleared whether or not the worker finished, so IsConnected and
                // IsSubscribed read false as soon as this returns. A subscription still present,
                // for example after a timeout, is marked IsInvalid before it is dropped.
                if (m_daSubscription != null) m_daSubscription.IsInvalid = true;
                m_daSubscription = null;
                m_daServer = null;
            }
        }

        /// <summary>
        /// Disconnect from the OPC server.
        /// </summary>
        public override void Disconnect()
        {
            // Disconnect keeps both the handle and the subscription. A later Connect reuses the
            // handle, reconnects it, and resubscribes if the subscription is no longer subscribed.
            if (m_daServer != null && m_daServer.IsConnected)
            {
                m_daServer.Disconnect();

                Logger.LogDebug("Subservice disconnected from " + ServerAddress);
            }
        }

        /// <summary>
        /// Callback for OPC server disconnect.
        /// </summary>
        /// <param name="server">The server that disconnected.</param>
        private void m_server_ServerDisconnected(Opc.Server server)
        {
            //NOTE: no messages about OPC server disconnecting without shutting down
        }

        /// <summary>
        /// Callback for OPC server connect.
        /// </summary>
        /// <param name="server">Connected server handle.</param>
        private void m_server_ServerConnected(Opc.Server server)
        {
        }

        /// <summary>
        /// Callback for OPC server shutdown.
        /// </summary>
        /// <param name="reason">Reason given.</param>
        private void m_server_OnServerShutdown(string reason, string name)
        {
            Logger.LogDebugFormat("Server shut down. Reason: {0}; Name: {1}", reason, name);

            // Shutdown and unavailability share one base path: an information message,
            // deinitialization, and reconnection only when both Active and AutoReconnect are set.
            HandleShutdownOrUnavailability(true);
        }

        /// <summary>
        /// Callback for OPC server unavailability.
        /// </summary>
        /// <param name="server">Server that is no longer available.</param>
        private void m_server_ServerNotAvailable(Opc.Server server)
        {
            Logger.LogDebug("ServerNotAvailable fired.");
            HandleShutdownOrUnavailability(false);
        }

        /// <summary>
        /// Clean up the connection.
        /// </summary>
        public override void Refresh()
        {
            // Always discards the handle and subscription before connecting, so a new handle and
            // subscription are built. A failed Connect here starts no reconnection.
            DeinitializeServer();

            Connect();
        }

        /// <summary>
        /// Set the current values of event parameters.
        /// </summary>
        public override void SetEventParameterValues()
        {
            // Only the names in EventParameters.DA_PARAMETERS are refreshed.
            List<string> paramNames = new List<string>(EventParameters.DA_PARAMETERS);
            
            EventParams.SetEventParameterValues(paramNames);
        }

        #endregion Private Methods

        /// <summary>
        /// Destruction of resources.
        /// </summary>
        public override void Dispose()
        {
            // The base call cancels reconnection first. The subscription and server are then
            // disposed directly on the calling thread, not through the worker thread used by
            // DeinitializeServer.
            base.Dispose();

            if (m_daSubscription != null)
            {
                m_daSubscription.Dispose();

                Logger.LogDebug("Subscription disposed");
            }

            if (m_daServer != null)
            {
                m_daServer.Dispose();
                m_daServer = null;
            }
        }
    }
}
