/*
 * Runs one queued message handler on its own spooler thread and tracks its health for a
 * MainModule. AddMessage appends to a locked list and signals an auto-reset event; the spooler
 * thread created by StartService wakes on that event, passes each message in list order to the
 * derived HandleMessage and removes it only afterwards. Health changes go through
 * SetServiceStatus, which drops repeats and passes each status it keeps to
 * MainModule.OnNewServiceStatus, while a callback timer renews a status older than five minutes.
 * MainModule must be assigned before any status call, and StartService before AddMessage, because
 * the new-message event is created there. Derived classes hook in through Start, Stop,
 * HandleMessage and the property and configuration overrides.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Collections.Specialized;

using Evtaria.Common;
using Evtaria.Common.Logging;
using Evtaria.Xml;
using Evtaria.MessageQueuing.MSMQ2;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Common.Timer;

namespace Evtaria.Modules
{
	public abstract class SubService
	{
        /// <summary>
        /// Milliseconds, so 300000 is five minutes: the age after which the timer renews the
        /// status, after which an Error stops blocking a new Starting status, and after which an
        /// unchanged status may be posted again.
        /// </summary>
        internal const int SERVICE_STATUS_UPDATE_INTERVAL = 300000;

        public bool IsStarted { get; protected set; }
        /// <summary>
        /// GetProperties and SetProperties read and write this field directly, so loading a
        /// configuration changes the flag without posting Inactive.
        /// </summary>
        private bool m_bActive;
        public bool IsActive
        {
            get
            {
                return m_bActive;
            }
            set
            {
                m_bActive = value;
                // Only deactivation is reported here; setting true posts nothing, and the Inactive
                // status stays until a later SetServiceStatus call gets past the filters.
                if (!m_bActive)
                    SetServiceStatus(ServiceHealths.Inactive);
            }
        }       

        public bool IsZombie { get; internal set; }

        /// <summary>
        /// Starts at 0 rather than null because 0 means "not looked up yet"; the getter asks
        /// MainModule lazily and caches any null or nonzero answer, while an answer of 0 is asked
        /// for again on the next read.
        /// </summary>
        private int? m_ModuleServiceID = 0;
        public int? ModuleServiceID
        {
            get
            {
                if (m_ModuleServiceID.HasValue && m_ModuleServiceID.Value == 0)
                    m_ModuleServiceID = MainModule.GetModuleServiceID(this);
                return m_ModuleServiceID;
            }
        }
        public int ID { get; set; }        
        public virtual string LogFolderName { get { return Name; } }
        public virtual string LogFileName { get { return (Name + ".log"); } }        
        public virtual string LogFormat { get { return null; } }
        internal CTraceLogger m_ServiceLogger = new CTraceLogger();
        public CTraceLogger Logger { get; protected internal set; } = new CTraceLogger() { EnableLogging = false, EnableTrace = true };

        public virtual SubServiceFlags Flags { get { return SubServiceFlags.None; } }

        /// <summary>
        /// When a derived class sets this, StartService neither enables message handling nor posts
        /// OK; the derived class must then set CanHandleMessages and the status itself once it is
        /// ready.
        /// </summary>
        protected bool m_bAsyncStart;
        private bool m_bCanHandleMessages;
        /// <summary>
        /// False until a synchronous start (or a derived class) enables handling; then true while
        /// the queued-plus-processing count is below CanHandleMessagesAtOnce, with zero or less
        /// meaning no limit. Example: limit 1 and one message still in the list gives 1 &lt; 1,
        /// false, so CheckReceivedMessage answers CannotHandleMessageNow.
        /// </summary>
        public virtual bool CanHandleMessages
        {
            get
            {
                if (!m_bCanHandleMessages)
                    return false;
                if (CanHandleMessagesAtOnce <= 0)
                    return true;
                return (MessagesInQueueOrProcessing < CanHandleMessagesAtOnce);
            }
            protected set { m_bCanHandleMessages = value; }
        }

        public virtual bool CanHandleMessage(CXMLMessage message) { return true; }

        public int MessagesStored { get; internal set; }
        public virtual int MessagesProcessing { get { return 0; } }
        /// <summary>
        /// Includes the message the spooler is handling right now, because it is removed from the
        /// list only after HandleMessage returns.
        /// </summary>
        public virtual int MessagesInQueue
        {
            get
            {
                lock (m_listMessages)
                {
                    return m_listMessages.Count;
                }
            }
        }
        public virtual int MessagesInQueueOrProcessing { get { return MessagesInQueue + MessagesProcessing; } }

        private MainModule m_MainModule;
        public MainModule MainModule
        {
            get { return m_MainModule; }
            set
            {
                m_MainModule = value;
                // Resets the status to Stopped without going through SetServiceStatus, so nothing
                // is logged or reported; SetServiceStatus reads the current status, so this
                // assignment has to come before any status call, including setting IsActive to
                // false.
                this.ServiceStatus = new ServiceStatus(ServiceHealths.Stopped);
            }
        }

        /// <summary>
        /// Used twice: by CanHandleMessages to refuse new messages, and by the spooler, which stops
        /// a batch after this many successfully handled messages and resumes after a one-second
        /// wait; zero or less removes both limits.
        /// </summary>
        public virtual int CanHandleMessagesAtOnce { get; protected set; } = 1;

        private XMLMessageList m_listMessages = new XMLMessageList();

        public string Name { get; set; } = "";
        public Guid ServiceID { get; set; } = Guid.NewGuid();

        public SubService()
		{
            IsZombie = false;

            // Created here but only started at the end of StartService and stopped first thing in
            // StopService.
            m_timerUpdateServiceStatus = new CallbackTimer(UpdateServiceStatusProc,
                                                           this,
                                                           TimeSpan.FromSeconds(15),
                                                           TimeSpan.FromSeconds(15)
                                                          );
		}

        protected abstract void HandleMessage(CXMLMessage xmlMessage);

        /// <summary>
        /// Timer callback: once the status is older than five minutes and the service is active,
        /// lets the overridable UpdateServiceStatus post a fresh status. Example: a status posted
        /// 301 seconds ago is refreshed on the next tick, one posted 200 seconds ago is left alone.
        /// Exceptions are caught so the timer keeps running.
        /// </summary>
        private void UpdateServiceStatusProc(object o)
        {
            try
            {
                if (ServiceStatus != null)
                {
                    if ((ServiceStatus.Timestamp.AddMilliseconds(SERVICE_STATUS_UPDATE_INTERVAL).CompareTo(DateTime.UtcNow) < 0) && IsActive)
                    {
                        UpdateServiceStatus();
                        // If the override posted nothing new, the stale status is reposted as a
                        // copy; it gets past the duplicate filter in SetServiceStatus precisely
                        // because the current one is older than the interval.
                        if (ServiceStatus.Timestamp.AddMilliseconds(SERVICE_STATUS_UPDATE_INTERVAL).CompareTo(DateTime.UtcNow) < 0)
                            SetServiceStatus(new ServiceStatus(ServiceStatus)); // Timestamp
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Default refresh: an inactive service posts Inactive, an active one reposts a copy of its
        /// current status; overrides can probe real health here instead.
        /// </summary>
        protected internal virtual void UpdateServiceStatus()
        {
            if (!IsActive)
            {
                SetServiceStatus(ServiceHealths.Inactive);
                return;
            }
                        
            SetServiceStatus(new ServiceStatus(ServiceStatus)); // Timestamp
        }

        public ServiceStatus ServiceStatus { get; private set; }

        public virtual string ServiceStatusToString()
        {
            return ServiceStatusToString(CurrentCulture);
        }
        /// <summary>
        /// Localizes through MainModule.ResourceManager; a null culture falls back to
        /// CurrentCulture, which CultureChanged sets.
        /// </summary>
        public virtual string ServiceStatusToString(CultureInfo culture)
        {
            return ServiceStatus.ToString(MainModule.ResourceManager, culture ?? CurrentCulture);
        }

        public void SetServiceStatus(ServiceHealths serviceHealth)
        {
            SetServiceStatus(new ServiceStatus(serviceHealth));
        }
        public void SetServiceStatus(ServiceHealths serviceHealth, string strMessageStringTableKey, params object[] formatParameters)
        {
            SetServiceStatus(new ServiceStatus(serviceHealth, strMessageStringTableKey, formatParameters));
        }
        public void SetServiceStatus(ServiceHealths serviceHealth, Exception ex, string strMessageStringTableKey, params object[] formatParameters)
        {
            SetServiceStatus(new ServiceStatus(serviceHealth, ex, strMessageStringTableKey, formatParameters));
        }

        /// <summary>
        /// Filters in this order, all under the instance lock, so concurrent callers from the
        /// timer, the spooler and Start/Stop see one status at a time: zombie services ignore
        /// everything, then the four rules below may drop the new status.
        /// </summary>
        public virtual void SetServiceStatus(ServiceStatus status)
        {
            ServiceStatus oldStatus;
            lock (this)
            {
                if (IsZombie)
                    return;

                // After an Error, a Starting status is dropped until the Error is five minutes
                // old. Example: a start fails, and a retry two minutes later posts Starting, which
                // is dropped; the status stays Error, so StartService's "still Starting" check
                // fails and it never posts OK.
                if (ServiceStatus.ServiceHealth == ServiceHealths.Error && (status.ServiceHealth == ServiceHealths.Starting))
                {
                    if (ServiceStatus.Timestamp.AddMilliseconds(SERVICE_STATUS_UPDATE_INTERVAL).CompareTo(DateTime.UtcNow) > 0)
                        return;
                }
                else if ((ServiceStatus.ServiceHealth == status.ServiceHealth) && (ServiceStatus.ServiceHealth == ServiceHealths.Inactive))
                {
                    // A second Inactive in a row is dropped.
                    return;
                }
                else if (!IsActive && (ServiceStatus.ServiceHealth == ServiceHealths.Inactive))
                {
                    // While the service is inactive and already shows Inactive, every other status
                    // is dropped too; only setting IsActive to true lets new ones through.
                    return;
                }
                else if ((ServiceStatus.ServiceHealth == status.ServiceHealth) && (ServiceStatus.ServiceHealth != ServiceHealths.Error) && (ServiceStatus.ToString() == status.ToString()))
                {
                    // The same non-Error health with the same text is dropped while the current
                    // status is younger than five minutes; repeated Errors always pass, so each
                    // one is reported.
                    if (ServiceStatus.Timestamp.AddMilliseconds(SERVICE_STATUS_UPDATE_INTERVAL).CompareTo(DateTime.UtcNow) > 0)
                        return;
                }

                oldStatus = ServiceStatus;
                // Storing is skipped when the same status is passed again; the log line is written
                // only when the text changes, so a timestamp renewal is stored silently.
                if (ServiceStatus != status)
                {
                    string strOldHealth = oldStatus?.ToString();
                    string strNewHealth = status.ToString();

                    ServiceStatus = status;

                    if (strOldHealth == null)
                        Logger.LogInfo(this, "SetServiceStatus", Name, string.Format("Setting Service Status to '{0}'.", strNewHealth));
                    else
                    if (strOldHealth != strNewHealth)
                        Logger.LogInfo(this, "SetServiceStatus", Name, string.Format("Changing Service Status from '{0}' to '{1}'.", strOldHealth, strNewHealth));
                }
                // Runs for every status that passed the filters, renewals included, and while this
                // service is still locked.
                MainModule.OnNewServiceStatus(this, oldStatus, status);
            }
        }

        protected internal virtual void OnMessageReceiverNewIteration() { }

        /// <summary>
        /// The order of checks decides the answer: a message refused by CanHandleMessage or
        /// arriving while inactive gets a "rejected" status message and MessageInvalid; a service
        /// that is not enabled or is at its limit returns CannotHandleMessageNow and sends nothing.
        /// </summary>
        protected internal virtual MessageHandlerCheckResults CheckReceivedMessage(CXMLMessage message)
        {
            if (!CanHandleMessage(message))
            {
                MainModule.SendStatusMessage(message, "rejected", -1, StringTable.ERROR_SERVICE_REJECTED);
                return MessageHandlerCheckResults.MessageInvalid;
            }
            else
                if (!IsActive)
            {
                MainModule.SendStatusMessage(message, "rejected", -1, StringTable.ERROR_SERVICE_DEACTIVATED);
                return MessageHandlerCheckResults.MessageInvalid;
            }
            else
                if (CanHandleMessages == false)
            {
                return MessageHandlerCheckResults.CannotHandleMessageNow;
            }

            return MessageHandlerCheckResults.CanHandleMessage;
        }

        public XMLMessageList XmlMessages
        {
            get { return m_listMessages; }
        }

        internal void StartService()
        {
            StartService(false);
        }
        /// <summary>
        /// Returns at once if already started. Starting is posted first so that a synchronous start
        /// can later replace it with OK, and so a recent Error can hold it back.
        /// </summary>
        public void StartService(bool bThrow)
        {
            if (IsStarted == true)
                return;

            SetServiceStatus(ServiceHealths.Starting);            

            try
            {
                Logger.LogInfo(this, "Start", "", "Service starting...");

                // New events on each start keep a spooler left over from a failed start on its own
                // stop event, which the catch below has already set.
                m_EventStopInboundSpoolerThread = new AutoResetEvent(false);
                m_EventNewMessage = new AutoResetEvent(false);		// auto-reset event

                // The spooler starts before the derived Start and ignores wake-ups until IsStarted
                // is true, polling every second, so messages added during Start wait until it
                // finishes.
                m_InboundSpoolerThread = new Thread(InboundSpoolerThread);
                m_InboundSpoolerThread.Start();

                Start();

                IsStarted = true;

                if (m_bAsyncStart == false)
                {
                    m_bCanHandleMessages = true;

                    // OK is posted only if the status is still Starting; if Start posted another
                    // health, for example Error or a warning, that status stays.
                    if (ServiceStatus.ServiceHealth == ServiceHealths.Starting)
                    {
                        SetServiceStatus(ServiceHealths.OK);
                        m_MainModule.SendInfoMessage(this, "information", StringTable.INFO_SERVICE_STARTED, 4200);
                        Logger.LogInfo(this, "Start", "", StringTable.INFO_SERVICE_STARTED);
                    }
                }
            }
            catch (Exception ex)
            {
                if (ServiceStatus.ServiceHealth == ServiceHealths.Starting)
                    SetServiceStatus(ServiceHealths.Error);

                // A start that failed leaves nothing for StopService to stop, so its spooler ends
                // here and the next start creates its own.
                if (IsStarted == false)
                    m_EventStopInboundSpoolerThread?.Set();

                m_MainModule.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage, 4202, this);

                if (bThrow)
                    throw ex;
            }

            // Also reached after a failed start unless bThrow rethrew, in which case the timer is
            // not started.
            m_timerUpdateServiceStatus.Start();
        }

        /// <summary>
        /// To be overridden in a derived class
        /// </summary>
        protected virtual void Start()
        {
        }

        /// <summary>
        /// To be overridden in a derived class
        /// </summary>
        protected virtual void Stop()
        {
        }
        /// <summary>
        /// To be overridden in a derived class
        /// </summary>
        protected internal virtual void CleanUp()
        {
        }
        public virtual void BeforeDelete()
        {
        }
        
        internal void StopService()
        {
            StopService(false);
        }
        /// <summary>
        /// Does nothing unless started. The timer is stopped first so a renewal cannot overwrite
        /// Stopping, and handling is disabled before the derived Stop, so CheckReceivedMessage
        /// answers CannotHandleMessageNow from here on; a batch already running in the spooler
        /// still finishes.
        /// </summary>
        public void StopService(bool bThrow)
        {                        
            if (IsStarted == false)
                return;

            m_timerUpdateServiceStatus.Stop();

            SetServiceStatus(ServiceHealths.Stopping);
            Logger.LogInfo(this, "Stop", "", "Service stopping...");

            IsStarted = false;
            m_bCanHandleMessages = false;

            try
            {
                Stop();
            }
            catch (Exception ex)
            {
                m_MainModule.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage, 4203, this);
            }

            try
            {
                if (m_InboundSpoolerThread != null && m_InboundSpoolerThread.IsAlive)
                {
                    // Signal per Event	(Thread beenden)
                    m_EventStopInboundSpoolerThread.Set();

                    try
                    {
                        // Up to three one-second joins; after each that times out, the thread is
                        // interrupted, which takes effect only when it blocks or waits; if it is
                        // still alive after about three seconds it is aborted.
                        for(int i = 0; i < 3; i++)
                        {
                            if (m_InboundSpoolerThread.Join(1000))
                                break;                            
                            m_InboundSpoolerThread.Interrupt();
                        }
                        if (m_InboundSpoolerThread.IsAlive)
                            m_InboundSpoolerThread.Abort();
                    } catch(Exception) { }
                }
            }
            catch (Exception ex)
            {
                m_MainModule.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage, 4203, this);

                if (bThrow)
                    throw ex;
            }

            // Reached even when ending the spooler failed without bThrow, so the service is always
            // reported as Stopped in that case.
            m_MainModule.SendInfoMessage(this, "information", StringTable.INFO_SERVICE_STOPPED, 4201);
            Logger.LogInfo(this, "Stop", "", StringTable.INFO_SERVICE_STOPPED);
            SetServiceStatus(ServiceHealths.Stopped);
        }

        /// <summary>
        /// Keys "Name" and "Active" with "1" or "0" match SetProperties, so the collection can be
        /// fed back unchanged.
        /// </summary>
        protected internal virtual NameValueCollection GetProperties()
        {
            return new NameValueCollection
            {
                { "Name", Name },
                { "Active", m_bActive ? "1" : "0" }
            };
        }
        protected internal virtual NameValueCollection GetAttributes()
        {
            return new NameValueCollection();
        }
        protected internal virtual bool SetProperties(NameValueCollection configCollection)
        {
            Name = configCollection["Name"];             
            // A missing "Active" key gives false and a missing "Name" gives a null Name.
            m_bActive = configCollection["Active"] == "1";

            return true;
        }

        protected internal virtual NameValueCollection GetDynamicProperties(CultureInfo culture)
        {
            return new NameValueCollection();
        }

        protected internal virtual List<FileContent> GetModuleConfigurationFiles()
        {
            return null;
        }

        protected internal virtual void SetModuleConfigurationFiles(List<FileContent> listFiles)
        {
        }

        /// <summary>
        /// The event is set under the lock; because it auto-resets, several adds before the spooler
        /// wakes collapse into one wake-up, which is enough because the spooler drains by count,
        /// not by signals.
        /// </summary>
        public virtual void AddMessage(CXMLMessage xmlMessage)
        {
            lock (m_listMessages)
            {
                m_listMessages.Add(xmlMessage);
                m_EventNewMessage.Set();            
            }
        }

        public DateTime? GetLastMessageSentToKernel()
        {
            return MainModule.GetLastMessageSentToKernel(this, "SendMessage");
        }

        protected virtual bool BeforeHandleMessages()
        {
            return true;
        }
        protected virtual bool AfterHandleMessages()
        {
            return true;
        }

        protected internal virtual bool AfterConfigure(bool bServiceStart)
        {
            return true;
        }

        /// <summary>
        /// Also applied to the running spooler so HandleMessage formats with this culture; a
        /// spooler created by a later StartService does not get it, only CurrentCulture keeps it.
        /// </summary>
        protected internal virtual void CultureChanged(CultureInfo culture)
        {
            CurrentCulture = culture;
            if (m_InboundSpoolerThread != null)
            {
                m_InboundSpoolerThread.CurrentCulture = culture;
                m_InboundSpoolerThread.CurrentUICulture = culture;
            }
        }
        protected CultureInfo CurrentCulture { get; set; }
        protected internal virtual void OnNewModuleSettings(Common.ModuleSettings.ModuleSettings moduleSettings)
        {
        }

        protected internal virtual void AddSpecialConfigInformation(CXMLMessage xmlConfigResult)
        {
        }

        private AutoResetEvent m_EventStopInboundSpoolerThread;
        private AutoResetEvent m_EventNewMessage;
		private Thread m_InboundSpoolerThread;
        private CallbackTimer m_timerUpdateServiceStatus;
        /// <summary>
        /// Loop body of the spooler thread; it exits only when WaitAny returns index 0. The stop
        /// event is first in the array, so when both events are set the stop wins.
        /// </summary>
        private void InboundSpoolerThread()
        {
            try
            {
                Logger.LogDebug(this, "InboundSpoolerThread", Name, "InboundSpooler started");

                WaitHandle[] waitHandles = new WaitHandle[2] { m_EventStopInboundSpoolerThread , m_EventNewMessage };
                // -1 waits without limit; it becomes 1000 while the service is not started or a
                // batch hit its limit, so the loop polls every second even with no new signal.
                int nTimeout = -1;

                while (WaitHandle.WaitAny(waitHandles, nTimeout, false) != 0)
				{
                    try
                    {
                        if (IsStarted == false)
                        {
                            nTimeout = 1000;
                            continue;
                        }
                        else
                            nTimeout = -1;

                        Logger.LogDebug(this, "InboundSpoolerThread", Name, "Event new Messages");

                        int messages;
                        int messagesProcessed = 0;
                        // The lock covers only list access, never HandleMessage, so AddMessage is
                        // not blocked while a message is being handled.
                        lock (m_listMessages)
                        {
                            messages = m_listMessages.Count;
                        }

                        if (messages > 0)
                        {
                            BeforeHandleMessages();                            

                            while (messages > 0)
                            {                                
                                // Only successful handling counts. Example with limit 1 and three
                                // messages: the first succeeds, the count reaches 1, the batch
                                // ends, AfterHandleMessages runs, and the next message follows
                                // after a one-second timeout; failing messages do not end a batch.
                                if (CanHandleMessagesAtOnce > 0 && messagesProcessed >= CanHandleMessagesAtOnce)
                                {
                                    nTimeout = 1000;
                                    break;
                                }

                                CXMLMessage messageReceived = null;
                                lock (m_listMessages)
                                {
                                    // Takes the head without removing it, so MessagesInQueue still
                                    // counts it during handling and messages appended meanwhile
                                    // keep their order.
                                    messageReceived = m_listMessages[0];
                                }

                                if (messageReceived != null)
                                {
                                    try
                                    {
                                        HandleMessage(messageReceived);
                                        ++messagesProcessed;
                                    }
                                    catch (Exception ex)
                                    {

                                        MainModule.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, this);
                                        
                                        // Failure is answered with a "failed" status message
                                        // carrying the exception text, except for messages that
                                        // are themselves status messages, which get no reply.
                                        if (messageReceived.GetNodeValue("mm_message/mm_header/@type") != "status")
                                            MainModule.SendStatusMessage(messageReceived, "failed", -1, ex.Message);
                                    }
                                }

                                lock (m_listMessages)
                                {
                                    // Removed by reference after handling, even after a failure,
                                    // so a failing message is not retried; a null entry is removed
                                    // without handling.
                                    m_listMessages.Remove(messageReceived);
                                    messages = m_listMessages.Count;
                                }
                            }

                            AfterHandleMessages();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any error in a pass is reported and the loop waits again, so one bad
                        // pass does not end the spooler.
                        MainModule.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, this);
                    }
				}

                // Reached only after the stop event; interruption or abort from StopService ends
                // the thread through the catches below without writing this line.
                Logger.LogDebug(this, "InboundSpoolerThread", Name, "InboundSpooler stopped");
            }
            catch (ThreadInterruptedException)
            {
            }
            catch (ThreadAbortException)
            {
            }
            catch (ThreadStateException)
            {
            }
            catch (Exception ex)
            {
                MainModule.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, this);
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
