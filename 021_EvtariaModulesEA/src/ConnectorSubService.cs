/*
 * Queues incoming XML messages and hands them in batches to a remote source supplied by a
 * subclass, while timers initialize, poll and monitor that source. Start reads the settings and
 * starts an initialization timer that fires at once and repeats until one attempt succeeds. That
 * attempt stops its own timer, starts the connectivity-monitoring timer and, when settings enable
 * it, the polling timer, and then enables message handling. Remote calls share
 * m_lockRemoteSystemCall, except polling in Lazy mode. A failed handling, poll or check disables
 * handling, tries a reinitialization and slows the failing timer, and a success restores the
 * normal interval.
 */
using Evtaria.Common.Timer;
using Evtaria.Modules;
using Evtaria.Xml;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Evtaria.Modules.EA
{
    /// <summary>
    /// Subclasses implement the ConnectorSource_ hooks, and this class decides when and under which
    /// lock each hook runs.
    /// </summary>
    public abstract class ConnectorSubService : SubServiceEA
    {
        #region Constructor

        protected ConnectorSubService()
        {
        }

        #endregion

        #region Public Members

        /// <summary>
        /// Values read from this object are used as milliseconds: as timer due times and periods,
        /// in Thread.Sleep, and in comparisons with TimeSpan.TotalMilliseconds.
        /// </summary>
        [ConfigurationObject]
        public ConnectorIntervalsAndDelays IntervalsAndDelays
        {
            get { return m_intervalsAndDelays; }
            set { m_intervalsAndDelays = value; }
        }

        /// <summary>
        /// Created in Start with due time 0, and stopped by its own callback once initialization
        /// succeeds or the service is stopping.
        /// </summary>
        public CallbackTimer m_timerThirdPartySystemConnectionInitialization;
        /// <summary>
        /// Exists only after the first successful initialization, so code outside that path must
        /// check it for null.
        /// </summary>
        public CallbackTimer m_timerThirdPartySystemConnectionMonitoring;
        /// <summary>
        /// Created only when Settings.ThirdPartyPolling is set, so it may stay null for the whole
        /// run.
        /// </summary>
        public CallbackTimer m_timerThirdPartySystemPolling;

        protected abstract ConnectorServiceTaskResult ConnectorSource_CheckThirdPartySystemConnectivity();

        /// <summary>
        /// HandleMessages uses the result's HandledItems to decide which queued messages to drop.
        /// ReInitializationRequired makes it recycle the connection, and WasSuccessful false makes
        /// it treat the whole batch as failed.
        /// </summary>
        protected abstract ConnectorServiceHandleResult<CXMLMessage> ConnectorSource_HandleMessages(CXMLMessage[] arrayMessages);

        protected abstract ConnectorServiceSettings ConnectorSource_GetSettings();

        /// <summary>
        /// Called by the initialization timer and by ConnectorSource_TryReInitialize, in both cases
        /// while m_lockRemoteSystemCall is held.
        /// </summary>
        protected abstract ConnectorServiceTaskResult ConnectorSource_Initialize();

        /// <summary>
        /// Called by Stop and by ConnectorSource_TryReInitialize, and the latter only logs a
        /// failure of this call.
        /// </summary>
        protected abstract ConnectorServiceTaskResult ConnectorSource_Uninitialize();

        #endregion

        #region Private Members

        /// <summary>
        /// Stays false until the first successful initialization, and while false the
        /// CanHandleMessages getter returns false.
        /// </summary>
        private bool m_bServiceInitializedAfterModuleStart;
        /// <summary>
        /// Serializes message handling, initialization, reinitialization, connectivity checks and
        /// non-lazy polling, so that no two of these talk to the remote system at once.
        /// </summary>
        private readonly object m_lockRemoteSystemCall = new object();
        /// <summary>
        /// Taken instead of m_lockRemoteSystemCall in Lazy polling mode, so lazy polls exclude only
        /// each other and not the other remote calls.
        /// </summary>
        private readonly object m_lockRemoteSystemLazyPolling = new object();
        /// <summary>
        /// UTC time of the last successful poll, written only by the polling callback. MinValue
        /// makes the first connectivity check run instead of being skipped.
        /// </summary>
        private DateTime m_dtLastRemoteSystemAccess = DateTime.MinValue;
        private ConnectorIntervalsAndDelays m_intervalsAndDelays = new ConnectorIntervalsAndDelays();
        private int m_nMaxMessagesWithinInterval = 35;

        private ConnectorServiceSettings Settings { get; set; }

        /// <summary>
        /// Set by ConnectorSource_TryReInitialize to refuse a second concurrent attempt. Only the
        /// success and failure handlers for remote access clear it.
        /// </summary>
        private bool Reinitializing { get; set; }

        /// <summary>
        /// True for the duration of Stop, and checked by every timer callback and by
        /// reinitialization so they back out.
        /// </summary>
        private bool Stopping { get; set; }

        protected bool ServiceInitializedAfterModuleStart
        {
            get
            {
                lock (this)
                {
                    return m_bServiceInitializedAfterModuleStart;
                }
            }
            set
            {
                lock (this)
                {
                    m_bServiceInitializedAfterModuleStart = value;
                }
            }
        }

        /// <summary>
        /// Handling stays off until initialization after start has succeeded, whatever the base
        /// value says. The setter writes the base value only.
        /// </summary>
        public override bool CanHandleMessages
        {
            get
            {
                if (!ServiceInitializedAfterModuleStart)
                {
                    return false;
                }
                return base.CanHandleMessages;
            }
            protected set { base.CanHandleMessages = value; }
        }

        /// <summary>
        /// Start of the current batching window. Null means the next AddMessage starts handling at
        /// once.
        /// </summary>
        protected DateTime? TimeLastMessageReceived { get; set; }

        #region Configuration

        /// <summary>
        /// Queue size above which AddMessage stops waiting for the batching window and starts
        /// handling immediately.
        /// </summary>
        [ConfigurationParam]
        public int MaxMessagesWithinInterval
        {
            get { return m_nMaxMessagesWithinInterval; }
            set { m_nMaxMessagesWithinInterval = value; }
        }

        #endregion

        /// <summary>
        /// One-shot timer that either delays a batch start (state null) or retries a failed batch
        /// (state is the list of messages still unhandled).
        /// </summary>
        private Timer TimerMessageHandlingStarter { get; set; }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Batches messages that arrive close together. Example with CoherenceMessagesInterval 500
        /// and MaxMessagesWithinInterval 35: the first message starts handling at once. A second
        /// message 200 ms later arms a 500 ms one-shot timer. Each further message within the
        /// window pushes that timer back. A message arriving after the window, or one that makes
        /// the queue longer than 35, clears the window and starts handling immediately.
        /// </summary>
        public override void AddMessage(CXMLMessage xmlMessage)
        {
            // The count is read under the same lock as the add, so it includes this message.
            var iListCount = default(int);

            lock (XmlMessages)
            {
                XmlMessages.Add(xmlMessage);
                iListCount = XmlMessages.Count;
            }

            TimeSpan ts;
            if (!TimeLastMessageReceived.HasValue)
            {
                TimeLastMessageReceived = DateTime.UtcNow;
                // Thread.Start() without an argument passes null, which makes HandleMessages take
                // a snapshot of the whole queue.
                var thread = new Thread(HandleMessages);
                thread.Start();
            }
            else
            {
                ts = DateTime.UtcNow - TimeLastMessageReceived.Value;
                if (ts.TotalMilliseconds <= IntervalsAndDelays.CoherenceMessagesInterval
                    && iListCount <= MaxMessagesWithinInterval)
                {
                    // Disposing the pending timer keeps only one delayed start armed, and the
                    // window start moves forward only when a timer is replaced.
                    if (TimerMessageHandlingStarter != null)
                    {
                        TimerMessageHandlingStarter.Dispose();
                        TimeLastMessageReceived = DateTime.UtcNow;
                    }

                    // Period Timeout.Infinite makes this timer fire once, with null state, after
                    // CoherenceMessagesInterval.
                    TimerMessageHandlingStarter = new Timer(RunHandleMessages, null, IntervalsAndDelays.CoherenceMessagesInterval, Timeout.Infinite);
                }
                else
                {
                    // Clearing the window means the message after this one starts a new batch
                    // straight away.
                    TimeLastMessageReceived = null;
                    var thread = new Thread(HandleMessages);
                    thread.Start();
                }
            }
        }

        /// <summary>
        /// Timer callback that runs HandleMessages on a new thread, so the callback returns without
        /// waiting on m_lockRemoteSystemCall.
        /// </summary>
        private void RunHandleMessages(object data)
        {
            var thread = new Thread(HandleMessages);
            thread.Start(data);
        }

        /// <summary>
        /// With null data it handles a snapshot of the queue, and otherwise it handles the retry
        /// list passed by the failure path. The whole run holds m_lockRemoteSystemCall, so only one
        /// batch is in flight at a time.
        /// </summary>
        private void HandleMessages(object data)
        {
            lock (m_lockRemoteSystemCall)
            {
                var listHandling = new List<CXMLMessage>();
                try
                {
                    try
                    {
                        if (data == null)
                        {
                            Logger.LogDebug(this, "HandleMessages", null, "Handling messages from EA..");
                            lock (XmlMessages)
                            {
                                // Copying lets AddMessage keep queuing while the remote call runs.
                                listHandling = XmlMessages.Cast<CXMLMessage>().ToList();
                            }
                        }
                        else
                        {
                            Logger.LogDebug(this, "HandleMessages", null, "**** Trying to handle messages from EA again, which obviously caused trouble previously... ****");
                            // Retry list built by an earlier failed run, holding only the messages
                            // that run left unhandled.
                            listHandling = data as List<CXMLMessage>;
                        }

                        if (listHandling.Count > 0)
                        {
                            Logger.LogInfo(this, "HandleMessages", null, "Handling {0} messages...", listHandling.Count);

                            var result = ConnectorSource_HandleMessages(listHandling.ToArray());
                            // Handling is switched off before the reinitialization so that callers
                            // see it as unavailable meanwhile. TryReInitialize locks
                            // m_lockRemoteSystemCall again, which works because Monitor locks are
                            // reentrant on the same thread.
                            if (result.ReInitializationRequired == true)
                            {
                                CanHandleMessages = false;
                                CanHandleMessages = ConnectorSource_TryReInitialize();
                            }

                            var iHandledItems = result.HandledItems.Length;
                            Logger.LogInfo(this, "HandleMessages", null, "Handled messages: {0} of {1}.", iHandledItems,
                                listHandling.Count);


                            // On a partial result the handled messages leave both the queue and
                            // the batch, so the retry keeps only the rest. Example: with 10
                            // messages and 7 handled, 3 stay queued and are passed to the retry
                            // timer.
                            if (iHandledItems < listHandling.Count)
                            {
                                lock (XmlMessages)
                                {
                                    foreach (var msg in result.HandledItems)
                                    {
                                        XmlMessages.Remove(msg);
                                        listHandling.Remove(msg);
                                    }
                                }
                                throw new Exception("Handling one or more messages from EA was not successful.");
                            }

                            // A result that covers every item but reports failure also fails the
                            // batch, and then the batch list still holds all of its items.
                            if (result.WasSuccessful == false)
                            {
                                throw new Exception("Handling one or more messages from EA was not successful.");
                            }
                        }
                        else
                        {
                            Logger.LogDebug(this, "HandleMessages", null, "No messages to handle.");
                        }

                        // This removes only the messages of this batch, so messages added during
                        // the remote call stay in the queue.
                        lock (XmlMessages)
                        {
                            // Runs only when no exception was thrown, so after a failure the
                            // unhandled messages stay queued.
                            foreach (var msg in listHandling)
                            {
                                XmlMessages.Remove(msg);
                            }
                        }

                        // Records in the event log, throttled, that handling works again.
                        WriteEventLogEntryThrottled(NTEventLogEntry.EntrySourceHandleMessageOkAgain);
                    }
                    catch (ModuleException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        // Every other exception is wrapped into a ModuleException, so the outer
                        // catch handles a single type.
                        throw new ModuleException(StringTable.USRMSG_ERROR_HANDLEMESSAGES, ex);
                    }
                }
                catch (ModuleException nsocException)
                {
                    WriteEventLogEntryThrottled(NTEventLogEntry.EntrySourceHandleMessageError);
                    MainModule.HandleException(nsocException, ExceptionLevel.Warning, ExceptionFlags.None, this);

                    // Handling is disabled, then re-enabled only if the reinitialization succeeds.
                    CanHandleMessages = false;
                    CanHandleMessages = ConnectorSource_TryReInitialize();
                    // Only a first attempt schedules a retry. A failed retry schedules nothing,
                    // and its messages stay in XmlMessages for the next snapshot.
                    if (data == null)
                    {
                        if (TimerMessageHandlingStarter != null)
                            TimerMessageHandlingStarter.Dispose();

                        // One-shot retry after ReInitializeDelay, carrying the unhandled messages
                        // as state, and it replaces any pending batch-start timer.
                        TimerMessageHandlingStarter = new Timer(RunHandleMessages, listHandling, IntervalsAndDelays.ReInitializeDelay, Timeout.Infinite);
                    }
                }
            }
        }

        /// <summary>
        /// Initialization timer callback. It repeats every SourceStartupInitializationInterval
        /// until an attempt succeeds, and after a failure every ThirdPartyAccessIntervalAfterError.
        /// </summary>
        private void ThirdPartySystemConnectionInitialization_Proc(object target)
        {
            lock (m_lockRemoteSystemCall)
            {
                try
                {
                    try
                    {
                        Logger.LogInfo(this, "ThirdPartySystemConnectionInitialization_Proc", string.Empty, "Initializing connector source..");
                        // A failed result becomes an exception, so it follows the same error path
                        // as a thrown one.
                        if (!ConnectorSource_Initialize().WasSuccessful)
                        {
                            throw new Exception("An error occurred while trying to initialize the source.");
                        }

                        // Checked after the initialize call, so a Stop that begins during that
                        // call keeps the monitors from starting and handling from being enabled.
                        if (Stopping || IsZombie)
                        {
                            Logger.LogInfo("Skipping 'Initialization' because the service is currently stopping.");
                            m_timerThirdPartySystemConnectionInitialization.Stop();
                            return;
                        }

                        WriteEventLogEntryThrottled(NTEventLogEntry.EntrySourceInitialized);

                        Logger.LogInfo(this, "ThirdPartySystemConnectionInitialization_Proc", string.Empty, "Connector source initialized.");

                        // Stopped before the other timers start so that initialization does not
                        // repeat.
                        m_timerThirdPartySystemConnectionInitialization.Stop();

                        Logger.LogDebug(this, "Start", string.Empty, "Starting connection monitoring timer..");
                        // First check after one full interval, then repeated at that interval.
                        m_timerThirdPartySystemConnectionMonitoring = new CallbackTimer(ThirdPartySystemConnectionMonitoring_Proc,
                                                                                        this,
                                                                                        IntervalsAndDelays.ThirdPartyConnectivityCheckInterval,
                                                                                        IntervalsAndDelays.ThirdPartyConnectivityCheckInterval);
                        m_timerThirdPartySystemConnectionMonitoring.Start();

                        if (Settings.ThirdPartyPolling)
                        {
                            Logger.LogDebug(this, "Start", string.Empty, "Starting 3rd party system polling timer..");
                            // Due time 0 makes the first poll happen immediately.
                            m_timerThirdPartySystemPolling = new CallbackTimer(ThirdPartySystemPolling_Proc,
                                                                               this,
                                                                               0,
                                                                               IntervalsAndDelays.ThirdPartyPollingInterval);
                            m_timerThirdPartySystemPolling.Start();
                        }

                        // Must be set before CanHandleMessages, because the getter returns false
                        // while this flag is false.
                        ServiceInitializedAfterModuleStart = true;

                        CanHandleMessages = true;

                        MainModule.SendInfoMessage(this,
                                                   "information",
                                                   StringTable.INFO_SERVICE_STARTED,
                                                   4200);
                        Logger.LogInfo(this, "Start", "", StringTable.INFO_SERVICE_STARTED);
                    }
                    catch (ModuleException)
                    {
                        throw;
                    }
                    catch (Exception exc)
                    {
                        throw new ModuleException(StringTable.USRMSG_ERROR_INITIALIZE, exc);
                    }
                }
                catch (ModuleException nsocException)
                {
                    WriteEventLogEntryThrottled(NTEventLogEntry.EntrySourceInitializeError);
                    MainModule.HandleException(nsocException,
                                               ExceptionLevel.Warning,
                                               ExceptionFlags.WriteEventLogEntry,
                                               4202,
                                               this);

                    // The timer is changed only when its interval differs, so repeated failures
                    // don't call Change again and again.
                    if (!m_timerThirdPartySystemConnectionInitialization.IntervalInMilliseconds.Equals((long)IntervalsAndDelays.ThirdPartyAccessIntervalAfterError))
                    {
                        m_timerThirdPartySystemConnectionInitialization.Change(
                            IntervalsAndDelays.ThirdPartyAccessIntervalAfterError,
                            IntervalsAndDelays.ThirdPartyAccessIntervalAfterError);
                    }
                }
            }
        }

        /// <summary>
        /// Polling timer callback. When the module cannot take inbound events it blocks this
        /// callback for 10000 ms and skips the poll.
        /// </summary>
        private void ThirdPartySystemPolling_Proc(object target)
        {
            if (!MainModule.CanHandleInboundEvents)
            {
                Logger.LogDebug(
                    @"Connector suspended and channel clustering disabled -> Polling for events skipped.");
                Thread.Sleep(10000);
                return;
            }

            if (Stopping || IsZombie)
            {
                Logger.LogInfo("Skipping 'Polling' because the service is currently stopping.");
                if (m_timerThirdPartySystemPolling != null)
                    m_timerThirdPartySystemPolling.Stop();
                return;
            }

            // In Lazy mode polling is not serialized with handling, initialization or checks, only
            // with other lazy polls.
            var currentPollingtLock = m_lockRemoteSystemCall;
            if (Settings.ThirdPartyPollingMode == ConnectorPollingMode.Lazy)
            {
                currentPollingtLock = m_lockRemoteSystemLazyPolling;
            }
            try
            {
                try
                {
                    Logger.LogDebug(this, "ThirdPartySystemPolling_Proc", string.Empty, "Polling remote system..");
                    ConnectorServicePollingResult result = null;
                    lock (currentPollingtLock)
                    {
                        result = ConnectorSource_PullThirdPartyItems();
                    }

                    // A null result counts as a failed pull.
                    if (result == null || !result.WasSuccessful)
                    {
                        throw new Exception(@"Connector source finished last pull with an error.");
                    }

                    // Only a successful poll updates this time, and the monitor uses it to skip
                    // checks.
                    m_dtLastRemoteSystemAccess = DateTime.UtcNow;

                    Logger.LogDebug(this, "ThirdPartySystemPolling_Proc", string.Empty, "Polled {0} items.", result.PolledItems);

                    WriteEventLogEntryThrottled(NTEventLogEntry.EntrySourcePollingOkAgain);
                    // Lazy mode passes 0 as the interval and other modes pass
                    // ThirdPartyPollingInterval, so a timer slowed after an error gets that value
                    // back.
                    HandleSuccessfulRemoteSystemAccess(m_timerThirdPartySystemPolling, Settings.ThirdPartyPollingMode == ConnectorPollingMode.Lazy ? 0 : IntervalsAndDelays.ThirdPartyPollingInterval);
                }
                catch (ModuleException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new ModuleException(StringTable.USRMSG_ERROR_PULL, ex);
                }
            }
            catch (ModuleException nsocException)
            {
                WriteEventLogEntryThrottled(NTEventLogEntry.EntrySourcePollingError);
                MainModule.HandleException(nsocException, ExceptionLevel.Warning, ExceptionFlags.None, this);

                // Slows the polling timer and tries to reinitialize the source.
                HandleFailedRemoteSystemAccess(m_timerThirdPartySystemPolling);
            }
        }

        /// <summary>
        /// Monitor timer callback. With polling on, a successful poll within one check interval
        /// counts as proof of connectivity. Example: with a check interval of 60000 and a last poll
        /// 20000 ms ago, 20000 &lt; 60000, so the callback returns without a remote call and
        /// without changing the timer. Without polling, every tick runs the check.
        /// </summary>
        private void ThirdPartySystemConnectionMonitoring_Proc(object target)
        {
            try
            {
                try
                {
                    if (Stopping || IsZombie)
                    {
                        Logger.LogInfo("Skipping 'Connection Check' because the service is currently stopping.");
                        if (m_timerThirdPartySystemConnectionMonitoring != null)
                            m_timerThirdPartySystemConnectionMonitoring.Stop();
                        return;
                    }

                    Logger.LogDebug(this, "ThirdPartySystemConnectionMonitoring_Proc", string.Empty, "Taking care about 3rd party system connectivity status..");

                    if (Settings.ThirdPartyPolling)
                    {
                        Logger.LogDebug(this, "ThirdPartySystemConnectionMonitoring_Proc", string.Empty, "Last absolute remote system access: {0}", m_dtLastRemoteSystemAccess.ToString());
                        var ts = DateTime.UtcNow.Subtract(m_dtLastRemoteSystemAccess);
                        Logger.LogDebug(this, "ThirdPartySystemConnectionMonitoring_Proc", string.Empty, "Last relative remote system access: {0}", ts.ToString());

                        if (ts.TotalMilliseconds < IntervalsAndDelays.ThirdPartyConnectivityCheckInterval)
                        {
                            Logger.LogDebug(this, "ThirdPartySystemConnectionMonitoring_Proc", string.Empty, "3rd party system connectivity check will be skipped; system was accessed not longer than {0} milliseconds ago.",
                                            IntervalsAndDelays.ThirdPartyConnectivityCheckInterval);
                            return;
                        }
                    }

                    // Runs under the shared lock so the check never overlaps handling,
                    // initialization or non-lazy polling.
                    lock (m_lockRemoteSystemCall)
                    {
                        var result = ConnectorSource_CheckThirdPartySystemConnectivity();
                        if (result == null || !result.WasSuccessful)
                        {
                            throw new Exception("A remote system connectivity status check was not successful.");
                        }
                    }

                    // Restores the normal check interval if an earlier failure slowed the timer,
                    // and re-enables handling.
                    HandleSuccessfulRemoteSystemAccess(m_timerThirdPartySystemConnectionMonitoring, IntervalsAndDelays.ThirdPartyConnectivityCheckInterval);

                    Logger.LogDebug(this, "ThirdPartySystemConnectionMonitoring_Proc", string.Empty, "3rd party connectivity seems to be OK.");
                }
                catch (ModuleException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new ModuleException(StringTable.USRMSG_ERROR_CONNECTIVITYCHECK, ex);
                }
            }
            catch (ModuleException nsocException)
            {
                WriteEventLogEntryThrottled(NTEventLogEntry.EntrySourcePollingError);
                MainModule.HandleException(nsocException, ExceptionLevel.Warning, ExceptionFlags.None, this);

                HandleFailedRemoteSystemAccess(m_timerThirdPartySystemConnectionMonitoring);
            }
        }

        /// <summary>
        /// Clears Reinitializing first so the ConnectorSource_TryReInitialize call below is not
        /// refused. A started timer moves to ThirdPartyAccessIntervalAfterError, and handling stays
        /// off unless reinitialization succeeds.
        /// </summary>
        private void HandleFailedRemoteSystemAccess(CallbackTimer timer)
        {
            Reinitializing = false;

            if (timer.IsStarted)
            {
                if (!timer.IntervalInMilliseconds.Equals((long)IntervalsAndDelays.ThirdPartyAccessIntervalAfterError))
                {
                    timer.Change(IntervalsAndDelays.ThirdPartyAccessIntervalAfterError,
                        IntervalsAndDelays.ThirdPartyAccessIntervalAfterError);
                }
            }

            CanHandleMessages = false;

            CanHandleMessages = ConnectorSource_TryReInitialize();
        }

        /// <summary>
        /// Resets the timer to lInterval only when it differs and re-enables handling, holding the
        /// queue lock while it does so.
        /// </summary>
        private void HandleSuccessfulRemoteSystemAccess(CallbackTimer timer, long lInterval)
        {
            Reinitializing = false;

            if (!timer.IntervalInMilliseconds.Equals(lInterval))
            {
                timer.Change(lInterval, lInterval);
            }

            lock (XmlMessages)
            {
                CanHandleMessages = true;
            }
        }

        #endregion

        #region Service Management

        /// <summary>
        /// Settings are fetched before the initialization timer starts, because every timer
        /// callback reads them. Due time 0 runs the first attempt at once.
        /// </summary>
        protected override void Start()
        {
            m_bAsyncStart = true;
            CanHandleMessages = false;

            Settings = ConnectorSource_GetSettings();

            try
            {
                Logger.LogDebug(this, "Start", string.Empty, "Starting initialization timer..");
                m_timerThirdPartySystemConnectionInitialization = new CallbackTimer(ThirdPartySystemConnectionInitialization_Proc,
                                                                                    this,
                                                                                    0,
                                                                                    IntervalsAndDelays.SourceStartupInitializationInterval);

                m_timerThirdPartySystemConnectionInitialization.Start();
            }
            catch (Exception exc)
            {
                WriteEventLogEntryThrottled(NTEventLogEntry.EntrySourceUnknownError, exc.GetType().FullName, exc.Message,
                                            exc.StackTrace);
                MainModule.HandleException(exc, ExceptionLevel.Fatal, ExceptionFlags.None, this);
            }

            base.Start();
        }

        /// <summary>
        /// Stopping is set first so that callbacks already running or still to fire back out.
        /// Timers are null-checked because the monitor and polling timers exist only after
        /// initialization.
        /// </summary>
        protected override void Stop()
        {
            Stopping = true;

            try
            {
                Logger.LogDebug(this, "Stop", string.Empty, "Stopping all timers..");
                if (m_timerThirdPartySystemPolling != null)
                    m_timerThirdPartySystemPolling.Stop();

                if (m_timerThirdPartySystemConnectionMonitoring != null)
                    m_timerThirdPartySystemConnectionMonitoring.Stop();

                if (m_timerThirdPartySystemConnectionInitialization != null)
                    m_timerThirdPartySystemConnectionInitialization.Stop();
            }
            catch (Exception exc)
            {
                WriteEventLogEntryThrottled(NTEventLogEntry.EntrySourceUnknownError, exc.GetType().FullName, exc.Message,
                                            exc.StackTrace);
            }

            CanHandleMessages = false;

            // Drops any pending delayed batch start or retry.
            if (TimerMessageHandlingStarter != null)
                TimerMessageHandlingStarter.Dispose();

            try
            {
                try
                {
                    Logger.LogInfo(this, "Stop", string.Empty, "Uninitializing connector source..");
                    ConnectorSource_Uninitialize();
                    WriteEventLogEntryThrottled(NTEventLogEntry.EntrySourceUnInitialized);
                    Logger.LogInfo(this, "Stop", string.Empty, "Connector source uninitialized.");
                }
                catch (ModuleException)
                {
                    throw;
                }
                catch (Exception exc)
                {
                    throw new ModuleException(StringTable.USRMSG_WARNING_UNINITIALIZE, exc);
                }
            }
            catch (ModuleException nsocException)
            {
                WriteEventLogEntryThrottled(NTEventLogEntry.EntrySourceUnInitializeWarning);
                MainModule.HandleException(nsocException,
                                           ExceptionLevel.Warning,
                                           ExceptionFlags.None,
                                           this);
            }

            base.Stop();
            // Reset only after base.Stop, so a later Start begins with the flag cleared.
            Stopping = false;
        }

        /// <summary>
        /// Default pull makes no remote call and returns new ConnectorServicePollingResult(0), and
        /// subclasses that enable polling override it.
        /// </summary>
        protected virtual ConnectorServicePollingResult ConnectorSource_PullThirdPartyItems()
        {
            return new ConnectorServicePollingResult(0);
        }

        /// <summary>
        /// Refused while stopping, before start, as a zombie, or during another attempt. Otherwise
        /// it uninitializes, waits ReInitializeDelay and initializes again. It returns true only if
        /// that initialize reports success, and callers assign the result to CanHandleMessages.
        /// </summary>
        protected bool ConnectorSource_TryReInitialize()
        {
            if (Stopping || !IsStarted || IsZombie)
            {
                Logger.LogInfo("Skipping 'Reinitialize' because the service is currently stopping.");
                return false;
            }

            if (Reinitializing)
            {
                Logger.LogInfo("Skipping 'Reinitialize' because another reinitialize process is already running.");
                return false;
            }

            // This method does not clear the flag. Until HandleSuccessfulRemoteSystemAccess or
            // HandleFailedRemoteSystemAccess runs, later attempts are refused.
            Reinitializing = true;
            bool bSucceeds = false;
            // Reentrant when HandleMessages calls it, since that caller already holds this lock on
            // the same thread.
            lock (m_lockRemoteSystemCall)
            {
                try
                {
                    Logger.LogInfo(this, "TryReInitialize", string.Empty,
                                   "Trying to recycle and re-initialize the remote system connection..");
                }
                catch (Exception exception1)
                {
                    Logger.LogError(this, "TryReInitialize", string.Empty, Logger.FormatExceptionLogString(exception1));
                }
                // Each step has its own try, so a failed uninitialize still leads to the delay and
                // to the initialize attempt.
                try
                {
                    Logger.LogInfo(this, "TryReInitialize", string.Empty, "Uninitializing connector source..");
                    var result = ConnectorSource_Uninitialize();
                    if (result != null && result.WasSuccessful)
                    {
                        Logger.LogInfo(this, "TryReInitialize", string.Empty, "Connector source uninitialized.");
                    }
                    else
                    {
                        Logger.LogWarn(this, "TryReInitialize", string.Empty, "Failed to uninitialize connector source.");
                    }
                }
                catch (Exception exception2)
                {
                    Logger.LogError(this, "TryReInitialize", string.Empty, Logger.FormatExceptionLogString(exception2));
                }
                try
                {
                    // The delay runs while the lock is held, so other remote calls wait for the
                    // whole recycle.
                    Thread.Sleep(IntervalsAndDelays.ReInitializeDelay);
                }
                catch (Exception exception3)
                {
                    Logger.LogError(this, "TryReInitialize", string.Empty, Logger.FormatExceptionLogString(exception3));
                }
                try
                {
                    Logger.LogInfo(this, "TryReInitialize", string.Empty, "Initializing connector source..");
                    var result = ConnectorSource_Initialize();
                    if (result != null && result.WasSuccessful)
                    {
                        Logger.LogInfo(this, "TryReInitialize", string.Empty, "Connector source initialized.");
                        bSucceeds = true;
                    }
                    else
                    {
                        Logger.LogWarn(this, "TryReInitialize", string.Empty,"Failed to initialize connector source.");
                    }
                }
                catch (Exception exception4)
                {
                    Logger.LogError(this, "TryReInitialize", string.Empty, Logger.FormatExceptionLogString(exception4));
                }

                return bSucceeds;
            }
        }

        #endregion
    }
}
