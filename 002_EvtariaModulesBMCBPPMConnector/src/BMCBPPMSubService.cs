/*
 * Runs one connector service instance that polls an external event source through a Connection,
 * forwards each received event to the main module as an XML message, and sends outgoing messages
 * back to the source through UpdateAlert. ConnectorSource_Initialize copies the configuration
 * properties into ConnectionSettings, creates the connection, subscribes OnEventsReceived and
 * connects. Each poll first takes a shared reservation through ActionSynchronizer, keyed by
 * PollingSyncKey, so that instances sharing that key do not poll at the same time. It then fetches
 * new and modified events from stored LastReportedDate and LastModifiedDate timestamps, saves the
 * advanced timestamps and releases the reservation in a finally block.
 * ConnectorSource_Uninitialize releases any reservation, unsubscribes and drops the connection.
 */
using Evtaria.Common;
using Evtaria.DataAccess.EA.Kernel;
using Evtaria.Models.BMCBPPM;
using Evtaria.Modules.BMCBPPMConnector.Config;
using Evtaria.Modules.BMCBPPMConnector.Events;
using Evtaria.Modules.BMCBPPMConnector.Exceptions;
using Evtaria.Modules.BMCBPPMConnector.Resources;
using Evtaria.Modules.EA;
using Evtaria.Xml;
using Evtaria.Xml.InfoMessages;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;

namespace Evtaria.Modules.BMCBPPMConnector
{
    #region Siehe auch
    /// <summary>
    /// Datenmodul Service
    /// </summary>
    /// <remarks>
    /// Dieser Service (jeder Servicecontext) überwacht eine BackEnd Vereinigung
    /// </remarks>
    #endregion
    public class BMCBPPMSubService : ConnectorSubServiceV2
    {
        /// <summary>
        /// Created in the constructor; ConnectorSource_Initialize sets its IsActive to true and
        /// ConnectorSource_Uninitialize sets it back to false.
        /// </summary>
        private JobExecutor m_jobExecutor;
        #region Service Properties

        /// <summary>
        /// Gets the main module Instance.
        /// </summary>
        public BMCBPPMModuleMain MainModule => BMCBPPMModuleMain.Instance;

        /// <summary>
        /// Gets the communication string identifying this Service instance.
        /// This string can can be used as a header to identify the
        /// receiving Service instance.
        /// </summary>
        public string ModuleService
        {
            // Joins the main module's service name and this ServiceID with a slash, so a service
            // name of Main and ServiceID 3 give "Main/3".
            get { return string.Format("{0}/{1}", MainModule.MMServiceName, ServiceID); }
        }

        /// <summary>
        /// Returns the Service with the background service thread job to perform tasks
        /// </summary>
        public JobExecutor JobExecutor
        {
            get
            { return m_jobExecutor; }
        }
        /// <summary>
        /// Gets the Connection instance.
        /// </summary>
        internal Connection ServiceConnection { get; private set; }

        /// <summary>
        /// Gets the <seealso cref="ActionSynchronizer"/> instance.
        /// </summary>
        private ActionSynchronizer ActionSynchronizer { get; set; }

        /// <summary>
        /// Web service URL.
        /// </summary>
        [ConfigurationParam]
        public string WebServiceUrl { get; set; }

        /// <summary>
        /// Max entries a polling interval.
        /// </summary>
        [ConfigurationParam]
        public int MaxEntriesPerPollingInterval { get; set; }

        /// <summary>
        /// Event status value that maps to the EA status acknowledged.
        /// </summary>
        [ConfigurationParam]
        public string MapEventStatusEAAcknowledged { get; set; }

        /// <summary>
        /// Event status value that maps to the EA status Resolved.
        /// </summary>
        [ConfigurationParam]
        public string MapEventStatusEAResolved { get; set; }

        /// <summary>
        /// Event status value that maps to the EA status Closed.
        /// </summary>
        [ConfigurationParam]
        public LifecycleStatesFlags MapEAClosedToEventStatuses { get; set; }

        /// <summary>
        /// Set Owner on Acknowlede event.
        /// </summary>
        [ConfigurationParam]
        public bool SetOwner { get; set; }

        /// <summary>
        /// Use UIDs to identify events.
        /// </summary>
        [ConfigurationParam]
        public bool UniqueEventsForSameUIDFromDifferentCells { get; set; }

        /// <summary>
        /// Event Managers.
        /// </summary>
        [ConfigurationParam]
        public QueryEventManager[] EventManager { get; set; }

        /// <summary>
        /// Query modified events.
        /// </summary>
        [ConfigurationParam]
        public string QueryModifiedEvents { get; set; }

        /// <summary>
        /// Query new events.
        /// </summary>
        [ConfigurationParam]
        public string QueryNewEvents { get; set; }

        /// <summary>
        /// Synchronization GUID.
        /// </summary>
        [ConfigurationParam]
        public string PollingSyncKey { get; set; }

        /// <summary>
        /// Max time frame for new events operation.
        /// </summary>
        /// <value>The new events date slot.</value>
        [ConfigurationParam]
        public string NewEventsDateSlot { get; set; }
        #endregion
        #region EA Connector Module Service Overrides

        /// <summary>
        /// Requests third-party polling, which this class carries out in
        /// ConnectorSource_PullThirdPartyItems.
        /// </summary>
        protected override ConnectorServiceSettings ConnectorSource_GetSettings()
        {
            return new ConnectorServiceSettings
            {
                ThirdPartyPolling = true
            };
        }

        /// <summary>
        /// Passed as the reservation length in GetPollingReservation and also set as the
        /// synchronizer's default; ClearPollingReservation passes TimeSpan.Zero instead to release
        /// the reservation.
        /// </summary>
        private readonly TimeSpan ReserveUntilOffset = TimeSpan.FromSeconds(40);

        /// <summary>
        /// Action name that, together with the module name and PollingSyncKey, identifies the
        /// shared polling reservation; this class never reassigns it.
        /// </summary>
        private string ReservationAction = "PollingSynch";
        #endregion

        #region .ctor
        public BMCBPPMSubService()
        {
            // Field initializers run before this body, so ReserveUntilOffset already holds 40
            // seconds when the synchronizer is built below.
            m_jobExecutor = new JobExecutor(this);
            // The cache is off and the reservation timeout is five minutes. The connection string
            // set here is replaced with MainModule.DBConnectionString before every reservation
            // attempt.
            ActionSynchronizer = new ActionSynchronizer
            {
                ReserveUntilOffset = ReserveUntilOffset,
                ReservationTimeout = TimeSpan.FromMinutes(5),
                UseChache = false,
                DBConnectionString = MainModule.ModuleSettings.DBConnectionString
            };
        }
        #endregion

        #region Connections check

        /// <summary>
        /// Tests whether connection to the source is possible using the current
        /// connector settings.
        /// </summary>
        /// <returns>TRUE if the connection settings are valid</returns>
        protected override ConnectorServiceTaskResult ConnectorSource_CheckConnectionHealth()
        {
            // Returns the connection's own health answer. Any exception ends in a false result at
            // the end of the method after it has been reported.
            try
            {
                bool blnConnectionHealth = ServiceConnection.IsConnectionHealthy();
                return new ConnectorServiceTaskResult { WasSuccessful = blnConnectionHealth };
            }
            catch (Exception ex)
            {
                // An exception that wraps a ConnectionException is reported with that inner
                // exception's message, error code and string key. Any other exception gets a
                // generic context text and the ConnectionError code; the same pattern recurs in
                // the initialize and polling handlers.
                if (ex.InnerException is ConnectionException)
                {
                    HandleException(ex.InnerException.Message, ex.InnerException as ConnectionException);
                }
                else
                {
                    HandleException("Error while checking connection health.", ex, ErrorCodes.BMCBPPMConnector.ConnectionError);
                }
            }
            return new ConnectorServiceTaskResult { WasSuccessful = false };
        }
        #endregion

        #region Message handler
        /// <summary>
        /// Messages are passed to UpdateAlert one by one in array order, and each returned message
        /// takes the place of the input. An empty array gives an empty result, and an exception
        /// from UpdateAlert is not caught here.
        /// </summary>
        protected override ConnectorServiceHandleResult<CXMLMessage> ConnectorSource_HandleMessages(CXMLMessage[] arrayMessages)
        {
            List<CXMLMessage> handledMessages = new List<CXMLMessage>();
            foreach (CXMLMessage currentMessage in arrayMessages)
            {
                handledMessages.Add(ServiceConnection.UpdateAlert(currentMessage));
            }
            // WasSuccessful is set to true whenever the loop finishes.
            return new ConnectorServiceHandleResult<CXMLMessage>
            {
                HandledItems = handledMessages.ToArray(),
                WasSuccessful = true
            };
        }
        #endregion

        protected override bool AfterConfigure(bool bServiceStart)
        {
            // Only a query that matches this exact old text, ignoring case, is replaced, so any
            // customized query is left as it is. The replacement changes the date comparison from
            // > to >=.
            if (string.Equals(QueryNewEvents, "select ALL format BAROC from EVENT where [status: not_equals CLOSED AND date: > '{0}'] END"
                , StringComparison.InvariantCultureIgnoreCase))
            {
                // The default query for new events was changed in v9.4.21100.0.
                // To update outdated installations, was implemented this update routine running after the module configuration checker.
                // Otherwise, every configuration update in the module would reset the property value
                // or the configuration would be updated while the module is running.

                QueryNewEvents = "select ALL format BAROC from EVENT where [status: not_equals CLOSED AND date: >= '{0}'] END";
                // The debug log is written only when the service is already active.
                if (IsActive)
                {
                    // Configuration hook is running in another thread since the module is already running, and the log is disposed.
                    // To avoid an error Logger.LogDebug is used.
                    Logger.LogDebug($"### USING UPDATED DEFAULT QUERY FOR NEW EVENTS. ###");
                }
            }

            // The base call runs after the replacement, so the base logic sees the updated query.
            return base.AfterConfigure(bServiceStart);
        }

        #region Connector Service Overrides
        protected override ConnectorServiceTaskResult ConnectorSource_Initialize()
        {
            try
            {
                SetServiceStatus(ServiceHealths.Starting);
                // A flags value prints as its member names joined by ", ". Removing the spaces and
                // splitting on commas turns a two-flag value into a two-element array of names.
                var statuses = MapEAClosedToEventStatuses.ToString().Replace(" ", "").Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                ConnectionSettings connectionSettings = new ConnectionSettings
                {
                    PollingSyncKey = PollingSyncKey,
                    WebServiceUrl = WebServiceUrl,
                    MapEventStatusEaAcknowledged = MapEventStatusEAAcknowledged,
                    MapEventStatusEaResolved = MapEventStatusEAResolved,
                    MapEaClosedToEventStatuses = statuses,
                    QueryModifiedEvents = QueryModifiedEvents,
                    QueryNewEvents = QueryNewEvents,
                    UniqueEventsForSameUidFromDifferentCells = UniqueEventsForSameUIDFromDifferentCells,
                    SetOwner = SetOwner,
                    EventManager = EventManager.Select(e => new EventManagerInfo { EventManager = e.EventManager }).ToList(),
                    NewEventsQueryDateSlot = NewEventsDateSlot
                };

                // The logger goes to the constructor and is also assigned through the initializer.
                ServiceConnection = new ConnectionV1(connectionSettings, Name, Logger)
                {
                    Logger = Logger
                };

                // The handler is attached before Connect and detached in
                // ConnectorSource_Uninitialize.
                ServiceConnection.EventsReceived += OnEventsReceived;

                // When Connect returns false, the status stays Starting, yet the method still
                // activates the job executor and reports success.
                if (this.ServiceConnection.Connect())
                {
                    this.SetServiceStatus(ServiceHealths.OK);
                    // Copies the query back from the settings object, so any value the connection
                    // wrote there becomes the service's value.
                    this.QueryNewEvents = connectionSettings.QueryNewEvents;
                }
                m_jobExecutor.IsActive = true;
                return new ConnectorServiceTaskResult { WasSuccessful = true };
            }
            catch (Exception ex)
            {
                if (ex.InnerException is ConnectionException)
                {
                    HandleException(ex.InnerException.Message, ex.InnerException as ConnectionException);
                }
                else
                {
                    HandleException("An error occurred while connecting.", ex, ErrorCodes.BMCBPPMConnector.ConnectionError);
                }
            }
            return new ConnectorServiceTaskResult { WasSuccessful = false };
        }



        #endregion

        #region Polling method
        protected override ConnectorServicePollingResult ConnectorSource_PullThirdPartyItems()
        {
            // The result is kept in PollingReserved so that the finally block and
            // ConnectorSource_Uninitialize can release the reservation.
            PollingReserved = GetPollingReservation();
            if (!PollingReserved)
            {
                Logger.LogInfo($"Skipping polling, because a polling process is already reserved/running.");
                // A skipped poll counts as a successful poll with zero items.
                return new ConnectorServicePollingResult(0, true);
            }

            try
            {
                // With configured event managers, the source is queried. With none, only the idle
                // counter and the periodic health check run.
                if (EventManager.Length > 0)
                {
                    // Resets the idle counter so that a later switch to the idle branch starts
                    // counting from zero.
                    idlePollingIndex = 0;

                    // Get local timestamps to work with
                    var lastModifiedLocal = Processing.GetServiceEventTimestamp("LastModifiedDate");
                    var lastReportedLocal = Processing.GetServiceEventTimestamp("LastReportedDate");
                    // A missing timestamp defaults to two days before now and is stored with value
                    // 0. A first poll at 10:00 UTC therefore starts from 10:00 UTC two days
                    // earlier.
                    if (!lastModifiedLocal.HasValue)
                    {
                        lastModifiedLocal = DateTime.UtcNow.AddDays(-2);
                        Processing.InsertServiceEvent("LastModifiedDate", 0, lastModifiedLocal.Value, DateTime.UtcNow);
                    }

                    if (!lastReportedLocal.HasValue)
                    {
                        lastReportedLocal = DateTime.UtcNow.AddDays(-2);
                        Processing.InsertServiceEvent("LastReportedDate", 0, lastReportedLocal.Value, DateTime.UtcNow);
                    }
                    // Only the modified timestamp is marked as UTC before use; the reported
                    // timestamp is passed on as read.
                    lastModifiedLocal = DateTime.SpecifyKind(lastModifiedLocal.Value, DateTimeKind.Utc);

                    // Get new events based on the last reported date
                    GetEventsResult getEventsResult = ServiceConnection.GetEvents(MaxEntriesPerPollingInterval, lastReportedLocal.Value);
                    // A negative count is treated as a failed query. The exception is caught below
                    // and reported with the UnknownEMQueryError code.
                    if (getEventsResult.EventCount < 0)
                    {
                        Logger.LogError("Polling of new Events failed. The Result-Count was < 0. (" + getEventsResult.EventCount + ")");
                        throw new Exception("Polling of new Events failed. The Result-Count was < 0. (" + getEventsResult.EventCount + ")");
                    }

                    // Update service event
                    if (getEventsResult.ReportedDateChanged)
                    {
                        // The stored reported date is written only when the result says it
                        // changed, so an unchanged poll leaves the record alone.
                        Processing.UpdateServiceEvent("LastReportedDate", 1, getEventsResult.NewestReportedDate, DateTime.Now);
                    }

                    // Modified events are fetched only when at least one closed-status mapping
                    // flag is set. With None, LastModifiedDate never advances.
                    if (MapEAClosedToEventStatuses != LifecycleStatesFlags.None)
                    {
                        // Get modified events based on the last modified date
                        // In addition we compare local timestamp stored on our side with the argument of "last modified events".
                        var newLastModifiedDate = ServiceConnection.GetModifiedEvents(MaxEntriesPerPollingInterval, lastModifiedLocal.Value);
                        // The timestamp is stored only if the connection returned a different
                        // value from the one passed in.
                        if (newLastModifiedDate != lastModifiedLocal)
                        {
                            Processing.UpdateServiceEvent("LastModifiedDate", 1, newLastModifiedDate, DateTime.Now);
                        }
                    }

                    // Everything worked fine, report the alert count and report success
                    SetServiceStatus(ServiceHealths.OK);
                    // The result counts only new events; modified events are not added to it.
                    return new ConnectorServicePollingResult(getEventsResult.EventCount, true);
                }
                else
                {
                    // The idle counter lets three idle polls through without contacting the
                    // source. The fourth sees 3 and runs a health check, and a healthy result
                    // resets the counter to 0, so a check happens on every fourth idle poll.
                    if (idlePollingIndex < 3)
                    {
                        idlePollingIndex++;

                        // Don't log anything if there weren't any messages in the queue
                        SetServiceStatus(ServiceHealths.OK);
                        return new ConnectorServicePollingResult(0, true);
                    }

                    var connectionHealthResult = ConnectorSource_CheckConnectionHealth();
                    if (connectionHealthResult.WasSuccessful)
                    {
                        idlePollingIndex = 0;
                        Logger.LogDebug("Idle SystemConnectivityCheck was healthy.");
                        return new ConnectorServicePollingResult(0, true);
                    }
                    else
                    {
                        Logger.LogError("Idle SystemConnectivityCheck failed.");
                        // The counter stays at 3 after a failure, so the next idle poll checks
                        // health again. The exception thrown here is caught and reported by the
                        // handler below.
                        throw new Exception("Idle SystemConnectivityCheck failed.");
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are reported through status and info messages rather than rethrown.
                // Execution then falls through to the zero-count result at the end.
                if (ex.InnerException is ConnectionException)
                {
                    HandleException(ex.InnerException.Message, ex.InnerException as ConnectionException);
                }
                else
                {
                    HandleException("Error while polling external items.", ex, ErrorCodes.BMCBPPMConnector.UnknownEMQueryError);
                }
            }
            finally
            {
                // The finally block runs on every return path above, so a reservation taken at the
                // start is always released after the work.
                if (PollingReserved)
                    ClearPollingReservation();
            }

            return new ConnectorServicePollingResult(0, true);
        }
        #endregion

        #region Unitialize method
        protected override ConnectorServiceTaskResult ConnectorSource_Uninitialize()
        {
            // PollingReserved is not reset after a release, so this also runs after any poll that
            // obtained a reservation.
            if (PollingReserved)
                ClearPollingReservation();

            // The null check covers an Initialize call that failed before the connection was
            // created, as well as a repeated uninitialize.
            if (ServiceConnection != null)
            {
                ServiceConnection.Disconnect();
                ServiceConnection.EventsReceived -= OnEventsReceived;
                ServiceConnection = null;
            }
            m_jobExecutor.IsActive = false;

            return new ConnectorServiceTaskResult { WasSuccessful = true };
        }
        #endregion

        #region methods for getting service settings
        protected override NameValueCollection GetDynamicProperties(CultureInfo culture)
        {
            var returnResult = base.GetDynamicProperties(culture);
            // Adds the current service status, formatted for the requested culture, to the base
            // properties.
            returnResult.Add("ServiceStatus", ServiceStatusToString(culture));
            return returnResult;
        }
        #endregion

        #region HandleMessage
        protected override void HandleMessage(CXMLMessage xmlMessage)
        {
            // Every message routed here is answered with a failed status, code -1 and the text
            // "Not implemented.".
            MainModule.SendStatusMessage(xmlMessage, "failed", -1, "Not implemented.");
        }
        #endregion

        #region Exception Handler

        /// <summary>
        /// The error code comes from the connection exception and its string key goes into the
        /// service status; this overload writes no log entry.
        /// </summary>
        public void HandleException(string strContextError, ConnectionException exception)
        {
            MainModule.SendInfoMessage("error", strContextError, exception.ErrorCode);

            SetServiceStatus(ServiceHealths.Error, exception.ErrorStringKey);
        }
        public void HandleException(string strContextError, Exception exception, int errorCode)
        {
            // For a non-null exception, its full text including the stack trace is appended to the
            // info message. For null, only the context text is sent.
            string strExceptionData = string.Empty;
            if (exception != null)
            {
                strExceptionData += " | Stacktrace: ";
                strExceptionData += exception.ToString();
            }
            Logger.LogError(this, "HandleException",
                            this.Name,
                            strContextError + ": " + this.Logger.FormatExceptionLogString(exception));

            MainModule.SendInfoMessage("error", strContextError + strExceptionData, errorCode);

            // The Error status is set without a string key, unlike the ConnectionException
            // overload.
            SetServiceStatus(ServiceHealths.Error);
        }
        #endregion

        #region Event handler
        private void OnEventsReceived(IEnumerable<EaEvent> receivedEvents)
        {

            foreach (var eaEvent in receivedEvents)
            {
                // Each event is converted with a reference to this service and its ServiceID as a
                // string.
                CXMLMessage messageToSend = eaEvent.ConvertToXml(MainModule.GetServiceFrom(this), ServiceID.ToString());

                var messageSent = MainModule.SendMessage(messageToSend);
                // A message the main module rejects is logged and dropped; this method does not
                // retry it.
                if (!messageSent)
                    Logger.LogInfo($"The item with id '{eaEvent.EventId}' was not forwarded to the Enterprise Alert server. Reason: the main module did not accept the message.");
            }
        }
        #endregion

        /// <summary>
        /// Counts consecutive idle polls; the polling method resets it to 0 after a healthy check
        /// or when event managers are present.
        /// </summary>
        private int idlePollingIndex = 0;

        /// <summary>
        /// Set at the start of each poll and read by the finally block and by
        /// ConnectorSource_Uninitialize.
        /// </summary>
        private bool PollingReserved;

        #region Ext methods

        private bool GetPollingReservation()
        {
            try
            {
                // The connection string is refreshed from the main module before each attempt.
                ActionSynchronizer.DBConnectionString = MainModule.DBConnectionString;
                Logger.LogDebug("Getting polling reservation...");

                // ReservationAction starts non-empty and is not reassigned here, so this guard
                // only stops the poll if that value is empty.
                if (string.IsNullOrEmpty(ReservationAction))
                {
                    Logger.LogError("No WebServiceURL found to reserve a polling action for.");
                    return false;
                }

                // In case the local Kernel instance is unavailable do not lock for a sync operation.
                if (!KernelInstanceDataManager.IsAvailable(false))
                {
                    Logger.LogWarn("Local kernel instance is not available. -> Do not reserve polling window for this instance.");
                    return false;
                }

                // The reservation is keyed by the module name, PollingSyncKey and the action name,
                // and lasts ReserveUntilOffset.
                var reservationResult = ActionSynchronizer.ReserveAction("BMCBPPMConnector", PollingSyncKey, ReservationAction, null, ReserveUntilOffset);

                if (!reservationResult.Reserved)
                {
                    Logger.LogInfo("A polling process is already reserved.");
                    return false;
                }

                // Reserved together with OtherReservationDiscarded means another instance's
                // reservation was dropped and this instance took it.
                if (reservationResult.OtherReservationDiscarded)
                {
                    Logger.LogDebug("Other Server Instance invalid or reservation timeout.");
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any failure while reserving counts as not reserved, so the poll is skipped
                // rather than run without the shared lock.
                Logger.LogErrorFormat("An error occurred while checking for polling reservations. Exception: {0}", Logger.FormatExceptionLogString(ex));
                return false;
            }
        }

        private void ClearPollingReservation()
        {
            try
            {
                Logger.LogDebug("Clearing polling reservation...");
                // Reserving the same key with a zero offset releases it. Failures are only logged,
                // so they never reach the polling method's finally block.
                ActionSynchronizer.ReserveAction("BMCBPPMConnector", PollingSyncKey, ReservationAction, null, TimeSpan.Zero);
            }
            catch (Exception ex)
            {
                Logger.LogErrorFormat("An error occurred while clearing polling reservation. Exception: {0}", Logger.FormatExceptionLogString(ex));
            }
        }

        #endregion

    }
}
