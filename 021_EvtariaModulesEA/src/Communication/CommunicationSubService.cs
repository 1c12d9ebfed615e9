/*
 * Runs a communication sub-service through a timer-driven lifecycle. Start reads the settings and
 * launches an initialization timer that calls the derived class's initialize hook; after a success
 * a periodic health-check timer takes over. Initialize, uninitialize and health check each have a
 * synchronous path and an asynchronous one, where the derived class updates an
 * AsynchOperationInformation and a monitor timer polls it until Finished, Failed or timeout.
 * Failed checks and failed connection access block messages and call Reinitialize, which
 * uninitializes, waits and restarts initialization. The Stopping, Initializing, Uninitializing and
 * Reinitializing flags make overlapping timer callbacks skip work.
 */
using System;
using Evtaria.Common;
using Evtaria.Modules.EA;
using System.Threading;
using Evtaria.Common.Logging;
using Evtaria.Common.Timer;

namespace Evtaria.Modules.EA.Communication
{
    /// <summary>
    /// Derived classes supply the four abstract hooks, and this base decides when they run. They
    /// report the outcome of their own connection use through HandleSuccessfulConnectionAccess and
    /// HandleFailedConnectionAccess. These two methods feed the health-check skip logic and the
    /// reinitialization path.
    /// </summary>
    public abstract class CommunicationSubService : SubServiceEA
    {
        #region Members

        /// <summary>
        /// Starts at MinValue, so until the first successful initialization or access the elapsed
        /// time is far above any check interval and a health check is never skipped.
        /// </summary>
        private DateTime m_dtLastConnectionAccess = DateTime.MinValue;
        /// <summary>
        /// Created lazily by StartInitializationTimer. It is null after Stop, and
        /// HandleFailedInitialization reads that null as "do not schedule a retry".
        /// </summary>
        private CallbackTimer m_timerInitialization = null;
        /// <summary>
        /// Drives Reinitialize after a failed initialization or a failed connection access. Its
        /// period is ConnectionAccessIntervalAfterError, and it is halted again by Reinitialize's
        /// StopAllTimers.
        /// </summary>
        private CallbackTimer m_timerReInitialization = null;
        /// <summary>
        /// Polls InitializatonStatus every AsynchOperationCheckInterval while an asynchronous
        /// initialization is pending.
        /// </summary>
        private CallbackTimer m_timerInitializationMonitoring = null;
        /// <summary>
        /// Polls UninitializatonStatus every AsynchOperationCheckInterval while an asynchronous
        /// uninitialization is pending.
        /// </summary>
        private CallbackTimer m_timerUninitializationMonitoring = null;
        /// <summary>
        /// Periodic health-check timer; it exists only after a successful initialization, and only
        /// when checks are enabled with a positive interval.
        /// </summary>
        private CallbackTimer m_timerConnectionCheck = null;
        /// <summary>
        /// Polls ConnectionCheckStatus while an asynchronous health check is pending; the check
        /// timer itself is stopped during that time.
        /// </summary>
        private CallbackTimer m_timerConnectionCheckMonitoring = null;
        /// <summary>
        /// A default instance, so intervals are available even if configuration never assigns one.
        /// </summary>
        private CommunicationIntervalsAndDelays m_intervalsAndDelays = new CommunicationIntervalsAndDelays();
        /// <summary>
        /// Accessed through ServiceInitializedAfterModuleStart, which guards it with lock(this).
        /// </summary>
        private bool m_bServiceInitializedAfterModuleStart = false;

        /// <summary>
        /// Held by synchronous initialization and synchronous health checks, so those two hooks
        /// never run at the same time on the synchronous paths.
        /// </summary>
        private readonly object m_lockConnectionAccess = new object();

        #endregion Members

        #region Interface

        #region Abstract

        /// <summary>
        /// Runs under m_lockConnectionAccess on the synchronous path. On the asynchronous path its
        /// result only says whether the check started; completion is read from
        /// ConnectionCheckStatus.
        /// </summary>
        protected abstract CommunicationServiceTaskResult CommunicationService_CheckConnectionHealth();
        /// <summary>
        /// Read once per Start. Its flags choose the synchronous or asynchronous path for each
        /// operation and can disable health checks.
        /// </summary>
        protected abstract CommunicationServiceSettings CommunicationService_GetSettings();
        /// <summary>
        /// A failed result makes the caller throw, which leads to HandleFailedInitialization and a
        /// scheduled retry. In asynchronous mode success only means the operation started;
        /// completion comes from InitializatonStatus.
        /// </summary>
        protected abstract CommunicationServiceTaskResult CommunicationService_Initialize();
        /// <summary>
        /// A failed result is reported at Warning level and does not stop Stop or Reinitialize from
        /// continuing.
        /// </summary>
        protected abstract CommunicationServiceTaskResult CommunicationService_Uninitialize();

        #endregion Abstract

        #region Virtual

        #endregion Virtual

        #endregion Interface

        #region Properties

        /// <summary>
        /// Replacing this object does not affect timers that already exist. Intervals are read only
        /// when a timer is created or Changed.
        /// </summary>
        [ConfigurationObject]
        public CommunicationIntervalsAndDelays IntervalsAndDelays
        {
            get { return m_intervalsAndDelays; }
            set { m_intervalsAndDelays = value; }
        }

        #endregion Properties

        #region Protected

        /// <summary>
        /// Set at the start of Start, before any timer is created, because the timer setup and
        /// every callback read it.
        /// </summary>
        protected CommunicationServiceSettings Settings { get; private set; }
        /// <summary>
        /// Recreated as Ready at each asynchronous initialization start. Derived code can update it
        /// through this getter, and the monitor reacts to its Status. It stays null on the
        /// synchronous path, which is why the handlers test it for null.
        /// </summary>
        protected AsynchOperationInformation InitializatonStatus { get; private set; }
        /// <summary>
        /// Recreated as Ready by UninitializeAsynch and polled by the uninitialization monitor;
        /// null until the first asynchronous uninitialization.
        /// </summary>
        protected AsynchOperationInformation UninitializatonStatus { get; private set; }
        /// <summary>
        /// Recreated as Ready for each asynchronous health check that is not skipped; null on the
        /// synchronous path.
        /// </summary>
        protected AsynchOperationInformation ConnectionCheckStatus { get; private set; }

        #endregion Protected

        #region Private

        /// <summary>
        /// These are plain flags with no lock. Each operation sets its flag on entry, and the
        /// matching success or failure handler clears it, so ticks that overlap see the flag and
        /// return early.
        /// </summary>
        private bool Initializing { get; set; }
        private bool Uninitializing { get; set; }
        private bool Reinitializing { get; set; }
        private bool Stopping { get; set; }

        /// <summary>
        /// Both accessors lock on this instance, so a read from a timer thread sees the value
        /// written by HandleSuccessfulInitialization on another thread.
        /// </summary>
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
        /// Messages are accepted only when the base allows them and
        /// ServiceInitializedAfterModuleStart is true. The setter writes only the base value, so
        /// setting true while ServiceInitializedAfterModuleStart is false still leaves the getter
        /// false.
        /// </summary>
        public override bool CanHandleMessages
        {
            get { return ServiceInitializedAfterModuleStart && base.CanHandleMessages; }
            protected set { base.CanHandleMessages = value; }
        }
       
        #endregion Private

        #region Service overrides

        /// <summary>
        /// Gives us a chance do some initializing. 
        /// </summary>
        protected override void Start()
        {
            m_bAsyncStart = true;
            // Messages stay blocked until HandleSuccessfulInitialization enables them.
            base.CanHandleMessages = false;

            // This must come before the timer start, because StartInitializationTimer reads
            // Settings.AsynchInitialization to choose its callback.
            Settings = CommunicationService_GetSettings();

            try
            {
                // A timer that is already running is stopped first, so the Start call that follows
                // always runs. On a fresh service the field is null and this step does nothing.
                StopInitializationTimer();
                StartInitializationTimer();
            }
            catch (Exception ex)
            {
                WriteEventLogEntryThrottled(NTEventLogEntry.EntrySourceUnknownError, ex.GetType().FullName, ex.Message, ex.StackTrace);
                // A timer-setup failure is reported as fatal, yet base.Start still runs below.
                MainModule.HandleException(ex, ExceptionLevel.Fatal, ExceptionFlags.None, this);
            }

            base.Start();
        }

        /// <summary>
        /// Executed before the service is stopped.
        /// </summary>
        protected override void Stop()
        {
            // Messages are blocked and Stopping is raised before uninitializing. Initialization
            // ticks and Reinitialize calls that fire during shutdown then return early instead of
            // starting new work.
            base.CanHandleMessages = false;
            Stopping = true;

            if (Settings.AsynchUninitialization)
            {
                UninitializeAsynch();
            }
            else
            {
                Uninitialize();
            }

            try
            {
                // Timers are stopped before they are disposed. DisposeAllTimers also nulls the
                // fields, which HandleFailedInitialization uses to detect that the service has
                // stopped.
                StopAllTimers();
                DisposeAllTimers();
            }
            catch (Exception ex)
            {
                WriteEventLogEntryThrottled(NTEventLogEntry.EntrySourceUnknownError, ex.GetType().FullName, ex.Message, ex.StackTrace);
            }

            base.Stop();
            // The uninitialization monitor was disposed above, so a pending asynchronous
            // uninitialization can no longer clear this flag itself.
            Uninitializing = false;
            // Cleared only after every timer is disposed, so the next Start begins without a stale
            // flag.
            Stopping = false;
        }

        #endregion Service overrides

        #region Initialization

        /// <summary>
        /// Synchronous initialization tick from m_timerInitialization. It holds
        /// m_lockConnectionAccess for the whole attempt. Any exception that is not a
        /// ModuleException is wrapped with USRMSG_ERROR_INITIALIZE, so the outer catch sends every
        /// failure to HandleFailedInitialization.
        /// </summary>
        private void InitializeProc(object target)
        {
            lock (m_lockConnectionAccess)
            {
                try
                {
                    try
                    {
                        // Stopping is tested first, so a tick that fires during Stop does nothing,
                        // not even logging an initialization.
                        if (Stopping)
                        {
                            Logger.LogDebug("Skipping 'Initialize' because the service is currently stopping.");
                            return;
                        }
                        if (Initializing)
                        {
                            Logger.LogDebug("Skipping 'Initialize' because another initialize process is already running.");
                            return;
                        }

                        Initializing = true;

                        Logger.LogInfo("Initializing communication service...");

                        if (!CommunicationService_Initialize().WasSuccessful)
                            throw new Exception("An error occurred while trying to initialize the communication service.");

                        // Stopped before the success handling, so no further tick starts a second
                        // initialization on a connection that is already up.
                        StopInitializationTimer();

                        HandleSuccessfulInitialization();
                    }
                    catch (ModuleException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        throw new ModuleException(StringTable.USRMSG_ERROR_INITIALIZE, ex);
                    }
                }
                catch (ModuleException ex)
                {
                    HandleFailedInitialization(ex);
                }
            }
        }

        /// <summary>
        /// Asynchronous initialization tick, run without the connection lock. Once the hook reports
        /// that the operation started, the initialization timer stops and the monitor takes over.
        /// Initializing stays true until a handler clears it, so any pending tick skips.
        /// </summary>
        private void InitializeAsynchProc(object target)
        {
            try
            {
                try
                {
                    if (Stopping)
                    {
                        Logger.LogDebug("Skipping 'InitializeAsynch' because the service is currently stopping.");
                        return;
                    }
                    if (Initializing)
                    {
                        Logger.LogDebug("Skipping 'InitializeAsynch' because another initialize process is already running.");
                        return;
                    }

                    Initializing = true;

                    Logger.LogInfo("Asynchronous communication service initialization.");
                    Logger.LogInfo("Starting communication service initialization...");
                    // Recreated before the hook runs, so whatever the hook starts updates a fresh
                    // object. The monitor compares its Timestamp against
                    // Settings.AsynchOperationTimeout.
                    InitializatonStatus = new AsynchOperationInformation(AsynchOperationStatus.Ready);

                    if (!CommunicationService_Initialize().WasSuccessful)
                        throw new Exception("An error occurred while starting the asynchronous communication service initialization.");

                    StopInitializationTimer();

                    Logger.LogInfo("Asynchronous communication service initialization successfully started.");
                    Logger.LogDebug("Starting asynch status check timer...");
                    StartInitializationMonitor();
                }
                catch (ModuleException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new ModuleException(StringTable.USRMSG_ERROR_INITIALIZE, ex);
                }
            }
            catch (ModuleException ex)
            {
                HandleFailedInitialization(ex);
            }
        }

        /// <summary>
        /// Polls InitializatonStatus. Finished goes to the success handler. Failed rethrows the
        /// stored exception, or a ModuleException carrying Description. Any other status (Unknown,
        /// Ready, Running) only checks the timeout. Example: with a timeout of 10000 and a
        /// Timestamp 12000 ms old, a TimeoutException is thrown, wrapped into a ModuleException and
        /// sent to HandleFailedInitialization.
        /// </summary>
        private void InitializeAsynchMonitoringProc(object target)
        {
            try
            {
                try
                {
                    switch (InitializatonStatus.Status)
                    {
                        case AsynchOperationStatus.Finished:
                            HandleSuccessfulInitialization();
                            break;
                        case AsynchOperationStatus.Failed:
                            // A stored ModuleException passes the inner catch unchanged; any other
                            // exception type is wrapped with USRMSG_ERROR_INITIALIZE.
                            if (InitializatonStatus.Exception != null)
                                throw InitializatonStatus.Exception;
                            throw new ModuleException(String.Format("Asynchronous initialization failed. {0}", InitializatonStatus.Description));
                        default:
                            if (DateTime.UtcNow.Subtract(InitializatonStatus.Timestamp).TotalMilliseconds > Settings.AsynchOperationTimeout)
                                throw new TimeoutException("Asynchronous initialization timed out.");
                            break;
                    }
                }
                catch (ModuleException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new ModuleException(StringTable.USRMSG_ERROR_INITIALIZE, ex);
                }
            }
            catch (ModuleException ex)
            {
                HandleFailedInitialization(ex);
            }
        }

        /// <summary>
        /// Shared by both initialization paths. The monitor is stopped first so no later poll
        /// handles the same result again, and the status is forced to Finished so its history ends
        /// in the final state. The health-check timer then starts, and
        /// ServiceInitializedAfterModuleStart is set so the overridden CanHandleMessages can return
        /// true.
        /// </summary>
        private void HandleSuccessfulInitialization()
        {
            StopInitializationMonitor();

            if (InitializatonStatus != null)
            {
                if (InitializatonStatus.Status != AsynchOperationStatus.Finished)
                    InitializatonStatus.SetStatus(AsynchOperationStatus.Finished);

                foreach (var status in InitializatonStatus.GetHistory())
                    Logger.LogDebug(status.ToString());
            }

            WriteEventLogEntryThrottled(NTEventLogEntry.EntrySourceInitialized);
            Logger.LogInfo("Communication service initialization successfully completed.");

            StartConnectionCheckTimer();

            ServiceInitializedAfterModuleStart = true;

            // ServiceInitializedAfterModuleStart was just set, so the overridden getter is false
            // here only while the base value is false.
            if (!CanHandleMessages)
            {
                Logger.LogDebug("Setting 'CanHandleMessages' to TRUE.");
                CanHandleMessages = true;
            }

            // Both flags are cleared, so a later Reinitialize or initialization tick is no longer
            // skipped.
            Initializing = false;
            Reinitializing = false;

            // Example: with a check interval of 30000, the check timer starts just before this
            // line. If the timer fires on schedule, the first tick sees about 29995 ms elapsed,
            // which is not above 30000, and skips. The first real check then happens on the second
            // tick.
            m_dtLastConnectionAccess = DateTime.UtcNow;

            MainModule.SendInfoMessage(this, "information", StringTable.INFO_SERVICE_STARTED, 4200);
            Logger.LogInfo(this, nameof(Start), "", StringTable.INFO_SERVICE_STARTED);
        }
        /// <summary>
        /// Shared failure handler for both initialization paths. It marks the status Failed with
        /// the exception, reports it with SendInfoMessage, and clears the flags so the next attempt
        /// is not skipped.
        /// </summary>
        private void HandleFailedInitialization(Exception exception)
        {
            StopInitializationMonitor();

            if (InitializatonStatus != null)
            {
                if (InitializatonStatus.Status != AsynchOperationStatus.Failed)
                    InitializatonStatus.SetStatus(AsynchOperationStatus.Failed, string.Empty, exception);

                foreach (var status in InitializatonStatus.GetHistory())
                    Logger.LogDebug(status.ToString());
            }

            WriteEventLogEntryThrottled(NTEventLogEntry.EntrySourceInitializeError);
            MainModule.HandleException(exception, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage, 4202, this);
            Initializing = false;
            Reinitializing = false;

            // The timer is null only after DisposeAllTimers in Stop, so no retry is scheduled once
            // the service has stopped.
            if (m_timerInitialization == null)
                return;

            Logger.LogInfo($"Retrying initialization in {IntervalsAndDelays.ConnectionAccessIntervalAfterError}ms.");
            // Example: with ConnectionAccessIntervalAfterError at 5000, Reinitialize runs 5000 ms
            // later. It repeats every 5000 ms until Reinitialize's StopAllTimers halts it.
            StopInitializationTimer();
            StartReInitializationTimer(IntervalsAndDelays.ConnectionAccessIntervalAfterError);
        }

        #endregion Initialization

        #region Uninitialization

        /// <summary>
        /// Synchronous uninitialization, used by Stop and Reinitialize. Failures are wrapped with
        /// USRMSG_WARNING_UNINITIALIZE and reported at Warning level, so the caller carries on with
        /// the rest of its sequence.
        /// </summary>
        private void Uninitialize()
        {
            try
            {
                try
                {
                    if (Uninitializing)
                    {
                        Logger.LogDebug("Skipping 'Uninitialize' because another uninitialize process is already running.");
                        return;
                    }

                    Uninitializing = true;

                    // Messages are blocked before the hook runs, so nothing is handled while the
                    // connection is being torn down.
                    if (CanHandleMessages)
                    {
                        Logger.LogDebug("Setting 'CanHandleMessages' to FALSE. A successful initialization will re-enable this setting.");
                        CanHandleMessages = false;
                    }

                    Logger.LogInfo("Uninitializing communication service...");

                    if (!CommunicationService_Uninitialize().WasSuccessful)
                        throw new Exception("An error occurred while trying to uninitialize the communication service.");

                    HandleSuccessfulUninitialization();
                }
                catch (ModuleException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new ModuleException(StringTable.USRMSG_WARNING_UNINITIALIZE, ex);
                }
            }
            catch (ModuleException ex)
            {
                HandleFailedUninitialization(ex);
            }
        }

        /// <summary>
        /// Asynchronous uninitialization. It creates a Ready status, calls the hook and starts the
        /// uninitialization monitor. Uninitializing stays true until the monitor reaches a success
        /// or failure handler.
        /// </summary>
        private void UninitializeAsynch()
        {
            try
            {
                try
                {
                    if (Uninitializing)
                    {
                        Logger.LogDebug("Skipping 'UninitializeAsynch' because another uninitialize process is already running.");
                        return;
                    }

                    Uninitializing = true;

                    if (CanHandleMessages)
                    {
                        Logger.LogDebug("Setting 'CanHandleMessages' to FALSE. A successful initialization will re-enable this setting.");
                        CanHandleMessages = false;
                    }

                    Logger.LogInfo("Asynchronous communication service uninitialization.");
                    Logger.LogInfo("Starting communication service uninitialization...");
                    UninitializatonStatus = new AsynchOperationInformation(AsynchOperationStatus.Ready);

                    if (!CommunicationService_Uninitialize().WasSuccessful)
                        throw new Exception("An error occurred while trying to uninitialize the communication service.");

                    Logger.LogInfo("Asynchronous communication service uninitialization successfully started.");
                    Logger.LogDebug("Starting asynch status check timer...");
                    StartUninitializationMonitor();
                }
                catch (ModuleException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new ModuleException(StringTable.USRMSG_WARNING_UNINITIALIZE, ex);
                }
            }
            catch (ModuleException ex)
            {
                HandleFailedUninitialization(ex);
            }
        }

        /// <summary>
        /// Polls UninitializatonStatus with the same rules as the initialization monitor. Finished
        /// goes to success, Failed is rethrown or described, and any other status is tested against
        /// Settings.AsynchOperationTimeout.
        /// </summary>
        private void UninitializationAsynchMonitoringProc(object target)
        {
            try
            {
                try
                {
                    switch (UninitializatonStatus.Status)
                    {
                        case AsynchOperationStatus.Finished:
                            HandleSuccessfulUninitialization();
                            break;
                        case AsynchOperationStatus.Failed:
                            if (UninitializatonStatus.Exception != null)
                                throw UninitializatonStatus.Exception;
                            throw new ModuleException($"Asynchronous uninitialization failed. {UninitializatonStatus.Description}");
                        default:
                            if (DateTime.UtcNow.Subtract(UninitializatonStatus.Timestamp).TotalMilliseconds > Settings.AsynchOperationTimeout)
                                throw new TimeoutException("Asynchronous uninitialization timed out.");
                            break;
                    }
                }
                catch (ModuleException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new ModuleException(StringTable.USRMSG_WARNING_UNINITIALIZE, ex);
                }
            }
            catch (ModuleException ex)
            {
                HandleFailedUninitialization(ex);
            }
        }

        /// <summary>
        /// The monitor is stopped first, the status is forced to Finished and its history is
        /// logged. Uninitializing is cleared so a later uninitialize can run.
        /// </summary>
        private void HandleSuccessfulUninitialization()
        {
            StopUninitializationMonitor();

            if (UninitializatonStatus != null)
            {
                if (UninitializatonStatus.Status != AsynchOperationStatus.Finished)
                    UninitializatonStatus.SetStatus(AsynchOperationStatus.Finished);

                foreach (var status in UninitializatonStatus.GetHistory())
                    Logger.LogDebug(status.ToString());
            }

            WriteEventLogEntryThrottled(NTEventLogEntry.EntrySourceUnInitialized);
            Uninitializing = false;
            Logger.LogInfo("Communication service successfully uninitialized.");
        }

        /// <summary>
        /// Reports at Warning level and schedules no retry. Uninitializing is cleared so
        /// Reinitialize or Stop can try again later.
        /// </summary>
        private void HandleFailedUninitialization(Exception exception)
        {
            StopUninitializationMonitor();

            if (UninitializatonStatus != null)
            {
                if (UninitializatonStatus.Status != AsynchOperationStatus.Failed)
                    UninitializatonStatus.SetStatus(AsynchOperationStatus.Failed, string.Empty, exception);

                foreach (var status in UninitializatonStatus.GetHistory())
                    Logger.LogDebug(status.ToString());
            }
           
            WriteEventLogEntryThrottled(NTEventLogEntry.EntrySourceUnInitializeWarning);
            MainModule.HandleException(exception, ExceptionLevel.Warning, ExceptionFlags.None, this);
            Uninitializing = false;
        }

        #endregion Uninitialization

        #region Reinitialization

        /// <summary>
        /// Runs directly, or as the m_timerReInitialization callback, which ignores target. It
        /// blocks messages, stops every timer, uninitializes, sleeps ReInitializeDelay on the
        /// calling thread, then restarts the initialization timer. Stopping and IsStarted are
        /// checked again after each blocking step because Stop can run meanwhile. Only the
        /// initialization success and failure handlers clear Reinitializing.
        /// </summary>
        protected void Reinitialize(object target = null)
        {
            if (Stopping || !IsStarted)
            {
                Logger.LogDebug("Skipping 'Reinitialize' because the service is currently stopping.");
                return;
            }
            if (Reinitializing)
            {
                Logger.LogDebug("Skipping 'Reinitialize' because another reinitialize process is already running.");
                return;
            }

            Reinitializing = true;

            if (CanHandleMessages)
            {
                Logger.LogDebug("Setting 'CanHandleMessages' to FALSE. A successful initialization will re-enable this setting.");
                CanHandleMessages = false;
            }

            Logger.LogInfo("Reinitializing the communication service...");
            // This also halts the health-check and monitor timers, and the reinitialization timer
            // that may have made this call. No callback then fires against a connection that is
            // being torn down.
            StopAllTimers();

            try
            {
                if (Settings.AsynchUninitialization)
                {
                    UninitializeAsynch();
                }
                else
                {
                    Uninitialize();
                }
            }
            catch (Exception ex)
            {
                // Uninitialization failures are logged and do not prevent the restart below.
                Logger.LogError(Logger.FormatExceptionLogString(ex));
            }

            if (Stopping || !IsStarted)
            {
                Logger.LogDebug("Skipping 'Reinitialize' because the service is currently stopping.");
                return;
            }

            try
            {
                // Blocks the calling thread. HandleFailedConnectionAccess can route this through
                // the reinitialization timer so that its caller does not wait here.
                Thread.Sleep(IntervalsAndDelays.ReInitializeDelay);
            }
            catch (Exception ex)
            {
                Logger.LogError(Logger.FormatExceptionLogString(ex));
            }

            if (Stopping || !IsStarted)
            {
                Logger.LogDebug("Skipping 'Reinitialize' because the service is currently stopping.");
                return;
            }

            try
            {
                // Reuses the existing initialization timer when present, so its synchronous or
                // asynchronous callback stays as chosen when the timer was created.
                StartInitializationTimer();
            }
            catch (Exception ex)
            {
                Logger.LogError(Logger.FormatExceptionLogString(ex));
            }
        }

        #endregion Reinitialization

        #region ConnectionCheck

        /// <summary>
        /// Synchronous health-check tick. Example: with ConnectionHealthCheckInterval at 30000 and
        /// the last access 12000 ms ago, the check is skipped. With the last access 45000 ms ago,
        /// the hook runs under the connection lock.
        /// </summary>
        private void ConnectionCheckProc(object target)
        {
            try
            {
                if (DateTime.UtcNow.Subtract(m_dtLastConnectionAccess).TotalMilliseconds <= IntervalsAndDelays.ConnectionHealthCheckInterval)
                {
                    Logger.LogDebug($"Skipping health check, because the connection was successfully accessed in the last {IntervalsAndDelays.ConnectionHealthCheckInterval}ms.");
                }
                else
                {
                    try
                    {
                        Logger.LogDebug("Checking communication connection health...");

                        lock (m_lockConnectionAccess)
                        {
                            if (!CommunicationService_CheckConnectionHealth().WasSuccessful)
                                throw new ModuleException("The communication connection is not in a healthy state.");
                        }

                        // On success the check timer is restarted with a full interval; a failed
                        // hook goes to HandleFailedConnectionCheck instead.
                        HandleSuccessfulConnectionCheck();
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
            }
            catch (ModuleException ex)
            {
                HandleFailedConnectionCheck(ex);
            }
        }

        /// <summary>
        /// Asynchronous health-check tick with the same recent-access skip. The monitor starts
        /// before the hook is called. The check timer is stopped only after the hook reports a
        /// started check, and HandleSuccessfulConnectionCheck restarts it later. If the hook fails,
        /// HandleFailedConnectionCheck stops both timers.
        /// </summary>
        private void ConnectionCheckAsynchProc(object target)
        {
            try
            {
                if (DateTime.UtcNow.Subtract(m_dtLastConnectionAccess).TotalMilliseconds <= IntervalsAndDelays.ConnectionHealthCheckInterval)
                {
                    Logger.LogDebug($"Skipping health check, because the connection was successfully accessed in the last {IntervalsAndDelays.ConnectionHealthCheckInterval}ms.");
                }
                else
                {
                    try
                    {
                        Logger.LogDebug("Starting asynchronous connection health check...");
                        ConnectionCheckStatus = new AsynchOperationInformation(AsynchOperationStatus.Ready);

                        Logger.LogDebug("Starting asynch status check timer...");
                        StartConnectionCheckMonitor();

                        if (!CommunicationService_CheckConnectionHealth().WasSuccessful)
                            throw new ModuleException("The communication connection is not in a healthy state.");

                        StopConnectionCheckTimer();                        
                        Logger.LogDebug("Asynchronous connection health check successfully started.");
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
            }
            catch (ModuleException ex)
            {
                HandleFailedConnectionCheck(ex);
            }
        }

        /// <summary>
        /// Polls ConnectionCheckStatus. Finished goes to success, Failed is rethrown or described,
        /// and any other status times out after Settings.AsynchOperationTimeout. Every failure ends
        /// in HandleFailedConnectionCheck.
        /// </summary>
        private void ConnectionCheckAsynchMonitoringProc(object target)
        {
            try
            {
                try
                {
                    switch (ConnectionCheckStatus.Status)
                    {
                        case AsynchOperationStatus.Finished:
                            HandleSuccessfulConnectionCheck();
                            break;
                        case AsynchOperationStatus.Failed:
                            if (ConnectionCheckStatus.Exception != null)
                                throw ConnectionCheckStatus.Exception;
                            throw new ModuleException(String.Format("Asynchronous connection check failed. {0}", ConnectionCheckStatus.Description));
                        default:
                            if (DateTime.UtcNow.Subtract(ConnectionCheckStatus.Timestamp).TotalMilliseconds > Settings.AsynchOperationTimeout)
                                throw new TimeoutException("Asynchronous connection check timed out.");
                            break;
                    }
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
            catch (ModuleException ex)
            {
                HandleFailedConnectionCheck(ex);
            }
        }

        /// <summary>
        /// Stops the monitor and the check timer, then StartConnectionCheckTimer Changes the timer
        /// back to a full interval. The next check is therefore one whole interval after this one.
        /// Errors are caught because this runs on a timer thread, and m_dtLastConnectionAccess is
        /// left unchanged.
        /// </summary>
        private void HandleSuccessfulConnectionCheck()
        {
            try
            {
                StopConnectionCheckMonitor();
                StopConnectionCheckTimer();

                if (ConnectionCheckStatus != null)
                {
                    if (ConnectionCheckStatus.Status != AsynchOperationStatus.Finished)
                        ConnectionCheckStatus.SetStatus(AsynchOperationStatus.Finished);

                    foreach (var status in ConnectionCheckStatus.GetHistory())
                        Logger.LogDebug(status.ToString());
                }

                Logger.LogDebug("The communication connection is in a healthy state.");

                StartConnectionCheckTimer();
            }
            catch (Exception ex)
            {
                Logger.LogError("Error while handling successful connection check. Connection check functionality may be stopped now.");
                MainModule.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, this);
            }
        }

        /// <summary>
        /// Blocks messages under the XmlMessages lock, the same lock the connection-access handlers
        /// use. It stops the check timers, marks and reports the status, then calls Reinitialize on
        /// this timer thread, including its sleep. The health-check timer restarts only after the
        /// next successful initialization.
        /// </summary>
        private void HandleFailedConnectionCheck(Exception exception)
        {
            try
            {
                lock (XmlMessages)
                {
                    CanHandleMessages = false;
                }

                StopConnectionCheckMonitor();
                StopConnectionCheckTimer();

                if (ConnectionCheckStatus != null)
                {
                    if (ConnectionCheckStatus.Status != AsynchOperationStatus.Failed)
                        ConnectionCheckStatus.SetStatus(AsynchOperationStatus.Failed, string.Empty, exception);

                    foreach (var status in ConnectionCheckStatus.GetHistory())
                        Logger.LogDebug(status.ToString());
                }

                WriteEventLogEntryThrottled(NTEventLogEntry.EntrySourceConnectionMonitoringError);
                MainModule.HandleException(exception, ExceptionLevel.Error, ExceptionFlags.None, this);

                Reinitialize(null);
            }
            catch (Exception ex)
            {
                Logger.LogError("Error while handling failed connection check. Connection check functionality may be stopped now.");
                MainModule.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, this);
            }
        }

        #endregion ConnectionCheck

        #region ConnectionAccess

        /// <summary>
        /// Derived classes call this when using the connection fails. It tests
        /// base.CanHandleMessages because the override can read false while the base flag is still
        /// true. With asyncReinitialization, the reinitialization timer fires at once on a timer
        /// thread and this method returns without waiting for the uninitialize and sleep.
        /// </summary>
        protected void HandleFailedConnectionAccess(Exception exception, bool asyncReinitialization = false)
        {
            Logger.LogError("Connection access failed.");

            WriteEventLogEntryThrottled(NTEventLogEntry.EntrySourceHandleMessageError);
            MainModule.HandleException(exception, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage, this);

            if (base.CanHandleMessages)
            {
                lock (XmlMessages)
                {
                    CanHandleMessages = false;
                }
            }

            if (asyncReinitialization)
            {
                StartReInitializationTimer(0);
            }
            else
            {
                Reinitialize(null);
            }
        }

        /// <summary>
        /// The timestamp postpones the next health check by up to ConnectionHealthCheckInterval.
        /// Re-enabling the base flag lets messages flow only if ServiceInitializedAfterModuleStart
        /// is also true.
        /// </summary>
        protected void HandleSuccessfulConnectionAccess() 
        {
            Logger.LogDebug("Connection successfully accessed.");

            m_dtLastConnectionAccess = DateTime.UtcNow;
            if (!base.CanHandleMessages)
            {
                lock (XmlMessages)
                {
                    CanHandleMessages = true;
                }
            }
        }

        #endregion ConnectionAccess

        #region Timer handling

        /// <summary>
        /// Created lazily, with the callback chosen from Settings.AsynchInitialization at creation.
        /// A due time of 0 makes the first attempt immediate, and the timer repeats every
        /// SourceStartupInitializationInterval until a success or failure handler stops it.
        /// </summary>
        private void StartInitializationTimer()
        {
            if (m_timerInitialization == null)
            {
                m_timerInitialization = (Settings.AsynchInitialization ? new CallbackTimer(InitializeAsynchProc, this, 0, IntervalsAndDelays.SourceStartupInitializationInterval) : new CallbackTimer(InitializeProc, this, 0, IntervalsAndDelays.SourceStartupInitializationInterval));
            }

            if (!m_timerInitialization.IsStarted)
            {
                Logger.LogDebug("Starting initialization timer...");
                m_timerInitialization.Start();
            }
        }

        private void StopInitializationTimer()
        {
            if (m_timerInitialization != null && m_timerInitialization.IsStarted)
            {
                Logger.LogDebug("Stopping initialization timer...");
                m_timerInitialization.Stop();
                Logger.LogDebug("Initialization timer stopped.");
            }
        }

        /// <summary>
        /// An existing timer is Changed to the new due time instead of being recreated. A delay of
        /// 0 makes Reinitialize run almost at once; the period stays
        /// ConnectionAccessIntervalAfterError.
        /// </summary>
        private void StartReInitializationTimer(int delay)
        {
            if (m_timerReInitialization == null)
            {
                m_timerReInitialization = new CallbackTimer(Reinitialize, this, delay, IntervalsAndDelays.ConnectionAccessIntervalAfterError);
            }
            else
            {
                m_timerReInitialization.Change(delay, IntervalsAndDelays.ConnectionAccessIntervalAfterError);
            }

            if (!m_timerReInitialization.IsStarted)
            {
                Logger.LogDebug("Starting re-initialization timer...");
                m_timerReInitialization.Start();
            }

        }

        private void StopReInitializationTimer()
        {
            if (m_timerReInitialization != null && m_timerReInitialization.IsStarted)
            {
                Logger.LogDebug("Stopping re-initialization timer...");
                m_timerReInitialization.Stop();
                Logger.LogDebug("Re-Initialization timer stopped.");
            }
        }

        /// <summary>
        /// The due time and period are both AsynchOperationCheckInterval, so the first poll comes
        /// one interval after the asynchronous initialization started.
        /// </summary>
        private void StartInitializationMonitor()
        {
            if (m_timerInitializationMonitoring == null)
            {
                m_timerInitializationMonitoring = new CallbackTimer(InitializeAsynchMonitoringProc, this, IntervalsAndDelays.AsynchOperationCheckInterval, IntervalsAndDelays.AsynchOperationCheckInterval);
            }

            if (!m_timerInitializationMonitoring.IsStarted)
            {
                Logger.LogDebug("Starting initialization monitor...");
                m_timerInitializationMonitoring.Start();
            }
        }

        private void StopInitializationMonitor()
        {
            if (m_timerInitializationMonitoring != null && m_timerInitializationMonitoring.IsStarted)
            {
                Logger.LogDebug("Stopping initialization monitor...");
                m_timerInitializationMonitoring.Stop();
                Logger.LogDebug("Initialization monitor stopped.");
            }
        }

        /// <summary>
        /// Same lazy pattern and interval as the initialization monitor, polling the
        /// uninitialization status instead.
        /// </summary>
        private void StartUninitializationMonitor()
        {
            if (m_timerUninitializationMonitoring == null)
            {
                m_timerUninitializationMonitoring = new CallbackTimer(UninitializationAsynchMonitoringProc, this, IntervalsAndDelays.AsynchOperationCheckInterval, IntervalsAndDelays.AsynchOperationCheckInterval);
            }

            if (!m_timerUninitializationMonitoring.IsStarted)
            {
                Logger.LogDebug("Starting uninitialization monitor...");
                m_timerUninitializationMonitoring.Start();
            }
        }

        private void StopUninitializationMonitor()
        {
            if (m_timerUninitializationMonitoring != null && m_timerUninitializationMonitoring.IsStarted)
            {
                Logger.LogDebug("Stopping uninitialization monitor...");
                m_timerUninitializationMonitoring.Stop();
                Logger.LogDebug("Uninitialization monitor stopped.");
            }
        }

        /// <summary>
        /// Same lazy pattern and interval, polling the connection-check status.
        /// </summary>
        private void StartConnectionCheckMonitor()
        {
            if (m_timerConnectionCheckMonitoring == null)
            {
                m_timerConnectionCheckMonitoring = new CallbackTimer(ConnectionCheckAsynchMonitoringProc, this, IntervalsAndDelays.AsynchOperationCheckInterval, IntervalsAndDelays.AsynchOperationCheckInterval);
            }

            if (!m_timerConnectionCheckMonitoring.IsStarted)
            {
                Logger.LogDebug("Starting asynch connection check monitor...");
                m_timerConnectionCheckMonitoring.Start();
            }
        }

        private void StopConnectionCheckMonitor()
        {
            if (m_timerConnectionCheckMonitoring != null && m_timerConnectionCheckMonitoring.IsStarted)
            {
                Logger.LogDebug("Stopping asynch connection check monitor...");
                m_timerConnectionCheckMonitoring.Stop();
                Logger.LogDebug("Connection check monitor stopped.");
            }
        }

        /// <summary>
        /// Returns without a timer when checks are disabled or the interval is 0 or negative. The
        /// callback mode comes from Settings.AsynchConnectionCheck only when the timer is created.
        /// An existing timer is Changed, so its due time restarts at a full interval.
        /// </summary>
        private void StartConnectionCheckTimer()
        {
            try
            {
                if (Settings.ConnectionCheckDisabled || IntervalsAndDelays.ConnectionHealthCheckInterval <= 0)
                    return;

                if (m_timerConnectionCheck == null)
                {
                    if (Settings.AsynchConnectionCheck)
                    {
                        m_timerConnectionCheck = new CallbackTimer(ConnectionCheckAsynchProc, this, IntervalsAndDelays.ConnectionHealthCheckInterval, IntervalsAndDelays.ConnectionHealthCheckInterval);
                    }
                    else
                    {
                        m_timerConnectionCheck = new CallbackTimer(ConnectionCheckProc, this, IntervalsAndDelays.ConnectionHealthCheckInterval, IntervalsAndDelays.ConnectionHealthCheckInterval);
                    }
                }
                else
                {
                    m_timerConnectionCheck.Change(IntervalsAndDelays.ConnectionHealthCheckInterval, IntervalsAndDelays.ConnectionHealthCheckInterval);
                }

                if (!m_timerConnectionCheck.IsStarted)
                {
                    Logger.LogDebug("Starting connection check timer...");
                    m_timerConnectionCheck.Start();
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("Error while (re)starting connection check timer. Connection check functionality may be stopped now.");
                MainModule.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, this);
            }
        }

        private void StopConnectionCheckTimer()
        {
            if (m_timerConnectionCheck != null && m_timerConnectionCheck.IsStarted)
            {
                Logger.LogDebug("Stopping connection check timer...");
                m_timerConnectionCheck.Stop();
                Logger.LogDebug("Connection check timer stopped.");
            }
        }

        /// <summary>
        /// All stop calls share one try block, and errors are logged rather than thrown, so Stop
        /// and Reinitialize continue afterwards.
        /// </summary>
        private void StopAllTimers()
        {
            Logger.LogInfo("Stopping all timers...");
            try
            {
                StopConnectionCheckTimer();
                StopConnectionCheckMonitor();
                StopInitializationMonitor();
                StopInitializationTimer();
                StopReInitializationTimer();
                StopUninitializationMonitor();
            }
            catch (Exception ex)
            {
                Logger.LogErrorFormat("Error while stopping timers. Exception: {0}", Logger.FormatExceptionLogString(ex));
            }
        }

        /// <summary>
        /// The fields are nulled after the try block even if a Dispose threw. The next Start then
        /// builds new timers from the current Settings, and HandleFailedInitialization sees null
        /// and schedules no retry.
        /// </summary>
        private void DisposeAllTimers()
        {
            Logger.LogInfo("Disposing all timers...");
            try
            {
                if (m_timerConnectionCheck != null)
                {
                    m_timerConnectionCheck.Dispose();
                }
                if (m_timerInitialization != null)
                {
                    m_timerInitialization.Dispose();
                }
                if (m_timerInitializationMonitoring != null)
                {
                    m_timerInitializationMonitoring.Dispose();
                }
                if (m_timerUninitializationMonitoring != null)
                {
                    m_timerUninitializationMonitoring.Dispose();
                }
                if (m_timerReInitialization != null)
                {
                    m_timerReInitialization.Dispose();
                }
            }
            catch (Exception ex)
            {
                Logger.LogErrorFormat("Error while disposing timers. Exception: {0}", Logger.FormatExceptionLogString(ex));
            }
            m_timerConnectionCheck = null;
            m_timerInitialization = null;
            m_timerInitializationMonitoring = null;
            m_timerUninitializationMonitoring = null;
            m_timerReInitialization = null;
        }

        #endregion Timer handling

    }
}
