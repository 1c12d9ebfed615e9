/*
 * Receives e-mail over IMAP for one configured mailbox. It connects (STARTTLS with a fallback to
 * direct SSL, or plain), logs in and selects the folder, then starts a background worker loop.
 * Each pass of the loop searches for messages since the last received date, maps their sequence
 * numbers to UIDs, fetches the unknown ones, hands them to MailClient and records their UIDs in
 * the mailbox store, optionally flagging them deleted and expunging. Between passes the loop waits
 * in IMAP IDLE: the socket client's asynchronous receive events arrive in Socket_DataReceived,
 * which signals the loop through wait handles. Every socket call is serialised on one lock, and
 * REQn tags pair each command with its tagged reply.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

using Evtaria.DataAccess.EA;
using Evtaria.Modules.Communication;
using Evtaria.Modules.EA;
using Evtaria.Modules.EmailModule.Clients;
using Evtaria.Modules.EmailModule.Common;

using Evtaria.Common.ExceptionHandling;
using Evtaria.Messaging.Mime;

namespace Evtaria.Modules.EmailModule
{
    public class InternetMailClientIMAP : InternetMailClient
    {
        #region Members

        /// <summary>
        /// Prefix of every command tag, combined with a counter by TagNext; ValidateResponse uses
        /// it to recognise tagged replies, and the end pattern in ImapReadMail spells the same
        /// prefix out as "REQ".
        /// </summary>
        private const string REQUEST_INDICATOR = "REQ";
        /// <summary>
        /// Ports used when the receiving server address carries no port: 143 for plain and STARTTLS
        /// connections, 993 for the direct SSL fallback.
        /// </summary>
        private const int DEFAULT_PORT = 143;
        private const int DEFAULT_PORT_SSL = 993;
        /// <summary>
        /// Bounds both the search retries in ReadMails() and the per-mail retries in
        /// ReadMails(list); the attempts run back to back in the same pass, with no delay between
        /// them.
        /// </summary>
        private const int MAIL_MAX_RECEIVE_ATTEMPTS = 3;

        /// <summary>
        /// Guards m_socketClient, the session flag and every send or receive. Monitor locks are
        /// reentrant, so InitializeClient can hold it while ConnectAndLogin and the IMAP commands
        /// take it again.
        /// </summary>
        private object m_objSocketLock = new object();

        private SocketClient m_socketClient;
        private Task m_workerLoopTask;
        private CancellationTokenSource m_workerLoopCancellationToken;
        /// <summary>
        /// Set by Socket_DataReceived for any valid response and reset before each asynchronous
        /// receive; WorkerLoop waits on it after sending DONE on a polling timeout.
        /// </summary>
        private AutoResetEvent m_eventResponseReceived = new AutoResetEvent(false);

        /// <summary>
        /// Set once login succeeds: right after login on the STARTTLS path, otherwise after folder
        /// selection. WorkerLoop runs only while it is set, and Disconnect clears it so the loop
        /// leaves at its next check.
        /// </summary>
        private bool m_bConnectionSessionEstablished;

        /// <summary>
        /// While true, an SSL connection is first tried through STARTTLS on the plain port. It is
        /// cleared after falling back to direct SSL, so reconnects go straight there, and set again
        /// by any failure in ConnectAndLogin.
        /// </summary>
        private bool m_bTestStartTLS = true;
        /// <summary>
        /// Counter behind TagNext and TagCurrent; it starts at 0, so the first tag issued is REQ1.
        /// </summary>
        private int m_tagID;   // ID for TAG

        /// <summary>
        /// Signalled by Socket_DataReceived when an untagged line or "OK IDLE" arrives during IDLE,
        /// which ends WorkerLoop's wait early so new mail is read.
        /// </summary>
        private AutoResetEvent m_eventIdleDone = new AutoResetEvent(false);
        /// <summary>
        /// Raised by StopWorkerLoop to end the IDLE or polling wait. It is auto-reset, and
        /// InitSocketClient resets it again so a stale signal cannot end a new loop at once.
        /// </summary>
        private AutoResetEvent m_eventWorkerLoopStop = new AutoResetEvent(false);
        /// <summary>
        /// Manual-reset and initially signalled, meaning no loop is running; WorkerLoop resets it
        /// on entry and sets it on exit, and StopWorkerLoop waits on it.
        /// </summary>
        private ManualResetEvent m_eventWorkerLoopStopped = new ManualResetEvent(true);
        /// <summary>
        /// Counts consecutive responses rejected by ValidateResponse; any valid response resets it
        /// to 0, and the third invalid one in a row makes Socket_DataReceived drop the connection.
        /// </summary>
        private int m_nInvalidDataReceived;

        /// <summary>
        /// Kept in a field so UninitSocketClient can detach the same delegate instance that
        /// InitSocketClient attached.
        /// </summary>
        private event EventHandler<SocketClient.MessageResponseEventArgs> m_messageResponseHandler;

        #endregion Members

        #region Properties
        /// <summary>
        /// True only when a socket client exists, its stream is open and login has completed;
        /// Socket_DataReceived uses it to decide whether to keep listening. The three checks are
        /// read under the socket lock so they see one consistent state.
        /// </summary>
        private bool ConnectionStateValid
        {
            get
            {
                lock (this.m_objSocketLock)
                {
                    if (m_socketClient == null)
                    {
                        return false;
                    }
                    if (!m_socketClient.IsStreamOpened)
                    {
                        return false;
                    }
                    if (!m_bConnectionSessionEstablished)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        private bool ConnectionSessionEstablished
        {
            get
            {
                lock (this.m_objSocketLock)
                {
                    return m_bConnectionSessionEstablished;
                }
            }
            set
            {
                lock (this.m_objSocketLock)
                {
                    m_bConnectionSessionEstablished = value;
                }
            }
        }

        /// <summary>
        /// Reports only that a socket client object exists, not that its stream is open; Disconnect
        /// uses it to skip teardown when no client was created.
        /// </summary>
        private bool ConnectionAvailable
        {
            get
            {
                lock (this.m_objSocketLock)
                {
                    return m_socketClient != null;
                }
            }
        }

        /// <summary>
        /// Advances the counter and returns the new tag, so each command must call it exactly once
        /// while formatting its text, before TagCurrent is used. The test reads the old value
        /// before incrementing: from 999 the call yields REQ1000, and the next call sees 1000,
        /// exceeds 999 and wraps to REQ1.
        /// </summary>
        protected string TagNext
        {
            get
            {
                if (m_tagID++ > 999)
                {
                    m_tagID = 1;
                }

                return string.Format("{0}{1}", REQUEST_INDICATOR, m_tagID);
            }
        }

        /// <summary>
        /// Repeats the tag most recently issued by TagNext without advancing. Response patterns
        /// built from it therefore match the command just formatted, and ImapIdleDone uses it to
        /// match the completion of the untagged DONE against the earlier IDLE tag.
        /// </summary>
        protected string TagCurrent
        {
            get
            {
                return string.Format("{0}{1}", REQUEST_INDICATOR, m_tagID);
            }
        }

        /// <summary>
        /// Status of the imap client
        /// </summary>
        public ImapClientStatus Status
        {
            get;
            set;
        }
        #endregion Properties

        #region Constructors

        public InternetMailClientIMAP(EmailClientInternetMail mailClient)
            : base(mailClient)
        {
        }

        #endregion Constructors

        #region Initialisation / Termination

        /// <summary>
        /// Opens the mailbox record in the database first and wraps any failure there as
        /// ErrorDBAccess. Only then does it connect, log in and start the worker loop while holding
        /// the socket lock. Failures from ConnectAndLogin propagate as ModuleStatusException, and
        /// no loop is started.
        /// </summary>
        public override void InitializeClient()
        {
            BaseDataManager.SetDatabaseConnection(MailClient.ClientContext.DBConnectionString, true);
            try
            {
                Logger.LogDebugFormat("Opening mailbox: Account: {0}; Folder: {1};", MailClient.InternetMailUserName, MailClient.IMAPFolder);
                MailClient.ClientMailBox.OpenMailbox(MailClient.InternetMailUserName, MailProtocols.IMAP, MailClient.IMAPFolder);
            }
            catch (Exception e)
            {
                throw new ModuleStatusException(ServiceStatuses.ErrorDBAccess, e);
            }

            lock (this.m_objSocketLock)
            {
                // Marks that no loop is running, so a StopWorkerLoop call returns at once if the
                // connect below fails and no loop is ever started.
                m_eventWorkerLoopStopped.Set();
                ConnectAndLogin(true);
                StartWorkerLoop();
            }
        }

        /// <summary>
        /// Stops the loop before closing the socket, so the loop can still send DONE to end a
        /// pending IDLE; WorkerLoop and Socket_DataReceived also call this when they give up after
        /// an error.
        /// </summary>
        public override void UninitializeClient() 
        {
            StopWorkerLoop(false);
            Disconnect(true);
        }

        /// <summary>
        /// Checks only that a socket client exists and its stream is open; unlike
        /// ConnectionStateValid, it ignores whether login completed.
        /// </summary>
        public override void TestClientConnection()
        {
            if (!this.CheckClientConnection())
            {
                throw new Exception("Connection not established or lost, try reinitialisation.");
            }
        }

        /// <summary>
        /// Returns null for every message; this class sends no mail.
        /// </summary>
        public override SendStatus HandleSendMessage(Xml.CXMLMessage xmlMessage)
        {
            return null;
        }
        #endregion

        #region SocketClient

        /// <summary>
        /// Creates the socket client at most once per connection; a second call while one exists
        /// returns without change, so a failed STARTTLS attempt must go through Disconnect before
        /// the SSL fallback can create a fresh client. The receive timeout defaults to 3 seconds
        /// and is replaced by ServerResponseTimeout, read as milliseconds, when that value is
        /// positive.
        /// </summary>
        private void InitSocketClient()
        {
            lock (m_objSocketLock)
            {
                if (m_socketClient != null)
                {
                    return;
                }

                m_socketClient = new SocketClient
                {
                    Logger = Logger,
                    ReceiveTimeout = TimeSpan.FromSeconds(3)
                };

                if (this.MailClient.ServerResponseTimeout > 0)
                {
                    this.m_socketClient.ReceiveTimeout = TimeSpan.FromMilliseconds(this.MailClient.ServerResponseTimeout);
                }

                m_messageResponseHandler = new EventHandler<SocketClient.MessageResponseEventArgs>(Socket_DataReceived);
                m_socketClient.MessageResponse += m_messageResponseHandler;
                // Clears signals left over from an earlier connection, so the first waits after
                // connecting see only new events.
                m_eventResponseReceived.Reset();
                m_eventWorkerLoopStop.Reset();
            }
        }

        /// <summary>
        /// Clears the session flag before taking the lock so WorkerLoop stops at its next check.
        /// Errors from disconnecting or disposing are swallowed, so teardown always ends with both
        /// fields null and InitSocketClient can build a new client.
        /// </summary>
        private void UninitSocketClient()
        {
            ConnectionSessionEstablished = false;
            lock (m_objSocketLock)
            {
                try
                {
                    if (m_socketClient != null)
                    {
                        m_socketClient.MessageResponse -= m_messageResponseHandler;
                        m_socketClient.Disconnect();
                        m_socketClient.Dispose();
                    }
                }
                catch
                {
                }

                m_socketClient = null;
                m_messageResponseHandler = null;
            }
        }

        /// <summary>
        /// Chooses how to connect. With SSL enabled it first tries STARTTLS on the plain port and,
        /// if that fails, connects with SSL directly; without SSL it connects unencrypted. After
        /// connecting it logs in unless the STARTTLS path already did, selects the folder and marks
        /// the session established. Failures are rethrown as ModuleStatusException and reset
        /// m_bTestStartTLS, so the next attempt tries STARTTLS again.
        /// </summary>
        private void ConnectAndLogin(bool bIsInit)
        {
            try
            {
                String sHost = TcpServerAddress.GetHostFromAddress(MailClient.InternetMailReceivingServer);
                int? nPort = TcpServerAddress.GetPortFromAddress(MailClient.InternetMailReceivingServer);
                // An address that names a port keeps that port in every mode; without a port, 143
                // is used here and 993 in the SSL fallback.
                int nport = nPort.HasValue ? nPort.Value : DEFAULT_PORT;
                bool bAuthenticated = false;

                if (this.MailClient.InternetMailReceivingUseSSL)
                {
                    // start in start-tls mode on port 143
                    // as fallback establish a secure connection on port 993
                    bool bClientConnected = false;
                    if (m_bTestStartTLS)
                    {
                        ///  Open connection to host using port 143 an left it unsecure.
                        ///  Later on use Start-TLS to negotiate secure connection.
                        try
                        {
                            MailClient.SetInitializationStatus("ConnectAndLogin", bIsInit, AsynchOperationStatus.Running, String.Format("Connecting to host:{0}:{1} in Start-TLS mode...", sHost, nport));
                            InitSocketClient();
                            lock (m_objSocketLock)
                            {
                                m_socketClient.Connect(sHost, nport, false);
                            }
                            bClientConnected = true;

                            // Send Start-TLS command...
                            MailClient.SetInitializationStatus("ConnectAndLogin", bIsInit, AsynchOperationStatus.Running, "Connected. Sending Start-TLS command...");
                            ImapStartTLS();
                            MailClient.SetInitializationStatus("ConnectAndLogin", bIsInit, AsynchOperationStatus.Running, "Connected in Start-TLS mode. Authenticate...");
                            Status = ImapClientStatus.Connected;
                            ImapAuthenticate();
                            bAuthenticated = true;

                            ConnectionSessionEstablished = true;
                        }
                        catch (Exception e)
                        {
                            // A failure after connecting, for example STARTTLS refused or a failed
                            // TLS handshake or login, closes the socket and falls through to the
                            // SSL attempt. A failure before connecting is rethrown only when the
                            // address named an explicit port; otherwise the SSL port is tried
                            // next.
                            if (bClientConnected)
                            {
                                // try next connection method (port 993)
                                Disconnect(false);
                                bClientConnected = false;
                            }
                            else
                            {
                                // never mind, try next connection method (port 993)
                                if (nPort.HasValue)  // do not try another port, given from address
                                {
                                    throw e;
                                }
                            }
                        }
                    }

                    // Reached when STARTTLS was skipped or failed; with an explicit port, the same
                    // port is reused with SSL.
                    if (bClientConnected == false)
                    {
                        /// Open connection to host using port 993 and establish secure connection.
                        nport = nPort.HasValue ? nPort.Value : DEFAULT_PORT_SSL;
                        MailClient.SetInitializationStatus("ConnectAndLogin", bIsInit, AsynchOperationStatus.Running, String.Format("Connecting to host:{0}:{1} in SSL mode...", sHost, nport));
                        InitSocketClient();
                        lock (m_objSocketLock)
                        {
                            m_socketClient.Connect(sHost, nport, true);
                        }
                        Logger.LogInfo(this, "Connect", String.Empty, "Connected in SSL mode.");

                        // Later reconnects skip STARTTLS and go straight to direct SSL until a
                        // failure resets the flag.
                        m_bTestStartTLS = false;
                    }
                }
                else
                {   
                    // open port 143 left it unsecure and go on with ServiceStatus.AuthenticationRequired
                    MailClient.SetInitializationStatus("ConnectAndLogin", bIsInit, AsynchOperationStatus.Running, String.Format("Connecting to host:{0}:{1} ...", sHost, nport));
                    InitSocketClient();
                    lock (m_objSocketLock)
                    {
                        m_socketClient.Connect(sHost, nport, false);
                    }
                    Logger.LogInfo(this, "Connect", String.Empty, "Client connected in unsecure mode.");

                }
                // authenticate only if needed
                if (bAuthenticated == false)
                {
                    MailClient.SetInitializationStatus("ConnectAndLogin", bIsInit, AsynchOperationStatus.Running, "Authenticate...");
                    ImapAuthenticate();
                }

                MailClient.SetInitializationStatus("ConnectAndLogin", bIsInit, AsynchOperationStatus.Running, "Selecting Folder...");
                ImapSelectFolder();

                ConnectionSessionEstablished = true;
            }
            catch (SocketException e)
            {
                m_bTestStartTLS = true; 
                ServiceStatuses status = ServiceStatuses.ConnectionError;
                // An unresolvable host or a timeout is reported as an invalid server URI; every
                // other socket error is reported as a connection error.
                if (e.SocketErrorCode == SocketError.HostNotFound ||
                       e.SocketErrorCode == SocketError.TimedOut)
                {
                    status = ServiceStatuses.InvalidServerUri;
                }

                throw new ModuleStatusException(status, e);
            }
            catch (ModuleStatusException e)
            {
                m_bTestStartTLS = true; 
                throw e;
            }
            catch (Exception e)
            {
                m_bTestStartTLS = true; 
                throw new ModuleStatusException(ServiceStatuses.ConnectionError, e);
            }
        }

        /// <summary>
        /// The task runs WorkerLoop in the background once started. InitializeClient starts it only
        /// after a successful connect, since WorkerLoop exits at once when the session flag is
        /// false.
        /// </summary>
        private void StartWorkerLoop()
        {
            m_workerLoopCancellationToken = new CancellationTokenSource();
            m_workerLoopTask = new Task(WorkerLoop, m_workerLoopCancellationToken.Token);
            m_workerLoopTask.Start();
        }

        /// <summary>
        /// Signals the loop to stop and waits up to 30 seconds for it to report that it has ended;
        /// after a timeout it cancels and disposes the token source. Either way the stopped event
        /// is set and the task reference dropped, so a later InitializeClient starts from a clean
        /// state.
        /// </summary>
        private void StopWorkerLoop(bool bIsUninit)
        {
            MailClient.SetUninitializationStatus("StopWorkerLoop", bIsUninit, AsynchOperationStatus.Running, "Stopping Worker Loop...");

            m_eventWorkerLoopStop.Set();
          
            if (!m_eventWorkerLoopStopped.WaitOne(30000))
            {
                Logger.LogInfo("Unable to stop worker thread. Forceful stop proceeding.");
                if (m_workerLoopTask != null)
                {
                    // expect task to end with cancelled status
                    try
                    {
                        m_workerLoopCancellationToken.Cancel(true);
                    }
                    catch (Exception)
                    {
                    }
                    m_workerLoopCancellationToken.Dispose();
                    m_workerLoopCancellationToken = null;
                }
            }
            m_eventWorkerLoopStopped.Set();

            m_workerLoopTask = null;
        }

        /// <summary>
        /// Clears the session flag even when no client exists, then tears down the socket client if
        /// there is one.
        /// </summary>
        private void Disconnect(bool bIsUninit)
        {
            ConnectionSessionEstablished = false;
            if (ConnectionAvailable)
            {
                MailClient.SetUninitializationStatus("Disconnect", bIsUninit, AsynchOperationStatus.Running, "Disconnecting...");
                UninitSocketClient();
            }
        }

        /// <summary>
        /// Errors from tearing down are ignored so the new login is always attempted; errors from
        /// ConnectAndLogin propagate to WorkerLoop.
        /// </summary>
        private void Reconnect()
        {
            try
            {
                Disconnect(false);
            }
            catch
            {
            }
            ConnectAndLogin(false);
        }

        #endregion Initialisation / Termination

        #region IMAP Commands
        /// <summary>
        /// Builds a pattern for the tagged completion line of a command. RightToLeft takes the last
        /// matching line, after any untagged "*" lines. For "REQ3 OK LOGIN completed\r\n", the
        /// result group is "REQ3 OK" and descr is "LOGIN completed".
        /// </summary>
        private Regex CreateDefaultServerResponseMatch(string strTag)
        {
            return new Regex(
                String.Format("(?<result>{0}.+) (?<descr>.*)\\r\\n", strTag),
                RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.RightToLeft);
        }

        /// <summary>
        /// Wraps a value in double quotes as an IMAP quoted string. Backslashes are escaped before
        /// quotes, so the backslashes added for quotes are not doubled: a"b\c becomes "a\"b\\c".
        /// Null becomes an empty quoted string.
        /// </summary>
        private static string QuoteImapString(string value)
        {
            if (value == null)
            {
                return "\"\"";
            }

            return "\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        private void ImapSendReceiveVerifyResponse(string strCommand)
        {
            ImapSendReceiveVerifyResponse(strCommand, false);
        }

        /// <summary>
        /// Sends a command already tagged by TagNext and throws ApplicationException unless the
        /// tagged reply ends in OK. bPreventLogging is passed on to the socket client and is set by
        /// ImapAuthenticate, whose command carries the password.
        /// </summary>
        private void ImapSendReceiveVerifyResponse(string strCommand, bool bPreventLogging)
        {
            // Must run after the caller formatted the command with TagNext; otherwise the pattern
            // would wait for the previous command's tag.
            Regex regex = CreateDefaultServerResponseMatch(TagCurrent);

            Match match;
            lock (m_objSocketLock)
            {
                match = m_socketClient.SendReceive(strCommand, regex, bPreventLogging);
            }
            ImapVerifyResponse(match);
        }

        /// <summary>
        /// A null or failed match means no tagged line was recognised within the receive. A NO or
        /// BAD status ends up in the exception message together with the server's description.
        /// </summary>
        private void ImapVerifyResponse(Match match)
        {
            if (match != null && match.Success)
            {
                if (match.Groups["result"].Value.EndsWith("OK") == true)
                {
                    return;
                }
                else
                {
                    throw new ApplicationException(match.Groups["result"] + " " + match.Groups["descr"]);
                }
            }
            else
            {
                throw new System.ApplicationException("Could not understand response.");
            }
        }

        /// <summary>
        /// The order matters: the server must answer OK to STARTTLS before the stream is switched
        /// to TLS. ImapVerifyResponse throws on a refusal, and StartTLS is then never called.
        /// </summary>
        private void ImapStartTLS()
        {
            Logger.LogDebug(this, "ImapStartTLS", ClientContext.Name, "Starting TLS...");
            string strCommand = String.Format("{0} STARTTLS", TagNext);

            ImapSendReceiveVerifyResponse(strCommand);

            lock (m_objSocketLock)
            {
                m_socketClient.StartTLS();
            }
        }

        /// <summary>
        /// Any failure, including a NO from the server or a socket error, is reported as
        /// AuthenticationError, which ConnectAndLogin passes on unchanged.
        /// </summary>
        private void ImapAuthenticate()
        {
            try
            {
                Logger.LogDebug(this, "ImapAuthenticate", ClientContext.Name, "Authenticate: {0}...", MailClient.InternetMailUserName);
                string strCommand = String.Format("{0} LOGIN {1} {2}", TagNext, QuoteImapString(MailClient.InternetMailUserName), QuoteImapString(MailClient.InternetMailPassword));

                this.ImapSendReceiveVerifyResponse(strCommand, true);

                Logger.LogDebug(this, "ImapAuthenticate", ClientContext.Name, "Authentication successfully.");
            }
            catch (Exception e)
            {
                Logger.LogError(this, "ImapAuthenticate", ClientContext.Name, "Authentication failed: " + ExceptionHelper.GetExceptionAsText(e));
                throw new ModuleStatusException(ServiceStatuses.AuthenticationError, e);
            }
        }

        /// <summary>
        /// Selects the configured folder by its quoted name; every failure, including a dropped
        /// connection, is reported as FolderNotFound with the folder name as argument.
        /// </summary>
        private void ImapSelectFolder()
        {
            try
            {
                Logger.LogDebug(this, "ImapSelectFolder", ClientContext.Name, "Selecting Folder: {0}...", MailClient.IMAPFolder);
                string strCommand = String.Format("{0} SELECT {1}", TagNext, QuoteImapString(MailClient.IMAPFolder));

                ImapSendReceiveVerifyResponse(strCommand);

                Logger.LogDebug(this, "ImapSelectFolder", ClientContext.Name, "Selecting Folder successfully.");
            }
            catch (Exception e)
            {
                Logger.LogError(this, "ImapSelectFolder", ClientContext.Name, "Selecting Folder failed: " + ExceptionHelper.GetExceptionAsText(e));
                throw new ModuleStatusException(ServiceStatuses.FolderNotFound, new object[] { MailClient.IMAPFolder }, e);
            }
        }

        /// <summary>
        /// Returns message sequence numbers, not UIDs, by taking every whitespace-separated token
        /// that parses as an integer. "* SEARCH 3 5 9\r\nREQ7 OK SEARCH completed\r\n" yields 3, 5,
        /// 9, since "REQ7" and the words do not parse. The reply counts as a success if "OK"
        /// appears anywhere in it; a reply without it, or no reply at all, throws.
        /// </summary>
        private List<int> ImapSearch(string searchText)
        {
            List<int> ids = new List<int>();

            Logger.LogDebug(this, "ImapSearch", ClientContext.Name, "Searching for mails...");

            string searchCommand = String.Format("{0} SEARCH {1}", TagNext, searchText);
            string response;
            lock (m_objSocketLock)
            {
                response = m_socketClient.SendReceive(searchCommand);
            }
            if (response != null && response.Contains("OK"))
            {
                response = response.Replace("\r", " ");
                response = response.Replace("\n", " ");
                string[] arrelements = response.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (string element in arrelements)
                {
                    int newid;

                    if (int.TryParse(element, out newid))
                    {
                        ids.Add(newid);
                    }
                }

                Logger.LogDebug(this, "ImapSearch", ClientContext.Name, "Searching for mails successfully.");
            }
            else if (response != null)
            {
                // Unable to process search for unprocessed emails
                throw new Exception("Can't query unprocessed emails: " + MailClient.IMAPFolder + ". Error Message: " + response);
            }
            else
            {
                // no response
                throw new Exception("No response received for search command.");
            }

            return ids;
        }

        /// <summary>
        /// Returns false when the server does not answer IDLE with a "+" continuation line, which
        /// WorkerLoop treats as IDLE being unsupported. On true the command stays open, and the
        /// server may push untagged updates until DONE is sent. Exceptions become UnknownError.
        /// </summary>
        private bool ImapIdle()
        {
            try
            {
                Logger.LogDebug(this, "ImapIdle", ClientContext.Name, "Begin Idling...");

                Regex regex = new Regex(
                     "\\+ (?<descr>.*)\\r\\n",
                     RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.RightToLeft);

                string strCommand = String.Format("{0} IDLE", TagNext);

                lock (m_objSocketLock)
                {
                    if (m_socketClient.SendReceive(strCommand, regex).Success == false)
                    {
                        // IDLE is not supported
                        return false;
                    }
                }
                Logger.LogDebug(this, "ImapIdle", ClientContext.Name, "Begin Idling successfully.");
            }
            catch (Exception e)
            {
                Logger.LogError(this, "ImapIdle", ClientContext.Name, "Begin Idling failed: " + ExceptionHelper.GetExceptionAsText(e));
                throw new ModuleStatusException(ServiceStatuses.UnknownError, e);
            }

            return true;
        }

        /// <summary>
        /// DONE carries no tag of its own. The server finishes the IDLE command with a line
        /// carrying the IDLE tag, which TagCurrent still returns because no command was issued in
        /// between.
        /// </summary>
        private void ImapIdleDone()
        {
            try
            {
                Logger.LogDebug(this, "ImapIdleDone", ClientContext.Name, "Stop Idling...");
                Logger.LogDebug(this, "ImapSelectFolder", ClientContext.Name, "Selecting Folder: {0}...", MailClient.IMAPFolder);

                this.ImapSendReceiveVerifyResponse("DONE");

                Logger.LogDebug(this, "ImapIdleDone", ClientContext.Name, "Stop Idling successfully.");
            }
            catch (Exception e)
            {
                Logger.LogError(this, "ImapIdleDone", ClientContext.Name, "Stop Idling failed: " + ExceptionHelper.GetExceptionAsText(e));
                throw new ModuleStatusException(ServiceStatuses.UnknownError, e);
            }
        }

        /// <summary>
        /// Sends LOGOUT and requires a tagged OK; failures are reported as UnknownError.
        /// </summary>
        private void ImapLogout()
        {
            try
            {
                Logger.LogDebug(this, "ImapLogout", ClientContext.Name, "Logging out...");
                string strCommand = String.Format("{0} LOGOUT", TagNext);

                ImapSendReceiveVerifyResponse(strCommand);

                Logger.LogDebug(this, "ImapLogout", ClientContext.Name, "Logging out successfully.");
            }
            catch (Exception e)
            {
                Logger.LogError(this, "ImapLogout", ClientContext.Name, "Logging out failed: " + ExceptionHelper.GetExceptionAsText(e));
                throw new ModuleStatusException(ServiceStatuses.UnknownError, e);
            }
        }

        /// <summary>
        /// Maps sequence numbers to UIDs with one FETCH. More than one index is requested as the
        /// range from first to last, so [3, 5, 9] fetches 3:9 and every message in between comes
        /// back as well. A failed match or a non-OK status returns an empty list, and ReadMails
        /// then processes nothing in this pass.
        /// </summary>
        private List<MailInfo> ImapReadMailUIds(List<int> listMailIndexes)
        {
            List<MailInfo> result = new List<MailInfo>();

            string strCommand = listMailIndexes.Count == 1 ?
                 String.Format("{0} FETCH {1} UID", TagNext, listMailIndexes.First())
                : String.Format("{0} FETCH {1}:{2} UID", TagNext, listMailIndexes.First(), listMailIndexes.Last());

            // try to analyze response once
            Regex regex = new Regex(
                String.Format("(?<uids>.*)\\r\\n{0} (?<result>.+)", TagCurrent),
                RegexOptions.IgnoreCase | RegexOptions.Singleline);

            // The pattern splits the reply at the last CRLF followed by the tag: the greedy uids
            // group holds all untagged FETCH lines, and result holds the status after the tag.
            Match match;
            lock (m_objSocketLock)
            {
                match = m_socketClient.SendReceive(strCommand, regex);
            }
            if (match != null && match.Success)
            {
                MailClient.UpdateServerResponse();

                if (match.Groups["result"].Value.StartsWith("OK", StringComparison.CurrentCultureIgnoreCase) == true)
                {
                    string[] responses = match.Groups["uids"].Value.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    if (responses != null)
                    {
                        foreach (String element in responses)
                        {
                            // A line such as "* 12 FETCH (UID 4711)" yields Index 12 and UID
                            // "4711". Lines that do not fit are logged only while fewer entries
                            // have been found than indexes were requested.
                            regex = new Regex(
                                   @"\* (\d+) FETCH \(UID (.*)\)");

                            match = regex.Match(element);
                            if (match.Success)
                            {
                                // extract UID
                                String strUniqueID = match.Groups[2].Value;
                                int nIndex = -1;
                                if (String.IsNullOrEmpty(strUniqueID) == false &&
                                     Int32.TryParse(match.Groups[1].Value, out nIndex))
                                {
                                    MailInfo mailInfo = new MailInfo
                                    {
                                        UID = strUniqueID,
                                        Index = nIndex
                                    };
                                    result.Add(mailInfo);
                                    continue;
                                }
                            }

                            if (result.Count < listMailIndexes.Count)
                            {
                                Logger.LogError(this, "ReadMails", null, "Could not determine Index or UID from Server response: " + element);
                            }
                        }
                    }
                }
                else
                {
                    Logger.LogError(this, "ReadMails", null, "Could not fetch UIDs from Server. Result={0}: ", match.Groups["result"]);
                }
            }

            return result;
        }

        /// <summary>
        /// Marks a message deleted by its sequence number. A NO reply or an unrecognised reply is
        /// only logged, so ReadMails still records the message and still schedules EXPUNGE.
        /// </summary>
        private void ImapFlagMailForDelete(MailInfo mailInfo)
        {
            Logger.LogDebug(this, "FlagMailForDelete", "IMAP", "Execute STORE to set deleted state for mail with index={0}.", mailInfo.Index);

            string requestText = string.Format("{0} STORE {1} +FLAGS (\\Deleted)", TagNext, mailInfo.Index);

            Regex regex = new Regex(
               String.Format("(?<result>{0}.+) (?<descr>.*)\\r\\n", TagCurrent),
               RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.RightToLeft);

            Match match;
            lock (m_objSocketLock)
            {
                match = m_socketClient.SendReceive(requestText, regex);
            }
            if (match != null && match.Success)
            {
                if (match.Groups["result"].Value.EndsWith("OK") == false)
                {
                    Logger.LogError(this, "FlagMailForDelete", "IMAP", "STORE command failed: " + match.Groups["descr"]);
                    return;
                }
            }
            else
            {
                Logger.LogError(this, "FlagMailForDelete", "IMAP", "STORE command failed. Could not understand response.");
                return;
            }

            Logger.LogDebug(this, "FlagMailForDelete", "IMAP", "STORE command to set deleted state executed.");
        }

        /// <summary>
        /// Fetches one complete message and parses it as MIME. The first pattern recognises the
        /// FETCH line up to the literal size marker; the end pattern finds the closing parenthesis,
        /// an optional further untagged FETCH line and the tagged OK. The raw message comes back in
        /// mailBin. Throws when no message is found, when the UID differs and was already stored,
        /// or when parsing fails.
        /// </summary>
        private MailMessage ImapReadMail(MailInfo mailInfo, out Attachment attachmentHtmlBody)
        {
            attachmentHtmlBody = null;

            Logger.LogInfo(this, "ReadMail", null, "Getting Mail {0}...", mailInfo.Index);

            string requestText = string.Format("{0} FETCH {1} (UID BODY[])", TagNext, mailInfo.Index);

            // analyze response at line with index but do not succeed before end
            // - stop on second try, do not analyze the completly email again
            Regex regex = new Regex(
                @"\* \d+ FETCH \([^\r\n]*UID (?<uid>\d+).* BODY\[\] \{\d+\}\r\n",
                RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Singleline);

            Regex regexEnd = new Regex(
                @"\r\n\)\r\n(\* \d+ FETCH.*\r\n)?REQ\d+ OK",
                RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Singleline | RegexOptions.RightToLeft);

            byte[] mailBin = null;
            Match match;

            lock (m_objSocketLock)
            {
                match = m_socketClient.SendReceive(requestText, regex, regexEnd, out mailBin);
            }
            if (match != null && match.Success &&
                mailBin != null)
            {
                MailClient.UpdateServerResponse();

                // The sequence number may now point at a different message. The message's own UID
                // is then adopted, and if that UID was already received the attempt fails rather
                // than processing a duplicate.
                if (match.Groups["uid"].Value != mailInfo.UID)
                {
                    // redetermined uid for mail
                    mailInfo.UID = match.Groups["uid"].Value;
                    if (ClientMailBox.MailBoxMailExists(mailInfo.UID))
                    {
                        throw new ApplicationException("Index on server has changed. Message with UID already received.");
                    }
                }

                MimeMessage mailMsg = new MimeMessage();
                try
                {
                    mailMsg.Parse(mailBin, 0, mailBin.Length);

                    // A missing or unparseable Date header falls back to the local time of
                    // receipt, which is later stored with the UID.
                    if (mailInfo.SetDate(mailMsg.GetFirstHeaderValueAndAttributes(@"Date")) == false)
                    {
                        mailInfo.Date = DateTime.Now;
                    }
                    Logger.LogDebug(this, "ReadMail", null, "Mail with index={0} read.", mailInfo.Index);

                    // With HTML content enabled, the first text/html part is returned separately
                    // as "Body.html" with an empty content ID; otherwise attachmentHtmlBody stays
                    // null.
                    if (this.MailClient.InternetMailReceivingUseHTMLContent)
                    {
                        MimeMessage bodyHtml = mailMsg.FindFirstPartByMediaType(@"text", @"html", false);
                        if (bodyHtml != null)
                        {
                            attachmentHtmlBody = bodyHtml.GetAsAttachment();
                            attachmentHtmlBody.ContentId = String.Empty;
                            attachmentHtmlBody.Name = @"Body.html";
                        }
                    }

                    return mailMsg.GetAsMail(false);
                }
                catch (Exception e)
                {
                    Logger.LogError(this, "ImapReadMail", "IMAP", "Error parsing received mail: " + Logger.FormatExceptionLogString(e));
                    // Logs the raw message as ASCII between markers before rethrowing, so
                    // ReadMails counts it as a failed attempt.
                    Logger.LogError(this, "ImapReadMail", "IMAP", "BEGIN:" + Encoding.ASCII.GetString(mailBin) + ":END");
                    throw;
                }
            }
            else
            {
                throw new ApplicationException("Could not find Email message in response from server.");
            }
        }

        /// <summary>
        /// Removes all messages flagged deleted in the selected folder; as with the STORE, a
        /// failure is only logged.
        /// </summary>
        private void ImapExpunge()
        {
            Logger.LogDebug(this, "DeleteMail", "IMAP", "Execute EXPUNGE to delete mails.");

            string requestText = string.Format("{0} EXPUNGE", TagNext);

            Regex regex = new Regex(
               String.Format("(?<result>{0}.+) (?<descr>.*)\\r\\n", TagCurrent),
               RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.RightToLeft);

            Match match;
            lock (m_objSocketLock)
            {
                match = m_socketClient.SendReceive(requestText, regex);
            }
            if (match != null && match.Success)
            {
                if (match.Groups["result"].Value.EndsWith("OK") == false)
                {
                    Logger.LogError(this, "Expunge", "IMAP", "EXPUNGE command failed: " + match.Groups["descr"]);
                    return;
                }
            }
            else
            {
                Logger.LogError(this, "Expunge", "IMAP", "EXPUNGE command failed. Could not understand response.");
                return;
            }

            Logger.LogDebug(this, "Expunge", "IMAP", "EXPUNGE command executed.");
        }

        #endregion IMAP Commands

        #region IMAP Programm State
        /// <summary>
        /// Runs in the background as long as the session is established. Each pass reads new mail,
        /// then enters IDLE and waits for a server push, a stop request or the polling interval of
        /// IMAPInterval minutes. A push ends IDLE through ImapIdleDone and starts the next pass. A
        /// timeout sends DONE itself and starts the next pass once the server answers, while a stop
        /// sends DONE and leaves. Without IDLE support, the loop waits the interval and reconnects.
        /// An exception escaping a pass sets a status, uninitialises the client and ends the loop.
        /// </summary>
        private void WorkerLoop(object objConnectionState)
        {
            TimeSpan pollingInterval = new TimeSpan(0, MailClient.IMAPInterval, 0);
            m_eventWorkerLoopStopped.Reset();

            while (ConnectionSessionEstablished)
            {
                try
                {
                    // While the context cannot handle inbound events, nothing is read; the loop
                    // checks again every 10 seconds without touching the connection.
                    if (ClientContext.CanHandleInboundEvents == false)
                    {
                        // suspended by administrator, skip email parsing and wait until it is resumed
                        Logger.LogDebug("Module suspended and channel clustering disabled -> Reading of new e-mails skipped.");
                        
                        Thread.Sleep(10 * 1000);
                        continue;
                    }

                    Logger.LogDebug(this, "WorkerLoop", ClientContext.Name, "ReadMails()...");

                    // The session flag is checked again before each network step because
                    // Socket_DataReceived or Disconnect can clear it from another thread at any
                    // time.
                    if (ConnectionSessionEstablished == false)
                    {
                        break;
                    }
                    // ReadMails catches its own errors and only sets a status, so a failed read
                    // still continues into IDLE.
                    ReadMails();

                    Logger.LogDebug(this, "WorkerLoop", ClientContext.Name, "ImapIdle()...");

                    // Cleared before IDLE is sent, so a push from earlier cannot end the new wait
                    // at once.
                    m_eventIdleDone.Reset();

                    if (ConnectionSessionEstablished == false)
                    {
                        break;
                    }
                    if (ImapIdle())
                    {
                        if (ConnectionSessionEstablished == false)
                        {
                            break;
                        }

                        // start receiving async waiting for response
                        Logger.LogDebug(this, "WorkerLoop", ClientContext.Name, "Start receiving(3).");
                        // Arms one asynchronous receive. Its data arrives in Socket_DataReceived,
                        // which sets m_eventIdleDone on a push and re-arms the receive otherwise.
                        lock (m_objSocketLock)
                        {
                            m_eventResponseReceived.Reset();
                            m_socketClient.BeginReceive();
                        }

                        // wait for reponse to IDLE command (IdleDone-Event)
                        // or user specific timeout (stop the worker loop or
                        // establish new connection by performing following commands
                        WaitHandle[] waitHandles = new WaitHandle[] { m_eventIdleDone, m_eventWorkerLoopStop };
                        // Index 0 is a server push and index 1 a stop request; with an
                        // IMAPInterval of 5, the wait lasts at most five minutes.
                        int waitResult = WaitHandle.WaitAny(waitHandles, pollingInterval);
                        if (waitResult == 1) // worker loop close event
                        {
                            // "respond" to exchange IDLE Command with DONE, otherwise connection can not be closed.
                            if (ConnectionSessionEstablished == true)
                            {
                                lock (m_objSocketLock)
                                {
                                    m_socketClient.Send("DONE");
                                }
                            }
                            break;
                        }
                        else if (waitResult == WaitHandle.WaitTimeout)
                        {
                            if (ConnectionSessionEstablished == false)
                            {
                                break;
                            }
                            Logger.LogDebug(this, "WorkerLoop", ClientContext.Name, "Timeout");
                            // "respond" to exchange IDLE Command with DONE, otherwise next command sent will be lost
                            lock (m_objSocketLock)
                            {
                               m_socketClient.Send("DONE");
                            }

                            // The tagged reply to DONE arrives through the pending receive and
                            // sets m_eventResponseReceived in Socket_DataReceived. Thirty seconds
                            // without it counts as a dead connection, while continue leads
                            // straight into the next ReadMails pass.
                            if (m_eventResponseReceived.WaitOne(30000))
                            {
                                // Check if new mail is indicated by server response
                                 continue;
                            }
                            else
                            {
                                Logger.LogError(this, "WorkerLoop", ClientContext.Name, "Server did not respond to DONE command(2).");
                                MailClient.SetStatus(ServiceStatuses.ResponseTimeoutError, EmailClient.GetDefaultStatusDescription(ServiceStatuses.ResponseTimeoutError));
                                UninitializeClient();
                                break;
                            }
                        }

                        // ImapIdle successfully done.(IdleDone-Event)
                        Logger.LogDebug(this, "WorkerLoop", ClientContext.Name, "ImapIdleDone()...");
                        // Reached after a push: ImapIdleDone sends DONE and waits for the IDLE
                        // completion, and the next pass then searches for the new mail.
                        if (ConnectionSessionEstablished == false)
                        {
                            break;
                        }
                        ImapIdleDone();
                    }
                    else
                    {
                        Logger.LogInfo(this, "WorkerLoop", ClientContext.Name, "IDLE Command not supported by server but E-mail receiving was successfully. Reading next emails in {0} minutes.", MailClient.IMAPInterval);

                        // IMAPInterval is in minutes, and the stop event ends this wait early.
                        // Reconnect then opens a fresh session for the next pass, so a server
                        // without IDLE gets a new login every interval.
                        if (m_eventWorkerLoopStop.WaitOne(MailClient.IMAPInterval * 60 * 1000))
                        {
                            // WorkerLoop should stop.
                            break;
                        }

                        if (ConnectionSessionEstablished == false)
                        {
                            break;
                        }
                        
                        Reconnect();
                    }
                }
                catch (ModuleStatusException module_ex)
                {
                    // The status depends on the exception type: ModuleStatusException keeps its
                    // own status and message, IOException becomes ConnectionError, and anything
                    // else becomes UnknownError with its message.
                    Logger.LogDebug(this, "WorkerLoop", ClientContext.Name, "ModuleStatusException");
                    MailClient.HandleException(module_ex, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage);
                    MailClient.SetStatus(module_ex.Status, module_ex.Message);
                    UninitializeClient();
                    break;
                }
                catch (IOException io_ex)
                {
                    Logger.LogDebug(this, "WorkerLoop", ClientContext.Name, "IOException");
                    MailClient.HandleException(io_ex, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage);
                    MailClient.SetStatus(ServiceStatuses.ConnectionError);
                    UninitializeClient();
                    break;
                }
                catch (Exception ex)
                {
                    Logger.LogDebug(this, "WorkerLoop", ClientContext.Name, "Exception");
                    MailClient.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage);
                    MailClient.SetStatus(ServiceStatuses.UnknownError, ex.Message);
                    UninitializeClient();
                    break;
                }
            }

            Logger.LogDebug(this, "WorkerLoop", ClientContext.Name, "Exiting...");
            // Tells StopWorkerLoop that the loop has ended.
            m_eventWorkerLoopStopped.Set();
        }

        /// <summary>
        /// Searches for messages since one day before LastReceived, or since today on a first run,
        /// retrying the search up to three times in a row, then processes the results. The status
        /// is ReadingEmails for the duration and returns to OK only if nothing changed it. Errors
        /// are not rethrown; they set the ModuleStatusException's status or ErrorReadingEmails.
        /// </summary>
        private void ReadMails()
        {
            MailClient.SetStatus(ServiceStatuses.ReadingEmails);

            try
            {
                // SINCE compares dates only, so going back one day makes sure messages from the
                // whole last day are found again; UIDs already stored filter out the repeats.
                DateTime dtLastReceived = DateTime.Now.Date;
                if (ClientMailBox.LastReceived.HasValue == true)
                {
                    // "LastReceived" can not be exactly determined by "now" on search. Take one day before.
                    dtLastReceived = ClientMailBox.LastReceived.Value.Subtract(TimeSpan.FromDays(1));
                }

                List<int> mailIndexes = null;
                for (int i = 1; i <= MAIL_MAX_RECEIVE_ATTEMPTS; ++i)
                {
                    try
                    {
                        // "dd-MMM-yyy" with en-US gives a two-digit day, a three-letter English
                        // month and the year, the form SINCE expects. "yyy" prints at least three
                        // digits, so four-digit years appear unchanged.
                        mailIndexes = ImapSearch(String.Format("SINCE {0}", dtLastReceived.ToString("dd-MMM-yyy", new CultureInfo("en-US"))));
                        break;
                    }
                    catch (Exception ex)
                    {
                        if (i >= MAIL_MAX_RECEIVE_ATTEMPTS)
                        {
                            MailClient.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage);
                            Logger.LogError(this, "ReadMails", "IMAP", "Error at searching for new mails. " + Logger.FormatExceptionLogString(ex));
                            // After the third failure, the error propagates to the catch below and
                            // sets ErrorReadingEmails.
                            throw ex;
                        }
                        Logger.LogWarn(this, "ReadMails", "IMAP", "Error at searching for new mails (Attempt {0}/{1}). Possible I/O Error. Trying again on next turn...", i, MAIL_MAX_RECEIVE_ATTEMPTS);
                    }
                }

                ReadMails(mailIndexes);

                // A status set while processing, such as ConnectionError or ErrorReadingEmails, is
                // left in place.
                if (MailClient.Status == ServiceStatuses.ReadingEmails)
                {
                    MailClient.SetStatus(ServiceStatuses.OK);
                }
            }
            catch (ModuleStatusException me)
            {
                MailClient.SetStatus(me.Status);
                MailClient.HandleException(me, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage);
            }
            catch (Exception e)
            {
                MailClient.SetStatus(ServiceStatuses.ErrorReadingEmails);
                MailClient.HandleException(e, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage);
            }
        }

        /// <summary>
        /// Processes the sequence numbers found by the search. On a first run, when no LastReceived
        /// is stored, messages are neither read nor processed: their UIDs are only recorded, so
        /// existing mail is skipped later, and LastReceived is set to today. On later runs each
        /// unknown UID is read, handed to MailClient and recorded, and deleted messages are
        /// expunged once at the end.
        /// </summary>
        private void ReadMails(List<int> listMailIndexes)
        {
            bool bSearchForNewerMessages = this.ClientMailBox.LastReceived.HasValue;
            bool bMustExpunge = false;

            if (listMailIndexes.Count > 0)
            {
                foreach (MailInfo mailInfo in ImapReadMailUIds(listMailIndexes))
                {
                    // UIDs already recorded are skipped, which is how the one-day overlap in the
                    // search avoids duplicates.
                    if (this.ClientMailBox.MailBoxMailExists(mailInfo.UID) == false)
                    {
                        // A CommunicationException leaves the UID unrecorded, so the message is
                        // tried again in the next pass. Other errors retry at once, and after the
                        // third failure the UID is recorded so the message is dropped.
                        for (int i = 1; i <= MAIL_MAX_RECEIVE_ATTEMPTS; ++i)
                        {
                            try
                            {
                                if (bSearchForNewerMessages)
                                {
                                    Attachment attachmentHtmlBody;
                                    MailMessage mailMessage = ImapReadMail(mailInfo, out attachmentHtmlBody);

                                    MailClient.ProcessIncomingEmail(
                                        mailMessage,
                                        mailInfo,
                                        MailClient.InternetMailReceivingIncludeAttachments,
                                        attachmentHtmlBody);
                                }

                                // Flag and database update belong together: the mail is flagged
                                // deleted and its UID and date are stored, so it is skipped should
                                // the deletion not take effect; otherwise the UID is stored to skip it
                                // next time.
                                if (bSearchForNewerMessages && MailClient.InternetMailReceivingDeleteFromServer)
                                {
                                    ImapFlagMailForDelete(mailInfo);
                                    bMustExpunge = true;
                                    
                                    // store UID and date
                                    ClientMailBox.MailBoxInsertNewMail(mailInfo.Date, mailInfo.UID, 0);
                                    ClientMailBox.UpdateMailBox(mailInfo.Date);
                                }
                                else
                                {
                                    // mail not deleted, store UID to skip next time
                                    ClientMailBox.MailBoxInsertNewMail(mailInfo.Date, mailInfo.UID, 0);
                                }
                                break;
                            }
                            catch (CommunicationException ex)
                            {
                                // mail not marked as processed. Try again on next turn.
                                Logger.LogError(this, "ReadMails", "IMAP", "Mail with UID={0} could not be forwarded to Enterprise Alert. Trying again on next turn...", mailInfo.UID);
                                MailClient.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage);
                                MailClient.SetStatus(ServiceStatuses.ConnectionError);
                                break;
                            }
                            catch (Exception ex)
                            {
                                if (i >= MAIL_MAX_RECEIVE_ATTEMPTS)
                                {
                                    MailClient.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage);
                                    Logger.LogError(this, "ReadMails", "IMAP", "Mail with UID={0} cannot be received or processed. Marking message as received to discard...", mailInfo.UID);
                                    MailClient.SetStatus(ServiceStatuses.ErrorReadingEmails);
                                    try
                                    {
                                        // Errors while recording the discarded UID are swallowed;
                                        // the UID then stays unrecorded, and the message is
                                        // attempted again in a later pass.
                                        ClientMailBox.MailBoxInsertNewMail(mailInfo.Date, mailInfo.UID, 0);
                                    }
                                    catch {}
                                    break;
                                }
                                MailClient.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage);
                                Logger.LogWarn(this, "ReadMails", "IMAP", "Mail with UID={0} could not be received or processed (Attempt {1}/{2}). Possible I/O Error. Trying again on next turn...", mailInfo.UID, i, MAIL_MAX_RECEIVE_ATTEMPTS);
                            }
                        }
                    }
                }
            }

            // remember "LastReceived" 
            if (ClientMailBox.LastReceived.HasValue == false)
            {
                // Runs on the first pass, after its UIDs were recorded, and also when the search
                // found nothing, so later passes read new mail.
                ClientMailBox.UpdateMailBox(DateTime.Now.Date);
            }
            // delete messages physically
            if (bMustExpunge)
            {
                // One EXPUNGE after the loop, so the sequence numbers of messages still being read
                // in this pass are not shifted by removals.
                ImapExpunge();
            }
        }
        #endregion IMAP Programm State

        #region Utilty

        /// <summary>
        /// Handles each asynchronous receive started by WorkerLoop or by itself. A valid line sets
        /// m_eventResponseReceived; an untagged line or "OK IDLE" also sets m_eventIdleDone, and
        /// anything else re-arms the receive while the session is valid. Invalid data re-arms after
        /// 200 ms twice, and the third in a row sets UnknownError and uninitialises the client.
        /// Exceptions go to MailClient.HandleException and are not rethrown.
        /// </summary>
        private void Socket_DataReceived(object sender, SocketClient.MessageResponseEventArgs e)
        {
            try
            {
                MailClient.UpdateServerResponse();

                if (e == null || String.IsNullOrEmpty(e.Text) == true)
                {
                    Logger.LogInfo("Empty data received.");
                }

                if (ValidateResponse(e.Text) == false)
                {
                    // Invalid data that arrives after the session ended is ignored, and no receive
                    // is re-armed.
                    if (ConnectionStateValid == false)
                    {
                        return;
                    }

                    m_nInvalidDataReceived++;
                    Logger.LogWarn(this, "Socket_DataReceived", null, "Invalid async Response received for {0} times: {1}", m_nInvalidDataReceived, e.Text ?? string.Empty);
                    // Let's see if I can correct myself - the server can still be speaking to me
                    if (m_nInvalidDataReceived > 2)
                    {
                        m_nInvalidDataReceived = 0;
                        Logger.LogWarn(this, "Socket_DataReceived", null, "Trying to reconnect...");
                        // give up to stay connected
                        MailClient.SetStatus(ServiceStatuses.UnknownError, EmailClient.GetDefaultStatusDescription(ServiceStatuses.UnknownError));
                        UninitializeClient();
                    }
                    else
                    {
                        Thread.Sleep(200);
                        // wait for next response
                        // start receiving async waiting for response
                        Logger.LogDebug("Start receiving(1).");
                        lock (m_objSocketLock)
                        {
                            m_eventResponseReceived.Reset();
                            m_socketClient.BeginReceive();
                        }
                    }
                    return;
                }

                Logger.LogDebug("Valid response received.");
                m_eventResponseReceived.Set();
                this.m_nInvalidDataReceived = 0;

                // During IDLE, an untagged line such as "* 7 EXISTS" signals a change in the
                // folder and wakes WorkerLoop.
                if (e.Text.StartsWith("*") == true ||
                     e.Text.IndexOf("OK IDLE", StringComparison.CurrentCultureIgnoreCase) >= 0)
                {
                    // response to IDLE command received, processing mail...
                    Logger.LogDebug("* or OK IDLE");
                    m_eventIdleDone.Set();
                }
                else
                {
                    // continue listening to find out if connection is broken
                    if (ConnectionStateValid)
                    {
                        Logger.LogDebug("Start receiving(2).");
                        lock (m_objSocketLock)
                        {
                            m_eventResponseReceived.Reset();
                            m_socketClient.BeginReceive();
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MailClient.HandleException(exc, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage);
            }
        }

        /// <summary>
        /// Accepts continuation lines starting with "+", untagged lines starting with "*" and
        /// tagged lines with this client's prefix; anything else counts as invalid.
        /// </summary>
        private bool ValidateResponse(string response)
        {
            return response.StartsWith(@"+") || response.StartsWith(@"*") || response.StartsWith(REQUEST_INDICATOR);
        }

        /// <summary>
        /// Makes the same checks as ConnectionStateValid except for the session flag.
        /// </summary>
        private bool CheckClientConnection()
        {
            lock (this.m_objSocketLock)
            {
                if (m_socketClient == null)
                {
                    return false;
                }

                if (!m_socketClient.IsStreamOpened)
                {
                    return false;
                }
            }
            return true;
        }

      
        private class ConnectionState
        {
            public bool IsConnectionInvalid
            {
                get;
                set;
            }

            public bool SessionEstablished
            {
                get;
                set;
            }
        }

        #endregion Utility
    }
}
