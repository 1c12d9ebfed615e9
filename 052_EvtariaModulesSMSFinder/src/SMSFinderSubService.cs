using Evtaria.Common.Timer;
using Evtaria.Xml;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Evtaria.Modules.SMSFinder
{
    public class SMSFinderSubService : SubService
    {
        private ManualResetEvent m_stoppingServiceEvent = new ManualResetEvent(false);
        private SMSFinderTCPReceiver m_receiver;
        private SMSFinderHttpMessageStatusChecker m_SMSFinderHttpMessageStatusChecker;
        private SMSFinderTCPReceiver.TCPMessageReceivedDelegate m_TCPMessageReceivedDelegate;
        private SMSFinderHttpSender m_sender;

        private object m_objCommunicationLock = new object();
        private int m_iMaxActiveMessagesWaitInterval;

        #region Configuration Parameters

        private string m_strUsername = "";

        [ConfigurationParam()]
        public string Username
        {
            get { return m_strUsername; }
            set { m_strUsername = value; }
        }

        private string m_strPassword = "";

        [ConfigurationParam()]
        public string Password
        {
            get { return m_strPassword; }
            set { m_strPassword = value; }
        }

        private string m_strAddress = "";

        [ConfigurationParam()]
        public string Address
        {
            get { return m_strAddress; }
            set { m_strAddress = value; }
        }

        private int m_iPort = 81;

        [ConfigurationParam()]
        public int Port
        {
            get { return m_iPort; }
            set { m_iPort = value; }
        }

        [ConfigurationParam()]
        public bool ListeningActivated { get; set; }

        private string m_strListenerAddress = "";

        [ConfigurationParam()]
        public string ListenerAddress
        {
            get { return m_strListenerAddress; }
            set { m_strListenerAddress = value; }
        }

        private int m_iListenerPort = 81;

        [ConfigurationParam()]
        public int ListenerPort
        {
            get { return m_iListenerPort; }
            set { m_iListenerPort = value; }
        }

        [ConfigurationParam()]
        public bool ReplacePrefix { get; set; }

        private string m_strPrefixesToReplace = "";

        [ConfigurationParam()]
        public string PrefixesToReplace
        {
            get { return m_strPrefixesToReplace; }
            // A null value throws here, because Trim is called on it.
            set { m_strPrefixesToReplace = value.Trim(); }
        }

        public string[] DestinationPrefixesToReplace
        {
            get
            {
                string strPrefixToReplaceParam = m_strPrefixesToReplace.Trim();

                if (string.IsNullOrEmpty(strPrefixToReplaceParam))
                {
                    return new string[0];
                }
                else
                {
                    // Entries are split on ';' and empty ones dropped, but each entry is not
                    // trimmed. "0049; 0" gives "0049" and " 0".
                    return strPrefixToReplaceParam.Split(new char[] { ';' },
                        StringSplitOptions.RemoveEmptyEntries);
                }
            }
        }

        private string m_strReplacementPrefix = "";

        [ConfigurationParam()]
        public string ReplacementPrefix
        {
            get { return m_strReplacementPrefix; }
            // A null value throws here, because Trim is called on it.
            set { m_strReplacementPrefix = value.Trim(); }
        }

        private int m_iStatusCheckInterval = 0;
        [ConfigurationParam()]
        public int StatusCheckInterval
        {
            get { return m_iStatusCheckInterval; }
            set { m_iStatusCheckInterval = value; }
        }

        [ConfigurationParam]
        public bool AutoDeliverOnTransmission { get; set; }

        [ConfigurationParam]
        public int MaxActiveMessages { get; set; }
        #endregion Configuration Parameters

        public CallbackTimer m_timerConnectionHealthMonitoring { get; set; }

        public static SMSFinderSubService LastSubService { get; set; }

        public SMSFinderSubService()
        {
            // Holds the most recently constructed instance. With several instances, only the last
            // one is reachable here.
            LastSubService = this;   
        }

        #region Service Lifetime Methods

        protected override void Start()
        {
            try
            {
                if (IsStarted)
                {
                    return;
                }

                Init();

                base.Start();
            }
            catch (Exception e)
            {
                try
                {
                    // Logging is wrapped so a failure while logging cannot escape Start.
                    Logger.LogError(this, "Start", "", e.Message);

                    if (e.InnerException != null)
                    {
                        Logger.LogError(this, "Start", "", e.InnerException.Message);
                        Logger.LogError(this, "Start", "", e.InnerException.StackTrace);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        protected override void Stop()
        {
            try
            {
                try
                {
                    // Exit runs before the IsStarted check, so the timer, checker and receiver
                    // from an Init that failed part way are still released.
                    Exit();

                    if (!IsStarted)
                    {
                        return;
                    }

                    base.Stop();
                }
                catch (Exception e)
                {
                    throw new SMSFinderModuleException(StringTable.LOG_ERROR_UNEXPECTED, e);
                }
            }
            catch (SMSFinderModuleException e)
            {
                base.MainModule.HandleException(e, ExceptionLevel.Fatal,
                    ExceptionFlags.WriteEventLogEntry | ExceptionFlags.SendInfoMessage, this);
            }
            finally
            {
                // Forced false even when Exit or base.Stop throws, so a later Start runs Init
                // again.
                IsStarted = false;
            }
        }

        /// <summary>
        /// Initialize the service. Called in the Start() method
        /// </summary>
        private void Init()
        {
            try
            {       
                // check the connection to the iSMS modem every 5 minutes
                m_timerConnectionHealthMonitoring = new CallbackTimer(this.SystemHealthCheck_Proc, this,
                    300000, 300000);
                
                m_timerConnectionHealthMonitoring.Start();
                
                // A missing or non-numeric setting leaves 0, and the wait loop then falls back to
                // 1000 ms.
                Int32.TryParse(ConfigurationManager.AppSettings["MaxActiveMessagesWaitInterval"],
                    out m_iMaxActiveMessagesWaitInterval);
                
                // Each start needs a fresh, unsignalled event. Exit sets the previous one, and a
                // set event would drop every send at 425 and end every throttling wait at once.
                this.m_stoppingServiceEvent = new ManualResetEvent(false);

                // Status is unknown at moment
                SetServiceStatus(ServiceHealths.Unknown);

                if (IsActive)
                {
                    m_sender = new SMSFinderHttpSender(this);

                    m_SMSFinderHttpMessageStatusChecker =
                        new SMSFinderHttpMessageStatusChecker(this, this.Address, this.Port, this.Username, this.Password,
                        m_objCommunicationLock);

                    m_SMSFinderHttpMessageStatusChecker.StatusCheckInterval = this.StatusCheckInterval;

                    // Check connection
                    if (!m_sender.TestConnection(this.Address, this.Port))
                    {
                        SetServiceStatus(ServiceHealths.Error, "STATUS_ERROR_INIT_SEND");
                    }

                    // Start Listening service
                    if (ListeningActivated)
                    {
                        m_receiver = new SMSFinderTCPReceiver(this);

                        m_TCPMessageReceivedDelegate = new SMSFinderTCPReceiver.TCPMessageReceivedDelegate(ReceiveMessage);
                        m_receiver.TCPMessageReceived += m_TCPMessageReceivedDelegate;

                        m_receiver.Listen(ListenerAddress, ListenerPort, m_objCommunicationLock);
                    }
                }
            }
            catch (SMSFinderModuleException e)
            {
                this.MainModule.SendInfoMessage(this, "error", e.Message, -1);
                // Only the inner message is carried on, or an empty one when there is none.
                // Start's catch logs it and skips base.Start.
                throw new ApplicationException(e.InnerException != null ? e.InnerException.Message : "");
            }
        }

        /// <summary>
        /// Finalize the service. Called in the Stop() method
        /// </summary>
        private void Exit()
        {
            Logger.LogDebug("Exiting...");

            // trigger the stopping service event
            this.m_stoppingServiceEvent.Set();

            if (m_timerConnectionHealthMonitoring != null)
            {
                m_timerConnectionHealthMonitoring.Stop();
            }

            if (m_SMSFinderHttpMessageStatusChecker != null)
            {
                m_SMSFinderHttpMessageStatusChecker.Dispose();
                m_SMSFinderHttpMessageStatusChecker = null;
            }

            if (m_receiver != null)
            {
                m_receiver.Dispose();
                m_receiver.TCPMessageReceived -= m_TCPMessageReceivedDelegate;
                m_receiver = null;
            }

            // With the sender cleared, SendMessage rejects messages until the next Init.
            m_sender = null;
        }

        protected override void UpdateServiceStatus()
        {
            // Only Inactive and listener failure are set here. Otherwise the health stays as the
            // last health check or send left it.
            if (!IsActive)
            {
                SetServiceStatus(ServiceHealths.Inactive);
                return;
            }

            if (this.m_receiver != null && this.m_receiver.ErrorListening)
            {
                SetServiceStatus(ServiceHealths.Error, "STATUS_ERROR_LISTENING");
            }
        }

        #endregion Service Lifetime Methods

        /// <summary>
        /// Return dynamic service properties.
        /// </summary>
        protected override NameValueCollection GetDynamicProperties(CultureInfo culture)
        {
            Thread.CurrentThread.CurrentUICulture =
                ServiceClassBase<SMSFinderModuleMain, SMSFinderSubService>.CultureInfo;

            NameValueCollection nvcProperties =
                new NameValueCollection();

            UpdateServiceStatus();

            bool isErrorStatus = this.ServiceStatus.ServiceHealth ==
                ServiceHealths.Error;

            nvcProperties.Add("Status",
                ServiceStatusToString(culture));

            // "-1" marks a queue count that is not meaningful because the service is failing or
            // inactive.
            nvcProperties.Add("QueueStatus", isErrorStatus ||
                !IsActive ? "-1" :
                MessagesInQueueOrProcessing.ToString());

            return nvcProperties;
        }

        private void SystemHealthCheck_Proc(Object target)
        {
            try
            {
                Logger.LogDebug(this, "SystemHealthCheck_Proc", string.Empty,
                    "Checking health of iSMS modem..");

                if (!m_sender.TestConnection(this.Address, this.Port))
                {
                    SetServiceStatus(ServiceHealths.Error,
                        "STATUS_ERROR_HEALTH_CHECK");
                }
                else
                {
                    Logger.LogDebug(this, "SystemHealthCheck_Proc", string.Empty,
                            "Connection to iSMS modem is healthy");

                    SetServiceStatus(ServiceHealths.OK);
                }
            }
            catch (Exception e)
            {
                Logger.LogError("Failed to connect to the iSMS modem. " + e.ToString());

                SetServiceStatus(ServiceHealths.Error,
                    "STATUS_ERROR_HEALTH_CHECK");
            }
        }
        
        protected override void HandleMessage(CXMLMessage xmlMessage)
        {
            // Starts at 1 to count the message being handled, which is not yet known to the
            // checker. If the checker reports 3, the log shows 4.
            int iActiveMessageCount = 1;
            if (m_SMSFinderHttpMessageStatusChecker != null)
            {
                iActiveMessageCount += m_SMSFinderHttpMessageStatusChecker.ActiveMessageCount;
            }

            Logger.LogDebugFormat("Message received. Active message count increasing to {0}",
                iActiveMessageCount);

            SendMessage(xmlMessage);
        }

        /// <summary>
        /// Send the XML Message as SMS to the SMSFinder gateway
        /// </summary>
        /// <param name="xmlMessage"></param>
        private void SendMessage(CXMLMessage xmlMessage)
        {
            try
            {
                try
                {
                    if (m_sender == null)
                    {
                        throw new Exception("Service is not active and cannot handle messages.");
                    }

                    // 1) create new Message structure
                    Message msg = new Message(xmlMessage);
                    msg.UseDefaultValuesForNull = true;
                
                    // 2) check prefixes
                    string strDestination = msg.To.Trim();

                    if (this.ReplacePrefix)
                    {
                        string replacePrefix = StartsWithItem(strDestination, this.DestinationPrefixesToReplace);

                        if (replacePrefix != null)
                        {
                            // The first matching prefix wins, so longer prefixes must come first:
                            // with "0;0049" the "0" always matches. With "0049" and replacement
                            // "+49", "00491511234" becomes "+491511234".
                            strDestination = this.ReplacementPrefix + strDestination.Substring(replacePrefix.Length);
                        }
                    }

                    // Throttling runs before the shutdown check at 425. A wait ended by shutdown
                    // falls through to that check, and the message is dropped with a warning. No
                    // status message is sent for it.
                    if (this.MaxActiveMessages > 0)
                    {
                        WaitUntilUnderMaxActiveMessageCount();
                    }

                    if (this.m_stoppingServiceEvent.WaitOne(0))
                    {
                        this.Logger.LogWarn("SMS could not be send. Service shutting down...");
                        return;
                    }

                    Logger.LogInfoFormat("Sending SMS to: {0}", strDestination);

                    // A new sender is made per message. m_sender serves only for connection tests
                    // and as the marker checked at 398.
                    SMSFinderHttpSender sender = new SMSFinderHttpSender(this);

                    // prevent a timing problem that will abort the connection after the first request
                    HttpRequestResponse httpResponse;
                    // The same lock object is handed to the status checker and the TCP receiver in
                    // Init. Only the HTTP exchange is held under it, so the prefix rewrite and the
                    // throttling wait above run unlocked.
                    lock (this.m_objCommunicationLock)
                    {
                        httpResponse =
                        sender.SendMessage(this.Address, this.Port, this.Username, this.Password,
                            strDestination, msg.Body, msg.MessageOptionsSet && (msg.MessageOptions & 64) == 64);
                    }

                    // The checks run in this order: transport exception, HTTP status, parse error,
                    // device "Err", missing ID, empty ID. Each one ends in the outer catch:
                    // Error, a notification and a "failed" status.
                    if (httpResponse.InternalException != null)
                    {
                        throw new SMSFinderModuleException(StringTable.LOG_ERROR_UNEXPECTED_SEND, httpResponse.InternalException);
                    }

                    if (httpResponse.StatusCode != HttpStatusCode.OK)
                    {
                        throw new SMSFinderModuleException(
                            string.Format(StringTable.LOG_ERROR_HTTP_REQUEST, httpResponse.StatusCode, httpResponse.StatusDescription));
                    }

                    string strParseError;
                    Dictionary<string, string> dictionaryResults = SMSFinderResponseParser.ParseResponse(httpResponse.Response, out strParseError);
                    if (strParseError != null)
                    {
                        Logger.LogError(strParseError);

                        throw new SMSFinderModuleException(
                            string.Format(StringTable.LOG_ERROR_RESPONSE_PARSE, httpResponse.Response == null ? string.Empty : httpResponse.Response));
                    }
                    else if (dictionaryResults.ContainsKey("Err"))
                    {
                        throw new SMSFinderModuleException(
                            string.Format(StringTable.LOG_ERROR_REPORTED, dictionaryResults["Err"]));
                    }

                    string strMessageId = null;
                    if (!dictionaryResults.ContainsKey("ID"))
                    {
                        throw new SMSFinderModuleException(
                            string.Format(StringTable.LOG_ERROR_NO_MESSAGE_ID, httpResponse.Response == null ? string.Empty : httpResponse.Response));
                    }

                    //save the message id to compare it to query responses later
                    strMessageId = dictionaryResults["ID"];
                    // Trailing line breaks from the response are removed, so an ID of only
                    // whitespace counts as missing.
                    strMessageId = strMessageId.Trim(new char[] { ' ', '\r', '\n', '\t' });
                    if (string.IsNullOrEmpty(strMessageId))
                    {
                        throw new SMSFinderModuleException(
                            string.Format(StringTable.LOG_ERROR_NO_MESSAGE_ID, httpResponse.Response == null ? string.Empty : httpResponse.Response));
                    }

                    // The message is reported delivered at once and is never registered for status
                    // checks.
                    if (this.AutoDeliverOnTransmission)
                    {
                        // send delivered status message since we cannot track delivery status
                        MainModule.SendStatusMessage(xmlMessage, "delivered", 0, StringTable.LOG_TRANSMITTED);
                    }
                    else
                    {
                        string status = "transmitted";

                        // if the user has checked the delivery notification check box, then we query
                        // to find out if the destination phone has received and acknowledged receipt
                        // of the message.
                        // Note: the receipt technology may not be supported by all device brands and/or models.
                        // In the event, the device does not have it builtin, you can leave the delivery notification
                        // check box unchecked so we don't waste our time trying to find out
                        if (msg.DeliveryNotification)
                        {
                            status = "buffered";

                            // The message is still reported "buffered" when no checker exists,
                            // though nothing will then update it.
                            if (m_SMSFinderHttpMessageStatusChecker != null)
                            {
                                m_SMSFinderHttpMessageStatusChecker.StoreMessageForStatusCheckIfRequired(msg, strMessageId);
                            }
                        }

                        MainModule.SendStatusMessage(xmlMessage, status, 0, StringTable.LOG_TRANSMITTED);
                    }

                    // A successful send resets health to OK, clearing an earlier health-check or
                    // send error.
                    SetServiceStatus(ServiceHealths.OK);
                }
                catch (SMSFinderModuleException)
                {
                    // Rethrown unchanged so it is not wrapped again by the general catch below.
                    throw;
                }
                catch (ThreadInterruptedException)
                {
                    //thread interrupted exception - swallow and unwind thread
                    //it seems this should never happen as we do not use thread interrupt
                    //this situation is actually generated by the .NET framework when an app domain performs a thread.abort
                    return;
                }
                catch (ThreadAbortException)
                {
                    //thread aborted exception - swallow and unwind thread.
                    //if we get here, it is likely because the app domain is being recycled by the scheduler
                    //if we DON'T handle this exception and let it bubble up, the .NET framework will force the hosting
                    //service executable (hub service or SCOM Health Service) to go down with it, causing other modules
                    //that may be present to also have to shut down and restart
                    //for our case here, where we most likely were doing a tcp socket communication, thread aborted exception is
                    //a copout, but is a necessity to ensure that we don't take down any 3rd party service with us.
                    Thread.ResetAbort();
                    // ResetAbort cancels the abort so the thread can unwind normally. No status
                    // message is sent for this message.
                    return;
                }
                catch (Exception e)
                {
                    // Any other exception is wrapped so it follows the same failure path as device
                    // errors.
                    throw new SMSFinderModuleException(StringTable.LOG_ERROR_UNEXPECTED, e);
                }
            }
            catch (SMSFinderModuleException e)
            {
                SetServiceStatus(ServiceHealths.Error, "STATUS_ERROR_SENDING");
                MainModule.HandleException(e, ExceptionLevel.Fatal,
                    ExceptionFlags.SendInfoMessage, this);

                // Reporting the failure may itself throw, and that must not escape HandleMessage.
                try
                {
                    MainModule.SendStatusMessage(
                        xmlMessage, "failed", -1, string.Format(StringTable.LOG_ERROR, e.Message));
                }
                catch (Exception) { }
            }
        }

        public void WaitUntilUnderMaxActiveMessageCount()
        {
            // If MaxActiveMessages is deactivated, return immediately
            if (MaxActiveMessages <= 0)
            {
                return;
            }

            int iActiveMessageCount = 0;
            if (m_SMSFinderHttpMessageStatusChecker != null)
            {
                iActiveMessageCount = m_SMSFinderHttpMessageStatusChecker.ActiveMessageCount;
            }

            // If MaxActive Messages is reached, typically because the iSMS device is not yet there, then wait!
            if (iActiveMessageCount >= MaxActiveMessages)
            {
                Logger.LogDebugFormat("Max active message count reached. Active messages: {0}, Max active messages: {1}. Start wait...",
                    iActiveMessageCount, MaxActiveMessages);

                // The count only changes through the status checker. When the checker is null the
                // count is 0, so this loop is never entered. For example, with MaxActiveMessages 5
                // and 5 active, it waits in 1000 ms slices until the checker reports 4.
                while (iActiveMessageCount >= MaxActiveMessages)
                {
                    int iCheckInterval = 1000;

                    // check if there is an configured sleep interval
                    if (m_iMaxActiveMessagesWaitInterval > 0)
                    {
                        iCheckInterval = m_iMaxActiveMessagesWaitInterval;
                    }

                    // WaitOne with a timeout is both the sleep and the shutdown check, so Stop
                    // ends a throttled send within one interval.
                    if (m_stoppingServiceEvent.WaitOne(iCheckInterval))
                    {
                        Logger.LogDebugFormat("Service shutting down. Ending wait for active message count to be reduced...");
                        // Return, as the service is currently shutting down
                        return;
                    }

                    if (m_SMSFinderHttpMessageStatusChecker != null)
                    {
                        iActiveMessageCount = m_SMSFinderHttpMessageStatusChecker.ActiveMessageCount;
                    }
                }

                Logger.LogDebugFormat("Active messages: {0}, Max active messages: {1}. Exiting wait...",
                    iActiveMessageCount, MaxActiveMessages);
            }
        }

        public void ReceiveMessage(SMSFinderTCPReceivedMessage message)
        {
            // The sender number may be absent, and it is logged only when present.
            if(message.From != null)
            {
                Logger.LogInfoFormat("Received SMS from: {0}", message.From);
            }
            
            CXMLMessage xmlMessage = message.GetXmlMessage();

            // add some additional values so that the receiving service can identify the message's receive
            // method and other things
            xmlMessage.PutNode("mm_message/mm_header/@service_from", MainModule.GetServiceFrom(this));
            xmlMessage.PutNode("mm_message/mm_header/@service_from_guid", ServiceID.ToString());

            MainModule.SendMessage(xmlMessage);
        }

        private string StartsWithItem(string strText, IEnumerable<string> stringItems)
        {
            // Null text or a null list means no match, so the destination is left unchanged.
            if(strText == null || stringItems == null)
            {
                return null;
            }

            foreach(string strPrefix in stringItems)
            {
                // The comparison ignores case, and the list order decides which prefix matches.
                if(strText.StartsWith(strPrefix, StringComparison.InvariantCultureIgnoreCase))
                {
                    return strPrefix;
                }
            }

            return null;
        }
    }
}
