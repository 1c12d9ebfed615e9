/*
 * Sends mail messages over SMTP in one of two modes: through one configured relay server, or
 * directly to each recipient domain's mail exchanger found by a DNS MX lookup. In relay mode,
 * InitializeClient first opens a raw socket session to check the connection. That session tries
 * STARTTLS, direct SSL or plain text, and stores the port that worked in Port. It then builds the
 * shared SmtpClient that later sends reuse. In direct mode, each send groups recipients by domain
 * and resolves and caches every domain's MX data before any message leaves. Every send returns a
 * SendStatus and does not throw. Temporary SMTP or network failures are retried by sleeping on the
 * calling thread.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Net.Mail;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;

using Evtaria.Modules.EmailModule.Clients;
using System.Net.NetworkInformation;
using Evtaria.Common.ExceptionHandling;
using System.Configuration;
using Evtaria.Messaging.DNS;
using Evtaria.Messaging;
using System.Threading;
using Evtaria.Modules.EmailModule.Common;
using System.IO;
using Evtaria.Modules.EA;
using Evtaria.Xml;

namespace Evtaria.Modules.EmailModule
{
    /// <summary>
    /// SMTP implementation of InternetMailClient; the mode is chosen by MailClient.SmtpSendingType,
    /// and SMTPRelay and SMTPDirect are the only values it accepts.
    /// </summary>
    public class InternetMailClientSMTP : InternetMailClient
    {
        /// <summary>
        /// MX lookup results keyed by the recipient domain text taken from the address. Entries
        /// live as long as this instance and are dropped only when a cached record reports itself
        /// expired during a lookup.
        /// </summary>
        private Dictionary<string, MailDomain> m_dictDestinationDomainCache = new Dictionary<string, MailDomain>();

        #region Properties
        /// <summary>
        /// The hand-rolled socket test runs only in relay mode and only while the client context is
        /// active. Direct and Off modes have no single server to test, so TestClientConnection
        /// returns at once for them.
        /// </summary>
        public bool TestConnectionEnabled
        {
            get
            {
                if (!this.ClientContext.IsActive)
                    return false;
                switch (this.MailClient.SmtpSendingType)
                {
                    case InternetSendTypes.SMTPRelay:
                        return true;
                    case InternetSendTypes.SMTPDirect:
                        return false;
                    case InternetSendTypes.Off:
                        return false;
                    default:
                        return false;
                }
            }
        }

        private const int DEFAULT_PORT = 25;
        private const int DEFAULT_PORT_SSL = 465;
        /// <summary>
        /// Port that the last successful connection test used. InitializeClient prefers it over the
        /// port written in SmtpServer, so a port found by the STARTTLS-then-SSL probing carries
        /// over to the SmtpClient.
        /// </summary>
        private int? Port { get; set; }
        #endregion

        public InternetMailClientSMTP(EmailClientInternetMail mailClient)
            : base(mailClient)
        {
        }

        #region Client Connection
        /// <summary>
        /// Falls back to UTF-8 when the configured name is empty or Encoding.GetEncoding rejects
        /// it, so a typo in the setting never stops a send.
        /// </summary>
        public Encoding DefaultBodyEncoding
        {
            get
            {
                Encoding defaultBodyEncoding = Encoding.UTF8;
                if (string.IsNullOrEmpty(this.MailClient.SmtpDefaultBodyEncoding))
                {
                    return defaultBodyEncoding;
                }
                try
                {
                    defaultBodyEncoding = Encoding.GetEncoding(this.MailClient.SmtpDefaultBodyEncoding);
                    return defaultBodyEncoding;
                }
                catch
                {
                    return defaultBodyEncoding;
                }
            }
        }
        /// <summary>
        /// Same rules as DefaultBodyEncoding, applied to the subject setting: empty or unknown
        /// names give UTF-8.
        /// </summary>
        public Encoding DefaultSubjectEncoding
        {
            get
            {
                Encoding defaultSubjectEncoding = Encoding.UTF8;
                if (string.IsNullOrEmpty(this.MailClient.SmtpDefaultSubjectEncoding))
                {
                    return defaultSubjectEncoding;
                }
                try
                {
                    defaultSubjectEncoding = Encoding.GetEncoding(this.MailClient.SmtpDefaultSubjectEncoding);
                    return defaultSubjectEncoding;
                }
                catch
                {
                    return defaultSubjectEncoding;
                }
            }
        }

        /// <summary>
        /// Prepares the client for sending. Any failure leaves m_smtpClient null and surfaces as a
        /// ModuleStatusException; other exceptions are wrapped with ConnectionError.
        /// </summary>
        public override void InitializeClient()
        {
            try
            {
                // Must run before the SmtpClient is built, because a successful test sets Port.
                // For Off or SMTPDirect it does nothing, and the mode checks below decide what
                // happens next.
                TestClientConnection();
                if (this.MailClient.SmtpSendingType == InternetSendTypes.SMTPRelay)
                {
                    string host = TcpServerAddress.GetHostFromAddress(this.MailClient.SmtpServer);
                    // Port order is the tested Port, then the port in SmtpServer, then the
                    // default. With SSL on, no port in the address and no earlier test, this gives
                    // 465; with SSL off it gives 25. If the STARTTLS test succeeded on 25, Port is
                    // 25 and that wins over the 465 default.
                    int port = (this.Port ?? TcpServerAddress.GetPortFromAddress(this.MailClient.SmtpServer))
                               ?? (this.MailClient.SmtpUseSSL ? DEFAULT_PORT_SSL : DEFAULT_PORT);
                    m_smtpClient = new SmtpClient(host, port);
                    // Credentials are set only when authentication is required; otherwise
                    // SmtpClient keeps its own default credential handling.
                    if (this.MailClient.SmtpAuthenticationRequired)
                    {
                        m_smtpClient.UseDefaultCredentials = false;
                        m_smtpClient.Credentials = new NetworkCredential(this.MailClient.InternetMailUserName, this.MailClient.InternetMailPassword);
                    }

                    if (this.MailClient.SmtpUseSSL)
                    {
                        m_smtpClient.EnableSsl = true;
                    }
                }
                else
                    if (this.MailClient.SmtpSendingType == InternetSendTypes.SMTPDirect)
                    {
                        DnsResolutionOptions dnsResolutionOptions;
                        // An unset or unparsable SmtpDNSResolutionOptions value leaves
                        // m_dnsResolutionOptions unchanged. Any sending type other than relay or
                        // direct falls to the NotImplementedException, which the generic catch
                        // turns into a ConnectionError status.
                        if (Enum.TryParse<DnsResolutionOptions>(ConfigurationManager.AppSettings["SmtpDNSResolutionOptions"], true, out dnsResolutionOptions))
                        {
                            m_dnsResolutionOptions = dnsResolutionOptions;
                        }
                    }
                    else
                        throw new NotImplementedException("SmtpSendingType not supported: " + this.MailClient.SmtpSendingType.ToString());

                if (this.MailClient.SmtpUseSSL)
                {
                    // ServicePointManager.ServerCertificateValidationCallback is process-wide, so
                    // this affects every connection in the process that uses it. It accepts a
                    // server certificate only when there are no SSL policy errors.
                    ServicePointManager.ServerCertificateValidationCallback = (obj, certificate, chain, errors) => errors == SslPolicyErrors.None;
                }
            }
            catch (ModuleStatusException ex)
            {
                // Clearing the client makes later relay sends return ConnectionShuttingDown
                // instead of using a half-configured SmtpClient.
                m_smtpClient = null;
                throw ex;
            }
            catch (Exception ex)
            {
                m_smtpClient = null;
                throw new ModuleStatusException(ServiceStatuses.ConnectionError, ex);
            }
        }

        public override void UninitializeClient()
        {
            //nothing to do
        }

        /// <summary>
        /// Public test entry point; passes false so status updates are not reported as part of
        /// initialization.
        /// </summary>
        public override void TestClientConnection()
        {
            TestClientConnection(false);
        }
        /// <summary>
        /// When true, the next connection test tries STARTTLS on the plain port before direct SSL.
        /// It is cleared after direct SSL succeeds and set again after any failed test.
        /// </summary>
        bool m_bTestStartTLS = true;

        /// <summary>
        /// Runs a full connect, greet, login and quit cycle on a new SocketClient. The socket is
        /// always quit, disconnected and disposed in the finally block, so no session stays open
        /// after the test; only Port and m_bTestStartTLS keep state from it.
        /// </summary>
        private void TestClientConnection(bool bIsInit)
        {
            if (!TestConnectionEnabled) return;

            this.Client = new SocketClient()
            {
                Logger = this.Logger
            };
            // A timeout of zero or below leaves the SocketClient's own receive timeout in place.
            if (this.MailClient.ServerResponseTimeout > 0)
                this.Client.ReceiveTimeout = TimeSpan.FromMilliseconds(this.MailClient.ServerResponseTimeout);
            try
            {
                ConnectAndLogin(bIsInit);
            }
            finally
            {
                try
                {
                    // Cleanup errors are swallowed so that they cannot hide the exception thrown
                    // by ConnectAndLogin.
                    Disconnect(false);
                }
                catch { }

                try
                {
                    this.Client.Dispose();
                    this.Client = null;
                }
                catch { }
            }
        }

        /// <summary>
        /// Opens the SMTP session and authenticates. With SSL on it first tries STARTTLS on the
        /// given port or 25, and falls back to implicit SSL on the given port or 465. Socket errors
        /// become InvalidServerUri or ConnectionError, and every failure resets m_bTestStartTLS so
        /// the next test probes STARTTLS again.
        /// </summary>
        private void ConnectAndLogin(bool bIsInit)
        {
            try
            {
                string host = TcpServerAddress.GetHostFromAddress(this.MailClient.SmtpServer);
                int? port = TcpServerAddress.GetPortFromAddress(this.MailClient.SmtpServer);

                // Starting port for both the STARTTLS attempt and plain mode; the SSL fallback
                // recomputes it below with 465 as the default.
                int nMyPort = port ?? DEFAULT_PORT;
                bool bAlreadyLoggedIn = false;
                if (this.MailClient.SmtpUseSSL)
                {
                    bool bSocketOpened = false;
                    if (m_bTestStartTLS)
                    {
                        try
                        {
                            // STARTTLS sequence: open an unencrypted socket, read the 220
                            // greeting, send EHLO (or HELO without authentication), send STARTTLS,
                            // then run Login. Login sends EHLO or HELO again on the encrypted
                            // channel before AUTH.
                            MailClient.SetInitializationStatus("ConnectAndLogin", bIsInit, AsynchOperationStatus.Running, string.Format("Connecting to host:{0}:{1} in Start-TLS mode...", host, nMyPort), null);
                            this.Client.Connect(host, nMyPort, false);
                            bSocketOpened = true;

                            SmtpReadServerGreeting();

                            if (this.MailClient.SmtpAuthenticationRequired)
                            {
                                MailClient.SetInitializationStatus("ConnectAndLogin", bIsInit, AsynchOperationStatus.Running, "Connected. Sending EHLO command...", null);
                                SmtpEHLO();
                                MailClient.SetInitializationStatus("ConnectAndLogin", bIsInit, AsynchOperationStatus.Running, "EHLO successfully. Sending Start-TLS command...", null);
                            }
                            else
                            {
                                MailClient.SetInitializationStatus("ConnectAndLogin", bIsInit, AsynchOperationStatus.Running, "Connected. Sending HELO command...", null);
                                SmtpHELO();
                                MailClient.SetInitializationStatus("ConnectAndLogin", bIsInit, AsynchOperationStatus.Running, "HELO successfully. Sending Start-TLS command...", null);
                            }
                            // Once this succeeds the socket is encrypted; everything after it,
                            // including credentials, goes over TLS.
                            SmtpStartTLS();
                            MailClient.SetInitializationStatus("ConnectAndLogin", bIsInit, AsynchOperationStatus.Running, "Connected in Start-TLS mode. Authenticate...", null);
                            // Stored before Login, so the port is kept even when only
                            // authentication fails afterwards.
                            this.Port = nMyPort;

                            Login(bIsInit);
                            bAlreadyLoggedIn = true;
                        }
                        catch (ModuleStatusException ex)
                        {
                            // An authentication failure means the server and port work, so it is
                            // rethrown. Any other ModuleStatusException is swallowed, and
                            // bSocketOpened stays true when the socket had opened. The SSL
                            // fallback below is then skipped and Login runs again on this same
                            // connection.
                            if (ex.Status == ServiceStatuses.AuthenticationError)
                                throw ex;
                            // could be legimate StartTLS failure, but it can also happen if port is not using STARTTLS!
                            // we'll try another port in this case
                        }
                        catch (Exception ex)
                        {
                            // A failure after the socket opened closes it and clears the flag, so
                            // the implicit-SSL attempt below runs on the same host and port, or on
                            // 465 when no port was given.
                            if (bSocketOpened)
                            {
                                Disconnect(false);
                                bSocketOpened = false;
                            }
                            else
                            {
                                // If the socket never opened and the address names a port
                                // explicitly, nothing else is tried and the error is rethrown.
                                // With no port given (for example, port 25 refused), the code
                                // falls through to SSL on 465.
                                if (port.HasValue)
                                    throw ex;
                            }
                        }
                    }

                    // Reached when STARTTLS was skipped because m_bTestStartTLS was false, or when
                    // it failed without leaving a socket open. The third Connect argument requests
                    // SSL from the start.
                    if (!bSocketOpened)
                    {
                        nMyPort = port ?? DEFAULT_PORT_SSL;
                        MailClient.SetInitializationStatus("ConnectAndLogin", bIsInit, AsynchOperationStatus.Running, string.Format("Connecting to host:{0}:{1} in SSL mode...", host, nMyPort), null);
                        this.Client.Connect(host, nMyPort, true);
                        SmtpReadServerGreeting();
                        Logger.LogInfo(this, "Connect", "", "Connected in SSL mode.");
                        this.Port = nMyPort;
                        // Direct SSL worked, so later tests go straight to it. The flag is set
                        // back to true by any failure in the catch blocks below.
                        m_bTestStartTLS = false; // next calls (e.g. sendmail) may use direct SSL - previous tests are sufficient
                    }
                }
                else
                {
                    MailClient.SetInitializationStatus("ConnectAndLogin", bIsInit, AsynchOperationStatus.Running, string.Format("Connecting to host:{0}:{1}.", host, nMyPort), null);
                    // Plain mode sends no STARTTLS; Login below still sends HELO or EHLO and, if
                    // required, AUTH over the unencrypted socket.
                    this.Client.Connect(host, nMyPort, false);
                    SmtpReadServerGreeting();
                    Logger.LogInfo(this, "Connect", "", "Client connected in unsecure mode.");
                    this.Port = nMyPort;
                }

                // Skipped only when the STARTTLS branch already completed Login; the SSL and plain
                // paths authenticate here.
                if (!bAlreadyLoggedIn)
                {
                    MailClient.SetInitializationStatus("ConnectAndLogin", bIsInit, AsynchOperationStatus.Running, "Authenticate...", null);
                    Login(bIsInit);
                }
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                // Name-resolution failures and timeouts are reported as a bad server address; all
                // other socket errors are reported as connection errors.
                m_bTestStartTLS = true; // next calls (e.g. sendmail) may test start TLS again
                ServiceStatuses status = ServiceStatuses.ConnectionError;
                if (ex.SocketErrorCode == System.Net.Sockets.SocketError.HostNotFound ||
                     ex.SocketErrorCode == System.Net.Sockets.SocketError.TimedOut)
                {
                    status = ServiceStatuses.InvalidServerUri;
                }
                throw new ModuleStatusException(status, ex);
            }
            catch (ModuleStatusException ex)
            {
                m_bTestStartTLS = true; // next calls (e.g. sendmail) may test start TLS again
                throw ex;
            }
            catch (Exception ex)
            {
                m_bTestStartTLS = true; // next calls (e.g. sendmail) may test start TLS again
                throw new ModuleStatusException(ServiceStatuses.ConnectionError, ex);
            }
        }

        /// <summary>
        /// Sends EHLO when authentication is needed and HELO otherwise, then AUTH LOGIN when
        /// required. Failures in the greeting step are reported as ConnectionError, and failures in
        /// the AUTH step as AuthenticationError. The caller uses this split to tell a wrong
        /// password apart from a port that does not speak the expected protocol.
        /// </summary>
        private void Login(bool bIsInit)
        {
            try
            {
                if (this.MailClient.SmtpAuthenticationRequired)
                {
                    MailClient.SetInitializationStatus("Login", bIsInit, AsynchOperationStatus.Running, "Connected. Sending EHLO command...", null);
                    SmtpEHLO();
                    MailClient.SetInitializationStatus("Login", bIsInit, AsynchOperationStatus.Running, "EHLO successfully.", null);
                }
                else
                {
                    MailClient.SetInitializationStatus("Login", bIsInit, AsynchOperationStatus.Running, "Connected. Sending HELO command...", null);
                    SmtpHELO();
                    MailClient.SetInitializationStatus("Login", bIsInit, AsynchOperationStatus.Running, "HELO successfully.", null);
                }
            }
            catch (Exception ex)
            {
                // The exception is passed to the mail client's handler at Fatal level before it is
                // wrapped and rethrown.
                MailClient.HandleException(ex, ExceptionLevel.Fatal);
                // Server does not respond to this command
                throw new ModuleStatusException(ServiceStatuses.ConnectionError, ex);
            }

            // Reached only if EHLO/HELO succeeded, so an authentication failure is never reported
            // for a server that did not answer the greeting.
            if (this.MailClient.SmtpAuthenticationRequired)
            {
                try
                {
                    MailClient.SetInitializationStatus("Login", bIsInit, AsynchOperationStatus.Running, "Authenticate...", null);
                    SmtpAuthenticate();
                }
                catch (Exception ex)
                {
                    MailClient.HandleException(ex, ExceptionLevel.Fatal);
                    //Server Error
                    throw new ModuleStatusException(ServiceStatuses.AuthenticationError, ex);
                }
            }
        }

        /// <summary>
        /// Best-effort teardown: QUIT failures and socket disconnect failures are both ignored, so
        /// this never throws.
        /// </summary>
        private void Disconnect(bool bIsUninit)
        {
            try
            {
                MailClient.SetUninitializationStatus("ConnectAndLogin", bIsUninit, AsynchOperationStatus.Running, "Sending Quit...", null);
                SmtpQuit();
            }
            catch
            {
                //ignore for now
            }

            try
            {
                MailClient.SetUninitializationStatus("ConnectAndLogin", bIsUninit, AsynchOperationStatus.Running, "Disconnecting...", null);
                this.Client.Disconnect();
            }
            catch
            {
                // ignore for now
            }
        }

        /// <summary>
        /// Reads the server's opening reply and requires a 220 status. The RightToLeft option makes
        /// the regex search start from the end of the received text, so the last CRLF-terminated
        /// line is the one checked.
        /// </summary>
        private void SmtpReadServerGreeting()
        {
            Regex r = new Regex("(?<result>.+) (?<descr>.*)\\r\\n",
                                RegexOptions.IgnoreCase | RegexOptions.RightToLeft);
            Match m = Client.Receive(r);
            if (m != null && m.Success)
            {
                // EndsWith is used rather than equality, so the reply passes whenever the text
                // captured before the space ends in 220.
                if (!m.Groups["result"].Value.EndsWith("220"))
                {
                    throw new ApplicationException("Invalid Server response: " + m.Groups["result"].Value + " " + m.Groups["descr"].Value);
                }
                Client.Receive();
            }
            else
            {
                throw new ApplicationException("Invalid Server response.");
            }
        }
        /// <summary>
        /// STARTTLS must be answered with 220 before the socket is switched to TLS; any other reply
        /// throws, and the caller's catch decides whether to fall back to implicit SSL.
        /// </summary>
        private void SmtpStartTLS()
        {
            string command = "STARTTLS";
            Regex r = new Regex("(?<result>.+) (?<descr>.*)\\r\\n",
                                RegexOptions.IgnoreCase | RegexOptions.RightToLeft);
            Match m = Client.SendReceive(command, r);
            if (m != null && m.Success)
            {
                if (!m.Groups["result"].Value.EndsWith("220"))
                {
                    throw new ApplicationException("Start TLS failed: " + m.Groups["result"].Value + " " + m.Groups["descr"].Value);
                }
                // Switches the existing socket to TLS. The SMTP session has to be greeted again
                // afterwards, which Login does.
                Client.StartTLS();
            }
            else
            {
                throw new ApplicationException("Start TLS failed");
            }
        }
        private void SmtpHELO()
        {
            // The local machine name is sent as the client identity; HELO and EHLO both expect a
            // 250 reply.
            string command = string.Format("HELO {0}", Environment.MachineName);
            Regex r = new Regex("(?<result>.+) (?<descr>.*)\\r\\n",
                                RegexOptions.IgnoreCase | RegexOptions.RightToLeft);
            Match m = Client.SendReceive(command, r);
            if (m != null && m.Success)
            {
                if (!m.Groups["result"].Value.EndsWith("250"))
                {
                    throw new ApplicationException("HELO failed: " + m.Groups["result"].Value + " " + m.Groups["descr"].Value);
                }
            }
            else
            {
                throw new ApplicationException("HELO failed.");
            }
        }
        private void SmtpEHLO()
        {
            string command = string.Format("EHLO {0}", Environment.MachineName);
            Regex r = new Regex("(?<result>.+) (?<descr>.*)\\r\\n",
                                RegexOptions.IgnoreCase | RegexOptions.RightToLeft);
            Match m = Client.SendReceive(command, r);
            if (m != null && m.Success)
            {
                if (!m.Groups["result"].Value.EndsWith("250"))
                {
                    throw new ApplicationException("EHLO failed: " + m.Groups["result"].Value + " " + m.Groups["descr"].Value);
                }
            }
            else
            {
                throw new ApplicationException("EHLO failed.");
            }
        }
        /// <summary>
        /// AUTH LOGIN exchange: the command must get 334, the Base64 username must get 334, and the
        /// Base64 password must get 235. The first failing step throws with the server's reply
        /// text.
        /// </summary>
        private void SmtpAuthenticate()
        {
            string command = "AUTH LOGIN";
            Regex r = new Regex("(?<result>.+) (?<descr>.*)\\r\\n",
                                RegexOptions.IgnoreCase | RegexOptions.RightToLeft);
            Match m = Client.SendReceive(command, r);
            if (m != null && m.Success)
            {
                if (!m.Groups["result"].Value.EndsWith("334"))
                {
                    throw new ApplicationException("AUTH LOGIN failed: " + m.Groups["result"].Value + " " + m.Groups["descr"].Value);
                }
                // Credentials are encoded with the platform default encoding and then Base64; for
                // example, a username of user becomes dXNlcg==. An empty or null value is sent as
                // an empty line.
                string username = string.IsNullOrEmpty(this.MailClient.InternetMailUserName) ? string.Empty : Convert.ToBase64String(Encoding.Default.GetBytes(this.MailClient.InternetMailUserName));
                string password = string.IsNullOrEmpty(this.MailClient.InternetMailPassword) ? string.Empty : Convert.ToBase64String(Encoding.Default.GetBytes(this.MailClient.InternetMailPassword));
                command = string.Format("{0}", username);
                // This pattern and the one for the password omit the trailing CRLF that the other
                // replies require.
                r = new Regex("(?<result>.+) (?<descr>.*)",
                    RegexOptions.IgnoreCase | RegexOptions.RightToLeft);
                m = Client.SendReceive(command, r);
                if (m != null && m.Success)
                {
                    if (!m.Groups["result"].Value.EndsWith("334"))
                    {
                        throw new ApplicationException("Sending Username failed: " + m.Groups["result"].Value + " " + m.Groups["descr"].Value);
                    }
                }
                else
                {
                    throw new ApplicationException("Sending Username failed.");
                }
                command = string.Format("{0}", password);
                r = new Regex("(?<result>.+) (?<descr>.*)",
                    RegexOptions.IgnoreCase | RegexOptions.RightToLeft);
                m = Client.SendReceive(command, r, true);
                if (m != null && m.Success)
                {
                    if (!m.Groups["result"].Value.EndsWith("235"))
                    {
                        throw new ApplicationException("Sending Password failed: " + m.Groups["result"].Value + " " + m.Groups["descr"].Value);
                    }
                }
                else
                {
                    throw new ApplicationException("Sending Password failed.");
                }
            }
            else
            {
                throw new ApplicationException("AUTH LOGIN failed.");
            }
        }
        /// <summary>
        /// QUIT must be answered with 221, otherwise it throws. Disconnect is the only caller here,
        /// and it ignores the exception.
        /// </summary>
        private void SmtpQuit()
        {
            string command = "QUIT";
            Regex r = new Regex("(?<result>.+) (?<descr>.*)\\r\\n",
                                RegexOptions.IgnoreCase | RegexOptions.RightToLeft);
            Match m = Client.SendReceive(command, r);
            if (m != null && m.Success)
            {
                if (!m.Groups["result"].Value.EndsWith("221"))
                {
                    throw new ApplicationException("QUIT failed: " + m.Groups["result"].Value + " " + m.Groups["descr"].Value);
                }
                return;
            }
            throw new ApplicationException("QUIT failed.");
        }

        #endregion

        /// <summary>
        /// Socket session used only during a connection test; it is created and disposed inside
        /// TestClientConnection.
        /// </summary>
        private SocketClient Client { get; set; }
        /// <summary>
        /// Flags passed to every MX lookup; set from configuration in InitializeClient in direct
        /// mode.
        /// </summary>
        private DnsResolutionOptions m_dnsResolutionOptions;

        /// <summary>
        /// Shared relay SmtpClient built by InitializeClient; null until initialization succeeds or
        /// after it fails.
        /// </summary>
        private SmtpClient m_smtpClient;

        /// <summary>
        /// Turns one XML message into SMTP mail and returns the outcome as a SendStatus.
        /// Recipients, attachments, sender and body are prepared once. Direct mode sends one copy
        /// per recipient domain through that domain's MX server, and relay mode sends a single copy
        /// through the shared client.
        /// </summary>
        public override SendStatus HandleSendMessage(CXMLMessage xmlMessage)
        {
            // create extended xml message
            XMLExtendedMessage xemsg = new XMLExtendedMessage(xmlMessage);

            // build list of recipients
            MailDestinations dest = new MailDestinations(xemsg.To, this.MailClient.SmtpDefRcptDomain);
            // Nothing to deliver when the To, Cc and Bcc lists are all empty after
            // MailDestinations applies the default recipient domain.
            if (dest.ToList.Count == 0 && dest.CcList.Count == 0 && dest.BccList.Count == 0)
            {
                return new SendStatus(SendStatus.SendStatusTypes.NoRecipients, "failed", StringTable.SEND_ERR_NO_RECIPIENTS);
            }

            // assemble email

            string mailBody;
            List<XMLExtendedMessageAttachment> listXMLAttachments;
            try
            {
                // Attachment problems arrive as ArgumentException and are returned as
                // AttachmentError with the exception message, so the caller sees the specific
                // reason.
                listXMLAttachments = xemsg.GetXmlAttachments(ClientContext.AttachmentsPath, false, false, out mailBody);
            }
            catch (ArgumentException ex)
            {
                Logger.LogErrorFormat("Attachment Error: {0}",
                    Logger.FormatExceptionLogString(ex)); // we put significant message details into the exception message
                return new SendStatus(SendStatus.SendStatusTypes.AttachmentError, "failed", ex.Message); // very specifric error information for error 500.
            }
            string sFrom = this.MailClient.InternetMailAddress;
            var externalTicketID = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value");
            // The mailbox address stays the sender for messages carrying an ExternalTicketID.
            // Otherwise a non-empty from attribute in the message header replaces it.
            if (string.IsNullOrEmpty(externalTicketID))
            {
                string ticketSender = xmlMessage.GetNodeValue("mm_message/mm_header/@from");
                if (!string.IsNullOrEmpty(ticketSender))
                {
                    sFrom = ticketSender;
                }
            }

            bool bIsHTML = false;
            // Without a formatter the raw body is sent as plain text. A formatter can add
            // attachment information and report through bIsHTML whether it produced HTML.
            string bodyText = this.MailClient.MailTextFormatter == null ? xemsg.Body : this.MailClient.MailTextFormatter.GetFormattedMessageText(xemsg, listXMLAttachments, out bIsHTML);

            if (this.MailClient.SmtpSendingType == InternetSendTypes.SMTPDirect)
            {
                #region SEND_VIA_DNS_LOOK_UP

                SendStatus sendStatus;

                // Every address is checked before any DNS work or sending, so one malformed
                // address rejects the whole message with nothing sent.
                sendStatus = VerifyDynamicAddress(dest.ToList);
                if (sendStatus != null)
                    return sendStatus;
                sendStatus = VerifyDynamicAddress(dest.BccList);
                if (sendStatus != null)
                    return sendStatus;
                sendStatus = VerifyDynamicAddress(dest.CcList);
                if (sendStatus != null)
                    return sendStatus;

                // Group all destination email adresses by domain part
                var dictDestinationsByDomain = GroupMailDestinationsByDomain(dest); // <key=host, value=domain specific MailDestinations>
                // All domains are resolved before the first send, so an MX failure for any domain
                // also means nothing is sent.
                foreach (string host in dictDestinationsByDomain.Keys)
                {
                    SendStatus reportSendStatus;
                    MailDomain hostMailDomain = LookUpMailDomain(host, m_dnsResolutionOptions, out reportSendStatus);
                    if (reportSendStatus != null)
                    {
                        return reportSendStatus;
                    }
                    dictDestinationsByDomain[host].Domain = hostMailDomain;
                }

                // Holds the status of the last domain sent; after the loop every domain has
                // returned OK.
                SendStatus completeSendStatus = null;

                // Domains are sent one after another. If one fails, its status is returned at
                // once, but copies already delivered to earlier domains are not undone.
                foreach (MailDestinations domainDestinations in dictDestinationsByDomain.Values)
                {
                    Logger.LogDebugFormat("Sending email to {0}", domainDestinations.Domain.DefaultMailServer);
                    SmtpClient smtpClientInd = new SmtpClient(domainDestinations.Domain.DefaultMailServer);

                    bool bSuppressClientDomain = false;
                    // SmtpDisableSetClientDomain set to true skips the override; a missing or
                    // unparsable value leaves it enabled.
                    bool.TryParse(ConfigurationManager.AppSettings["SmtpDisableSetClientDomain"], out bSuppressClientDomain);
                    if (!bSuppressClientDomain)
                    {
                        // set SmtpClient.clientDomain field to match the domain part of the smtpInternetMailAddress (.NET property field is read only)
                        // used for SMTP HELO/EHLO command (in .net called ClientDomain). Required by some receiving mail hosts.
                        try
                        {
                            string internetClientDomain = EmailAddress.GetDomainFromAddress(this.MailClient.InternetMailAddress);
                            Logger.LogDebugFormat("Using source domain {0}", internetClientDomain);
                            if (internetClientDomain != null)
                            {
                                // Writes SmtpClient's private clientDomain field by reflection so
                                // HELO/EHLO names the sender's domain. If the field does not
                                // exist, GetField returns null, and the resulting exception is
                                // swallowed by the catch below.
                                typeof(SmtpClient).GetField("clientDomain", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(smtpClientInd, internetClientDomain);
                            }
                        }
                        catch
                        {
                            // ignore, just suppress the SmtpClient clientDomain field
                        }
                    }

                    // The per-domain SmtpClient and send info are disposed after each domain,
                    // whatever the outcome.
                    using (smtpClientInd)
                    using (MailMessageSendInfo msgSendInfo = new MailMessageSendInfo(new EmailLogger(Logger), xemsg, listXMLAttachments, 
                        bodyText, bIsHTML, 
                        mailBody, sFrom, domainDestinations, this.MailClient.SmtpSendMailWithHighPriority,
                        DefaultSubjectEncoding, DefaultBodyEncoding))
                    {
                        completeSendStatus = HandleSendMessage(smtpClientInd, 0, domainDestinations.Domain, msgSendInfo);

                        if (completeSendStatus.SendStatusType != SendStatus.SendStatusTypes.OK)
                            return completeSendStatus;
                    }
                }

                return completeSendStatus;
            
                #endregion
            }

            // The field is read once into a local, so a concurrent reinitialization that nulls it
            // cannot change the client midway through this send.
            SmtpClient smtpClient = this.m_smtpClient; // copy local ref!
            if (smtpClient == null)
                return new SendStatus(SendStatus.SendStatusTypes.ConnectionShuttingDown, "failed", StringTable.SEND_ERR_UNINITIALIZING);

            using (MailMessageSendInfo msgSendInfo = new MailMessageSendInfo(new EmailLogger(Logger), xemsg, listXMLAttachments, bodyText, bIsHTML, mailBody, sFrom, dest,
                this.MailClient.SmtpSendMailWithHighPriority,
                DefaultSubjectEncoding, DefaultBodyEncoding))
            {
                return HandleSendMessage(smtpClient, 0, null, msgSendInfo);
            }

        }

        /// <summary>
        /// Returns a RecipientError for the first address with no @, an @ as its last character, or
        /// only whitespace after the first @. Returns null when every address passes. For example,
        /// bob, bob@ and bob@ followed by a space all fail.
        /// </summary>
        private SendStatus VerifyDynamicAddress(List<EmailAddress> listAddresses)
        {
            foreach (EmailAddress emailAddress in listAddresses)
            {
                string sAddress = emailAddress.Address;
                int nPosition=sAddress.IndexOf("@");
                int nLastCharPosition = nPosition;
                // nLastCharPosition is the same value as nPosition, the index of the first @; this
                // tests for a missing @ or an @ at the very end.
                if ((nPosition == -1) || (nLastCharPosition == (sAddress.Length -1)))
                {
                    // ReportOrTicket Status About Invalid Destination  
                    return new SendStatus(SendStatus.SendStatusTypes.RecipientError, "failed", string.Format(StringTable.SEND_ERR_DOMAIN, sAddress));
                }
                // Domain part of the destination address cannot be blank
                if (string.IsNullOrWhiteSpace(sAddress.Substring(nLastCharPosition + 1)))
                {
                    // ReportOrTicket Status About Invalid Destination  
                    return new SendStatus(SendStatus.SendStatusTypes.RecipientError, "failed", string.Format(StringTable.SEND_ERR_DOMAIN, sAddress));
                }
            }
            return null;
        }

        /// <summary>
        /// Test the SMTP status and eventually handle temporary failures  as network connetivity and 4xx mailbox (https://www.wildbit.com/blog/smtp-error-codes-and-their-meanings)
        /// </summary>
        /// <param name="ex">The exception object</param>
        /// <returns></returns>
        private bool IsServerTemporaryUnavailable(Exception ex)
        {
            // Only SmtpException status codes are examined; any other exception type, including
            // one that wraps an SmtpException, counts as not temporary.
            if (ex == null) return false;

            if (!(ex is SmtpException))
                return false;
            switch ((ex as SmtpException).StatusCode)
            {
                case SmtpStatusCode.ServiceClosingTransmissionChannel: // Service closing transmission channel, This response may be given to any command if the SMTP server knows it must shut down.
                case SmtpStatusCode.ServiceNotAvailable: //Service not available, closing control connection. This may be a reply to any command if the service knows it must shut down.

                case SmtpStatusCode.MailboxBusy: //Server unable to accommodate parameters. Requested mail action not taken: mailbox unavailable [E.g., mailbox busy or temporarily blocked for policy reasons]
                case SmtpStatusCode.LocalErrorInProcessing://Server unable to accommodate parameters. Requested action aborted: local error in processing.
                case SmtpStatusCode.InsufficientStorage://Not enough capacity for sender to send lots of content to a destination
                case SmtpStatusCode.MailboxUnavailable://6.2 Not enough space in the mailbox

                case SmtpStatusCode.ExceededStorageAllocation://6.3 User storage is full
                case SmtpStatusCode.TransactionFailed:
                    return true;
                default:
                    break;
            }
            return false;
        }
        /// <summary>
        /// Test for network eventual transmission issues
        /// </summary>
        /// <param name="ex">the exception object</param>
        /// <returns></returns>
        private bool IsTransmissionError(Exception ex)
        {
            if (ex == null) return false;
            // Walks the InnerException chain from the outer exception inward. The first
            // WebException or IOException found decides the result.
            for (Exception currEx = ex; currEx != null; currEx = currEx.InnerException)
            {
                if (currEx is WebException)
                {
                    WebException wex = currEx as WebException;
                    // A WebException whose message contains 401 is treated as an authentication
                    // problem and is not retried.
                    if (wex.Message != null && wex.Message.IndexOf("401") != -1)
                    {
                        // auth errors are not transmission errors
                        return false;
                    }
                    return true;
                }
                if (currEx is IOException)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds one MailDestinations per domain holding that domain's To, Cc and Bcc addresses.
        /// One SMTP send per domain then keeps the original header roles. Addresses without a
        /// usable domain are dropped silently.
        /// </summary>
        private Dictionary<string, MailDestinations> GroupMailDestinationsByDomain(MailDestinations baseMailDestinations)
        {
            var dictDestinations = new Dictionary<string, MailDestinations>(); // <key=host, value=domain specific MailDestinations>
            var dictTo = GroupEmailsByDomain(baseMailDestinations.ToList);
            var dictCc = GroupEmailsByDomain(baseMailDestinations.CcList);
            var dictBcc = GroupEmailsByDomain(baseMailDestinations.BccList);
            // To, Cc and Bcc are merged into the same per-domain entry, so a domain that appears
            // in both To and Bcc still gets a single send.
            foreach (var host in dictTo.Keys)
            {
                var mailDestTo = GetOrAddMailDestinations(dictDestinations, host);
                foreach (EmailAddress emailAddress in dictTo[host])
                {
                    mailDestTo.ToList.Add(emailAddress);
                }
            }
            foreach (var host in dictCc.Keys)
            {
                MailDestinations mailDestCc = GetOrAddMailDestinations(dictDestinations, host);
                foreach (EmailAddress emailAddress in dictCc[host])
                {
                    mailDestCc.CcList.Add(emailAddress);
                }
            }
            foreach (var host in dictBcc.Keys)
            {
                var mailDestBcc = GetOrAddMailDestinations(dictDestinations, host);
                foreach (EmailAddress emailAddress in dictBcc[host])
                {
                    mailDestBcc.BccList.Add(emailAddress);
                }
            }
            return dictDestinations;
        }

        /// <summary>
        /// Returns the existing entry for the host or adds an empty one, so the three merge loops
        /// share one MailDestinations per domain.
        /// </summary>
        private MailDestinations GetOrAddMailDestinations(Dictionary<string, MailDestinations> dictDestinations, string strHost)
        {
            MailDestinations mailDest;
            if (dictDestinations.ContainsKey(strHost))
            {
                mailDest = dictDestinations[strHost];
            }
            else
            {
                mailDest = new MailDestinations();
                dictDestinations.Add(strHost, mailDest);
            }
            return mailDest;
        }

        /// <summary>
        /// Keys are the text after the first @, trimmed, compared case-sensitively by the default
        /// dictionary comparer. So Example.com and example.com form separate groups, and a@b@c is
        /// grouped under b@c.
        /// </summary>
        private Dictionary<string, List<EmailAddress>> GroupEmailsByDomain(List<EmailAddress> listAddresses)
        {
            var dictDomains = new Dictionary<string, List<EmailAddress>>(); // key = host, value = email list
            foreach (EmailAddress emailAddress in listAddresses)
            {
                string sAddress = emailAddress.Address;
                int nPosition = sAddress.IndexOf("@");
                int nLastCharPosition = nPosition;
                if ((nPosition == -1) || (nLastCharPosition == sAddress.Length - 1))
                {
                    // ReportOrTicket Status About Invalid Destination
                    continue;
                }
                string sDomain = sAddress.Substring(nLastCharPosition + 1);
                sDomain = sDomain.Trim();
                if (string.IsNullOrWhiteSpace(sDomain))
                {
                    continue;
                }
                List<EmailAddress> listDomainAddresses;
                if (dictDomains.ContainsKey(sDomain))
                {
                    listDomainAddresses = dictDomains[sDomain];
                }
                else
                {
                    listDomainAddresses = new List<EmailAddress>();
                    dictDomains[sDomain] = listDomainAddresses;
                }
                listDomainAddresses.Add(emailAddress);
            }
            return dictDomains;
        }

        /// <summary>
        /// Sends one prepared message and maps the result to a SendStatus. Transmission errors and
        /// temporary server errors are retried recursively, with iAttempt counting resends. With
        /// SmtpNumResendAttempts 3 and SmtpResendInterval 10, that means up to four sends and
        /// 10-second sleeps that block the calling thread. mailDomain is only passed along to
        /// retries.
        /// </summary>
        protected SendStatus HandleSendMessage(SmtpClient smtpClient, int iAttempt, MailDomain mailDomain, MailMessageSendInfo sendInfo)
        {
            int nExtMsgIndex = 0;
            try
            {
                // A null message index is logged as 0.
                if (sendInfo.XMLMessage.Index != null)
                    nExtMsgIndex = sendInfo.XMLMessage.Index ?? 0;

                if (iAttempt > 0)
                    Logger.LogInfoFormat("Resend attempt for {0}: {1}", nExtMsgIndex, iAttempt);
                else
                    Logger.LogDebugFormat("Sending {0}", nExtMsgIndex);

                smtpClient.Send(sendInfo.Message);
                string strSendStatusType;
                string strSendStatusInfo;
                // A requested delivery notification reports delivered; otherwise the message is
                // only reported as transmitted to the server.
                if (sendInfo.XMLMessage.DeliveryNotification == true)
                {
                    strSendStatusType = "delivered";
                    strSendStatusInfo = StringTable.STATUS_SEND_OK_DELIVERED;
                }
                else
                {
                    strSendStatusType = "transmitted";
                    strSendStatusInfo = StringTable.STATUS_SEND_OK_TRANSMITTED;
                }
                if (iAttempt > 0)
                    Logger.LogInfo("Message resent successfully.");
                else
                    Logger.LogDebug("Message sent successfully.");
                return new SendStatus(SendStatus.SendStatusTypes.OK, strSendStatusType, strSendStatusInfo);
            }
            catch (SmtpFailedRecipientsException failedsrecs)
            {
                // found in multithreaded testing that this exception may wrap multiple SmtpFailedRecipientExceptions
                StringBuilder sbRecipientErrors = new StringBuilder();
                // SmtpFailedRecipientsException derives from SmtpFailedRecipientException, which
                // derives from SmtpException, so its catch must come first. The details of all
                // inner failures are joined with spaces into one RecipientError.
                foreach (SmtpFailedRecipientException failedrec in failedsrecs.InnerExceptions)
                {
                    if (sbRecipientErrors.Length > 0)
                        sbRecipientErrors.Append(" ");
                    sbRecipientErrors.Append(GetFailedRecipientInfo(failedrec));
                }
                string recipientErrorInfo = sbRecipientErrors.ToString();
                string recipientErrorInfoDetailed = string.Format(StringTable.SEND_ERR_SERVER_RECIPIENT_ADDRESS_REJECT, recipientErrorInfo);
                Logger.LogInfoFormat("Cannot send message: Message Index: {0}; Recipient error(s): ({1}); Status Code:{2}; Status Code Description: {3};  Reported Exception:\r\n{4}", nExtMsgIndex, recipientErrorInfo, (int)failedsrecs.StatusCode, failedsrecs.StatusCode.ToString(), ExceptionHelper.GetExceptionAsText(failedsrecs));
                return new SendStatus(SendStatus.SendStatusTypes.RecipientError, "failed", recipientErrorInfoDetailed, (int)failedsrecs.StatusCode, failedsrecs);
            }
            catch (SmtpFailedRecipientException failedrec)
            {
                string recipientErrorInfo = GetFailedRecipientInfo(failedrec);
                string recipientErrorInfoDetailed = string.Format(StringTable.SEND_ERR_SERVER_RECIPIENT_ADDRESS_REJECT, recipientErrorInfo);
                Logger.LogInfoFormat("Cannot send message: Message Index: {0}; Recipient error(s): ({1}); Status Code:{2}; Status Code Description: {3};  Reported Exception:\r\n{4}", nExtMsgIndex, recipientErrorInfo, (int)failedrec.StatusCode, failedrec.StatusCode.ToString(), ExceptionHelper.GetExceptionAsText(failedrec));
                return new SendStatus(SendStatus.SendStatusTypes.RecipientError, "failed", recipientErrorInfoDetailed, (int)failedrec.StatusCode, failedrec);
            }
            catch (SmtpException ex)
            {
                // if resend attempts are not yet exhausted handle as temporary failure
                if ((this.IsTransmissionError(ex) || this.IsServerTemporaryUnavailable(ex)) && (MailClient.SmtpResendInterval > 0) && (this.MailClient.SmtpNumResendAttempts > iAttempt))
                {
                    // A retry needs a transmission or temporary error, a positive interval, and
                    // fewer attempts made so far than SmtpNumResendAttempts. The interval is in
                    // seconds. Recipient rejections caught above are never retried.
                    Logger.LogInfoFormat("Error sending message. Will attempt resend. Exception details: {0}", ExceptionHelper.GetExceptionAsText(ex));
                    Thread.Sleep((int)this.MailClient.SmtpResendInterval * 1000);
                    return HandleSendMessage(smtpClient, iAttempt + 1, mailDomain, sendInfo);
                }
                Logger.LogInfoFormat("Cannot send message: Message Index: {0}; Status Code:{1}; Status Code Description: {2};  Reported Exception:\r\n{3}", nExtMsgIndex, (int)ex.StatusCode, ex.StatusCode.ToString(), ExceptionHelper.GetExceptionAsText(ex));
                
                // GeneralFailure usually means no SMTP conversation took place, so it is reported
                // as a connect error naming the client's host and port.
                if (ex.StatusCode  == SmtpStatusCode.GeneralFailure)
                {
                    return new SendStatus(SendStatus.SendStatusTypes.Connect, "failed", string.Format(StringTable.SEND_ERR_CONNECT, smtpClient.Host, smtpClient.Port), (int)ex.StatusCode, ex);
                }
                else
                {
                    string serverResponseInfo = string.Format(StringTable.SEND_ERR_SERVER_RESPONSE_INFO, (int)ex.StatusCode, ex.StatusCode.ToString(), ex.Message);
                    // A server that demands STARTTLS first is reported as an authentication
                    // problem, not a general server error.
                    if (ex.StatusCode == SmtpStatusCode.MustIssueStartTlsFirst)
                    {
                        return new SendStatus(SendStatus.SendStatusTypes.Authenticate, "failed", string.Format(StringTable.SEND_ERR_AUTHENTICATION, serverResponseInfo), (int)ex.StatusCode, ex);
                    }
                    else
                    {
                        return new SendStatus(SendStatus.SendStatusTypes.GeneralServerError, "failed", string.Format(StringTable.SEND_ERR_GENERAL_SERVER_RESPONSE, serverResponseInfo), (int)ex.StatusCode, ex);
                    }
                }
            }
            catch (Exception ex)
            {
                // if resend attempts are not yet exhausted handle as temporary failure
                if ((this.IsTransmissionError(ex) || this.IsServerTemporaryUnavailable(ex)) && (MailClient.SmtpResendInterval > 0) && (this.MailClient.SmtpNumResendAttempts > iAttempt))
                {
                    // Non-SMTP exceptions follow the same retry rule. When retries do not apply
                    // they become UnexpectedError with status code -1.
                    Logger.LogDebugFormat("Error sending message. Will attempt resend. Exception details: {0}", ExceptionHelper.GetExceptionAsText(ex));
                    Thread.Sleep((int)this.MailClient.SmtpResendInterval * 1000);
                    return HandleSendMessage(smtpClient, iAttempt + 1, mailDomain, sendInfo);
                }
                Logger.LogInfoFormat("Cannot send message: Message Index: {0}; Reported Exception:\r\n{1}", nExtMsgIndex, ExceptionHelper.GetExceptionAsText(ex));
                return new SendStatus(SendStatus.SendStatusTypes.UnexpectedError, "failed", string.Format(StringTable.SEND_ERR_UNEXPECTED, ex.Message), -1, ex);
            }
        }

        /// <summary>
        /// Formats one rejected recipient with its numeric status, status name and message for
        /// SendStatus texts.
        /// </summary>
        private string GetFailedRecipientInfo(SmtpFailedRecipientException sfre)
        {
            return string.Format(StringTable.SEND_ERR_RECIPIENT_INFO, sfre.FailedRecipient, (int)sfre.StatusCode, sfre.StatusCode.ToString(), sfre.Message);
        }

        /// <summary>
        /// Returns the cached or freshly resolved MailDomain for a recipient domain. On any failure
        /// it returns null and sets reportSendStatus, and never throws. Only successful lookups
        /// with at least one MX record and a default mail server are cached.
        /// </summary>
        private MailDomain LookUpMailDomain(string strHost, DnsResolutionOptions dnsResolutionOptions, out SendStatus reportSendStatus)
        {
            reportSendStatus = null;

            int port = DEFAULT_PORT;

            MailDomain mailDomain;
            // A fresh cached entry is returned without any DNS query; an expired one is removed
            // and re-resolved.
            if (m_dictDestinationDomainCache.TryGetValue(strHost, out mailDomain))
            {
                if (!mailDomain.RecordExpired)
                {
                    return mailDomain;
                }
                else
                {
                    // Expired
                    m_dictDestinationDomainCache.Remove(mailDomain.Domain);
                    // The expired entry's port carries over to the new entry, so a non-default
                    // port survives the refresh; otherwise the default 25 is used.
                    port = mailDomain.Port; // try to keep non-standard port settings from expired lookup - may not work for all domains and should be configurable in the future
                }
            }
            try
            {
                // Lookup
                Resolver resolver = new Resolver();
                // UDP is selected when the options are Default or include the UCP flag;
                // DisableCache and DisableRecursion each switch off the matching resolver feature.
                if (dnsResolutionOptions == DnsResolutionOptions.Default || ((dnsResolutionOptions & DnsResolutionOptions.UCP) == DnsResolutionOptions.UCP))
                {
                    resolver.TransportType = Evtaria.Messaging.DNS.TransportType.Udp; // defaults to TCP and UDP supports only 512 bytes (DNS requests are small, 512 is sufficient)
                }
                if ((dnsResolutionOptions & DnsResolutionOptions.DisableCache) == DnsResolutionOptions.DisableCache)
                {
                    resolver.UseCache = false;
                }
                if ((dnsResolutionOptions & DnsResolutionOptions.DisableRecursion) == DnsResolutionOptions.DisableRecursion)
                {
                    resolver.Recursion = false;
                }

                int resolverRetries;
                // SmtpDNSQueryRetries and SmtpDNSQueryTimeout are applied only when they parse as
                // integers; otherwise the resolver keeps its own values.
                if (int.TryParse(ConfigurationManager.AppSettings["SmtpDNSQueryRetries"], out resolverRetries))
                {
                    resolver.Retries = resolverRetries;
                }

                int resolverTimeout;
                if (int.TryParse(ConfigurationManager.AppSettings["SmtpDNSQueryTimeout"], out resolverTimeout))
                {
                    resolver.TimeOut = resolverTimeout;
                }

                // Asks for MX records of the domain; a null response and a response with error
                // text are both reported as recipient errors rather than exceptions.
                Response response = resolver.Query(strHost, QType.MX, QClass.ANY); // MX: Mail Exchange Resource Record
                if (response == null)
                {
                    reportSendStatus = new SendStatus(SendStatus.SendStatusTypes.RecipientError, "failed", string.Format(StringTable.SEND_ERR_DNS_LOOKUP_NO_RESPONSE, strHost));
                    return null;
                }

                if (!string.IsNullOrEmpty(response.Error))
                {
                    reportSendStatus = new SendStatus(SendStatus.SendStatusTypes.RecipientError, "failed", string.Format(StringTable.SEND_ERR_DNS_LOOKUP, response.Error));
                    return null;
                }
                // MX records are collected from the answer, authority and additional sections,
                // skipping null entries and records of other types.
                mailDomain = new MailDomain(strHost, port);

                // process results
                // Secion 4, comprised of five subsections:
                // Header RR ANSWER, AUTHORITY, ADDITIONAL
                // -----
                // Answer (RR)
                // An answer RR answers a query. Normally the only query you'll send is "give me records of a certain answer type with the same name as this query".
                if (response.header.ANCOUNT > 0)
                    foreach (AnswerRR answer in response.Answers)
                        if (answer != null && answer.RECORD != null && answer.RECORD is RecordMX)
                            mailDomain.MXRecords.Add(answer.RECORD as RecordMX);

                // Authority (RR)
                // From rfc 1034: "authority RRs say where the name server can be found". The Authority section usually appears if you receive a negative answer = "no error, no data". The Authority section usually includes an SOA record according to the delegation NS queried for the zone, to help you construct a new query for that particular zone.
                if (response.header.NSCOUNT > 0)
                    foreach (AuthorityRR authority in response.Authorities)
                        if (authority != null && authority.RECORD != null && authority.RECORD is RecordMX)
                            mailDomain.MXRecords.Add(authority.RECORD as RecordMX);

                // Additional (RR)
                // An additional RR "may be helpful in using the RRs which are actually answering the question". Example: if the answer is a CNAME, the additional ANSWER RR resends the CNAME and adds the A RR for that CNAME.
                if (response.header.ARCOUNT > 0)
                    foreach (AdditionalRR additional in response.Additionals)
                        if (additional != null && additional.RECORD != null && additional.RECORD is RecordMX)
                            mailDomain.MXRecords.Add(additional.RECORD as RecordMX);

                // A reply with no MX records, or one from which MailDomain picks no default
                // server, fails the recipient domain and is not cached.
                if (mailDomain.MXRecords.Count == 0 || mailDomain.DefaultMailServer == null)
                {
                    reportSendStatus = new SendStatus(SendStatus.SendStatusTypes.RecipientError, "failed", string.Format(StringTable.SEND_ERR_DNS_NO_MX_RECORDS_FOUND, response.Error));
                    return null;
                }

                // Finally Cache!
                m_dictDestinationDomainCache.Add(strHost, mailDomain);
                // Adding here uses strHost as the key, the same key the TryGetValue check above
                // uses.
                return mailDomain;
            }
            catch (Exception ex)
            {
                // Any exception during resolution, including a failed cache insert, becomes
                // UnexpectedError naming the domain, with code -1.
                reportSendStatus = new SendStatus(SendStatus.SendStatusTypes.UnexpectedError, "failed", string.Format(StringTable.SEND_ERR_DNS_ERROR_UNEXPECTED, strHost), -1, ex);
                return null;
            }
        }
    }
}
