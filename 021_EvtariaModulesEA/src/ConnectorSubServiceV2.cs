/*
 * Runs a connector's lifecycle against a remote system with five callback timers: one for
 * initialization, one for re-initialization after an error, one for connection health checks, one
 * for polling third-party items and one for handling queued XML messages in batches. Start gets
 * the settings from the subclass and starts the initialization timer. A successful InitializeProc
 * starts the check, polling and message timers and sets IsInitialized. A failed poll, batch or
 * health check turns off base.CanHandleMessages and calls Reinitialize, which stops all timers,
 * uninitializes, waits ReInitializeDelay and starts the initialization timer again. Stop sets
 * Stopping so that running callbacks skip their work, then uninitializes and disposes the timers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Evtaria.Common.Timer;
using Evtaria.Models;
using Evtaria.Xml;

#pragma warning disable CS1591

namespace Evtaria.Modules.EA;

public abstract class ConnectorSubServiceV2 : SubServiceEA
{
    /// <summary>
    /// Created with a due time of 0 and a period of SourceStartupInitializationInterval, so the
    /// first attempt runs at once and repeats until InitializeProc stops the timer after a success;
    /// HandleFailedInitialization reads null here as meaning the timers were disposed.
    /// </summary>
    private CallbackTimer m_timerInitialization;

    /// <summary>
    /// Calls Reinitialize after ThirdPartyAccessIntervalAfterError and then at that period; only
    /// HandleFailedInitialization starts it, and Reinitialize stops it again through StopAllTimers.
    /// </summary>
    private CallbackTimer m_timerReInitialization;

    private CallbackTimer m_timerConnectionCheck;

    private CallbackTimer m_timerPolling;

    private CallbackTimer m_timerHandleMessages;

    /// <summary>
    /// UTC time of the last successful initialization, poll or batch; ConnectionCheckProc skips its
    /// check while this is recent, and MinValue makes the elapsed time huge so the first check is
    /// never skipped.
    /// </summary>
    private DateTime m_dtLastRemoteSystemAccess = DateTime.MinValue;

    private bool m_bIsInitialized;

    /// <summary>
    /// Counts attempts, not retries: with 3, a message that keeps failing against a healthy
    /// connection is tried three times and then dropped, and a value of 1 or less drops it after
    /// the first failure.
    /// </summary>
    private int m_nMessageHandleRetries = 3;

    /// <summary>
    /// Serializes InitializeProc, ConnectionCheckProc and non-lazy polling, so no two of them talk
    /// to the remote system at the same time.
    /// </summary>
    private readonly object m_lockRemoteSystemCall = new object();

    /// <summary>
    /// Lazy polling locks on this object instead, so a lazy pull does not wait for health checks or
    /// initialization and they do not wait for it.
    /// </summary>
    private readonly object m_lockRemoteSystemLazyPolling = new object();

    protected ConnectorServiceSettings Settings { get; private set; }

    /// <summary>
    /// Initializing, Uninitializing, Reinitializing and Stopping are plain flags read by the timer
    /// callbacks to skip or stop work; they are not locked.
    /// </summary>
    private bool Initializing { get; set; }

    private bool Uninitializing { get; set; }

    private bool Reinitializing { get; set; }

    private bool Stopping { get; set; }

    /// <summary>
    /// Locks on the instance so that timer threads see a consistent value;
    /// HandleSuccessfulInitialization sets it to true, and this file never sets it back to false.
    /// </summary>
    protected bool IsInitialized
    {
        get
        {
            lock (this)
            {
                return m_bIsInitialized;
            }
        }
        set
        {
            lock (this)
            {
                m_bIsInitialized = value;
            }
        }
    }

    /// <summary>
    /// Reports true only after initialization and while the base flag is on; code that must switch
    /// the queue off or on regardless of IsInitialized writes base.CanHandleMessages directly.
    /// </summary>
    public override bool CanHandleMessages
    {
        get
        {
            return IsInitialized && base.CanHandleMessages;
        }
        protected set
        {
            base.CanHandleMessages = value;
        }
    }

    public int MessageHandleRetries
    {
        get
        {
            return m_nMessageHandleRetries;
        }
        set
        {
            m_nMessageHandleRetries = value;
        }
    }

    /// <summary>
    /// Supplies every timer interval and delay; the check, polling and message timers read their
    /// values each time they are started, while the initialization and re-initialization timers
    /// read them only when created.
    /// </summary>
    [ConfigurationObject]
    public ConnectorIntervalsAndDelays IntervalsAndDelays { get; set; }

    private int _MaxMessagesWithinInterval;

    /// <summary>
    /// Also sets the base CanHandleMessagesAtOnce. AddMessage runs a batch at once when the queue
    /// grows past this value: with 50, the 51st queued message triggers one, and with 0 every added
    /// message does.
    /// </summary>
    [ConfigurationParam]
    public int MaxMessagesWithinInterval
    {
        get
        {
            return _MaxMessagesWithinInterval;
        }
        set
        {
            _MaxMessagesWithinInterval = value;
            CanHandleMessagesAtOnce = value;
        }
    }

    public ConnectorSubServiceV2()
    {
        // Gives the timers default intervals before configuration replaces this object.
        IntervalsAndDelays = new ConnectorIntervalsAndDelays();
    }

    /// <summary>
    /// Called at every Start; its ThirdPartyPolling and ThirdPartyPollingMode decide whether and
    /// how polling runs.
    /// </summary>
    protected abstract ConnectorServiceSettings ConnectorSource_GetSettings();

    /// <summary>
    /// A result with WasSuccessful false, or a null result through the resulting exception, is a
    /// failed initialization and leads to a retry through the re-initialization timer.
    /// </summary>
    protected abstract ConnectorServiceTaskResult ConnectorSource_Initialize();

    protected abstract ConnectorServiceTaskResult ConnectorSource_Uninitialize();

    /// <summary>
    /// Called by ConnectionCheckProc under m_lockRemoteSystemCall, and by
    /// ConnectorSource_HandleMessages without that lock after a message fails.
    /// </summary>
    protected abstract ConnectorServiceTaskResult ConnectorSource_CheckConnectionHealth();

    /// <summary>
    /// Called by PollingProc under one of the two locks; a null or unsuccessful result counts as a
    /// failed poll and triggers reinitialization.
    /// </summary>
    protected abstract ConnectorServicePollingResult ConnectorSource_PullThirdPartyItems();

    /// <summary>
    /// Keeps the base flag off until an initialization succeeds, so no batch runs earlier. Stopping
    /// the timer before starting it makes a repeated Start begin with a fresh attempt. A failure
    /// here is reported as fatal, but base.Start still runs.
    /// </summary>
    protected override void Start()
    {
        m_bAsyncStart = true;
        base.CanHandleMessages = false;
        Settings = ConnectorSource_GetSettings();
        try
        {
            StopInitializationTimer();
            StartInitializationTimer();
        }
        catch (Exception e)
        {
            WriteEventLogEntryThrottled(NTEventLogEntry.EntrySourceUnknownError, e.GetType().FullName, e.Message, e.StackTrace);
            MainModule.HandleException(e, ExceptionLevel.Fatal, ExceptionFlags.None, this);
        }
        base.Start();
    }

    /// <summary>
    /// Stopping is set first so that timer callbacks already running skip their work or do not
    /// restart their timers. Any failure is reported only as a warning, base.Stop still runs, and
    /// Stopping is cleared at the end so that a later Start can initialize.
    /// </summary>
    protected override void Stop()
    {
        base.CanHandleMessages = false;
        Stopping = true;
        try
        {
            try
            {
                Uninitialize();
                DisposeAllTimers();
            }
            catch (ModuleException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new ModuleException(StringTable.USRMSG_WARNING_UNINITIALIZE, e);
            }
        }
        catch (ModuleException e2)
        {
            WriteEventLogEntryThrottled(NTEventLogEntry.EntrySourceUnInitializeWarning);
            MainModule.HandleException(e2, ExceptionLevel.Warning, ExceptionFlags.None, this);
        }
        base.Stop();
        Stopping = false;
    }

    #region Implementation: Base
    /// <summary>
    /// Holds the queue lock while running the batch on the caller's thread; HandleMessagesProc
    /// locks the same list again, which Monitor allows on the same thread.
    /// </summary>
    public override void AddMessage(CXMLMessage xmlMessage)
    {
        lock (base.XmlMessages)
        {
            base.XmlMessages.Add(xmlMessage);
            if (base.XmlMessages.Count > MaxMessagesWithinInterval)
            {
                HandleMessagesProc();
            }
        }
    }

    /// <summary>
    /// Called by ConnectorSource_HandleMessages while HandleMessagesProc already holds this lock on
    /// the same thread, so the removal takes effect in the queue at once.
    /// </summary>
    protected void RemoveMessage(CXMLMessage message)
    {
        if (base.XmlMessages != null)
        {
            lock (base.XmlMessages)
            {
                if (base.XmlMessages.Contains(message))
                {
                    base.XmlMessages.Remove(message);
                }
            }
        }
    }
    #endregion

    #region HandleMessages
    /// <summary>
    /// Stops its own timer for the length of the batch, so batches do not overlap. The finally
    /// block restarts the timer only while the connector is initialized and not being stopped,
    /// uninitialized or re-initialized. CanHandleMessages is not asked here, since it also turns
    /// false when the queue is full, which is when the queue most needs handling.
    /// </summary>
    private void HandleMessagesProc(object target = null)
    {
        try
        {
            try
            {
                StopMessageHandlingTimer();
                // Records that a batch ran, so that success is reported only after the queue lock
                // is released.
                bool flag = false;
                lock (base.XmlMessages)
                {
                    if (IsInitialized && !Stopping && !Reinitializing && !Uninitializing && base.XmlMessages.Count > 0)
                    {
                        // Hands the handler a copy, so that removals from the queue during the
                        // batch do not disturb the array it walks.
                        List<CXMLMessage> list = base.XmlMessages.Cast<CXMLMessage>().ToList();
                        ConnectorServiceHandleResult<CXMLMessage> connectorServiceHandleResult = ConnectorSource_HandleMessages(list.ToArray());
                        // On failure no message is removed here, so the whole batch stays queued
                        // for a later run.
                        if (connectorServiceHandleResult == null || !connectorServiceHandleResult.WasSuccessful)
                        {
                            throw new ModuleException("Unexpected error while handling messages.");
                        }
                        flag = true;
                        // Only the items the handler reports as handled leave the queue; any
                        // others wait for the next batch.
                        foreach (CXMLMessage handledItem in connectorServiceHandleResult.HandledItems)
                        {
                            base.XmlMessages.Remove(handledItem);
                        }
                    }
                }
                if (flag)
                {
                    HandleSuccessfulConnectionAccess();
                }
            }
            catch (ModuleException)
            {
                throw;
            }
            catch (Exception e2)
            {
                throw new ModuleException(StringTable.USRMSG_ERROR_HANDLEMESSAGES, e2);
            }
        }
        catch (ModuleException e)
        {
            // Leads into Reinitialize on this thread, which leaves Reinitializing set, so the
            // finally block below does not restart the timer and HandleSuccessfulInitialization
            // restarts it instead.
            HandleFailedConnectionAccess(e);
        }
        finally
        {
            if (IsInitialized && !Stopping && !Reinitializing && !Uninitializing)
            {
                StartMessageHandlingTimer();
            }
        }
    }
    #endregion

    #region Initialize
    private void InitializeProc(object target)
    {
        // The lock keeps initialization from overlapping a health check or a non-lazy poll.
        lock (m_lockRemoteSystemCall)
        {
            try
            {
                try
                {
                    if (Stopping)
                    {
                        base.Logger.LogDebug("Skipping 'Initialize' because the service is currently stopping.");
                        return;
                    }
                    if (Initializing)
                    {
                        base.Logger.LogDebug("Skipping 'Initialize' because another initialize process is already running.");
                        return;
                    }
                    // Stays true until HandleSuccessfulInitialization or
                    // HandleFailedInitialization clears it.
                    Initializing = true;
                    base.Logger.LogInfo("Initializing connector source..");
                    // A null result throws here as well, is wrapped in a ModuleException and takes
                    // the failure path.
                    if (!ConnectorSource_Initialize().WasSuccessful)
                    {
                        throw new Exception("An error occurred while trying to initialize the connector source.");
                    }
                    // Ends the periodic attempts before the other timers start.
                    StopInitializationTimer();
                    HandleSuccessfulInitialization();
                }
                catch (ModuleException)
                {
                    throw;
                }
                catch (Exception e2)
                {
                    throw new ModuleException(StringTable.USRMSG_ERROR_INITIALIZE, e2);
                }
            }
            catch (ModuleException e)
            {
                HandleFailedInitialization(e);
            }
        }
    }

    /// <summary>
    /// Order matters: IsInitialized must be true before CanHandleMessages can report true and
    /// before the message timer starts, or HandleMessagesProc would skip every batch. Clearing
    /// Reinitializing here ends a reinitialization cycle, which lets polling run and the message
    /// timer restart.
    /// </summary>
    private void HandleSuccessfulInitialization()
    {
        WriteEventLogEntryThrottled(NTEventLogEntry.EntrySourceInitialized);
        base.Logger.LogInfo("Connector service initialization successfully completed.");
        base.Logger.LogDebug("Starting connection check timer...");
        StartConnectionCheckTimer();
        base.Logger.LogDebug("Starting 3rd party polling timer...");
        StartPollingTimer();
        IsInitialized = true;
        if (!CanHandleMessages)
        {
            base.Logger.LogDebug("Setting 'CanHandleMessages' to TRUE.");
            // Writes the base flag through the overriding setter.
            CanHandleMessages = true;
        }
        base.Logger.LogDebug("Starting message handling timer...");
        StartMessageHandlingTimer();
        Initializing = false;
        Reinitializing = false;
        // Makes the first health check after a start skip if it falls within
        // ThirdPartyConnectivityCheckInterval.
        m_dtLastRemoteSystemAccess = DateTime.UtcNow;
        base.MainModule.SendInfoMessage(this, "information", StringTable.INFO_SERVICE_STARTED, 4200);
        base.Logger.LogInfo(this, "Start", "", StringTable.INFO_SERVICE_STARTED);
    }

    /// <summary>
    /// Clearing Reinitializing lets the coming Reinitialize call from the re-initialization timer
    /// run rather than skip. Worked example: with ThirdPartyAccessIntervalAfterError 30000 and
    /// ReInitializeDelay 5000, the next attempt begins about 35 seconds after the failure.
    /// </summary>
    private void HandleFailedInitialization(Exception exception)
    {
        WriteEventLogEntryThrottled(NTEventLogEntry.EntrySourceInitializeError);
        MainModule.HandleException(exception, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage, 4202, this);
        Initializing = false;
        Reinitializing = false;
        // Timers set to null by DisposeAllTimers during Stop mean no retry is scheduled.
        if (m_timerInitialization == null)
        {
            return;
        }
        base.Logger.LogInfo($"Retrying initialization in {IntervalsAndDelays.ThirdPartyAccessIntervalAfterError}ms.");
        StopInitializationTimer();
        StartReInitializationTimer();
    }
    #endregion

    #region Uninitialize
    /// <summary>
    /// Called by Stop and by Reinitialize. It turns message handling off and stops all timers
    /// before it calls the subclass, so that no callback touches the remote system while it shuts
    /// down; both result paths clear Uninitializing.
    /// </summary>
    private void Uninitialize()
    {
        try
        {
            try
            {
                if (Uninitializing)
                {
                    base.Logger.LogDebug("Skipping 'Uninitialize' because another uninitialize process is already running.");
                    return;
                }
                Uninitializing = true;
                if (CanHandleMessages)
                {
                    base.Logger.LogDebug("Setting 'CanHandleMessages' to FALSE. A successful initialization will re-enable this setting.");
                    CanHandleMessages = false;
                }
                StopAllTimers();
                base.Logger.LogInfo("Uninitializing connector service...");
                if (!ConnectorSource_Uninitialize().WasSuccessful)
                {
                    throw new Exception("An error occurred while trying to uninitialize the connector service.");
                }
                HandleSuccessfulUninitialization();
            }
            catch (ModuleException)
            {
                throw;
            }
            catch (Exception e2)
            {
                throw new ModuleException(StringTable.USRMSG_WARNING_UNINITIALIZE, e2);
            }
        }
        catch (ModuleException e)
        {
            HandleFailedUninitialization(e);
        }
    }

    /// <summary>
    /// Clears the flag so that a later Reinitialize or Stop can uninitialize again.
    /// </summary>
    private void HandleSuccessfulUninitialization()
    {
        WriteEventLogEntryThrottled(NTEventLogEntry.EntrySourceUnInitialized);
        Uninitializing = false;
        base.Logger.LogInfo("Connector service successfully uninitialized.");
    }

    /// <summary>
    /// Clears the flag as well, so one failed uninitialize does not block later ones.
    /// </summary>
    private void HandleFailedUninitialization(Exception exception)
    {
        WriteEventLogEntryThrottled(NTEventLogEntry.EntrySourceUnInitializeWarning);
        MainModule.HandleException(exception, ExceptionLevel.Warning, ExceptionFlags.None, this);
        Uninitializing = false;
    }
    #endregion

    #region Reinitialize
    /// <summary>
    /// Reached from HandleFailedConnectionAccess, HandleFailedConnectionCheck and the
    /// re-initialization timer. It runs on the caller's thread, including the sleep. Reinitializing
    /// stays true after it returns, until the next initialization succeeds or fails, and meanwhile
    /// polling returns early and the message timer is not restarted.
    /// </summary>
    protected void Reinitialize(object target = null)
    {
        if (Stopping || !base.IsStarted || base.IsZombie)
        {
            base.Logger.LogDebug("Skipping 'Reinitialize' because the service is currently stopping.");
        }
        else if (Reinitializing)
        {
            base.Logger.LogDebug("Skipping 'Reinitialize' because another reinitialize process is already running.");
        }
        else
        {
            Reinitializing = true;
            if (CanHandleMessages)
            {
                base.Logger.LogDebug("Setting 'CanHandleMessages' to FALSE. A successful initialization will re-enable this setting.");
                CanHandleMessages = false;
            }
            base.Logger.LogInfo("Reinitializing the connector service...");
            // Stopping the timers first also stops the re-initialization timer that may be calling
            // this method.
            StopAllTimers();
            try
            {
                Uninitialize();
            }
            catch (Exception e2)
            {
                base.Logger.LogError(base.Logger.FormatExceptionLogString(e2));
            }
            // Checked again after the uninitialize and again after the sleep, so that a Stop
            // arriving in between does not start initialization again.
            if (Stopping || !base.IsStarted)
            {
                base.Logger.LogDebug("Skipping 'Reinitialize' because the service is currently stopping.");
                return;
            }
            try
            {
                Thread.Sleep(IntervalsAndDelays.ReInitializeDelay);
            }
            catch (Exception e)
            {
                base.Logger.LogError(base.Logger.FormatExceptionLogString(e));
            }
            if (Stopping || !base.IsStarted)
            {
                base.Logger.LogDebug("Skipping 'Reinitialize' because the service is currently stopping.");
                return;
            }
            try
            {
                StartInitializationTimer();
            }
            catch (Exception e3)
            {
                base.Logger.LogError(base.Logger.FormatExceptionLogString(e3));
            }
        }
    }
    #endregion

    #region Polling
    private void PollingProc(object target)
    {
        // These states stop the timer for good; the states in the next check only skip this run
        // and leave the timer running.
        if (!base.IsActive || Uninitializing || Stopping || base.IsZombie)
        {
            StopPollingTimer();
        }
        else
        {
            if (Initializing || Reinitializing || !base.IsStarted)
            {
                return;
            }
            if (!MainModule.CanHandleInboundEvents)
            {
                base.Logger.LogDebug("Connector suspended and channel clustering disabled -> Polling for events skipped.");
                // Blocks the timer thread for 10 seconds before the next chance to poll.
                Thread.Sleep(10000);
                return;
            }
            object obj = m_lockRemoteSystemCall;
            // Lazy mode uses its own lock, so its pull is not serialized with initialization or
            // health checks.
            if (Settings.ThirdPartyPollingMode == ConnectorPollingMode.Lazy)
            {
                obj = m_lockRemoteSystemLazyPolling;
            }
            try
            {
                try
                {
                    // Stopping the timer for the pull keeps polls from overlapping; it is
                    // restarted only after a successful poll, while a failure leads into
                    // reinitialization instead.
                    StopPollingTimer();
                    base.Logger.LogDebug("Polling remote system..");
                    ConnectorServicePollingResult connectorServicePollingResult = null;
                    lock (obj)
                    {
                        connectorServicePollingResult = ConnectorSource_PullThirdPartyItems();
                    }
                    if (connectorServicePollingResult == null || !connectorServicePollingResult.WasSuccessful)
                    {
                        throw new Exception("Connector source finished last pull with an error.");
                    }
                    m_dtLastRemoteSystemAccess = DateTime.UtcNow;
                    base.Logger.LogDebugFormat("Polled {0} items.", connectorServicePollingResult.PolledItems);
                    WriteEventLogEntryThrottled(NTEventLogEntry.EntrySourcePollingOkAgain);
                    // If the connector was stopped or uninitialized during the pull, the timer is
                    // left stopped.
                    if (!base.IsActive || Uninitializing || Stopping || base.IsZombie)
                    {
                        return;
                    }
                    HandleSuccessfulConnectionAccess();
                    StartPollingTimer();
                }
                catch (ModuleException)
                {
                    throw;
                }
                catch (Exception e2)
                {
                    throw new ModuleException(StringTable.USRMSG_ERROR_PULL, e2);
                }
            }
            catch (ModuleException e)
            {
                WriteEventLogEntryThrottled(NTEventLogEntry.EntrySourcePollingError);
                HandleFailedConnectionAccess(e);
            }
        }
    }
    #endregion

    #region ConnectionCheck
    private void ConnectionCheckProc(object target)
    {
        try
        {
            // Recent successful traffic stands in for a check. Example: with an interval of 60000
            // and a poll 20 seconds ago, 20000 <= 60000, so the check is skipped.
            if (DateTime.UtcNow.Subtract(m_dtLastRemoteSystemAccess).TotalMilliseconds <= (double)IntervalsAndDelays.ThirdPartyConnectivityCheckInterval)
            {
                base.Logger.LogDebug($"Skipping health check, because the connection was successfully accessed in the last {IntervalsAndDelays.ThirdPartyConnectivityCheckInterval}ms.");
                return;
            }
            try
            {
                base.Logger.LogDebug("Checking connection health...");
                lock (m_lockRemoteSystemCall)
                {
                    ConnectorServiceTaskResult connectorServiceTaskResult = ConnectorSource_CheckConnectionHealth();
                    if (connectorServiceTaskResult == null || !connectorServiceTaskResult.WasSuccessful)
                    {
                        throw new ModuleException("The connection is not in a healthy state.");
                    }
                }
                HandleSuccessfulConnectionCheck();
            }
            catch (ModuleException)
            {
                throw;
            }
            catch (Exception e2)
            {
                throw new ModuleException(StringTable.USRMSG_ERROR_CONNECTIVITYCHECK, e2);
            }
        }
        catch (ModuleException e)
        {
            HandleFailedConnectionCheck(e);
        }
    }

    /// <summary>
    /// Stopping and restarting the timer, whose Change resets the due time, puts the next check a
    /// full interval after this one.
    /// </summary>
    private void HandleSuccessfulConnectionCheck()
    {
        try
        {
            StopConnectionCheckTimer();
            base.Logger.LogDebug("The connection is in a healthy state.");
            StartConnectionCheckTimer();
        }
        catch (Exception exception)
        {
            base.Logger.LogError("Error while handling successful connection check. Connection check functionality may be stopped now.");
            MainModule.HandleException(exception, ExceptionLevel.Error, ExceptionFlags.None, this);
        }
    }

    /// <summary>
    /// The base flag is switched off under the queue lock, so an AddMessage or batch in progress
    /// does not see it change halfway. The check timer is stopped before Reinitialize, which also
    /// stops the others.
    /// </summary>
    private void HandleFailedConnectionCheck(Exception exception)
    {
        try
        {
            lock (base.XmlMessages)
            {
                base.CanHandleMessages = false;
            }
            StopConnectionCheckTimer();
            WriteEventLogEntryThrottled(NTEventLogEntry.EntrySourceConnectionMonitoringError);
            MainModule.HandleException(exception, ExceptionLevel.Error, ExceptionFlags.None, this);
            Reinitialize();
        }
        catch (Exception exception2)
        {
            base.Logger.LogError("Error while handling failed connection check. Connection check functionality may be stopped now.");
            MainModule.HandleException(exception2, ExceptionLevel.Error, ExceptionFlags.None, this);
        }
    }
    #endregion

    #region Handle Connection Access
    /// <summary>
    /// Used for failed batches and polls, and open to subclasses; it reports the error with an info
    /// message, turns off the base flag and reinitializes on this thread.
    /// </summary>
    protected void HandleFailedConnectionAccess(Exception exception)
    {
        base.Logger.LogError("Connection access failed.");
        MainModule.HandleException(exception, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage, this);
        if (base.CanHandleMessages)
        {
            lock (base.XmlMessages)
            {
                base.CanHandleMessages = false;
            }
        }
        Reinitialize();
    }

    /// <summary>
    /// Records the access for ConnectionCheckProc and switches the base flag back on, which reopens
    /// the queue after a failure had switched it off.
    /// </summary>
    protected void HandleSuccessfulConnectionAccess()
    {
        base.Logger.LogDebug("Connection successfully accessed.");
        m_dtLastRemoteSystemAccess = DateTime.UtcNow;
        if (!base.CanHandleMessages)
        {
            lock (base.XmlMessages)
            {
                base.CanHandleMessages = true;
            }
        }
    }
    #endregion

    /// <summary>
    /// The default reports success for every message, so without an override the default batch
    /// handler treats every message as handled.
    /// </summary>
    protected virtual ConnectorServiceTaskResult ConnectorSource_HandleMessage(CXMLMessage xmlMessage)
    {
        return new ConnectorServiceTaskResult(bWasSuccessful: true);
    }

    /// <summary>
    /// Handles messages one by one in order. When a message fails, a health check decides: if the
    /// connection is healthy, the message is tried again up to MessageHandleRetries attempts and
    /// then dropped from the queue; if not, the hook is called and the exception is rethrown, so
    /// the batch fails in HandleMessagesProc and the queue keeps every message not already dropped.
    /// </summary>
    protected virtual ConnectorServiceHandleResult<CXMLMessage> ConnectorSource_HandleMessages(CXMLMessage[] arrayMessages)
    {
        // Starts with every message and loses the dropped ones, so HandledItems ends up as the
        // messages that were handled successfully.
        List<CXMLMessage> list = new List<CXMLMessage>(arrayMessages);
        ConnectorServiceHandleResult<CXMLMessage> connectorServiceHandleResult = new ConnectorServiceHandleResult<CXMLMessage>(bWasSuccessful: true);
        CXMLMessage[] array = arrayMessages;
        foreach (CXMLMessage cXMLMessage in array)
        {
            int num = 0;
            while (true)
            {
                try
                {
                    ConnectorServiceTaskResult connectorServiceTaskResult = ConnectorSource_HandleMessage(cXMLMessage);
                    if (connectorServiceTaskResult == null || !connectorServiceTaskResult.WasSuccessful)
                    {
                        throw new ModuleException("Unexpected error while handling messages.");
                    }
                }
                catch (Exception ex)
                {
                    if (ConnectorSource_CheckConnectionHealth().WasSuccessful)
                    {
                        // Example with 3: the first failure gives 1, the second gives 2 and both
                        // retry, and the third gives 3, which drops the message.
                        num++;
                        if (num < MessageHandleRetries)
                        {
                            base.Logger.LogErrorFormat("Unable to handle message. Iteration: {0}", new object[1] { num });
                            continue;
                        }
                        base.Logger.LogErrorFormat("Unable to handle message. Removing message.");
                        list.Remove(cXMLMessage);
                        RemoveMessage(cXMLMessage);
                    }
                    else
                    {
                        ConnectorSource_OnHandleMessageUnhandledException(ex);
                        throw ex;
                    }
                }
                break;
            }
        }
        connectorServiceHandleResult.HandledItems = list.ToArray();
        return connectorServiceHandleResult;
    }

    /// <summary>
    /// Called just before the rethrow when the connection is unhealthy; the default does nothing.
    /// </summary>
    protected virtual void ConnectorSource_OnHandleMessageUnhandledException(Exception ex)
    {
    }

    /// <summary>
    /// The timer is created once with the interval current at that time; later changes to
    /// SourceStartupInitializationInterval do not reach an existing timer.
    /// </summary>
    private void StartInitializationTimer()
    {
        if (m_timerInitialization == null)
        {
            m_timerInitialization = new CallbackTimer(InitializeProc, this, 0L, IntervalsAndDelays.SourceStartupInitializationInterval);
        }
        if (!m_timerInitialization.IsStarted)
        {
            base.Logger.LogDebug("Starting initialization timer...");
            m_timerInitialization.Start();
        }
        else
        {
            base.Logger.LogDebug("Re-starting initialization timer...");
            m_timerInitialization.Start();
        }
    }

    private void StopInitializationTimer()
    {
        if (m_timerInitialization != null && m_timerInitialization.IsStarted)
        {
            base.Logger.LogDebug("Stopping initialization timer...");
            m_timerInitialization.Stop();
            base.Logger.LogDebug("Initialization timer stopped.");
        }
    }

    /// <summary>
    /// Due time and period are both ThirdPartyAccessIntervalAfterError, so the first Reinitialize
    /// comes one full interval after the failure.
    /// </summary>
    private void StartReInitializationTimer()
    {
        if (m_timerReInitialization == null)
        {
            m_timerReInitialization = new CallbackTimer(Reinitialize, this, IntervalsAndDelays.ThirdPartyAccessIntervalAfterError, IntervalsAndDelays.ThirdPartyAccessIntervalAfterError);
        }
        if (!m_timerReInitialization.IsStarted)
        {
            base.Logger.LogDebug("Starting re-initialization timer...");
            m_timerReInitialization.Start();
        }
        else
        {
            base.Logger.LogDebug("Re-starting re-initialization timer...");
            m_timerReInitialization.Start();
        }
    }

    private void StopReInitializationTimer()
    {
        if (m_timerReInitialization != null && m_timerReInitialization.IsStarted)
        {
            base.Logger.LogDebug("Stopping re-initialization timer...");
            m_timerReInitialization.Stop();
            base.Logger.LogDebug("Re-Initialization timer stopped.");
        }
    }

    private void StartConnectionCheckTimer()
    {
        try
        {
            if (m_timerConnectionCheck == null)
            {
                // On a restart, Change applies the current interval, so the next check is one full
                // interval away.
                m_timerConnectionCheck = new CallbackTimer(ConnectionCheckProc, this, IntervalsAndDelays.ThirdPartyConnectivityCheckInterval, IntervalsAndDelays.ThirdPartyConnectivityCheckInterval);
            }
            else
            {
                m_timerConnectionCheck.Change(IntervalsAndDelays.ThirdPartyConnectivityCheckInterval, IntervalsAndDelays.ThirdPartyConnectivityCheckInterval);
            }
            if (!m_timerConnectionCheck.IsStarted)
            {
                base.Logger.LogDebug("Starting connection check timer...");
                m_timerConnectionCheck.Start();
            }
        }
        catch (Exception exception)
        {
            base.Logger.LogError("Error while (re)starting connection check timer. Connection check functionality may be stopped now.");
            MainModule.HandleException(exception, ExceptionLevel.Error, ExceptionFlags.None, this);
        }
    }

    private void StopConnectionCheckTimer()
    {
        if (m_timerConnectionCheck != null && m_timerConnectionCheck.IsStarted)
        {
            base.Logger.LogDebug("Stopping connection check timer...");
            m_timerConnectionCheck.Stop();
            base.Logger.LogDebug("Connection check timer stopped.");
        }
    }

    private void StartMessageHandlingTimer()
    {
        try
        {
            // CoherenceMessagesInterval serves as both the due time and the period, so the first
            // batch after initialization runs one interval later.
            int num = IntervalsAndDelays.CoherenceMessagesInterval;
            if (m_timerHandleMessages == null)
            {
                m_timerHandleMessages = new CallbackTimer(HandleMessagesProc, this, num, num);
            }
            else
            {
                m_timerHandleMessages.Change(num, num);
            }
            if (!m_timerHandleMessages.IsStarted)
            {
                m_timerHandleMessages.Start();
            }
        }
        catch (Exception exception)
        {
            base.Logger.LogError("Error while (re)starting message handling timer.");
            MainModule.HandleException(exception, ExceptionLevel.Error, ExceptionFlags.None, this);
        }
    }

    private void StopMessageHandlingTimer()
    {
        try
        {
            if (m_timerHandleMessages != null && m_timerHandleMessages.IsStarted)
            {
                m_timerHandleMessages.Stop();
            }
        }
        catch (Exception exception)
        {
            base.Logger.LogError("Error while stopping message handling timer.");
            MainModule.HandleException(exception, ExceptionLevel.Error, ExceptionFlags.None, this);
        }
    }

    private void StartPollingTimer()
    {
        try
        {
            // With polling disabled or an interval of 0 or less, the timer is never created and
            // PollingProc never runs.
            if (!Settings.ThirdPartyPolling || IntervalsAndDelays.ThirdPartyPollingInterval <= 0)
            {
                return;
            }
            // Lazy mode passes 0 as the due time and period instead of ThirdPartyPollingInterval.
            int num = ((Settings.ThirdPartyPollingMode != ConnectorPollingMode.Lazy) ? IntervalsAndDelays.ThirdPartyPollingInterval : 0);
            if (m_timerPolling == null)
            {
                m_timerPolling = new CallbackTimer(PollingProc, this, num, num);
            }
            else
            {
                m_timerPolling.Change(num, num);
            }
            if (!m_timerPolling.IsStarted)
            {
                base.Logger.LogDebug("Starting polling timer...");
                m_timerPolling.Start();
            }
        }
        catch (Exception exception)
        {
            base.Logger.LogError("Error while (re)starting polling timer.");
            MainModule.HandleException(exception, ExceptionLevel.Error, ExceptionFlags.None, this);
        }
    }

    private void StopPollingTimer()
    {
        try
        {
            if (m_timerPolling != null && m_timerPolling.IsStarted)
            {
                base.Logger.LogDebug("Stopping polling timer...");
                m_timerPolling.Stop();
                base.Logger.LogDebug("Polling timer stopped.");
            }
        }
        catch (Exception exception)
        {
            base.Logger.LogError("Error while stopping polling timer.");
            MainModule.HandleException(exception, ExceptionLevel.Error, ExceptionFlags.None, this);
        }
    }

    /// <summary>
    /// Each Stop method catches its own errors where it has a try block; this outer catch logs
    /// whatever escapes.
    /// </summary>
    private void StopAllTimers()
    {
        base.Logger.LogDebug("Stopping all timers...");
        try
        {
            StopInitializationTimer();
            StopReInitializationTimer();
            StopMessageHandlingTimer();
            StopPollingTimer();
            StopConnectionCheckTimer();
        }
        catch (Exception exception)
        {
            base.Logger.LogErrorFormat("Error while stopping timers. Exception: {0}", base.Logger.FormatExceptionLogString(exception));
        }
    }

    /// <summary>
    /// Nulling the fields makes the next Start create fresh timers, and it makes
    /// HandleFailedInitialization skip its retry after a Stop.
    /// </summary>
    private void DisposeAllTimers()
    {
        base.Logger.LogDebug("Disposing all timers...");
        try
        {
            if (m_timerInitialization != null)
            {
                m_timerInitialization.Dispose();
            }
            if (m_timerHandleMessages != null)
            {
                m_timerHandleMessages.Dispose();
            }
            if (m_timerPolling != null)
            {
                m_timerPolling.Dispose();
            }
            if (m_timerConnectionCheck != null)
            {
                m_timerConnectionCheck.Dispose();
            }
            if (m_timerReInitialization != null)
            {
                m_timerReInitialization.Dispose();
            }
        }
        catch (Exception exception)
        {
            base.Logger.LogErrorFormat("Error while disposing timers. Exception: {0}", base.Logger.FormatExceptionLogString(exception));
        }
        m_timerConnectionCheck = null;
        m_timerInitialization = null;
        m_timerHandleMessages = null;
        m_timerPolling = null;
        m_timerReInitialization = null;
    }
}
