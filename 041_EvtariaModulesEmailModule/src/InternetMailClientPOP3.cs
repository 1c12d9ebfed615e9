using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Net.Mail;
using System.Threading;

using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Mail;
using Evtaria.Common.Timer;
using Evtaria.Messaging.Mime;
using Evtaria.Xml;
using Evtaria.Modules.EmailModule.Clients;
using Evtaria.Modules.EA;
using Evtaria.Modules.Communication;
using Evtaria.Modules;

namespace Evtaria.Modules.EmailModule
{
    /// <summary>
    /// This class implements receiving of emails using POP3 protocol (see also RFCs 1734, 1939 and 2595).
    /// </summary>
    public class InternetMailClientPOP3 : InternetMailClient
    {
        /// <summary>
        /// Starts true so the first SSL connect tries STLS on the plain port. It is cleared once
        /// the fallback to implicit SSL succeeds, so later runs connect straight in SSL mode. Any
        /// connect or login failure sets it back to true.
        /// </summary>
        private bool m_bTestStartTLS = true;
        private const int DEFAULT_PORT = 110;
        private const int DEFAULT_PORT_SSL = 995;

        private const int MAIL_MAX_RECEIVE_ATTEMPTS = 3;

        private CallbackTimer m_timerReadEmails;

        /// <summary>
        /// Initializes a new instance of the <see cref="InternetMailClientPOP3"/> class.
        /// </summary>
        /// <param name="mailClient">The internet mail client.</param>
        /// <status>reviewed</status>
        public InternetMailClientPOP3(EmailClientInternetMail mailClient)
            : base(mailClient)
        {
            // The timer is only created here. InitializeClient sets its interval and starts it.
            m_timerReadEmails = new CallbackTimer(new TimerCallback(ReadMails), this);
        }

        /// <summary>
        /// Returns the default port depending on the settings defined by the user. returns 110 if  
        /// SSL is not activated. returns 995 if SSL is activated.
        /// </summary>
        /// <status>reviewed</status>
        public int DefaultPort
        {
            get
            {
                // This only reports the implicit SSL default. ConnectAndLogin tries STLS on 110
                // first when no port is configured.
                if (MailClient.InternetMailReceivingUseSSL)
                    return DEFAULT_PORT_SSL;
                return DEFAULT_PORT;
            }
        }

        private SocketClient Client { get; set; }

        #region Initialize/Uninitialize

        /// <summary>
        /// Opens the mailbox, creates a client and connects to the server.
        /// </summary>
        /// <status>not reviewed</status>
        public override void InitializeClient()
        {
            // The mailbox open and the UID tracking below both go through this database
            // connection.
            BaseDataManager.SetDatabaseConnection(MailClient.ClientContext.DBConnectionString, true);

            // open MailBox
            try
            {
                Logger.LogDebugFormat("Opening mailbox: Account: {0}; Folder: {1};",
                    MailClient.InternetMailUserName, "INBOX");

                MailClient.ClientMailBox.OpenMailbox(MailClient.InternetMailUserName, MailProtocols.POP3, "INBOX");
            }
            catch (Exception ex)
            {
                // A failure to open the mailbox record is reported as a database error, not as a
                // mail server error.
                throw new ModuleStatusException(ServiceStatuses.ErrorDBAccess, ex);
            }

            // create client
            Client = new SocketClient()
            {
                Logger=Logger,
            };

            // A timeout of zero or less leaves the client's own receive timeout unchanged.
            if (MailClient.ServerResponseTimeout > 0)
                Client.ReceiveTimeout = TimeSpan.FromMilliseconds(MailClient.ServerResponseTimeout);

            // connect to receiving POP3 server
            TestClientConnection(true);

            // Start reading emails
            m_timerReadEmails.Change(TimeSpan.FromMinutes(MailClient.POP3Interval), TimeSpan.FromMinutes(MailClient.POP3Interval));
            // The first read happens one POP3Interval after start, not immediately.
            m_timerReadEmails.Start();
        }

        /// <summary>
        /// Closes the connection to the server and disposes the client.
        /// </summary>
        /// <status>not reviewed</status>
        public override void UninitializeClient()
        {
            // The timer is stopped first, so that a tick cannot start ReadMails on a client that
            // is about to be disposed.
            m_timerReadEmails.Stop();

            Disconnect(true);
            Client.Dispose();
            Client = null;
        }

        /// <summary>
        /// Connects the client to the server and logs in.
        /// </summary>
        /// <status>not reviewed</status>
        private void ConnectAndLogin(bool bIsInit)
        {
            try
            {
                // note: we need to do this each time, because the adapter might have different settings for every operation!
                var serverAddress = TcpServerAddress.GetHostFromAddress(MailClient.InternetMailReceivingServer);
                // The port is null when the server address has no port part. That decides whether
                // fallback to the SSL default port is allowed.
                int? configuredPort = TcpServerAddress.GetPortFromAddress(MailClient.InternetMailReceivingServer);
                int port = configuredPort ?? DEFAULT_PORT;

                var loginDone = false;
                // With SSL enabled, the order is: plain connect, then STLS, then login. If that
                // fails, implicit SSL follows, on the configured port or else 995. For example,
                // "host" with no port tries 110 with STLS and then 995 with SSL; "host:2000" tries
                // 2000 both times.
                if (MailClient.InternetMailReceivingUseSSL)
                {
                    var isSecureConnected = false;
                    if (m_bTestStartTLS)
                    {
                        try
                        {
                            MailClient.SetInitializationStatus("ConnectAndLogin", bIsInit, AsynchOperationStatus.Running,
                                $"Connecting to host:{serverAddress}:{port} in Start-TLS mode...", null);
                            Client.Connect(serverAddress, port, false);
                            // This is set as soon as the plain TCP connect succeeds, before STLS
                            // is sent. A failure after this point therefore means a socket is
                            // open, and it must be closed before the SSL retry reuses the same
                            // client.
                            isSecureConnected = true;


                            MailClient.SetInitializationStatus("ConnectAndLogin", bIsInit, AsynchOperationStatus.Running,
                                $"Connected. Sending Start-TLS command...", null);
                            Pop3StartTLS();

                            MailClient.SetInitializationStatus("ConnectAndLogin", bIsInit, AsynchOperationStatus.Running,
                                $"Connected in Start-TLS mode. Authenticate...", null);
                            Pop3Authenticate();
                            loginDone = true;
                        }
                        catch (Exception ex)
                        {
                            // A failure during STLS or login on an open socket always falls
                            // through to the implicit SSL attempt, even with a configured port.
                            // Only a failed plain connect with a configured port ends the attempt
                            // here.
                            if (isSecureConnected)
                            {
                                Disconnect(false);
                                isSecureConnected = false;
                            }
                            else
                            {
                                //If a port was defined by the user there is no fall-back to default to  
                                //legacy SSL. So the exception gets thrown.
                                if (configuredPort != null)
                                    throw ex;
                            }
                        }
                    }
                    // This branch also runs when STLS was skipped because an earlier run already
                    // fell back to SSL.
                    if (!isSecureConnected)
                    {
                        port = configuredPort ?? DEFAULT_PORT_SSL;

                        MailClient.SetInitializationStatus("ConnectAndLogin", bIsInit, AsynchOperationStatus.Running,
                            $"Connecting to host:{serverAddress}:{port} in SSL mode...", null);
                        Client.Connect(serverAddress, port, true);
                        Logger.LogInfo(this, "Connect", "", "Connected in SSL mode.");
                        m_bTestStartTLS = false;
                    }
                }
                else
                {
                    MailClient.SetInitializationStatus("ConnectAndLogin", bIsInit, AsynchOperationStatus.Running,
                        $"Connecting to host:{serverAddress}:{port} ...", null);
                    Client.Connect(serverAddress, port, false);
                    Logger.LogInfo(this, "Connect", "", "Client connected in unsecure mode.");
                }

                // Login is still needed after the implicit SSL path and the unsecured path. The
                // STLS path has already logged in.
                if (!loginDone)
                {
                    MailClient.SetInitializationStatus("ConnectAndLogin", bIsInit, AsynchOperationStatus.Running,
                        $"Authenticate...", null);
                    Pop3Authenticate();
                }
            }
            catch (System.Net.Sockets.SocketException socketEx)
            {
                // Resetting the flag makes the next timer run try STLS again, because a failure
                // may mean the server or its settings have changed.
                m_bTestStartTLS = true;
                var status = ServiceStatuses.ConnectionError;
                // An unknown host or a connect timeout is reported as a bad server address rather
                // than a general connection error, so the status points the user at the configured
                // server.
                if (socketEx.SocketErrorCode == System.Net.Sockets.SocketError.HostNotFound || socketEx.SocketErrorCode == System.Net.Sockets.SocketError.TimedOut)
                    status = ServiceStatuses.InvalidServerUri;
                throw new ModuleStatusException(status, socketEx);
            }
            catch (ModuleStatusException e1)
            {
                m_bTestStartTLS = true;
                throw e1;
            }
            catch (Exception ex2)
            {
                m_bTestStartTLS = true;
                throw new ModuleStatusException(ServiceStatuses.ConnectionError, ex2);
            }
        }

        /// <summary>
        /// Logs the user off and closes the connection to the server.
        /// </summary>
        /// <status>reviewed</status>
        private void Disconnect(bool bIsUninit)
        {
            // This takes the same lock as ReadMails and TestClientConnection, so QUIT cannot
            // interleave with a running mail download on the shared client.
            lock (Client)
            {
                try
                {
                    MailClient.SetUninitializationStatus("Disconnect", bIsUninit, AsynchOperationStatus.Running, "Quitting...", null);
                    // Both steps swallow errors so that uninitialization always gets to the socket
                    // close and the Dispose, even if the server is gone.
                    Pop3Quit();
                }
                catch { } //don't care!

                try
                {
                    MailClient.SetUninitializationStatus("Disconnect", bIsUninit, AsynchOperationStatus.Running, "Disconnect...", null);
                    Client.Disconnect();
                }
                catch { } //don't care!
            }
        }

        #endregion

        #region Pop3 Protocol Implementation

        private void Pop3StartTLS()
        {
            // wait for the initial greeting
            Client.Receive();

            // RightToLeft makes the match take the last status line in the received text. This is
            // the STLS reply, not a greeting line that may still be in the same buffer.
            var statusRegEx = new Regex("(?<result>[\\+|\\-].+) (?<descr>.*)\\r\\n", RegexOptions.IgnoreCase | RegexOptions.RightToLeft);

            string startTlsCmd = "STLS";//+OK Begin TLS negotiation now
            var match = Client.SendReceive(startTlsCmd, statusRegEx);
            if (match != null && match.Success)
            {
                // Any reply other than "+OK", including an -ERR, fails the STLS path, and the
                // caller then falls back to implicit SSL.
                if (match.Groups["result"].Value != "+OK")
                    throw new ApplicationException("Start TLS failed: " + match.Groups["result"] + " " + match.Groups["descr"]);

                // respond to STARTTLS by enabling encrypted communication. 
                Client.StartTLS();
            }
            else
                throw new ApplicationException("Start TLS failed");

        }

        /// <summary>
        /// Authenticates the user. Sends the user and the password to the server.
        /// </summary>
        /// <status>reviewed</status>
        public void Pop3Authenticate()
        {
            var cmdUser = $"USER {MailClient.InternetMailUserName}";
            var response = Client.SendReceive(cmdUser);
            Logger.LogDebug(this, "ExecuteLogin", null, "Login user: {0}", MailClient.InternetMailUserName);
            // USER user
            if (response.Contains("+OK"))
            {
                var cmdPass = $"PASS {MailClient.InternetMailPassword}";
                response = Client.SendReceive(cmdPass, true);
                Logger.LogDebug(this, "ExecuteLogin", null, "Login result: {0}", response);
                if (response.Contains("+OK"))
                    return;
            }
            throw new ModuleStatusException(ServiceStatuses.AuthenticationError);
        }

        /// <summary>
        /// Requests the list with the UIDs of the the messages (excludes messages marked as deleted) contained in the user's mailbox.
        /// </summary>
        /// <returns> Returns a generic collection of MailInfo objects with the indexes and UIDs <br/>
        /// of the available messages (empty if no message is available).
        /// </returns>
        /// <status>reviewed</status>
        private List<MailInfo> Pop3ReadMailUIds()
        {
            List<MailInfo> uids = new List<MailInfo>();
            Logger.LogDebug(this, "ReadMailUIds", null, "Get all available emails...");
            // CLIENT                       SERVER
            // UIDL
            //                              +OK
            //                              1 msgUid1
            //                              2 msgUid2
            //                              .
            var statusRegEx = new Regex(".*(?<result>[\\+|\\-].+)\\r\\n(?<uids>.*)\\.\\r\\n",
                RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.RightToLeft);
            // An -ERR reply or a failed match returns an empty list. The caller then records no
            // UIDs and skips the cleanup, so the stored UIDs are not wiped out.
            var match = Client.SendReceive("UIDL", statusRegEx);
            if (match != null && match.Success)
            {
                MailClient.UpdateServerResponse();
                if (match.Groups["result"].Value.Trim().StartsWith("+OK", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Each line is "<index> <uid>". The index is only valid for this session and
                    // is what RETR and DELE use. The UID is the stable key for the database.
                    string[] uidsList = match.Groups["uids"].Value.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var uidLine in uidsList)
                    {
                        statusRegEx = new Regex("(\\d+) (.+)");
                        match = statusRegEx.Match(uidLine);
                        if (match.Success)
                        {
                            string uid = match.Groups[2].Value;
                            int mailIndex = -1;
                            if (!String.IsNullOrEmpty(uid) && Int32.TryParse(match.Groups[1].Value, out mailIndex))
                            {
                                var mailInfo = new MailInfo()
                                {
                                    UID = uid,
                                    Index = mailIndex
                                };
                                uids.Add(mailInfo);
                                continue;
                            }
                        }
                        // Lines that don't parse are logged and skipped, so one bad line does not
                        // stop the rest of the mailbox.
                        Logger.LogError(this, "ReadMails", null, "Could not determine Index or UID from Server response: " + uidLine);
                        continue;
                    }
                }
                else //no emails or error while requesting uids from server
                {
                    Logger.LogError(this, "ReadMails", null, "Could not fetch UIDs from Server. Result={0}: ", match.Groups["result"]);
                }
            }
            return uids;
        }

        /// <summary>
        /// Retrieves the message denoted by the specified ID.
        /// </summary>
        /// <param name="mailInfo">index of the message on the server.</param>
        /// <returns>Returns an MailMessage containing the message.</returns>
        /// <status>reviewed</status>
        private MailMessage Pop3ReadMail(MailInfo mailInfo, out Attachment attachmentHtmlBody)
        {
            attachmentHtmlBody = null;

            // CLIENT                       SERVER
            // RETR 2
            //                              +OK 230126 octets
            //                              message ... key\r\n
            //                              .\r\n
            string cmd = $"RETR { mailInfo.Index}";
            // The status regex reads the "+OK n octets" line. The end regex waits for the
            // terminating CRLF.CRLF, so a large message is received completely before it is
            // parsed.
            var statusRegEx = new Regex(".*(?<result>[\\+|\\-].+)\\r\\n", RegexOptions.IgnoreCase);
            var endRegEx = new Regex("\\r\\n\\.\\r\\n", RegexOptions.IgnoreCase | RegexOptions.RightToLeft);
            byte[] retr = null;
            var match = Client.SendReceive(cmd, statusRegEx, endRegEx, out retr);
            if (match != null && match.Success && retr != null)
            {
                MailClient.UpdateServerResponse();
                if (match.Groups["result"].Value.Trim().StartsWith("+OK", StringComparison.CurrentCultureIgnoreCase))
                {
                    MimeMessage mime = new MimeMessage();
                    mime.Parse(retr, 0, retr.Length);

                    // If the Date header is missing or can't be parsed, the receive time is used
                    // instead, so the mailbox date tracking always has a value.
                    if (!mailInfo.SetDate(mime.GetFirstHeaderValueAndAttributes("Date")))
                        mailInfo.Date = DateTime.Now;

                    Logger.LogDebug(this, "ReadMail", null, "Mail with index={0} read.", mailInfo.Index);
                    if (MailClient.InternetMailReceivingUseHTMLContent)
                    {
                        MimeMessage partTextHTML = mime.FindFirstPartByMediaType("text", "html", false);

                        if (partTextHTML != null)
                        {
                            // Include the Text HTML content too.
                            attachmentHtmlBody = partTextHTML.GetAsAttachment();
                            // The ContentId is cleared and a fixed name is set, so the HTML body
                            // is handed on as a normal attachment called Body.html rather than an
                            // inline part.
                            attachmentHtmlBody.ContentId = "";
                            attachmentHtmlBody.Name = "Body.html";
                        }
                    }

                    return mime.GetAsMail(false);
                }
                else
                    throw new ApplicationException("Server responses unexpected status: " + match.Groups["result"].Value);
            }

            throw new ApplicationException("Could not find Email message in response from server.");
        }

        /// <summary>
        /// Marks a mail as deleted on the server. Deleted mails are not removed by the delete command but only when the user <br/>
        /// quits the session (after Pop3Quit method was called).
        /// </summary>
        /// <param name="mailInfo">The mail info.</param>
        /// <status>reviewed</status>
        private void Pop3DeleteMail(MailInfo mailInfo)
        {
            // CLIENT                       SERVER
            // DELE 2
            //                              +OK message 2 deleted
            string cmd = $"DELE { mailInfo.Index}";
            // DELE only marks the message. The server removes it at QUIT, which the finally block
            // in ReadMails always sends.
            string response = Client.SendReceive(cmd);
            if (response.Contains("+OK"))
                return;
            throw new ApplicationException("Server responses unexpected status: " + response);
        }

        /// <summary>
        /// Ends  the session on the server. Messages on the server which were flagged for deletion are removed and the connection is closed after receiving the response.
        /// </summary>
        /// <status>reviewed</status>
        private void Pop3Quit()
        {
            // CLIENT                       SERVER
            // QUIT
            //                              +OK POP3 server signing off (maildrop empty)
            string response = Client.SendReceive("QUIT");
            // This is normally called inside try blocks that ignore errors, so a failed QUIT does
            // not hide the real failure.
            if (!response.Contains("+OK"))
                throw new ApplicationException("Server responses unexpected status: " + response);
        }

        #endregion

        #region Downloading Emails

        /// <summary>
        /// This method processes all massages of a mailbox. It queries the server for a list of received messages and  
        /// loops through the list to see what's there. If there are any emails to process, it checks the database  
        /// to see if each one has been processed already.  
        /// Any email that has not been processed gets pulled down and added to the database. Then given the  
        /// delete flag, it gets deleted off the server.
        /// </summary>
        /// <param name="state">thread state</param>
        /// <status>reviewed with some comments</status>
        private void ReadMails(object state)
        {
            try
            {
                if (!ClientContext.CanHandleInboundEvents)
                {
                    Logger.LogDebug("Module suspended and channel clustering disabled -> Reading of new e-mails skipped.");
                    return;
                }

                if (Client == null)
                {
                    Logger.LogDebug("Connection not correctly initialized -> Reading of new e-mails skipped.");
                    return;
                }

                // LastReceived is null only before the first successful run. In that first run,
                // existing mails are only recorded as known and are not downloaded or processed.
                // This keeps a mailbox full of old mail from raising alerts when the service is
                // first set up.
                bool isReceived = ClientMailBox.LastReceived != null;
                var lastProcessedUIDs = new List<string>();

                MailClient.SetStatus(ServiceStatuses.ReadingEmails);
                // Connect, UIDL, RETR and DELE all run under the client lock. This is because the
                // message indexes are only valid within this one session.
                lock (Client)
                {
                    ConnectAndLogin(false);

                    // read all mail-uids
                    var mailUids = Pop3ReadMailUIds();
                    foreach (var mimail in mailUids)
                    {
                        // Every UID on the server is collected, whether or not it is processed
                        // now. The cleanup below keeps only these UIDs in the database.
                        lastProcessedUIDs.Add(mimail.UID);

                        //check if mail already ported
                        if (!ClientMailBox.MailBoxMailExists(mimail.UID))
                        {
                            // The retries happen straight away within the same run, not on the
                            // next timer tick.
                            for (int attempt = 1; attempt <= MAIL_MAX_RECEIVE_ATTEMPTS; attempt++)
                            {
                                try
                                {
                                    if (isReceived)
                                    {
                                        Attachment attachmentHtmlBody;
                                        var mail = this.Pop3ReadMail(mimail, out attachmentHtmlBody);
                                        MailClient.ProcessIncomingEmail(mail, mimail, MailClient.InternetMailReceivingIncludeAttachments, attachmentHtmlBody);
                                    }

                                    // Delete email from server
                                    if (isReceived && MailClient.InternetMailReceivingDeleteFromServer)
                                    {
                                        Pop3DeleteMail(mimail);

                                        //Just ensure, if mail received list is empty (did not exist before this run), set to this mail.
                                        ClientMailBox.UpdateMailBox(mimail.Date);
                                    }
                                    else
                                    {
                                        //Remember mail date and UID when server is not deleting emails.
                                        var mailId = ClientMailBox.MailBoxInsertNewMail(mimail.Date, mimail.UID, 0, false);
                                        ClientMailBox.UpdateMailBox(mimail.Date, mailId);
                                    }
                                    // A successful receive and record ends the retries for this
                                    // UID.
                                    break;//done. no more attempts.
                                }
                                catch (CommunicationException commEx)
                                {
                                    Logger.LogError(this, "ReadMails", "POP3", "Mail with UID={0} could not be forwarded to Enterprise Alert. Trying again on next turn...", mimail.UID);
                                    this.MailClient.HandleException(commEx);
                                    MailClient.SetStatus(ServiceStatuses.ConnectionError);
                                    // The mail is not recorded here, so the same UID is picked up
                                    // again on the next timer run.
                                    break; //Break attempts loop, because Alert is not reachable at all.
                                }
                                catch (Exception ex)
                                {
                                    // After the last failed attempt, the UID is stored as handled,
                                    // so a mail that can never be read is not retried forever.
                                    // Errors while storing it are ignored.
                                    if(attempt >= MAIL_MAX_RECEIVE_ATTEMPTS)
                                    {
                                        MailClient.HandleException(ex);
                                        Logger.LogError(this, "ReadMails", "POP3", "Mail with UID={0} cannot be received or processed. Marking message as received to discard...", mimail.UID);
                                        MailClient.SetStatus(ServiceStatuses.ErrorReadingEmails);

                                        try
                                        {
                                            // Avoid infinite wait, although we cannot read this email
                                            var mailId = ClientMailBox.MailBoxInsertNewMail(mimail.Date, mimail.UID, 0, false);
                                            ClientMailBox.UpdateMailBox(mimail.Date, mailId);
                                        }
                                        catch{ }
                                    }
                                    else
                                    {
                                        Logger.LogWarn(this, "ReadMails", "POP3", "Mail with UID={0} could be received or processed (Attempt {1}/{2}). Possible I/O Error. Trying again on next turn...", mimail.UID, attempt, MAIL_MAX_RECEIVE_ATTEMPTS);
                                        //Will try again after a while...
                                    }
                                }
                            }
                        }
                    }
                }

                // An empty list, such as an empty mailbox or a failed UIDL, skips the cleanup.
                // Otherwise every stored UID would be deleted.
                if (lastProcessedUIDs.Count > 0)
                {
                    // CleanUp List of Processed UIDs
                    if (!MailClient.InternetMailReceivingDeleteFromServer || !isReceived)
                    {
                        // this statment will removed all mail items which have been received or imported in Enterprise Alert
                        // but are not on the server anymore.
                        MailManager.DeleteMessagesExcept(ClientMailBox.ID, lastProcessedUIDs);
                    }
                }

                // This sets LastReceived after the first run, so the next run downloads new mail.
                if (ClientMailBox.LastReceived == null)
                {
                    // Initialize the LastReceived Property. 
                    ClientMailBox.UpdateMailBox(DateTime.Now.Date);
                }

                // The status goes back to OK only if nothing in this run set an error status. A
                // ConnectionError or ErrorReadingEmails set inside the loop therefore stays
                // visible.
                if (MailClient.Status == ServiceStatuses.ReadingEmails)
                    MailClient.SetStatus(ServiceStatuses.OK);
            }
            catch (ModuleStatusException e)
            {
                MailClient.SetStatus(e.Status);
                MailClient.HandleException(e);
            }
            catch (Exception e)
            {
                MailClient.SetStatus(ServiceStatuses.ErrorReadingEmails);
                MailClient.HandleException(e);
            }
            finally
            {
                // QUIT is sent even after an error, so that DELE marks are committed and the
                // session ends before the socket is closed. Errors from both calls are ignored.
                try { Pop3Quit(); }
                catch { } //don't care!

                try { Client.Disconnect(); }
                catch { } //don't care!
            }
        }

        #endregion

        #region TestConnection

        /// <summary>
        /// Tests the connection to the POP3 server.
        /// </summary>
        /// <status>reviewed</status>
        public override void TestClientConnection()
        {
            TestClientConnection(false);
        }

        /// <summary>
        /// Tests the connection to the POP3 server.
        /// </summary>
        /// <status>not reviewed</status>
        private void TestClientConnection(bool bIsInit)
        {
            // The early return skips the test while a session is open, for example during a mail
            // download, instead of waiting for it.
            if (Client.IsStreamOpened)
                return;

            lock (Client)
            {
                try
                {
                    // Any failure here propagates. During initialization it stops the client from
                    // starting, and the timer is never started.
                    ConnectAndLogin(bIsInit);
                }
                finally
                {
                    try { Pop3Quit(); }
                    catch { } //don't care!

                    try { Client.Disconnect(); }
                    catch { } //don't care!
                }
            }
        }

        #endregion

        /// <summary>
        /// Handles the send message.
        /// </summary>
        /// <param name="xmlMessage">The XML message.</param>
        /// <returns>Always null, because POP3 does not send messages.</returns>
        /// <status>reviewed</status>
        public override SendStatus HandleSendMessage(CXMLMessage xmlMessage)
        {
            // POP3 only receives mail, so there is never a send status.
            return null;
        }
    }
}
